/*
 * Shows a friend's name and photo for a help offer, and sends "OnHelpAccept" or "OnHelpCancel"
 * through SendCallback. Start, a coroutine, reads the friend's name, id and ext id from the data
 * store and waits until CommunityManager reports Searched. It then sets sPhotoUrl to the
 * "[CACHING]" marker when the shared map already holds a texture for that id, or else to what
 * ExportUserPhoto returns. DownloadUserPhoto_, started from OnEnable, waits for sPhotoUrl to
 * become non-empty, so the two coroutines meet through that field.
 */
using UnityEngine;
using System.Collections;

public class StateHelpAcceptWidget_handler : WidgetHandlerBase
{
	public UIImageLabel UserPhotoImageBtn;
	public SpriteText UserName;
	string friendname;
	string extid;
	int friendid;
	/// <summary>
	/// An empty value means the photo source is not decided yet; the downloader polls for that.
	/// </summary>
	public string sPhotoUrl = string.Empty;
	bool isLoaded = false;
	
	/// <summary>
	/// Unity stops coroutines when an object is disabled, so enabling again before isLoaded is set
	/// restarts the wait and download.
	/// </summary>
	void OnEnable ()
	{
		if (isLoaded) {
			return;
		}
		
		StartCoroutine (this.DownloadUserPhoto_ ());
	}
	
	IEnumerator Start ()
	{
		friendname = (string)DataStore.GetData ("HelpFriendname");		
		friendid = (int)DataStore.GetData ("HelpFriendid");
		extid = (string)DataStore.GetData ("HelpExtid");
		
		UserName.Text = friendname + "'s help?";
		
		// Polled once per frame; the cache lookup below waits until the community search has
		// finished.
		while (CommunityManager.instance.Searched == false) {
			yield return 0;
		}
		if (CommunityManager.instance.Texture_hubfriends_Map.ContainsKey (friendid) == true) {
			sPhotoUrl = "[CACHING]";
			yield break;
		}
		sPhotoUrl = ExportUserPhoto.GetUserPhotoImage (extid);
	}
	
	void OnDestory ()
	{
		this.UserPhotoImageBtn.renderer.material.mainTexture = null;
	}
	
	IEnumerator DownloadUserPhoto_ ()
	{
		while (sPhotoUrl == string.Empty) {
			yield return 0;
		}
		// Three marker values need no fetch: "[CACHING]" uses the shared texture, "[NOTHING]"
		// leaves the image as it is, and "Ahri" loads a bundled texture. Any other value is
		// requested as a URL.
		if (sPhotoUrl == "[CACHING]") {
			Vector2 vecSizer_cache = new Vector2 (1.28f, 1.28f);
			UserPhotoImageBtn.renderer.material.mainTextureScale = vecSizer_cache;
			UserPhotoImageBtn.renderer.material.mainTexture = CommunityManager.instance.Texture_hubfriends_Map [friendid];
			isLoaded = true;
			yield break;
		} else if (sPhotoUrl == "[NOTHING]") {
			isLoaded = true;
			yield break;
		} else if (sPhotoUrl == "Ahri") {
			Vector2 vecSizer_ahri = new Vector2 (1.28f, 1.28f);
			UserPhotoImageBtn.renderer.material.mainTextureScale = vecSizer_ahri;
			UserPhotoImageBtn.renderer.material.mainTexture = (Texture2D)ResourcesBundle.Load ("Texture/Ahri", typeof(Texture2D));
			isLoaded = true;
			yield break;
		}
		WWW wwwPhotoURL = new WWW (sPhotoUrl);
		
		// On error the request is disposed and recreated with the same URL, so the loop retries
		// every frame until a download completes without error.
		while (!wwwPhotoURL.isDone || wwwPhotoURL.error != null) {
			yield return 0;
			if (wwwPhotoURL.error != null) {
				wwwPhotoURL.Dispose ();
				wwwPhotoURL = null;
				wwwPhotoURL = new WWW (sPhotoUrl);
			}
		}
		Debug.Log ("Complete Downloaded User Photo : " + friendid);
		Vector2 vecSizer = new Vector2 (1.28f, 1.28f);
		UserPhotoImageBtn.renderer.material.mainTextureScale = vecSizer;
		UserPhotoImageBtn.renderer.material.mainTexture = wwwPhotoURL.texture;
		// Storing the texture under the friend id lets later widgets for the same friend take the
		// cached branch.
		CommunityManager.instance.Texture_hubfriends_Map.Add (friendid, wwwPhotoURL.texture);
		wwwPhotoURL.Dispose ();
		
		isLoaded = true;
	}
	
	public void Accept ()
	{
		this.SendCallback ("OnHelpAccept");
	}
	
	public void Cancel ()
	{
		this.SendCallback ("OnHelpCancel");
	}
}
