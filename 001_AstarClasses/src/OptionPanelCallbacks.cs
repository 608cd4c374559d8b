/*
 * Drives the options screen: music, sound and push toggles, a staged language choice, help and
 * support links, logout, and an account reset that needs typed confirmation. EzLoaderOpen stores
 * the page loader, shows a background shadow and starts Initialize. Initialize waits for the
 * village to finish loading, copies the current language into langType and decides whether the
 * language tab is enabled. Language buttons only change langType, and OnClick_Close commits it
 * when it differs. OnClick_Close is the shared exit path for the back key, logout and reset. The
 * reset flow runs OnClick_Reset, ResetText_changed and OnClick_ResetCompleted, then logs out when
 * the server answers 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanguagePack;

public class OptionPanelCallbacks : MonoBehaviour
{
	/// <summary>
	/// Set true once a back-key release has been handled and cleared on the next press. OnGUI can
	/// run several times in one frame, so this keeps one release from being handled twice.
	/// </summary>
	private bool keyUp;

	public UIPanelManager option_panelmanager;

	public UIPanel option_gameoption;

	public UIRadioBtn music_on;

	public UIRadioBtn music_off;

	public UIRadioBtn sounds_on;

	public UIRadioBtn sounds_off;

	public UIRadioBtn push_on;

	public UIRadioBtn push_off;

	public UIRadioBtn lang_chh;

	public UIRadioBtn lang_chs;

	public UIRadioBtn lang_eng;

	public UIRadioBtn lang_fr;

	public UIRadioBtn lang_ger;

	public UIRadioBtn lang_jpn;

	public UIRadioBtn lang_kor;

	public UIPanelTab lang_tab;

	public UIPanel reset_panel;

	public UITextField reset_textfield;

	public SpriteText reset_textfieldtext;

	public SpriteText reset_randtext;

	public SpriteText reset_description;

	public UIButton reset_run;

	public UIButton reset_button;

	private string randtext_;

	/// <summary>
	/// Holds the typed confirmation text, written only when it exactly matches the shown name. It
	/// is the value OnClick_ResetCompleted_ sends to the server.
	/// </summary>
	private string m_InputText;

	public UIImageLabel reset_textfield_android;

	public SpriteText CS_MailText;

	private string CS_KR = "support@help.example";

	private string CS_GLOBAL = "info@help.example";

	private string CS_JP = "infojp@help.example";

	private string CS_CHS = "info@help-cn.example";

	private string CS_CHH = "info_tw@help.example";

	private Dictionary<int, UIListItemContainer> containerMap;

	private EzPageLoader ezPageLoader;

	/// <summary>
	/// Language staged by the language buttons; GlobalOptions is updated from it only in
	/// OnClick_Close.
	/// </summary>
	private LanguageType langType;

	private void Awake()
	{
	}

	/// <summary>
	/// Entry point called with the loader that opened this page; the loader is kept so
	/// OnClick_Close can close it.
	/// </summary>
	public void EzLoaderOpen(EzPageLoader loader)
	{
		ezPageLoader = loader;
		BackgroundShadowManager.instance.ShowShadowTag(base.gameObject.transform);
		StartCoroutine_Auto(Initialize());
	}

	private void OnGUI()
	{
		// A fresh press re-arms handling for the following release.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			keyUp = false;
			return;
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (keyUp)
			{
				return;
			}
			keyUp = true;
			// While input is blocked the release is still marked handled but does nothing.
			if (InputDataManagerReal.instance.IsBlocked)
			{
				return;
			}
			// An open confirm dialog is closed instead of the options panel, except error
			// messages, which the back key leaves open.
			if (ConfirmWidgetManager.instance.IsShowing)
			{
				if (ConfirmWidgetManager.instance.IsErrorMsg)
				{
					return;
				}
				Debug.LogWarning("!!!! Close dialog by option UI");
				// The panel name is captured before the dialog is closed so the level-up sequence
				// can be resumed after it.
				bool flag = ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus";
				Debug.LogWarning("!!!! isLevelup : " + flag);
				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
				if (flag)
				{
					EventSequenceManager.instance.OnLevelUp();
				}
			}
			else
			{
				Debug.LogWarning("!!!! Close option UI by back key");
				// A running tutorial is stopped before the panel closes.
				if (TutorialSequenceManager.instance.IsActive)
				{
					TutorialSequenceManager.instance.StopTutorial(true);
				}
				OnClick_Close();
			}
		}
	}

	/// <summary>
	/// Stops this component's coroutines, including a pending initialize or reset request. It
	/// commits the staged language only when it changed, hides the native reset text view, removes
	/// the shadow and closes the page.
	/// </summary>
	public void OnClick_Close()
	{
		StopAllCoroutines();
		if (langType != GlobalOptions.SelectedLanguage)
		{
			// Both the font pack and the saved option follow the staged language; for example,
			// picking JPN while ENG is active switches both on close.
			FontAssetLoader.instance.SelectLanguagePack(langType);
			GlobalOptions.Select_Language(langType);
		}
		GalrarexHub.DeviceShowOrHideResetConfirmTextview(false);
		BackgroundShadowManager.instance.DestroyShadow();
		ezPageLoader.Close();
	}

	private void FixedUpdate()
	{
	}

	/// <summary>
	/// Called as the reset confirmation text changes. Only an exact, case-sensitive match with the
	/// shown name sets the run button's layer to 8, stores the text and turns the input blue. Any
	/// other text puts the layer back to 0 and restores the default color, but leaves m_InputText
	/// as it was.
	/// </summary>
	public void ResetText_changed(string text)
	{
		Debug.Log("!!!!Text : " + text);
		if (text.Equals(reset_randtext.Text))
		{
			reset_run.gameObject.layer = 8;
			m_InputText = text;
			GalrarexHub.DeviceSetResetConfirmInputTextColor(GalrarexHub.blueColor);
		}
		else
		{
			reset_run.gameObject.layer = 0;
			GalrarexHub.DeviceSetResetConfirmInputTextColor(GalrarexHub.resetDefaultColor);
		}
	}

	/// <summary>
	/// Polls once per frame until VillageInitializer exists and reports Complete, then takes the
	/// current language as the starting choice.
	/// </summary>
	private IEnumerator Initialize()
	{
		while (VillageInitializer.instance == null)
		{
			yield return 0;
		}
		while (!VillageInitializer.instance.Complete)
		{
			yield return 0;
		}
		langType = GlobalOptions.SelectedLanguage;
		OnClick_TabOptions();
		// With KRW currency the language tab stays disabled and no server request is made.
		if (DRATADEXHubAndroid.CURRENCY == "KRW")
		{
			lang_tab.controlIsEnabled = false;
			yield break;
		}
		// Otherwise common config 3 decides, and the loop waits until the reply's packet bundle
		// arrives. The tab is enabled only when the config data is exactly "on".
		ServerReply reply = RequestInterface.Req_GetCommonConf(3);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		string data = reply.packetBundle.config.data;
		if (data == "on")
		{
			lang_tab.controlIsEnabled = true;
		}
		else
		{
			lang_tab.controlIsEnabled = false;
		}
	}

	/// <summary>
	/// Resets all seven language radio buttons to state 1, then puts only the one matching langType
	/// in state 0. The tab therefore shows the staged choice rather than the saved one.
	/// </summary>
	public void OnClick_TabLang()
	{
		lang_chh.SetState(1);
		lang_chs.SetState(1);
		lang_eng.SetState(1);
		lang_fr.SetState(1);
		lang_ger.SetState(1);
		lang_jpn.SetState(1);
		lang_kor.SetState(1);
		if (langType == LanguageType.CHH)
		{
			lang_chh.SetState(0);
		}
		if (langType == LanguageType.CHS)
		{
			lang_chs.SetState(0);
		}
		if (langType == LanguageType.ENG)
		{
			lang_eng.SetState(0);
		}
		if (langType == LanguageType.FR)
		{
			lang_fr.SetState(0);
		}
		if (langType == LanguageType.GER)
		{
			lang_ger.SetState(0);
		}
		if (langType == LanguageType.JPN)
		{
			lang_jpn.SetState(0);
		}
		if (langType == LanguageType.KOR)
		{
			lang_kor.SetState(0);
		}
	}

	/// <summary>
	/// Each language button only stages a choice; nothing is applied until OnClick_Close.
	/// </summary>
	public void OnClick_LangChh()
	{
		langType = LanguageType.CHH;
	}

	public void OnClick_LangChs()
	{
		langType = LanguageType.CHS;
	}

	public void OnClick_LangEng()
	{
		langType = LanguageType.ENG;
	}

	public void OnClick_LangFr()
	{
		langType = LanguageType.FR;
	}

	public void OnClick_LangGer()
	{
		langType = LanguageType.GER;
	}

	public void OnClick_LangJpn()
	{
		langType = LanguageType.JPN;
	}

	public void OnClick_LangKor()
	{
		langType = LanguageType.KOR;
	}

	public void OnClick_TabOptions()
	{
	}

	/// <summary>
	/// Each toggle saves the option and applies it at once to the sound pool or the device push
	/// setting.
	/// </summary>
	public void OnClick_MusicOn()
	{
		GlobalOptions.SetMusicOption(true);
		SoundPoolManager.instance.SetMusicOn(true);
	}

	public void OnClick_MusicOff()
	{
		GlobalOptions.SetMusicOption(false);
		SoundPoolManager.instance.SetMusicOn(false);
	}

	public void OnClick_SoundsOn()
	{
		Debug.Log("OnClick_SoundsOn");
		GlobalOptions.SetSoundsOption(true);
		SoundPoolManager.instance.SetSoundsOn(true);
	}

	public void OnClick_SoundsOff()
	{
		Debug.Log("OnClick_SoundsOff");
		GlobalOptions.SetSoundsOption(false);
		SoundPoolManager.instance.SetSoundsOn(false);
	}

	public void OnClick_PushOn()
	{
		GlobalOptions.SetPushOption(true);
		DRATADEXPushScripts.DeviceSetPushOption(true);
	}

	public void OnClick_PushOff()
	{
		GlobalOptions.SetPushOption(false);
		DRATADEXPushScripts.DeviceSetPushOption(false);
	}

	/// <summary>
	/// Closes the options page first, committing any staged language. It then clears preloaded
	/// data, treasure objects, touch listeners and any avatar processing, and resets debug
	/// experience values and the default male and female avatar parts. Finally it unlocks input,
	/// drops the saved last login and reloads the base scene with close cleanup skipped. The avatar
	/// step runs only when CharacterMoveHandler.instance is not null.
	/// </summary>
	public void OnClick_Logout()
	{
		ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);
		ProgressPanelHandler.instance.OpenProgress(string.Empty);
		OnClick_Close();
		PreLoader.instance.AllClear();
		TreasureObjectManager.instance.OnDestory();
		PlaceableTouchManager.instance.ReleaseListener();
		if (CharacterMoveHandler.instance != null)
		{
			AvatarController avatarController = CharacterMoveHandler.instance.avatarController;
			avatarController.ClearAllProcessing();
		}
		AssetBundleManager.instance.dynamic_assetbundle_map.Clear();
		AccountDataStore.accountData.dbg_exp = -1;
		AccountDataStore.accountData.dbg_lastexp = -1;
		AccountDataStore.accountData.dbg_exp_max = 0;
		AvatarDataStore.SetAvatar_hair(Gender.Male, 7001, 1);
		AvatarDataStore.SetAvatar_face(Gender.Male, 7017, 1);
		AvatarDataStore.SetAvatar_body(Gender.Male, 7049);
		AvatarDataStore.SetAvatar_hair(Gender.Female, 7009, 1);
		AvatarDataStore.SetAvatar_face(Gender.Female, 7025, 1);
		AvatarDataStore.SetAvatar_body(Gender.Female, 7058);
		AvatarDataStore.SetAvatar_hat(Gender.Male, 0);
		AvatarDataStore.SetAvatar_acc1(Gender.Male, 0);
		AvatarDataStore.SetAvatar_acc2(Gender.Male, 0);
		AvatarDataStore.SetAvatar_hat(Gender.Female, 0);
		AvatarDataStore.SetAvatar_acc1(Gender.Female, 0);
		AvatarDataStore.SetAvatar_acc2(Gender.Female, 0);
		AvatarDataStore.DelectedSelectAvatar();
		InputDataManagerReal.instance.ClearAll();
		InputDataManagerReal.instance.IsLocked = false;
		EzPageLoader.skipCloseCleanup = true;
		PlayerPrefs.DeleteKey("Last_Login");
		SceneLoadFunctions.instance.LoadLevel("Scene_Base");
	}

	/// <summary>
	/// Requests account deletion with input blocked until the reply arrives, then runs the same
	/// reset and scene reload as OnClick_Logout. It skips the progress panel, the preloaded,
	/// treasure and touch cleanup, and removal of the last login key.
	/// </summary>
	private IEnumerator OnClick_Logout_()
	{
		int key = InputDataManagerReal.instance.BlockInput();
		ServerReply reply = RequestInterface.Req_AccountDelete();
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(key);
		ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);
		OnClick_Close();
		AssetBundleManager.instance.dynamic_assetbundle_map.Clear();
		AccountDataStore.accountData.dbg_exp = -1;
		AccountDataStore.accountData.dbg_lastexp = -1;
		AccountDataStore.accountData.dbg_exp_max = 0;
		AvatarDataStore.SetAvatar_hair(Gender.Male, 7001, 1);
		AvatarDataStore.SetAvatar_face(Gender.Male, 7017, 1);
		AvatarDataStore.SetAvatar_body(Gender.Male, 7049);
		AvatarDataStore.SetAvatar_hair(Gender.Female, 7009, 1);
		AvatarDataStore.SetAvatar_face(Gender.Female, 7025, 1);
		AvatarDataStore.SetAvatar_body(Gender.Female, 7058);
		AvatarDataStore.SetAvatar_hat(Gender.Male, 0);
		AvatarDataStore.SetAvatar_acc1(Gender.Male, 0);
		AvatarDataStore.SetAvatar_acc2(Gender.Male, 0);
		AvatarDataStore.SetAvatar_hat(Gender.Female, 0);
		AvatarDataStore.SetAvatar_acc1(Gender.Female, 0);
		AvatarDataStore.SetAvatar_acc2(Gender.Female, 0);
		AvatarDataStore.DelectedSelectAvatar();
		InputDataManagerReal.instance.ClearAll();
		InputDataManagerReal.instance.IsLocked = false;
		EzPageLoader.skipCloseCleanup = true;
		SceneLoadFunctions.instance.LoadLevel("Scene_Base");
	}

	private void Logout()
	{
		EzPageLoader.skipCloseCleanup = true;
		SceneLoadFunctions.instance.LoadLevel("Scene_Base");
	}

	/// <summary>
	/// Opens a help page chosen by market name, with a fallback page for any market not listed.
	/// </summary>
	public void OnClick_Help()
	{
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("tstore"))
		{
			GalrarexHub.DeviceOpentheSafari("http://help.example/r?c=2153");
		}
		else if (DRATADEXHubAndroid.MARKET_NAME.Equals("olleh"))
		{
			GalrarexHub.DeviceOpentheSafari("http://help.example/r?c=3030");
		}
		else if (DRATADEXHubAndroid.MARKET_NAME.Equals("oz"))
		{
			GalrarexHub.DeviceOpentheSafari("http://help.example/r?c=3031");
		}
		else if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global"))
		{
			GalrarexHub.DeviceOpentheSafari("http://help.example/r?c=3278");
		}
		else
		{
			GalrarexHub.DeviceOpentheSafari("http://help.example/r?c=3280");
		}
	}

	/// <summary>
	/// First step of the reset flow: shows an OK confirm whose yes delegate is the private overload
	/// below.
	/// </summary>
	public void OnClick_Reset()
	{
		ConfirmController confirmController = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
		confirmController.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(138));
		confirmController.SetDelegate_yes(OnClick_Reset);
	}

	/// <summary>
	/// Uses the account name as the text the player must retype and shows the reset panel and the
	/// native text view. The run button starts at layer 0 until ResetText_changed sees a match.
	/// </summary>
	private void OnClick_Reset(IUIObject obj)
	{
		randtext_ = AccountDataStore.accountData.Name;
		reset_randtext.Text = randtext_;
		reset_description.Text = LanguagePack.Lang.MsgString(137);
		option_panelmanager.BringInImmediate(reset_panel);
		reset_run.gameObject.layer = 0;
		GalrarexHub.DeviceShowOrHideResetConfirmTextview(true);
	}

	/// <summary>
	/// The native text view is hidden before the request. The coroutine is started by name and is
	/// stopped by StopAllCoroutines in OnClick_Close.
	/// </summary>
	public void OnClick_ResetCompleted()
	{
		GalrarexHub.DeviceShowOrHideResetConfirmTextview(false);
		StartCoroutine("OnClick_ResetCompleted_");
	}

	private IEnumerator OnClick_ResetCompleted_()
	{
		ServerReply reply = RequestInterface.Req_AccountReset(m_InputText);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		// Answer value 1 leads to the full logout; any other value shows message 163 in an
		// information dialog and leaves the reset panel up.
		if (reply.packetBundle.answer.val == 1)
		{
			OnClick_Logout();
			yield break;
		}
		ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		con.SetHideYesBtn(false);
		con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(163));
	}

	/// <summary>
	/// Clears the typed text, returns to the game option panel and hides the native text view.
	/// </summary>
	public void OnClick_ResetCancle()
	{
		reset_textfield.Text = string.Empty;
		option_panelmanager.BringInImmediate(option_gameoption);
		GalrarexHub.DeviceShowOrHideResetConfirmTextview(false);
	}

	public void OnClick_Terms()
	{
		Debug.Log("!!!!OnClick_Terms");
		// Requires a scene object named AndroidCallback that carries the user agreement script.
		GameObject gameObject = GameObject.Find("AndroidCallback");
		DRATADEXActiveUserScript component = gameObject.GetComponent<DRATADEXActiveUserScript>();
		component.ShowUserAgreement();
	}

	/// <summary>
	/// Picks the support address from the saved language, not the staged langType, so a language
	/// chosen but not yet closed has no effect here. Languages without their own address use the
	/// global one.
	/// </summary>
	public void OnClick_HelpTab()
	{
		if (GlobalOptions.SelectedLanguage == LanguageType.CHH)
		{
			CS_MailText.Text = "CS : " + CS_CHH;
		}
		else if (GlobalOptions.SelectedLanguage == LanguageType.CHS)
		{
			CS_MailText.Text = "CS : " + CS_CHS;
		}
		else if (GlobalOptions.SelectedLanguage == LanguageType.KOR)
		{
			CS_MailText.Text = "CS : " + CS_KR;
		}
		else if (GlobalOptions.SelectedLanguage == LanguageType.JPN)
		{
			CS_MailText.Text = "CS : " + CS_JP;
		}
		else
		{
			CS_MailText.Text = "CS : " + CS_GLOBAL;
		}
	}
}
