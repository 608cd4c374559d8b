/*
 * Runs the login title scene and hands off to the game scenes. Start checks the network, waits for
 * the patcher's alert, and initialises the hub. It then starts a temp-user or regular auto-login
 * based on the saved Last_Login value. Start_AutoLogin_ collects that result, runs the client and
 * resource patches, shows notices, and either connects to the game server or shows the
 * touch-to-start panel. The button handlers (ConnectHub, ConnectHub_TempUser, UserLogout, Join)
 * start coroutines that poll GalrarexHub.HubCallbackHandler once a frame for up to 30 real seconds
 * through the shared successConnectGalrarexHub flag. StartIndicator and StopIndicator bracket
 * those waits, and Join_ ends the scene by loading the village or avatar-select level.
 */
using UnityEngine;
using System.Collections;
using LanguagePack;
using Debug = UnityEngine.Debug; 

public class BaseLoginHandlerWithHub : MonoBehaviour
{
    #region [ SingleTon ]
    /// <summary>
    /// Awake sets this to the newest instance. The instance property returns null while
    /// SceneLoadFunctions.LoadStarted is true, so callers that run during a scene load get nothing
    /// instead of this title-scene object.
    /// </summary>
    private static BaseLoginHandlerWithHub s_Instance = null;
    public static BaseLoginHandlerWithHub instance
    {
        get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
    }
    #endregion

    /// <summary>
    /// Stays false until ConnectedToGameServer has loaded an existing avatar's data once. The four
    /// inventory Connect calls receive its value, so the first load passes false and any later
    /// reconnect in this object passes true.
    /// </summary>
    public bool loginIn_ = false;
    /// <summary>
    /// Marks that the current Escape release has already been handled. OnGUI sets it on the first
    /// handled key-up and clears it on the next key-down.
    /// </summary>
    private bool keyUp = false;

    private void Awake()
    {
        s_Instance = this;
    }

    /// <summary>
    /// Does nothing until the not-logged-in branch of Start_AutoLogin_ sets completeLoadTitleScene;
    /// Join_ clears it again before loading the next scene. While it is set, every frame keeps the
    /// shown panel in step with the hub: a login finished through the hub's own UI moves to
    /// gameStartPanel, and a hub logout moves back to selectAccessPanel.
    /// </summary>
    private void Update()
    {
        if (completeLoadTitleScene == false)
            return;
        
        if (GalrarexHub.HubIsLogin() && (currentPanel != gameStartPanel))
        {
            // Hides the native ID and password inputs. The zero coordinates are passed only
            // because the call takes positions even when hiding.
            GalrarexHub.DeviceAccountDataInputHide(true, Vector2.zero.x, Vector2.zero.y, Vector2.zero.x, Vector2.zero.y);
            mainPanelManager.BringIn(gameStartPanel);
            currentPanel = gameStartPanel;

			// iTypeTempUserLogin is 0 for a temp-user session and 1 for a regular account. When a
			// regular login succeeds while a temp user is still stored, that temp user is removed.
			// ConnectedToGameServer later sends this value to the server, and Join_ saves it as
			// Last_Login.
			if ( GalrarexHub.HubIsLoginTempUser() == true )
				iTypeTempUserLogin = 0;
			else if ( GalrarexHub.HubHasTempUser() == true )
			{
				iTypeTempUserLogin = 1;
				GalrarexHub.HubRemoveTempUser();
			}
        }
        else if(!GalrarexHub.HubIsLogin() && (currentPanel == gameStartPanel))
        {    
            mainPanelManager.BringIn(selectAccessPanel);
            currentPanel = selectAccessPanel;
        }

    }

	/// <summary>
	/// OnGUI can run several times per frame, once per GUI event, and GetKeyUp stays true for the
	/// whole frame. The keyUp flag therefore lets each Escape release act only once.
	/// </summary>
	private void OnGUI()
    {
        #region Prevent DoubleTouch For BackKey
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            keyUp=false;
            return;
        }

        if(Input.GetKeyUp(KeyCode.Escape))
        {
            if (keyUp == true)
                return;
            keyUp = true;        

            // The hub is told about every handled back key. The exit popup opens only if
            // InputDataManagerReal is not blocked after that call.
            GalrarexHub.DeviceSendBackKeyCallback();
            //HUB 팝업이 뜨는 상황에서 백키로 인풋 블락이 가능하니
            if(InputDataManagerReal.instance.IsBlocked )
                return;

            GalrarexHub.DeviceOpenExitPopup();
        }
        
        #endregion

    }

    #region Variable 

    public bool IsConnectedToNetwork = false;
    /// <summary>
    /// Join_ sets this, and the shown code clears it only when ConnectedToGameServer times out.
    /// While it is true, Join returns at once, so repeated taps on the start button start a single
    /// Join_.
    /// </summary>
    private bool joinning = false;
    private bool successInitGalrarexHub = false;
    /// <summary>
    /// Result flag shared by every hub wait loop in this class. A loop clears it, or relies on
    /// Start having set it, and then stores HubCallbackHandler's return each frame until the return
    /// is true or 30 seconds pass.
    /// </summary>
    private bool successConnectGalrarexHub = false;
    private bool completeLoadTitleScene = false; 

    public bool isLoginGalrarexHub = false;
    public bool isCompletePatchedFile = false;
    /// <summary>
    /// Static, so it is shared by all instances and outlives this object. After a failed regular
    /// login, ConnectedHub_ reads it to choose message 192 and then clears it.
    /// </summary>
    public static bool isLockedUser = false;
    /// <summary>
    /// While this is true after the client patch, Start_AutoLogin_ waits with the indicator
    /// stopped.
    /// </summary>
    public bool isLoad_Agreement = false;

	public UIPanelManager mainPanelManager = null;
	public UIPanel touchTheScreenPanel = null;
	public UIPanel selectAccessPanel = null;
    public UIPanel galrarexHubLoginPanel = null;
    public UIPanel gameStartPanel = null;
    public UIPanel errPopUp_Invalid = null;
    public UIPanel updatePopUpPanel = null;
    public UIPanel dummyPanel = null;
    /// <summary>
    /// The panel this class last brought in, set by hand after each BringIn because
    /// mainPanelManager is never queried. Update compares it with gameStartPanel, and
    /// ReconnectedToNetwork uses it to choose between reopening the ID/password panel and rerunning
    /// Start.
    /// </summary>
    private UIPanel currentPanel = null;

    public UIProgressBar currentProgress;
    public UIImageLabel input_id_imagelabel;
    public UIImageLabel input_pw_imagelabel;
    public UIButton LikeBtn = null;
    public SpriteText messageErr = null;
    public SpriteText progressMsgText = null;
    public SpriteText progressInforText = null;
    public SpriteText version = null;
    public SpriteText max_download_patchfile = null;
    public SpriteText downloaded_patchfile = null;
    /// <summary>
    /// Starts at 1 (regular account) until a login flow or Update sets it.
    /// </summary>
    public int iTypeTempUserLogin = 1;

    public UIImageLabel mGRB=null;
    public Transform corpRoot_;
    
    #endregion

    #region Galrarex Hub Method 

    /// <summary>
    /// Runs as a coroutine. Each early failure shows a message and ends it with the rest of the
    /// login undone: no network, no patcher alert within 30 seconds, or an alert level above 0.
    /// ReconnectedToNetwork can start it again from the top.
    /// </summary>
    IEnumerator Start()
    {
        joinning = false;
        isLoginGalrarexHub = false;
        isCompletePatchedFile = false;
        successInitGalrarexHub = false;
        successConnectGalrarexHub = false;

        //키보드 옵션
        iPhoneKeyboard.hideInput = true;
        if (URLS.FORSALE == false)
        {
            WritedVer();
        }

        if (GlobalOptions.SelectedLanguage == LanguageType.KO)
        {
            // For the Korean language only, mGRB and everything under corpRoot_ go to layer 0 and
            // dummyPanel is shown for two seconds. They then return to layer 8 and the panel is
            // dismissed, all before any login work begins.
            mGRB.gameObject.layer = 0;
            GameobjectPlaceUtil.SetLayerRecursively(corpRoot_, 0);
            mainPanelManager.BringInImmediate(dummyPanel);
            yield return new WaitForSeconds(2.0f);
            mGRB.gameObject.layer = 8;
            GameobjectPlaceUtil.SetLayerRecursively(corpRoot_, 8);
            mainPanelManager.DismissImmediate();
        }

        ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Login);


        Debug.Log("Start BaseLoginHandlerWithHub");
        StartIndicator();

        //install Mopub

        Debug.Log("Mopub");
        // Join_ sets adAlreadyInit. When it is already true at this point, the two
        // DRATADEXMopubScript calls are repeated here.
        if (GalrarexHub.adAlreadyInit)
        {
            DRATADEXMopubScript.DeviceMoPubIsHidden(true);
            DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);
        }
        
        Debug.Log("GRB");

        #region Checking Network 
        if(GlobalOptions.SelectedLanguage!=LanguageType.KO)
        {
            mGRB.gameObject.SetActiveRecursively(false);
        }

        Debug.LogError("Checking network");
        // Without a network the coroutine stops here, with the indicator stopped and the error
        // popup shown.
        IsConnectedToNetwork = GalrarexHub.DeviceIsConnectedToNetwork();
        if (IsConnectedToNetwork == false)
        {
            StopIndicator();
            messageErr.Text = "Network is not connected.";
            mainPanelManager.BringIn(errPopUp_Invalid);
            yield break;
        }
        Debug.LogError("Network connected");
        #endregion;

        // The wait uses realtimeSinceStartup, so a changed Time.timeScale does not stretch the
        // 30-second limit. For example, if the alert arrives at 12.3 s the loop exits with
        // elapsedTime 12.3 and the timeout branch is skipped.
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        while (!Patcher.AlertReceived && elapsedTime < 30f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;

            yield return 0;
        }

        if (elapsedTime >= 30f)
        {
            messageErr.Text = Lang.MsgString(44);
            mainPanelManager.BringIn(errPopUp_Invalid);
            StopIndicator();
            yield break;
        }
        
        Debug.LogError("Patcher.AlertNoti.level : " + Patcher.AlertNoti.level);
        // Any level above 0 ends the login here. Type 0 shows the notice with only the message and
        // URL. Any other type first resets the level to 0 and also passes "0_Base" and "Start" to
        // the alert call.
        if (Patcher.AlertNoti.level > 0)
        {
            StopIndicator();
            if (Patcher.AlertNoti.type == 0)
            {
                GalrarexHub.DeviceAlertViewDelegate(
                    "Notice",
                    Patcher.AlertNoti.msg,
                    Patcher.AlertNoti.url,
                    false,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null
                    );
            }
            else
            {
                /*단순 점검 Noti로만 보여줄 경우*/
                Patcher.AlertNoti.level = 0;
                GalrarexHub.DeviceAlertViewDelegate(
                    "Notice",
                    Patcher.AlertNoti.msg,
                    Patcher.AlertNoti.url,
                    false,
                    null,
                    null,
                    null,
                    "0_Base",
                    "Start",
                    null
                );
            }
            yield break;
        }

        // NoticeSetting is fixed, so StartProgress always receives false ("Right" is not "Left")
        // and 0.
        string[] NoticeSetting = new string[2];
        NoticeSetting[0] = "Right";
        NoticeSetting[1] = "0";

        // If this returns false, Start_AutoLogin_ is never started and Start ends with the
        // indicator still running.
        successInitGalrarexHub = GalrarexHub.StartProgress(NoticeSetting[0]=="Left"?true:false, int.Parse(NoticeSetting[1]));

        SnsManager.SnsFacebookInitialize();

        // Last_Login is saved by the login coroutines and by Join_. A value of 0 unlocks and logs
        // in the stored temp user; any other value locks a stored, unlocked temp user and starts
        // the regular auto-login. For example, Last_Login 1 with an unlocked temp user locks that
        // temp user, then calls HubAutoLogin. These calls only start the login; Start_AutoLogin_
        // reads the result through HubCallbackHandler.
        if(PlayerPrefs.HasKey("Last_Login") == true && GalrarexHub.HubIsLogin() == false && GalrarexHub.HubIsLoginTempUser() == false)
        {
            int LastLogin = PlayerPrefs.GetInt("Last_Login");
            if(LastLogin == 0)
            {
                Debug.Log("[Unity] Ready For Login TempUser");
                if(GalrarexHub.HubIsLockedTempUser())
                {
                    GalrarexHub.HubSetLockedTempUser(false);
                }
                GalrarexHub.HubLoginTempUser();
            }
            else
            {
                Debug.Log("[Unity] Ready For Login RealUser");
                if(GalrarexHub.HubHasTempUser() && !GalrarexHub.HubIsLockedTempUser())
                {
                    GalrarexHub.HubSetLockedTempUser(true);
                }
                GalrarexHub.HubAutoLogin();
            }
        }
        else if(GalrarexHub.GameNetworkError == true)
        {
            // Presetting the flag to true makes Start_AutoLogin_ skip its callback wait entirely.
            // In the final branch the hub is logged out and Start_AutoLogin_ waits for that
            // logout's callback instead.
            GalrarexHub.GameNetworkError = false;
            successConnectGalrarexHub = true;
        }
        else
        {
            GalrarexHub.HubLogout();
            successConnectGalrarexHub = false;
        }

        if(successInitGalrarexHub)
        {
            StartCoroutine("Start_AutoLogin_");
        }
    }

    /// <summary>
    /// Continues Start after the hub starts. It waits for the hub callback, patches the client,
    /// waits for the terms UI, and patches resources. It then loads notices and picks the login or
    /// touch-to-start panel. Each wait loop yields one frame per pass.
    /// </summary>
    IEnumerator Start_AutoLogin_()
    {
        float fMount = 0.01f;
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        
        // When Start has already set successConnectGalrarexHub to true, this loop does not run at
        // all.
        while(!successConnectGalrarexHub && elapsedTime < 30f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            successConnectGalrarexHub = GalrarexHub.HubCallbackHandler();

            yield return 0;
        }

        if(elapsedTime >= 30f)
        {
            messageErr.Text = Lang.MsgString(44);
            mainPanelManager.BringIn(errPopUp_Invalid);
            StopIndicator();
            yield break;
        }

        if(GlobalOptions.PushOption)
        {
            DRATADEXPushScripts.DeviceSetPushOption(true);
        }
        else
        {
            DRATADEXPushScripts.DeviceSetPushOption(false);
        }

        // 로그인 가능 여부 판단
        isLoginGalrarexHub = GalrarexHub.HubIsLogin();

        // The login state was read just above, before patching. The final branch of this coroutine
        // uses that value however long patching takes.
        DontDestroyRoot.StartPatch();

        // This wait has no time limit. It ends only when the patcher reports that its version
        // check has finished.
        while(!Patcher.CheckVersion)
        {
            //while을 통한 패치 체크 완료 대기
            yield return 0;
        }

        Debug.Log("[Unity] New Version : " + Patcher.HasNewVersion);
        // The patch note's '#' marks become line breaks, so "Fixes#Balance" shows on two lines.
        // Progress 0.456 becomes (int)45.6 = 45, shown as "45%", beside the downloaded count and
        // "/ " plus the total file count.
        if(Patcher.HasNewVersion)
        {
            string note = Patcher.PatchNote;
            string patchnote = note.Replace("#","\n");

            mainPanelManager.BringIn(updatePopUpPanel);

            GalrarexHub.DevicePatchNoteSwitchHide(1);
            GalrarexHub.DeviceSetPatchNote(patchnote);
            progressInforText.Text = "Downloading";
            StopIndicator();
            max_download_patchfile.Text = "/ " + Patcher.MaxPatchFiles.ToString();  
                  
            while(!DontDestroyRoot.PatchCompleted)
            {
                currentProgress.Value = Patcher.PatchProgress;
                progressInforText.Text = ((int)(currentProgress.Value * 100.0f)).ToString() + "%";
                downloaded_patchfile.Text = string.Empty + Patcher.DownloadedPatchFiles;
                yield return 0;
            }

            currentProgress.Value = 1f;
            yield return new WaitForSeconds(0.5f);

            // Both flags are reset after a download. Once reset, the wait after StartResourcePatch
            // blocks until CheckVersion is set true again.
            Patcher.CheckVersion = false;
            Patcher.HasNewVersion = false;
            StartIndicator();
        }

        // These waits run whether or not an update was downloaded, so the coroutine always
        // continues after a finished patch.
        while(!DontDestroyRoot.Exist)
        {
            yield return 0;
        }

        while (!DontDestroyRoot.PatchCompleted)
        {
            yield return 0;
        }


        #region 이용약관 UI 로딩 부분 (배포: 이용약관UI패치이후, 모바일 숨김작업전)
        Debug.Log("[Unity] Load User AgreementLoader : " + isLoad_Agreement);

        // Hides the native patch-note view and dismisses the update panel before the terms check.
        GalrarexHub.DevicePatchNoteSwitchHide(0);
        mainPanelManager.Dismiss();

        //패치유도+다운로드가 일어났으니 이용약관 UI로딩까지 대기 후 진행한다!
        if (isLoad_Agreement)
        {
            //이용약관 UI는 Indicator 가릴 필요 없으니 꺼주고 이용약관 안에서 꺼줄 때 다시 이용약관UI 보하게 해두자!
            StopIndicator();
            while (isLoad_Agreement)
            {
                yield return 0;
            }
            yield return 0;//이용약관UI Dismiss의 StopIndicator보다 나중에 Start 실행되도록 처리
            StartIndicator();
            yield return 0;//이용약관UI Dismiss최적화 대기 처리했어도 Stop 후 Start 보장
        }
        #endregion

        //Client Resource 확인 및 DownLoad

        DontDestroyRoot.StartResourcePatch();

        // Same wait as the client patch, now for the resource patch started just above.
        while(!Patcher.CheckVersion)
        {//리소스 패치 체크 
            yield return 0;

        }

        // The resource update is shown like the client update. This branch does not restart the
        // indicator.
        if(Patcher.HasNewVersion)
        {
            string note = Patcher.PatchNote;
            string patchnote = note.Replace("#","\n");

            mainPanelManager.BringIn(updatePopUpPanel);

            GalrarexHub.DevicePatchNoteSwitchHide(1);
            GalrarexHub.DeviceSetPatchNote(patchnote);
            progressInforText.Text = "Downloading";
            StopIndicator();
            max_download_patchfile.Text = "/ " + Patcher.MaxPatchFiles.ToString(); 
            
            while(!DontDestroyRoot.PatchCompleted)
            {
                currentProgress.Value = Patcher.PatchProgress;
                progressInforText.Text = ((int)(currentProgress.Value * 100.0f)).ToString() + "%";
                downloaded_patchfile.Text = string.Empty + Patcher.DownloadedPatchFiles;
                yield return 0;
            }
            currentProgress.Value = 1f;
            yield return new WaitForSeconds(0.5f);

            Patcher.CheckVersion = false;
            Patcher.HasNewVersion = false;
        }

        while(!DontDestroyRoot.PatchCompleted)
        {
            yield return 0;

        }

        //LoadData Patch
        PreLoader.instance.Init();

        GalrarexHub.DevicePatchNoteSwitchHide(0);
        mainPanelManager.Dismiss();
        
        #region Notice
        Debug.Log("Check Notice");
        ServerReply reply;
        // The loop ends when the reply bundle arrives or an error is reported. On an error the
        // bundle stays null, the notice block is skipped, and login continues.
        reply = RequestInterface.Req_NoticeMsgs();
        
        while (reply.packetBundle == null && reply.errorReported == false)
        {
            yield return 0;
        }

        // 공지 메시지 
        if (reply.packetBundle != null)
        {
            // Each notice's toDate is compared as a string with this device time string.
            string curDate = GalrarexHub.DeviceGetCurrentTimeString();
            Debug.Log("Current Timestring : " + curDate);
            string noticemsg = string.Empty;

            if (PlayerPrefs.HasKey("Notice_ID"))
                Debug.LogWarning("Notice_ID " + PlayerPrefs.GetInt("Notice_ID"));

            // Messages are checked in the order the server sent them. Their texts are joined into
            // one string shown in a single notice window.
            for (int i = 0; i < reply.packetBundle.noticemsgs.msgs.Length; i++)
            {
                PacketBundle.noticemsg_ msg = reply.packetBundle.noticemsgs.msgs[i];

                // A message is skipped when the current time string sorts after its toDate string.
                if (curDate.CompareTo(msg.toDate) > 0)
                    continue;

                // Messages whose isAlways is exactly "true" are added on every launch and leave
                // Notice_ID unchanged. For both kinds, only the seven listed languages add text;
                // any other selected language adds nothing.
                if (msg.isAlways.Equals("true"))
                {
                    if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.KO)
                    {
                        noticemsg += msg.msg_ko;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.CHS)
                    {
                        noticemsg += msg.msg_chs;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.CHH)
                    {
                        noticemsg += msg.msg_chh;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.EN)
                    {
                        noticemsg += msg.msg_en;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.FR)
                    {
                        noticemsg += msg.msg_fr;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.DE)
                    {
                        noticemsg += msg.msg_de;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.JP)
                    {
                        noticemsg += msg.msg_jp;
                    }
                }
                else if (PlayerPrefs.HasKey("Notice_ID") == false || PlayerPrefs.GetInt("Notice_ID") < msg.id)
                {
                    // A non-always message is added only when its id is above the saved Notice_ID,
                    // or when no id has been saved yet.
                    if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.KO)
                    {
                        noticemsg += msg.msg_ko;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.CHS)
                    {
                        noticemsg += msg.msg_chs;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.CHH)
                    {
                        noticemsg += msg.msg_chh;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.EN)
                    {
                        noticemsg += msg.msg_en;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.FR)
                    {
                        noticemsg += msg.msg_fr;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.DE)
                    {
                        noticemsg += msg.msg_de;
                    }
                    else if (GlobalOptions.SelectedLanguage == LanguagePack.LanguageType.JP)
                    {
                        noticemsg += msg.msg_jp;
                    }

                    // Notice_ID is saved after each message that is shown. With a saved 5 and ids
                    // arriving as 4, 6, 7: 4 is skipped, 6 is shown and saved, and 7 is shown
                    // because 6 < 7. If the ids arrive as 7 then 6, only 7 is shown.
                    PlayerPrefs.SetInt("Notice_ID", msg.id);
                    PlayerPrefs.Save();
                }

                // Once any text has been gathered, each later message that passes the date check
                // adds a newline, even if it added no text of its own.
                if (noticemsg.Length > 0)
                {
                    noticemsg += "\n";
                }
            }
            Debug.LogWarning("Notice Msg: " + noticemsg);
            if (noticemsg.Length > 0)
            {
                GalrarexHub.setNoticeStr(noticemsg);
                // The text reaches the notice prefab through GalrarexHub.setNoticeStr. The prefab
                // is the pad version on pads and the phone version otherwise.
                if (AndroidDevice.IsPad)
                {
                    GameObject.Instantiate(ResourcesBundle.Load("_UIPrefabs/Notice_pad", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                }
                else
                {
                    GameObject.Instantiate(ResourcesBundle.Load("_UIPrefabs/Notice", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                }
            }
        }


        // These ad calls and the BGM run whether or not the notice request succeeded.
        MercurySample.mercuryPlugin.showForNotice("12345678");
        DRATADEXChartboostScript.chartboost.showInterstitial();
        Debug.Log("chartboost show ");
        SoundPoolManager.instance.PlayBGM();
        
        #endregion
        
        // Show as title
        StopIndicator();

        // Uses the login state read before patching. A logged-in user goes straight to the start
        // panel while the game-server connection runs in the background.
        if(isLoginGalrarexHub)
        {
            successConnectGalrarexHub = false;

			if ( GalrarexHub.HubIsLoginTempUser() == true )
				iTypeTempUserLogin = 0;
			else if ( GalrarexHub.HubHasTempUser() == true )
			{
				iTypeTempUserLogin = 1;
				GalrarexHub.HubRemoveTempUser();
			}
            #region Connect to Game server
            // ConnectedToGameServer uses NetworkHandler.instance immediately, so it starts only
            // after that object exists.
            while(NetworkHandler.instance == null)
            {
                yield return 0;
            }
            StartCoroutine("ConnectedToGameServer");
            #endregion

            mainPanelManager.BringIn(gameStartPanel);
            currentPanel = gameStartPanel;
        }
        else
        {
            // Press any key to continue
            completeLoadTitleScene = true;
            // From here, Update takes over panel switching when a login or logout happens through
            // the hub's own UI.
            GalrarexHub.HubShowHubIcon();

            
            //temp 씬 대신 타이틀 화면 패널 있는 타이틀 씬으로 로드함
            mainPanelManager.BringInImmediate(touchTheScreenPanel);
            currentPanel = touchTheScreenPanel;
            successConnectGalrarexHub = false;
        }
    }

    /// <summary>
    /// Reads the credentials held by the hub from its native input fields. If either is null, the
    /// fields are hidden and message 41 is shown.
    /// </summary>
    public void ConnectHub()
    {//로그인 버튼 눌렀을 때 호출 아이디/비밀번호 넘겨줌
        string ID=GalrarexHub.HubGetUserID();
        string PWD = GalrarexHub.HubGetUserPW();
        Debug.Log(ID);
        if (ID == null || PWD == null)
        {
            GalrarexHub.DeviceAccountDataInputHide(true, Vector2.zero.x, Vector2.zero.y, Vector2.zero.x, Vector2.zero.y);
            messageErr.Text = Lang.MsgString(41);
            mainPanelManager.BringIn(errPopUp_Invalid);
        }
        else
        {
            // A stored, unlocked temp user is locked before the regular login starts, as in the
            // other regular-login paths.
            if(GalrarexHub.HubHasTempUser() && !GalrarexHub.HubIsLockedTempUser())
            {
                GalrarexHub.HubSetLockedTempUser(true);
            }
            GalrarexHub.HubLSendUserData(ID, PWD);
            GalrarexHub.HubStartLogin();
            StartCoroutine_Auto(ConnectedHub_());
        }
    }

    /// <summary>
    /// Static, so it can be called without an instance. It only stores the flag that ConnectedHub_
    /// checks after a failed login.
    /// </summary>
    public static void setLockedUserFlag(bool fg)
    {
        if(fg)
        {
            isLockedUser = true;
        }
        else
        {
            isLockedUser = false;
        }
    }

    bool getLockedUserFlag()
    {
        if(isLockedUser == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Waits up to 30 seconds for the login callback. On timeout it does not stop early like the
    /// other waits; it goes on and decides by HubIsLogin, so a timed-out login ends in one of the
    /// failure messages.
    /// </summary>
    private IEnumerator ConnectedHub_()
    {
        StartIndicator();
        successConnectGalrarexHub = false;
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        while(!successConnectGalrarexHub && elapsedTime < 30f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            successConnectGalrarexHub = GalrarexHub.HubCallbackHandler();

            yield return 0;
        }
        GalrarexHub.DeviceAccountDataInputHide(true, Vector2.zero.x, Vector2.zero.y, Vector2.zero.x, Vector2.zero.y);
        isLoginGalrarexHub = GalrarexHub.HubIsLogin();
        StopIndicator();
        if(isLoginGalrarexHub)
        {            
            Debug.Log("[Unity] Connected Galrarex HUB");
            // A successful regular login sets type 1 and Last_Login 1, then connects to the game
            // server. It also passes the hub's numeric user id to the notice and offerwall plugins
            // as a string, so 1234 becomes "1234".
            iTypeTempUserLogin = 1; 
            
            successConnectGalrarexHub = false;

            mainPanelManager.BringIn(gameStartPanel);
            currentPanel = gameStartPanel;

            PlayerPrefs.SetInt("Last_Login", 1);

            StartCoroutine("ConnectedToGameServer");

            int iUnqID = GalrarexHub.HubGetUniqueUserID();
            string uid = iUnqID.ToString();
            MercurySample.mercuryPlugin.showForNotice(uid);

            OfferwallSampleScripts.offerwallPlugin.initialize(uid, false, OfferwallSampleScripts.offerwallCallback);
        }
        else
        {
            // Failures are checked in this order: no network (message 9), then a locked user
            // (message 192, which also clears the flag), then any other failure (message 42).
            IsConnectedToNetwork = GalrarexHub.DeviceIsConnectedToNetwork();
            if (IsConnectedToNetwork == false)
            {
                StopIndicator();
                messageErr.Text = Lang.MsgString(9);
                mainPanelManager.BringIn(errPopUp_Invalid);
                yield break;
            }

            if(getLockedUserFlag())
            {
                messageErr.Text = Lang.MsgString(192);
                mainPanelManager.BringIn(errPopUp_Invalid);
                setLockedUserFlag(false);
            }
            else
            {
                successConnectGalrarexHub = false;
                messageErr.Text = Lang.MsgString(42);
                mainPanelManager.BringIn(errPopUp_Invalid);

                Debug.Log("[Unity] Not Connected Galrarex HUB");
            }
        }
    }

    public void ConnectHub_TempUser()
    {
        StartCoroutine_Auto(ConnectHub_TempUser_());
    }

    /// <summary>
    /// Up to three phases run, each with its own 30-second limit: log out if logged in, create a
    /// temp user if none is stored, then log the temp user in. A logout timeout or a login timeout
    /// ends with message 44. The create phase has no timeout check and moves on to the login.
    /// </summary>
    private IEnumerator ConnectHub_TempUser_()
    {
        StartIndicator();

        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;

        if(GalrarexHub.HubIsLogin() == true)
        {
            GalrarexHub.HubLogout();
            successConnectGalrarexHub = false;
            while(!successConnectGalrarexHub && elapsedTime < 30f)
            {
                elapsedTime = Time.realtimeSinceStartup - startTime;
                successConnectGalrarexHub = GalrarexHub.HubCallbackHandler();
                
                yield return 0;
            }

            if(elapsedTime >= 30f)
            {
                messageErr.Text = Lang.MsgString(44);
                mainPanelManager.BringIn(errPopUp_Invalid);
                StopIndicator();
                yield break;
            }
        }

        // The timer is reset so each phase gets the full 30 seconds.
        startTime = Time.realtimeSinceStartup;
        elapsedTime = 0f;
        if(GalrarexHub.HubHasTempUser() == false)
        {
            Debug.Log("Nothing TempUser Account");
            successConnectGalrarexHub = false;
            GalrarexHub.HubJoinTempUser();
            while(!successConnectGalrarexHub && elapsedTime < 30f)
            {
                elapsedTime = Time.realtimeSinceStartup - startTime;
                successConnectGalrarexHub = GalrarexHub.HubCallbackHandler();
                
                yield return 0;
            }
        }
        // A locked temp user is unlocked before HubLoginTempUser is called.
        if(GalrarexHub.HubIsLockedTempUser())
        {
            GalrarexHub.HubSetLockedTempUser(false);
        }
        GalrarexHub.HubLoginTempUser();
        successConnectGalrarexHub = false;
        startTime = Time.realtimeSinceStartup;
        elapsedTime = 0f;
        while(!successConnectGalrarexHub && elapsedTime < 30f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            successConnectGalrarexHub = GalrarexHub.HubCallbackHandler();
            
            yield return 0;
        }

        if(elapsedTime >= 30f)
        {
            messageErr.Text = Lang.MsgString(44);
            mainPanelManager.BringIn(errPopUp_Invalid);
            StopIndicator();
            yield break;
        }
        
        StopIndicator();

        isLoginGalrarexHub = GalrarexHub.HubIsLogin();
        // On success, type 0 and Last_Login 0 are set, so the next Start logs this temp user in
        // again.
        if(isLoginGalrarexHub)
        {
            Debug.Log("[Unity] Connected TempUser Galrarex HUB");
            iTypeTempUserLogin = 0;
            successConnectGalrarexHub = false;

            mainPanelManager.BringIn(gameStartPanel);
            currentPanel = gameStartPanel;

            PlayerPrefs.SetInt("Last_Login", 0);

            StartCoroutine("ConnectedToGameServer");
        }
        else
        {
            Debug.Log("[Unity] Not Connected TempUser Galrarex HUB");
            messageErr.Text = Lang.MsgString(43);
            mainPanelManager.BringIn(errPopUp_Invalid);
        }
    }

    /// <summary>
    /// Opens the game-server session with the hub's identifiers. If an avatar already exists, it
    /// loads the inventory and village data and then connects the four inventories.
    /// </summary>
    private IEnumerator ConnectedToGameServer()
    {
        StartIndicator();

        string devicename_ = SystemInfo.deviceModel;

        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        NetworkHandler.instance.ReStartNetwork();
        AccountDataStore.accountData.Refresh_DK();
        // Sends the hub user id, device id, session key, device identifier, MAC address, the
        // temp-user type, and the device model.
        NetworkHandler.instance.ConnectLoginHub(GalrarexHub.HubGetUniqueUserID(),
												GalrarexHub.HubGetUniqueDeviceID(),
												GalrarexHub.HubGetSessionKey(),
												GalrarexHub.DeviceCurrentDeviceUniqueIdentifier(),
												GalrarexHub.DeviceGetMacAddress(),
												iTypeTempUserLogin,
                                                devicename_);
								

		// Polls Connected once a frame for up to 30 real seconds.
		while(NetworkHandler.instance.Connected == false && elapsedTime < 30f)
		{
			elapsedTime = Time.realtimeSinceStartup - startTime;

            yield return 0;        
		}

        // On timeout the network is restarted and joinning cleared, so Join can be tried again.
        if(elapsedTime >= 30f)
        {
            messageErr.Text = Lang.MsgString(44);
            mainPanelManager.BringIn(errPopUp_Invalid);
            NetworkHandler.instance.ReStartNetwork();
            joinning = false;
            StopIndicator();
            yield break;
        }    
		
		


        // The three requests run in this order. Each starts only after the previous reply's
        // packetBundle is set, and none of these waits has a time limit.
        if (NetworkHandler.instance.AvatarCreated)
        {
            
            StackedPackets.instance.Reset();

            ServerReply reply = null;
            reply = StackedPackets.instance.GetAllInventory();
            while (reply.packetBundle == null)
            {
                yield return 0;
            }
            //Village list Get
            reply = StackedPackets.instance.GetVillageAvatar(NetworkHandler.instance.CID);
            while (reply.packetBundle == null)
            {
                yield return 0;
            }
            reply = StackedPackets.instance.GetVillageDataList(NetworkHandler.instance.CID, StackedPackets.instance.MyVid);
            while (reply.packetBundle == null)
            {
                yield return 0;
            }
         

			// The first connect passes false; any later connect in this object passes true,
			// because loginIn_ is set right after.
			BagsInventory.instance.Connect(loginIn_ == false ? false : true);
			MagicsInventory.instance.Connect(loginIn_ == false ? false : true);
			ClothesInventory.instance.Connect(loginIn_ == false ? false : true);
			CollectionsInventory.instance.Connect(loginIn_ == false ? false : true);

			loginIn_ = true;
        }
        StopIndicator();
    }

    /// <summary>
    /// Hides the native inputs and starts Join_ with the hub's current identifiers, unless a join
    /// is already running.
    /// </summary>
    public void Join()
    {
        if (joinning == true)
            return;
        GalrarexHub.DeviceAccountDataInputHide(true, Vector2.zero.x, Vector2.zero.y, Vector2.zero.x, Vector2.zero.y);

        StartCoroutine_Auto(Join_(GalrarexHub.HubGetUniqueUserID(), 
                                  GalrarexHub.HubGetUniqueDeviceID(), 
                                  GalrarexHub.HubGetSessionKey(), 
                                  GalrarexHub.DeviceCurrentDeviceUniqueIdentifier(), 
                                  GalrarexHub.DeviceGetMacAddress(), 
                                  iTypeTempUserLogin));
    }

    /// <summary>
    /// Saves the session type as Last_Login and writes PlayerPrefs at once, which also stores any
    /// Last_Login set earlier by the login coroutines.
    /// </summary>
    private IEnumerator Join_(int uid, int did, string skey, string udid, string macadress, int type)
    {
        StartIndicator();

        joinning = true;
        GalrarexHub.BlockBecauseNowLoading = true;

        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        currentPanel = gameStartPanel;

        PlayerPrefs.SetInt("Last_Login", type);
        PlayerPrefs.Save();

        ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);

        Debug.Log("AvatarCreated : "+ NetworkHandler.instance.AvatarCreated);

        //install Mopub
        DRATADEXMopubScript.DeviceMoPubIsHidden(true);
        DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);
        // Setting adAlreadyInit makes a later run of Start repeat the two DRATADEXMopubScript
        // calls.
        GalrarexHub.adAlreadyInit = true;

        // Clears the flag so Update stops switching panels during the scene load.
        completeLoadTitleScene = false; 

        // An account with an avatar goes to PetusVillage; one without goes to AvatarSelect.
        if (NetworkHandler.instance.AvatarCreated)
        {
            StopIndicator();
            //계정에 캐릭터 있을 경우
            SceneLoadFunctions.instance.LoadLevel("PetusVillage");
        }
        else
        {
            StopIndicator();
            //계전에 캐릭터 없을 경우   
            SceneLoadFunctions.instance.LoadLevel("AvatarSelect");
        }
        
        //광고 체크
        ServerReply reply = RequestInterface.Req_GetCommonConf(1);
        // After the scene load has started, waits for common config 1 and splits its data on
        // commas.
        while (reply.packetBundle == null)
        {
            yield return 0;
        }
        string temp = reply.packetBundle.config.data;
        if (temp != null)
        {
            string[] AdRewardSwitch = temp.Split(',');
        }
    }


    #region Local Login
   
    /// <summary>
    /// Shows the login panel and places the native ID and password fields over their labels in
    /// top-left screen coordinates. The Y value is pixelHeight minus Unity's bottom-left Y. For
    /// example, an ID label 200 wide at screen x 500 with scale 2 gives x = 500 − 200 + 15 = 315.
    /// With height 40, screen y 600, and pixelHeight 960, it gives y = 960 − 600 − 20 = 340.
    /// </summary>
    public void PressId()
    {
        mainPanelManager.BringInImmediate(galrarexHubLoginPanel);
        currentPanel = galrarexHubLoginPanel;

        Vector3 id_screenpoint_vec = SceneLoader_Login.instance.UiCamera.WorldToScreenPoint(input_id_imagelabel.gameObject.transform.position);
        Vector3 pw_screenpoint_vec = SceneLoader_Login.instance.UiCamera.WorldToScreenPoint(input_pw_imagelabel.gameObject.transform.position);
            
        GalrarexHub.DeviceAccountDataInputHide(false, id_screenpoint_vec.x - (input_id_imagelabel.width * GalrarexHub.DeviceRetinaDisplayScale())/2 + 15, 
                                                    SceneLoader_Login.instance.UiCamera.pixelHeight- id_screenpoint_vec.y - (input_id_imagelabel.height * GalrarexHub.DeviceRetinaDisplayScale())/4, 
                                                    pw_screenpoint_vec.x - (input_pw_imagelabel.width * GalrarexHub.DeviceRetinaDisplayScale())/2 + 15, 
                                                    SceneLoader_Login.instance.UiCamera.pixelHeight - pw_screenpoint_vec.y - (input_pw_imagelabel.height * GalrarexHub.DeviceRetinaDisplayScale())/4);

        // Locks a stored temp user whenever one exists, without first checking whether it is
        // already locked.
        if(GalrarexHub.HubHasTempUser())
        {
            GalrarexHub.HubSetLockedTempUser(true);
        }
    }

    public void Closed_PressId()
    {
        GalrarexHub.DeviceAccountDataInputHide(true, Vector2.zero.x, Vector2.zero.y, Vector2.zero.x, Vector2.zero.y);
    }

    public void PopUp_Err_Invalid_Btn()
    {
        StartCoroutine_Auto(ReconnectedToNetwork());
    }
    
    /// <summary>
    /// Shows the indicator for two seconds. If the login panel was current, it reopens that panel
    /// and re-places the fields with the same math as PressId; otherwise it reruns Start by name
    /// from the beginning.
    /// </summary>
    public IEnumerator ReconnectedToNetwork()
    {
        StartIndicator();
        yield return new WaitForSeconds(2f);
        StopIndicator();

        if (currentPanel != null && currentPanel == galrarexHubLoginPanel)
        {
            mainPanelManager.BringInImmediate(currentPanel);
            Vector3 id_screenpoint_vec = SceneLoader_Login.instance.UiCamera.WorldToScreenPoint(input_id_imagelabel.gameObject.transform.position);
            Vector3 pw_screenpoint_vec = SceneLoader_Login.instance.UiCamera.WorldToScreenPoint(input_pw_imagelabel.gameObject.transform.position);
            
            GalrarexHub.DeviceAccountDataInputHide(false, id_screenpoint_vec.x - (input_id_imagelabel.width * GalrarexHub.DeviceRetinaDisplayScale())/2 +15, 
                                                        SceneLoader_Login.instance.UiCamera.pixelHeight- id_screenpoint_vec.y - (input_id_imagelabel.height * GalrarexHub.DeviceRetinaDisplayScale())/4, 
                                                        pw_screenpoint_vec.x - (input_pw_imagelabel.width * GalrarexHub.DeviceRetinaDisplayScale())/2 + 15, 
                                                        SceneLoader_Login.instance.UiCamera.pixelHeight - pw_screenpoint_vec.y - (input_pw_imagelabel.height * GalrarexHub.DeviceRetinaDisplayScale())/4);
        }
        else
        {
            StartCoroutine("Start");
        }
    }

    /// <summary>
    /// Locks a stored, unlocked temp user before opening the hub's sign-up view.
    /// </summary>
    public void UserSignUp()
    {
        if(GalrarexHub.HubHasTempUser() && !GalrarexHub.HubIsLockedTempUser())
        {    
            GalrarexHub.HubSetLockedTempUser(true);
        }
        GalrarexHub.HubShowSignUp();
    }

    public void Facebook_Like_Btn()
    {
        SnsManager.SnsFacebookLike();
    }

    /// <summary>
    /// The logout starts here, and UserLogout_ waits for its callback.
    /// </summary>
    public void UserLogout()
    {
        StartIndicator();
        GalrarexHub.HubLogout();

        StartCoroutine_Auto(UserLogout_());
    }

    IEnumerator UserLogout_()
    {
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        successConnectGalrarexHub = false;
        
        while(!successConnectGalrarexHub && elapsedTime < 30f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            successConnectGalrarexHub = GalrarexHub.HubCallbackHandler();
            
            yield return 0;
        }

        if(elapsedTime >= 30f)
        {
            messageErr.Text = Lang.MsgString(44);
            mainPanelManager.BringIn(errPopUp_Invalid);
            StopIndicator();
            yield break;
        }
        
        if(GalrarexHub.HubHasTempUser() && !GalrarexHub.HubIsLockedTempUser())
        {
            GalrarexHub.HubSetLockedTempUser(true);
        }

        // When the callback reports no error, the screen returns to selectAccessPanel. Otherwise
        // message 43 is shown.
        if(!GalrarexHub.HubGetReturnCallbackError())
        {
            mainPanelManager.BringInImmediate(selectAccessPanel);
            currentPanel = selectAccessPanel;
            AvatarDataStore.DelectedSelectAvatar();
        }
        else
        {
            messageErr.Text = Lang.MsgString(43);
            mainPanelManager.BringIn(errPopUp_Invalid);
        }
        AvatarDataStore.DelectedSelectAvatar();
        
        StopIndicator();
    }

    public void OnClick_SearchingPasswordView()
    {
        GalrarexHub.HubSearchingPassword();
    }
    /// <summary>
    /// Runs only when a purchase receipt is still stored under iAP_Receipt.
    /// </summary>
    public void UnFinished_iAP()
    {
        if (PlayerPrefs.HasKey("iAP_Receipt") == false)
            return;
        
           Debug.Log("UnFinished_iAP");
           StartCoroutine("UnFinished_iAP_");
    }
    public IEnumerator UnFinished_iAP_()
    {
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;

        string Receipt = PlayerPrefs.GetString("iAP_Receipt");
        // The item comes from the iid saved with the receipt, and the receipt is resent for that
        // item.
        GeneralItem item = MarketDataInterface.GetGeneralItem(PlayerPrefs.GetInt("iAP_iid"));
        ServerReply reply = RequestInterface.Req_ProcPurchase(Receipt, item.iid, 1);
        Debug.Log("tester is Entered BaseLoginHandlerWithHub 1052");
        while (reply.packetBundle == null && elapsedTime < 30f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            yield return 0;
        }

        if (elapsedTime >= 30f)
        {
            messageErr.Text = Lang.MsgString(44);
            mainPanelManager.BringIn(errPopUp_Invalid);
            StopIndicator();
            yield break;
        }

        if (PlayerPrefs.HasKey("iAP_Receipt"))
        {
            // Replies 0 and 1 delete the stored receipt and iid. Any other reply, or a timeout,
            // keeps them, so the next call resends the receipt.
            if (reply.packetBundle.answer.val == 0 || reply.packetBundle.answer.val == 1)
            {
                PlayerPrefs.DeleteKey("iAP_Receipt");
                PlayerPrefs.DeleteKey("iAP_iid");
                PlayerPrefs.Save();
            }
        }
    }

    #endregion




    #region Utility
    /// <summary>
    /// Shows the device busy indicator and locks UI input. StopIndicator reverses both, so a wait
    /// that starts the indicator must end with StopIndicator or the UI stays locked.
    /// </summary>
    public void StartIndicator()
    {
        GalrarexHub.DeviceStartIndicator(0f, 0f);

        UIManager.instance.LockInput();
    }

    public void StopIndicator()
    {
        GalrarexHub.DeviceStopIndicator();
        UIManager.instance.UnlockInput();
    }

    void WritedVer()
    {
    }
    #endregion
   
    #endregion //Galrarex Hub Method
}
