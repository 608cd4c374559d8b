using UnityEngine;

/// <summary>
/// Reads the phone's touches into one gesture per frame: one finger is a drag (its point on the last
/// frame and how far it has moved since), two fingers a pinch (the change of their distance, their
/// centre and how far the centre moved). The values are static so the touch handlers read them
/// directly after Calculate; Started says the component is running.
/// </summary>
public class DetectTouchMovement : MonoBehaviour
{
	const float MinPinchDistance = 0f;

	static bool running_ = false;
	static bool dragging_ = false;

	public static bool isDrag = false;
	public static bool isPinch = false;
	public static Vector2 dragStartPos;
	public static Vector2 dragDelta;
	public static float pinchDistanceDelta = 0f;
	public static Vector2 pinchCenterPos;
	public static float pinchCenterMoveDistanceDelta = 0f;

	public static bool Started { get { return running_; } }

	void Start()
	{
		running_ = true;
		DontDestroyOnLoad(this);
	}

	void OnDestroy()
	{
		running_ = false;
		dragging_ = false;
	}

	public static void Calculate()
	{
		isDrag = false;
		isPinch = false;
		pinchDistanceDelta = 0f;
		pinchCenterMoveDistanceDelta = 0f;

		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				dragging_ = false;
				return;
			}
			// A finger left over from a pinch starts a new drag where it is.
			if (touch.phase == TouchPhase.Began || !dragging_)
			{
				dragStartPos = touch.position;
				dragDelta = Vector2.zero;
			}
			else
			{
				dragStartPos += dragDelta;
				dragDelta = touch.position - dragStartPos;
			}
			dragging_ = true;
			isDrag = true;
		}
		else if (Input.touchCount == 2)
		{
			dragging_ = false;
			Touch touch0 = Input.GetTouch(0);
			Touch touch1 = Input.GetTouch(1);
			Vector2 prev0 = touch0.position - touch0.deltaPosition;
			Vector2 prev1 = touch1.position - touch1.deltaPosition;

			float delta = Vector2.Distance(touch0.position, touch1.position) - Vector2.Distance(prev0, prev1);
			if (Mathf.Abs(delta) > MinPinchDistance)
				pinchDistanceDelta = delta;

			Vector2 prevCenter = (prev0 + prev1) * 0.5f;
			pinchCenterPos = (touch0.position + touch1.position) * 0.5f;
			pinchCenterMoveDistanceDelta = Vector2.Distance(pinchCenterPos, prevCenter);
			isPinch = true;
		}
		else
		{
			dragging_ = false;
		}
	}
}
