/*
 * Shows a friend's name and photo for a help already given, and sends "OnHelpAccept" or
 * "OnHelpCancel" through SendCallback. Start reads the friend's data from the data store and picks
 * the photo source at once. DownloadUserPhoto_, started from OnEnable, waits for that choice and
 * then applies a cached, bundled or downloaded texture. isLoaded stops later enables from
 * repeating the work once a photo is settled.
 */
using UnityEngine;
using System.Collections;

public class StateHelpAlreadyWidget_handler : WidgetHandlerBase
{
	public UIImageLabel UserPhotoImageBtn;
	public SpriteText UserName;
	string friendname;
	string extid;
	int friendid;
	public string sPhotoUrl = string.Empty;
	bool isLoaded = false;
	
	void OnEnable ()
	{
		if (isLoaded) {
			return;
		}
		
		StartCoroutine (this.DownloadUserPhoto_ ());
	}
	
	/// <summary>
	/// Unlike a coroutine Start, this does not wait for CommunityManager's search, so the cache
	/// check sees whatever the map holds at that moment.
	/// </summary>
	void Start ()
	{
		friendname = (string)DataStore.GetData ("HelpFriendname");		
		friendid = (int)DataStore.GetData ("HelpFriendid");
		extid = (string)DataStore.GetData ("HelpExtid");
		
		// Caption is the friend's name followed by "'s help".
		UserName.Text = friendname + "'s help";
		
		if (CommunityManager.instance.Texture_hubfriends_Map.ContainsKey (friendid) == true) {
			sPhotoUrl = "[CACHING]";
			return;
		}
		sPhotoUrl = ExportUserPhoto.GetUserPhotoImage (extid);
	}
	
	void OnDestory ()
	{
		this.UserPhotoImageBtn.renderer.material.mainTexture = null;
	}
	
	IEnumerator DownloadUserPhoto_ ()
	{
		// sPhotoUrl stays empty until Start runs, so this loop bridges an OnEnable that comes
		// before Start.
		while (sPhotoUrl == string.Empty) {
			yield return 0;
		}
		// The marker values "[CACHING]", "[NOTHING]" and "Ahri" are handled locally; every other
		// value is downloaded.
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
		
		// Failed requests are recreated and retried with no limit, until one finishes without an
		// error.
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
		// Caching by friend id lets later widgets skip the download.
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
