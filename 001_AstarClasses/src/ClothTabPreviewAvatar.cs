/*
 * Loads and shows a preview of the selected avatar. TakeIt starts two coroutines: one builds the
 * avatar only when no avatar object exists, after waiting for the root, the community connection,
 * the preview and the maker; the other plays "Stand" once loading ends. ThrowAway stops both and
 * clears the avatar, and OnHide and OnShow move the preview 2000 units apart on x.
 */
using System.Collections;
using UnityEngine;

public class ClothTabPreviewAvatar : MonoBehaviour
{
	public AvatarObject previewAvatar;

	private IEnumerator Load_()
	{
		if (!(this.previewAvatar.AvatarGameObject != null))
		{
			while (!DontDestroyRoot.Exist)
			{
				yield return 0;
			}
			while (!CommunityManager.instance.Connected)
			{
				yield return 0;
			}
			while (!this.previewAvatar.IsReady)
			{
				yield return 0;
			}
			// The maker is null while a scene load is under way.
			while (AvatarMaker.instance == null)
			{
				yield return 0;
			}
			Debug.LogError("AvatarMaker Load");
			AvatarMaker.instance.MakeAvatar(this.previewAvatar, AvatarDataStore.SelectedAvatar, true);
			yield break;
		}
		yield break;
	}

	public void TakeIt()
	{
		base.StartCoroutine_Auto(this.Load_());
		base.StartCoroutine_Auto(this.TakeIt_());
	}

	private IEnumerator TakeIt_()
	{
		while (this.previewAvatar.Loading)
		{
			yield return 0;
		}
		yield return 0;
		this.previewAvatar.AvatarGameObject.animation.Play("Stand");
		yield break;
	}

	public void ThrowAway()
	{
		base.StopAllCoroutines();
		this.previewAvatar.ClearAvatar(true);
	}

	public void OnHide()
	{
		Debug.Log("Avatar On Hide");
		this.previewAvatar.transform.localPosition = new Vector3(2055f, -102f, 1f);
	}

	public void OnShow()
	{
		Debug.Log("Avatar On Show");
		this.previewAvatar.transform.localPosition = new Vector3(55f, -102f, 1f);
	}
}
