using UnityEngine;
using System.Collections;

/// <summary>
/// The avatar's own cut-scene camera. Each SetCamOn_ takes the view from the space camera and plays
/// the shot's "CamOn_" move, each SetCamOff_ plays its "CamOff_" move and gives the view back.
/// CamAniDoing is true while such a move plays.
/// </summary>
public class AvatarCamController : MonoBehaviour
{
	public Camera avatarCamera;
	public LookAtCameraYonly bilBoardRoot;

	bool camAniDoing_ = false;
	bool camOn_ = false;

	public bool CamAniDoing { get { return camAniDoing_; } }

	public void SetCamOn_Levelup() { CamOn_("Levelup"); }
	public void SetCamOff_Levelup() { CamOff_("Levelup"); }

	public void SetCamOn_Replay() { CamOn_("Replay"); }
	public void SetCamOff_Replay() { CamOff_("Replay"); }

	public void SetCamOn_Social() { CamOn_("Social"); }
	public void SetCamOff_Social() { CamOff_("Social"); }

	/// <summary>
	/// A decoration may have its own shot ("Deco_" + iid); the others share "Deco".
	/// </summary>
	public void SetCamOn_Deco(int iid) { CamOn_(DecoShot_(iid)); }
	public void SetCamOff_Deco(int iid) { CamOff_(DecoShot_(iid)); }

	public void SetCamOn_MotionType(AvatarMotion.MotionType type) { CamOn_(type.ToString()); }
	public void SetCamOff_MotionType(AvatarMotion.MotionType type) { CamOff_(type.ToString()); }

	/// <summary>
	/// Cuts straight back to the space camera, skipping any move in progress.
	/// </summary>
	public void CancelCam()
	{
		StopAllCoroutines();
		Animation anim = CamAnimation_();
		if (anim != null)
		{
			anim.Stop();
		}
		camAniDoing_ = false;
		if (camOn_)
		{
			ReleaseView_();
		}
	}

	string DecoShot_(int iid)
	{
		string shot = "Deco_" + iid;
		Animation anim = CamAnimation_();
		if (anim != null && anim["CamOn_" + shot] != null)
		{
			return shot;
		}
		return "Deco";
	}

	Animation CamAnimation_()
	{
		return (avatarCamera != null) ? avatarCamera.GetComponent<Animation>() : null;
	}

	void CamOn_(string shot)
	{
		if (avatarCamera == null)
			return;

		StopAllCoroutines();
		camOn_ = true;
		avatarCamera.gameObject.SetActiveRecursively(true);
		if (GlobalCameraReference.instance != null)
		{
			GlobalCameraReference.instance.SelectCamera(avatarCamera);
		}
		CamLayer layer = avatarCamera.GetComponent<CamLayer>();
		if (layer != null)
		{
			layer.SetMask(-1);
		}
		StartCoroutine(PlayMove_("CamOn_" + shot, false));
	}

	void CamOff_(string shot)
	{
		if (!camOn_)
			return;

		StopAllCoroutines();
		StartCoroutine(PlayMove_("CamOff_" + shot, true));
	}

	/// <summary>
	/// Waits while the clip plays, bounded by its length so a clip that never reports its end
	/// cannot hold the cut scene.
	/// </summary>
	IEnumerator PlayMove_(string clipName, bool releaseAfter)
	{
		camAniDoing_ = true;

		Animation anim = CamAnimation_();
		if (anim != null && anim[clipName] != null)
		{
			anim.Play(clipName);
			float length = anim[clipName].length;
			float startTime = Time.realtimeSinceStartup;
			while (anim.IsPlaying(clipName) && Time.realtimeSinceStartup - startTime < length)
			{
				yield return 0;
			}
			anim.Stop(clipName);
		}

		if (releaseAfter)
		{
			ReleaseView_();
		}
		camAniDoing_ = false;
	}

	void ReleaseView_()
	{
		camOn_ = false;
		CamLayer layer = avatarCamera.GetComponent<CamLayer>();
		if (layer != null)
		{
			layer.SetMask(0);
		}
		if (GlobalCameraReference.instance != null)
		{
			GlobalCameraReference.instance.SelectCamera(GlobalCameraReference.instance.SpaceCamera);
		}
		avatarCamera.gameObject.SetActiveRecursively(false);
	}
}
