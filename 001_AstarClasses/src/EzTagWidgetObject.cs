using UnityEngine;

/// <summary>
/// A floating widget handed out by EzTagWidgetPool, kept over its tag point and facing the space
/// camera. offset is in camera space (x right, y up, z along the view; negative z is toward the
/// viewer). While enabled (sticky, e.g. during a drag) it follows every frame; otherwise
/// only when the pool repositions all widgets after a camera move.
/// </summary>
public class EzTagWidgetObject : MonoBehaviour
{
	public Vector3 offset = new Vector3(0f, 0f, -5f);

	GameObject tagPoint_ = null;
	Camera spaceCamera_ = null;

	void Awake()
	{
		enabled = false;
	}

	public void Attach(GameObject tagPoint, Camera spaceCamera)
	{
		tagPoint_ = tagPoint;
		spaceCamera_ = spaceCamera;
		Follow();
	}

	public void SetCamera(Camera spaceCamera)
	{
		spaceCamera_ = spaceCamera;
	}

	void LateUpdate()
	{
		if (SceneLoadFunctions.LoadStarted)
			return;

		Follow();
	}

	/// <summary>
	/// A tag point that is gone leaves the widget where it last was.
	/// </summary>
	public void Follow()
	{
		if (tagPoint_ == null)
			return;

		Vector3 os = offset;
		if (spaceCamera_ != null)
		{
			Transform cam = spaceCamera_.transform;
			os = cam.right * offset.x + cam.up * offset.y + cam.forward * offset.z;
			transform.rotation = cam.rotation;
		}
		transform.position = tagPoint_.transform.position + os;
	}

	void OnDestroy()
	{
		if (EzTagWidgetPool.instance != null)
		{
			EzTagWidgetPool.instance.Forget(this);
		}
	}
}
