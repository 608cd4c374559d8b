/*
 * Friend-interaction panel that shows the player's social level, unlocks up to three social
 * actions by level, and loads the friend's photo. OnEnable starts the photo coroutine before Start
 * runs. The coroutine polls until Start has filled sPhotoUrl with a sentinel or a URL, so this
 * ordering is what lets it pick the right branch. Refresh applies the unlock state, and the
 * SocialAction buttons call TriggerSocialAction, which repeats the account checks before starting
 * the scene and dismissing the panel.
 */
using System.Collections;
using UnityEngine;

public class StateFriendActionWidget_handler : WidgetHandlerBase
{
	public UIPanelManager panelManager;
	public UIPanel panel;
	public SpriteText socialLevel;
	public GameObject action_1;
	public GameObject action_2;
	public GameObject action_3;
	public SpriteText unlock_1;
	public SpriteText unlock_2;
	public SpriteText unlock_3;
	/// <summary>
	/// Table read in Start; columns 1 to 3 hold the "RapportLevel" needed for each action.
	/// </summary>
	private DatabaseHolder socialActionHolder;
	/// <summary>
	/// Empty means not decided yet. "[CACHING]" means a texture for the friend's cid is already in
	/// the community cache. Any other value is a sentinel or a URL handled by DownloadUserPhoto_.
	/// </summary>
	public string sPhotoUrl = string.Empty;
	public UIImageLabel UserPhotoImageBtn;
	private string extid;
	/// <summary>
	/// Once true, re-enabling the panel does not start another photo coroutine.
	/// </summary>
	private bool isLoaded;

	private void Awake()
	{
		base.enabled = true;
	}

	private void OnEnable()
	{
		if (isLoaded) {
			return;
		}
		base.StartCoroutine_Auto(DownloadUserPhoto_());
	}

	private void Start()
	{
		socialActionHolder = GlobalDataStore.instance.GetSocialAction();
		// With no friendtitle the URL stays empty, and the coroutine keeps waiting.
		if (ExportUserPhoto.friendtitle != null) {
			if (CommunityManager.instance.Texture_hubfriends_Map.ContainsKey(ExportUserPhoto.friendtitle.cid)) {
				sPhotoUrl = "[CACHING]";
			} else {
				sPhotoUrl = ExportUserPhoto.GetFriendPhotoImage(ExportUserPhoto.friendtitle);
			}
		}
		Refresh();
	}

	private void OnDestory()
	{
		UserPhotoImageBtn.renderer.material.mainTexture = null;
	}

	/// <summary>
	/// Every action is first put on layer 30. Each is moved to layer 8 in order, but only while the
	/// social level meets its unlock level; the first locked action stops the chain. For example,
	/// level 5 with unlock levels 3, 6 and 9 moves only action_1.
	/// </summary>
	public override void Refresh()
	{
		int level = AccountDataStore.accountData.SocialLevel;
		Debug.Log("Social Level : " + level);
		socialLevel.Text = string.Empty + level;
		int unlockLevel1 = int.Parse(socialActionHolder.Column(1).Cell("RapportLevel"));
		int unlockLevel2 = int.Parse(socialActionHolder.Column(2).Cell("RapportLevel"));
		int unlockLevel3 = int.Parse(socialActionHolder.Column(3).Cell("RapportLevel"));
		UIButton button1 = null;
		UIButton button2 = null;
		UIButton button3 = null;
		action_1.layer = 30;
		button1 = action_1.GetComponent<UIButton>();
		action_2.layer = 30;
		button2 = action_2.GetComponent<UIButton>();
		action_3.layer = 30;
		button3 = action_3.GetComponent<UIButton>();
		unlock_1.Text = string.Empty + unlockLevel1;
		unlock_2.Text = string.Empty + unlockLevel2;
		unlock_3.Text = string.Empty + unlockLevel3;
		// The buttons are disabled whenever RapAct is 1 or no social actions remain. This block
		// does not re-enable them.
		if (AccountDataStore.accountData.RapAct == 1 || AccountDataStore.accountData.RemainSocial == 0) {
			button1.controlIsEnabled = false;
			button2.controlIsEnabled = false;
			button3.controlIsEnabled = false;
		}
		if (unlockLevel1 > level) {
			return;
		}
		action_1.layer = 8;
		if (unlockLevel2 > level) {
			return;
		}
		action_2.layer = 8;
		if (unlockLevel3 > level) {
			return;
		}
		action_3.layer = 8;
	}

	public void Fuck()
	{
		Refresh();
	}

	public void SocialAction_1()
	{
		TriggerSocialAction(1);
	}

	public void SocialAction_2()
	{
		TriggerSocialAction(2);
	}

	public void SocialAction_3()
	{
		TriggerSocialAction(3);
	}

	/// <summary>
	/// The same account checks as Refresh are repeated here, so a click that got through still does
	/// nothing when the action is spent. On success the panel is dismissed after the full scene is
	/// triggered.
	/// </summary>
	private void TriggerSocialAction(int level)
	{
		if (AccountDataStore.accountData.RapAct == 1) {
			return;
		}
		if (AccountDataStore.accountData.RemainSocial == 0) {
			return;
		}
		SocialActionManager.instance.TriggerFullScene(level);
		panelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Auto);
	}

	public IEnumerator DownloadUserPhoto_()
	{
		// Waits for Start, which runs after OnEnable, to choose the source.
		while (sPhotoUrl == string.Empty) {
			yield return 0;
		}
		if (sPhotoUrl == "[CACHING]") {
			Vector2 vecSizer = new Vector2(1.28f, 1.28f);
			UserPhotoImageBtn.renderer.material.mainTextureScale = vecSizer;
			UserPhotoImageBtn.renderer.material.mainTexture = CommunityManager.instance.Texture_hubfriends_Map[ExportUserPhoto.friendtitle.cid];
			isLoaded = true;
		} else {
			if (sPhotoUrl == "[NOTHING]") {
				isLoaded = true;
			} else {
				// One fixed literal name loads a bundled texture instead of downloading.
				if (sPhotoUrl == "Ahri") {
					Vector2 vecSizer = new Vector2(1.28f, 1.28f);
					UserPhotoImageBtn.renderer.material.mainTextureScale = vecSizer;
					UserPhotoImageBtn.renderer.material.mainTexture = (Texture2D)ResourcesBundle.Load("Texture/Ahri", typeof(Texture2D));
					isLoaded = true;
				} else {
					WWW wwwPhotoURL = new WWW(sPhotoUrl);
					// On any error the request is disposed and recreated for the same URL. The
					// loop only exits once a request finishes with no error.
					while (!wwwPhotoURL.isDone || wwwPhotoURL.error != null) {
						yield return 0;
						if (wwwPhotoURL.error != null) {
							wwwPhotoURL.Dispose();
							wwwPhotoURL = null;
							wwwPhotoURL = new WWW(sPhotoUrl);
						}
					}
					Debug.Log("Complete Downloaded User Photo : " + ExportUserPhoto.friendtitle.cid);
					Vector2 vecSizer = new Vector2(1.28f, 1.28f);
					UserPhotoImageBtn.renderer.material.mainTextureScale = vecSizer;
					UserPhotoImageBtn.renderer.material.mainTexture = wwwPhotoURL.texture;
					// Stores the downloaded texture under the friend's cid, so the next Start can
					// take the "[CACHING]" branch.
					CommunityManager.instance.Texture_hubfriends_Map.Add(ExportUserPhoto.friendtitle.cid, wwwPhotoURL.texture);
					wwwPhotoURL.Dispose();
					isLoaded = true;
				}
			}
		}
	}
}
