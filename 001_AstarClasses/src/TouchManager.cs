using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands touches to the registered listeners: a touch going down, a tap (a short touch that hardly
/// moved) and the drag start, drag and drag end that the mouse path reports. On a phone it reads
/// the taps itself; drags and pinches there are read through DetectTouchMovement. While blocked,
/// as during a scene load, nothing is handed on.
/// </summary>
public class TouchManager : MonoBehaviour
{
	public enum LISTENER_TYPE
	{
		PLACEABLETOUCH
	}

	const float TapDistance = 10f;
	const float TapTime = 0.5f;

	static TouchManager s_Instance = null;
	public static TouchManager instance { get { return s_Instance; } }

	Dictionary<LISTENER_TYPE, PlaceableTouchManager> listeners_ = new Dictionary<LISTENER_TYPE, PlaceableTouchManager>();
	bool blocked_ = false;
	bool touching_ = false;
	Vector2 touchStartPos_;
	float touchStartTime_;

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void AddListener(LISTENER_TYPE type, PlaceableTouchManager listener)
	{
		listeners_[type] = listener;
	}

	public void ReleaseListener(PlaceableTouchManager listener)
	{
		List<LISTENER_TYPE> types = new List<LISTENER_TYPE>();
		foreach (KeyValuePair<LISTENER_TYPE, PlaceableTouchManager> pair in listeners_)
		{
			if (pair.Value == listener)
				types.Add(pair.Key);
		}
		foreach (LISTENER_TYPE type in types)
			listeners_.Remove(type);
	}

	public void SetBlock(bool block)
	{
		blocked_ = block;
		touching_ = false;
	}

	List<PlaceableTouchManager> Listeners_()
	{
		List<PlaceableTouchManager> live = new List<PlaceableTouchManager>();
		if (blocked_)
			return live;
		foreach (PlaceableTouchManager listener in listeners_.Values)
		{
			if (listener != null)
				live.Add(listener);
		}
		return live;
	}

	void Update()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer
		    && Application.platform != RuntimePlatform.Android)
			return;

		// A second finger turns the gesture into a pinch, which is no tap.
		if (Input.touchCount != 1)
		{
			touching_ = false;
			return;
		}

		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Began)
			TouchBegan_(touch.position);
		else if (touch.phase == TouchPhase.Ended)
			TouchEnded_(touch.position);
		else if (touch.phase == TouchPhase.Canceled)
			touching_ = false;
	}

	public void OnDragStart(Vector2 position)
	{
		TouchBegan_(position);
		foreach (PlaceableTouchManager listener in Listeners_())
			listener.OnDragStart(position);
	}

	public void OnDrag(Vector2 position)
	{
		foreach (PlaceableTouchManager listener in Listeners_())
			listener.OnDrag(position);
	}

	public void OnDragEnd(Vector2 position)
	{
		foreach (PlaceableTouchManager listener in Listeners_())
			listener.OnDragEnd(position);
		TouchEnded_(position);
	}

	void TouchBegan_(Vector2 position)
	{
		touching_ = true;
		touchStartPos_ = position;
		touchStartTime_ = Time.realtimeSinceStartup;
		foreach (PlaceableTouchManager listener in Listeners_())
			listener.OnTouch();
	}

	void TouchEnded_(Vector2 position)
	{
		if (!touching_)
			return;
		touching_ = false;
		if (Vector2.Distance(position, touchStartPos_) > TapDistance)
			return;
		if (Time.realtimeSinceStartup - touchStartTime_ > TapTime)
			return;
		foreach (PlaceableTouchManager listener in Listeners_())
			listener.OnTap(1, position);
	}
}
