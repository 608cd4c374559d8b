/*
 * Loads the photo of the user whose extid is stored under "HelpExtid" and shows it on a label.
 * OnEnable starts the coroutine, which waits until Start sets the photo URL. It then makes a
 * single download attempt.
 */
using System.Collections;
using UnityEngine;

public class StateFriendsPhotoWidget_handler : WidgetHandlerBase
{
	public string sPhotoUrl = string.Empty;
	public UIImageLabel FriendPhotoImage;
	private int friendid;
	private string extid;
	private bool isLoaded;

	private void OnEnable()
	{
		if (isLoaded) {
			return;
		}
		// Runs before Start on first enable, so the coroutine must wait for the URL.
		base.StartCoroutine_Auto(DownloadUserPhoto_());
	}

	private void Start()
	{
		extid = (string)DataStore.GetData("HelpExtid");
		Debug.Log("*********************************** StateFriendsPhotoWidget HelpExtid = " + extid);
		sPhotoUrl = ExportUserPhoto.GetUserPhotoImage(extid);
		Debug.Log("*********************************** StateFriendsPhotoWidget User Photo Url = " + sPhotoUrl);
	}

	public IEnumerator DownloadUserPhoto_()
	{
		while (sPhotoUrl == string.Empty) {
			yield return 0;
		}
		WWW wwwPhotoURL = new WWW(sPhotoUrl);
		yield return wwwPhotoURL;
		// A failed download leaves isLoaded false, so the next OnEnable tries again.
		if (wwwPhotoURL.error != null) {
			wwwPhotoURL.Dispose();
		} else {
			Vector2 vecSizer = new Vector2(1.64f, 1.62f);
			FriendPhotoImage.renderer.material.mainTextureScale = vecSizer;
			FriendPhotoImage.renderer.material.mainTexture = wwwPhotoURL.texture;
			wwwPhotoURL.Dispose();
			isLoaded = true;
		}
	}
}
