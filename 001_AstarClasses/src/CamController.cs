using UnityEngine;

/// <summary>
/// Cut-scene cameras of a placed object: each is a child camera named after its shot, with an
/// animation clip of the same name. Only one shot plays at a time across all objects.
/// </summary>
public class CamController : MonoBehaviour
{
	static CamController s_Current = null;

	Camera currentCam_ = null;
	string currentShot_ = null;

	/// <summary>
	/// Ends whatever shot is playing anywhere and returns the view to the space camera.
	/// </summary>
	public static void CancelCurrentCam()
	{
		if (s_Current != null)
		{
			s_Current.CancelCam();
		}
		s_Current = null;
	}

	/// <summary>
	/// Without a child of that name nothing changes and a warning is logged.
	/// </summary>
	public void PlayCam(string shotName)
	{
		Transform shot = GameobjectPlaceUtil.FindChildRecursively(transform, shotName);
		Camera cam = (shot != null) ? shot.GetComponent<Camera>() : null;
		if (cam == null)
		{
			Debug.LogWarning("CamController : no camera " + shotName + " under " + gameObject.name);
			return;
		}

		if (s_Current != null && s_Current != this)
		{
			s_Current.CancelCam();
		}
		if (currentCam_ != null && currentCam_ != cam)
		{
			CancelCam();
		}

		cam.gameObject.SetActiveRecursively(true);
		if (GlobalCameraReference.instance != null)
		{
			GlobalCameraReference.instance.SelectCamera(cam);
		}

		CamLayer layer = cam.GetComponent<CamLayer>();
		if (layer != null)
		{
			layer.SetMask(-1);
		}

		Animation anim = cam.GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play(shotName);
		}

		currentCam_ = cam;
		currentShot_ = shotName;
		s_Current = this;
	}

	public void CancelCam()
	{
		if (currentCam_ != null)
		{
			Animation anim = currentCam_.GetComponent<Animation>();
			if (anim != null)
			{
				anim.Stop(currentShot_);
			}

			CamLayer layer = currentCam_.GetComponent<CamLayer>();
			if (layer != null)
			{
				layer.SetMask(0);
			}

			if (GlobalCameraReference.instance != null)
			{
				GlobalCameraReference.instance.SelectCamera(GlobalCameraReference.instance.SpaceCamera);
			}
			currentCam_.gameObject.SetActiveRecursively(false);
		}

		currentCam_ = null;
		currentShot_ = null;
		if (s_Current == this)
		{
			s_Current = null;
		}
	}

	void OnDestroy()
	{
		if (s_Current == this)
		{
			s_Current = null;
		}
	}
}
