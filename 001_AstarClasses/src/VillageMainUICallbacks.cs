/*
 * Drives the village main screen's UI. It opens feature pages through EzPageLoader instances and
 * tracks the one page that is open. It also handles the back key, the cutscene skip panel, market
 * entry with payment selection, and moving a temporary guest account onto a hub account. Every
 * page opener uses the same gate: it returns early while somethingOpened is non-null, otherwise it
 * opens the loader and records it through EzLoaderOpened, whose setter also toggles the
 * PlaceableObject pause. Long-running steps are coroutines that poll a server reply or hub
 * callback once per frame. They hold an InputDataManagerReal block key and release it on the exit
 * paths shown.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class VillageMainUICallbacks : MonoBehaviour
{
	/// <summary>
	/// Event page address, filled by OnApplicationPause after a resume. An empty string means there
	/// is no event page, and OnClick_EventInfo_ loads whatever value is stored here.
	/// </summary>
	public string Url = string.Empty;
    public void SetHideMenusRoot(bool b)
    {
        Vector3 vec = new Vector3();

        if (b)
        {
            vec = menusRoot.transform.localPosition;
			vec.y = +1000f;
			menusRoot.transform.localPosition = vec;

            vec = todoQuickRoot.transform.localPosition;
			vec.y = +1000f;
			todoQuickRoot.transform.localPosition = vec;
        }
        else
        {
            vec = menusRoot.transform.localPosition;
			vec.y = 0f;
			menusRoot.transform.localPosition = vec;

            vec = todoQuickRoot.transform.localPosition;
			vec.y = 0f;
			todoQuickRoot.transform.localPosition = vec;
        }
		
		MsgBtn.Hide( b );
		NewMsgBtn.Hide( b );
    }

	public enum PageType
	{
		Main,
		Todo,
		Bag,
		Collection,
		Magictree,
		Costume,
		Option,
		Market,
		Msg,
		Redesign,

	}
	
	// dependencies
	public GameObject menusRoot;
	public GameObject todoQuickRoot;
	public GameObject handler;
	public UIPanelManager buyFoodPanelManager;
	public UIPanel buyFoodPanel;
    public UIPanelManager subPanelManager;
    public UIPanel subResizingDropPanel;
	public UIPanelManager subFriendPanelManager;
	public UIPanel subFriendDropPanel;
	
	public EzPageLoader Market_loader;
	public EzPageLoader Todo_loader;
	public EzPageLoader Bag_loader;
	public EzPageLoader Collection_loader;
	public EzPageLoader Magictree_loader;
	public EzPageLoader Costume_loader;
	public EzPageLoader Option_loader;
	public EzPageLoader Msg_loader;
	public EzPageLoader BuildingComplete_loader;
	public EzPageLoader Friends_loader;
	public EzPageLoader Invite_loader;
	public EzPageLoader HairSalon_loader;
	public EzPageLoader BeautySalon_loader;
	
	public EzPageLoader TreasureHunt_loader;
	
	public EzPageLoader MagicCloth_loader;
	
    public UIPanelManager mainPanelManager;
	
	public UIPanel Market_panel;
	public UIPanel Todo_panel;
	public UIPanel Bag_panel;
	public UIPanel Collection_panel;
	public UIPanel Magictree_panel;
	public UIPanel Costume_panel;
	public UIPanel Option_panel;
	public UIPanel Msg_panel;
	public UIPanel BuildingComplete_panel;
	public UIPanel Friends_panel;
	public UIPanel Invite_panel;
	public UIPanel HairSalon_panel;
	public UIPanel BeautySalon_panel;
	public UIPanel TreasureHunt_panel;
	public UIPanel MagicCloth_panel; 
	
	/// <summary>
	/// Backing field for somethingOpened. Redesign reads it directly, so that read never passes
	/// through the pause logic in the setter.
	/// </summary>
	EzPageLoader somethingOpened__;
	/// <summary>
	/// Holds the single EzPageLoader page that is currently open, or null. Assigning to it is what
	/// pauses placeable objects: a non-null value calls PlaceableObject.EnablePause(this) and null
	/// calls DisablePause(this). Writing null therefore sends DisablePause even when no page was
	/// open.
	/// </summary>
	public EzPageLoader somethingOpened
	{
		get
		{
			return somethingOpened__;
		}

		set
		{
			if ( value == null ) PlaceableObject.DisablePause(this);
			else PlaceableObject.EnablePause(this);
			somethingOpened__ = value;
		}
	}
	
	// 로드캠은 이 현재설계상 정지해있는 mainPanelManager 대신스킵패널보여줌.
	// 이 스킵패널 보여지는 동안 일반 UI 조작은 잠기게됨.
	// 근데 Blocking 콜백이 inputMgrStore 혹은 inputMgrReal 에 걸려서 깊이가 맞지않으면 버튼환원시 blocking 걸림.
	// 그래서 nested blocking 을예방하는 요소가 필요.
    public UIButton MsgBtn;
    public UIButton NewMsgBtn;
    public UIPanel MyVillage_panel;
    public UIPanel FriendVillage_panel;

    public UIPanel SkipPanel;
    public SpriteText friendid, friendlv, friendlvshw;
    /// <summary>
    /// Created on the first OnClick_EventInfo_ call and reused on every later call.
    /// </summary>
    private WebViewObject webViewObject;

    public UIButton webViewBtn;

    /// <summary>
    /// Shadow key returned by ShowShadowAccquire in OldRegisteHub and NewRegisteHub. The coroutines
    /// that finish those flows pass it to DestroyShadow. Both flows share this one field, so
    /// starting a second flow before the first ends overwrites the key.
    /// </summary>
    private int iCurrentShadowKey;
    /// <summary>
    /// Debounce flag for Escape in OnGUI. A key down clears it and the first handled key up sets
    /// it, so a release is handled once even though OnGUI can run several times per frame.
    /// </summary>
    private bool keyUp;

    /// <summary>
    /// True only while the skip panel is the current main panel, that is, from BringSkipPanel until
    /// OnClick_Skip or another panel change.
    /// </summary>
    public bool IsSkipable
    {
        get { return mainPanelManager.CurrentPanel == SkipPanel; }
    }

    public Scaler mainSharedScaler;

    public bool NotYetOpenFriendPage = false;

    void Start()
    {
		// Applies the saved language choice to the font asset loader when the component starts.
		FontAssetLoader.instance.SelectLanguagePack( GlobalOptions.SelectedLanguage );
    }

    public GameObject displayRoot;

    /// <summary>
    /// Back-key handling lives in OnGUI, where Input key states are read per GUI event. On a
    /// handled release the checks run in a fixed order: input block, open page, confirm dialog,
    /// then redesign mode. The exit popup appears only when none of them applies.
    /// </summary>
    void OnGUI()
    {
		// A fresh press resets the debounce so that the next release is handled.
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			keyUp = false;
			return;
		}

        if (Input.GetKeyUp(KeyCode.Escape))
        {
			if ( keyUp == true ) return;
			keyUp = true;

            // Runs before any of the early returns below, so the device layer hears about every
            // handled release, even one that does nothing else.
            GalrarexHub.DeviceSendBackKeyCallback();

            if (InputDataManagerReal.instance.IsBlocked) return;

            // While a page is open, the main screen leaves the back key alone.
            if (somethingOpened != null)
            {
                Debug.LogWarning("!!!! Something opened. back key handling skipped.");
                return;
            }

            if (ConfirmWidgetManager.instance.IsShowing)
            {
                // Error dialogs cannot be dismissed with the back key.
                if (ConfirmWidgetManager.instance.IsErrorMsg)
                    return;
                
                Debug.LogWarning("!!!! Close dialog by main");
         
                // The level-up check reads the current confirm panel by name before
                // ProcessCloseConfirm runs, so it sees the dialog that is being closed. After the
                // close, the level-up event sequence is resumed through OnLevelUp.
                bool isLevelup = false;
                if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name.
                    Equals("Confirm_LevelupBonus"))
                {
                    isLevelup = true;
                }
                Debug.LogWarning("!!!! isLevelup : " + isLevelup);
                ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
                
                if(isLevelup)
                {
				    EventSequenceManager.instance.OnLevelUp();
                }
			}
			else if(EventBroadCaster.instance.RedesignMode)
			{
				// In redesign mode the back key finishes the redesign instead of offering to exit.
				RedesignComplete();
			}
            else
            {
                // Nothing was left to close, so the device layer is asked to show its exit popup.
                GalrarexHub.DeviceOpenExitPopup();
            }
        }
    }

    void Update()
    {
    }

    void Awake()
    {
        // Goes through the setter so that the pause state starts out released.
        somethingOpened = null;
    }

    /// <summary>
    /// Unity runs this as a coroutine because it returns IEnumerator, and it acts only on resume
    /// (isPause false). It requests event info and polls each frame until packetBundle arrives. A
    /// non-empty url has every backslash removed (for example "a\/b" becomes "a/b"); it is then
    /// stored in Url and the event button is put on layer 8. An empty url clears Url and puts the
    /// button on layer 0.
    /// </summary>
    IEnumerator OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            ServerReply reply = RequestInterface.Req_GetEventInfo();
            while (reply.packetBundle == null)
                yield return 0;

            string info_url = reply.packetBundle.event_info.url;
            if (info_url != "")
            {
                info_url = info_url.Replace("\\", "");
                Debug.Log("Bring The Event Info URL : " + info_url);
                webViewBtn.gameObject.layer = 8;
                this.Url = info_url;
            }
            else
            {
                webViewBtn.gameObject.layer = 0;
                this.Url = string.Empty;
            }
        }
    }

    /// <summary>
    /// The single place where a loader becomes the open page. Every opener in this class calls it
    /// right after Open.
    /// </summary>
    void EzLoaderOpened( EzPageLoader el )
    {
		somethingOpened = el;
	}

    /// <summary>
    /// The name argument is not checked. Any close clears the open-page slot, and through the
    /// setter this releases the pause.
    /// </summary>
    void EzLoaderClosed( string name )
    {
		
		somethingOpened = null;
	}
    /// <summary>
    /// Each OpenEvenPage_* wrapper passes its loader and panel pair to OpenEventPage, which applies
    /// the confirm-dialog, event-sequence and open-page guards.
    /// </summary>
    public void OpenEvenPage_todo()
    {
        OpenEventPage(Todo_loader, Todo_panel, null);
    }

    public void OpenEvenPage_bag()
    {
        OpenEventPage(Bag_loader, Bag_panel, null);
    }

    public void OpenEvenPage_collection()
    {
        OpenEventPage(Collection_loader, Collection_panel, null);
    }

    public void OpenEvenPage_magictree()
    {
        OpenEventPage(Magictree_loader, Magictree_panel, null);
    }

    public void OpenEvenPage_costume()
    {
        OpenEventPage(Costume_loader, Costume_panel, null);
    }

    public void OpenEvenPage_option()
    {
        OpenEventPage(Option_loader, Option_panel, null);
    }

	/// <summary>
	/// If MARKET_NAME equals the checked market name and no payment type has been chosen yet (0),
	/// the user must first pick a payment target. With no registered callback the call does
	/// nothing; otherwise SelectPayment_OnEventPage waits for the choice and then opens the page
	/// itself. In every other case the store starts and the market page opens at once with cat as
	/// its data.
	/// </summary>
	public void OpenEvenPage_market( MarketCategory cat )
	{
		int payment = InAppUnityScript.GetPaymentType();
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") && payment == 0 )
		{
			if (InAppUnityScript.getCallbackRef() == null)
			{
				Debug.Log("callback is null");
				return;
			}
			StartCoroutine_Auto(SelectPayment_OnEventPage(Market_loader, Market_panel, cat));
			return;
		}
		InAppUnityScript.StoreStart();
		OpenEventPage(Market_loader, Market_panel, cat);
	}

    public void OpenEvenPage_msg()
    {
		OpenEventPage( Msg_loader, Msg_panel, null );
	}

	public void OpenEvenPage_buildingcomplete( PlaceableObjectHouse poh )
	{
		OpenEventPage( BuildingComplete_loader, BuildingComplete_panel, poh );
	}
    
    /// <summary>
    /// The salon pages open only while the avatar is idle, so an avatar that is moving or acting
    /// blocks them.
    /// </summary>
    public void OpenEvenPage_hairsalon()
    {
        if (!CharacterMoveHandler.instance.avatarController.IsIdle)
            return;

        OpenEventPage(HairSalon_loader, HairSalon_panel, null);
    }

    public void OpenEvenPage_beautysalon()
    {
        if (!CharacterMoveHandler.instance.avatarController.IsIdle)
            return;

        OpenEventPage(BeautySalon_loader, BeautySalon_panel, null);
    }
    
    public void OpenEvenPage_treasurehunt()
    {
        OpenEventPage(TreasureHunt_loader, TreasureHunt_panel, null);
    }
    
    public void OpenEvenPage_magiccloth()
    {
        OpenEventPage(MagicCloth_loader, MagicCloth_panel, null);
    }

    /// <summary>
    /// The main panel that was current when BringSkipPanel ran. OnClick_Skip brings it back;
    /// OnClick_Skip and ClearAllEzPanels both reset it to null.
    /// </summary>
    private UIPanelBase panelBeforeSkip = null;

    /// <summary>
    /// The early return keeps a repeated call from overwriting panelBeforeSkip with SkipPanel
    /// itself, which would make OnClick_Skip restore the skip panel.
    /// </summary>
    public void BringSkipPanel()
    {
        if (mainPanelManager.CurrentPanel == SkipPanel)
            return;

        panelBeforeSkip = mainPanelManager.CurrentPanel;
        mainPanelManager.BringInImmediate(SkipPanel);
    }

    /// <summary>
    /// Switches the main panel to the friend-village layout instantly, refreshes the friend-request
    /// mark and the account data, and hides the message buttons. It then fills the friend title
    /// texts and lets OnClick_World choose the ad mode for the visit.
    /// </summary>
    public void SetMainUIFriendVillage()
    {
        Debug.LogWarning("SetMainUIFriendVillage");
        mainPanelManager.BringIn(FriendVillage_panel, UIPanelManager.MENU_DIRECTION.INSTANT);
       
        OnDisplayFriendRequest();
        AccountDataStore.accountData.Refresh();
        
        MsgBtn.Hide(true);
        NewMsgBtn.Hide(true);
        FriendData();
        OnClick_World();
    }

    /// <summary>
    /// The message buttons come back only when no friend-help scenario is playing. When unread
    /// items exist, the new-message button is moved onto EzLayer; otherwise its layer is left as it
    /// is.
    /// </summary>
    public void SetMainUIMyVillage()
    {
        Debug.LogWarning("SetMainUIMyVillage");
        mainPanelManager.BringIn(MyVillage_panel, UIPanelManager.MENU_DIRECTION.INSTANT);

        OnDisplayFriendRequest();
        AccountDataStore.accountData.Refresh();

        if (!FriendHelpScenarioHandler.instance.IsPlaying)
        {
            if (MsgManager.instance.IsNewMsgItems())
                NewMsgBtn.gameObject.layer = LayerMask.NameToLayer("EzLayer");
            MsgBtn.Hide(false);
            NewMsgBtn.Hide(false);
        }
    }

    /// <summary>
    /// Ignored unless the skip panel is showing. It cancels the avatar cutscene, the current camera
    /// and the intro, then returns to the space camera with a UI mask of -1, which sets every layer
    /// bit. It restores the earlier panel, turns the shared scaler off and cancels social actions
    /// before EventBroadCaster brings back the main UI.
    /// </summary>
    public void OnClick_Skip()
    {
        Debug.LogWarning("OnClick_Skip_1");
        if (mainPanelManager.CurrentPanel !=
            SkipPanel)
            return;
        Debug.LogWarning("OnClick_Skip_2");
        AvatarController controller = CharacterMoveHandler.instance.avatarController;
        if (controller != null)
        {
            controller.CancelCutscene();
        }

        CamController.CancelCurrentCam();
        GlobalCameraReference.instance.CancelIntro();
        GlobalCameraReference.instance.SelectCamera(GlobalCameraReference.instance.SpaceCamera);
        GlobalCameraReference.instance.SetUICameraMask(-1);

        if (panelBeforeSkip != null)
            mainPanelManager.BringIn(panelBeforeSkip, UIPanelManager.MENU_DIRECTION.INSTANT);

		mainSharedScaler.OnScale(false);

        SocialActionManager.instance.FuckingCancelAll();
        
        panelBeforeSkip = null;

        EventBroadCaster.instance.BringMainUI();
    }

    /// <summary>
    /// Lets the friend-help scenario run its own skip first, then performs the normal skip.
    /// </summary>
    public void OnClick_SkipSmall()
    {
        FriendHelpScenarioHandler.instance.OnSkip();
        OnClick_Skip();
    }

    /// <summary>
    /// Tears down whatever the main screen has open. In skip mode it undoes the camera and scale
    /// parts of a skip but does not restore panelBeforeSkip. It then closes the open page and
    /// finally dismisses the device-side text views.
    /// </summary>
    public void ClearAllEzPanels()
    {
        if (mainPanelManager.CurrentPanel == SkipPanel)
        {
            GlobalCameraReference.instance.CancelIntro();
            GlobalCameraReference.instance.SelectCamera(GlobalCameraReference.instance.SpaceCamera);
            GlobalCameraReference.instance.SetUICameraMask(-1);
            mainSharedScaler.OnScale( false );
            panelBeforeSkip = null;
        }

        if (somethingOpened != null)
        {
            somethingOpened.Close();
            // The slot is cleared right after Close, so an opener called next in the same frame is
            // not blocked.
            somethingOpened = null;
        }
        // 내친구 클리어 (닫기버튼을 한번 누르지 않으면 keyboard가 없어지지 않는 문제)
        GalrarexHub.DeviceCloseTextFieldSearchFriend();
        // resetpw confirmview를 kill한다.
        GalrarexHub.DeviceShowOrHideResetConfirmTextview(false);
    }

    /// <summary>
    /// Shared opener behind the OpenEvenPage_* entry points. It refuses while a confirm dialog is
    /// showing, an event sequence is active or a page is open. Otherwise it brings the panel in
    /// with the manager's default transition and sets the loader's Data before Open, so the page
    /// can read it on opening. Data is null for most pages, a MarketCategory for the market and a
    /// PlaceableObjectHouse for building completion.
    /// </summary>
    void OpenEventPage(EzPageLoader el, UIPanel panel, object data)
    {
        AvatarController controller = CharacterMoveHandler.instance.avatarController;

		if ( ConfirmWidgetManager.instance.IsShowing ) return;
		if ( EventSequenceManager.instance.IsActive ) return;
		if ( somethingOpened != null ) return;

        mainPanelManager.BringIn(panel);

        el.Data = data;

        el.Open(this.gameObject);

		EzLoaderOpened( el );
    }

    public void OnClick_Todo()
	{
		if ( somethingOpened != null ) return;
		EzPageLoader el = this.Todo_loader;
		el.Open(gameObject);
		EzLoaderOpened( el );
    }

    public void OnClick_Bag()
	{
		if ( somethingOpened != null ) return;
        GeneralIndicatorHandler.instance.SetNew_Bag(null);
		EzPageLoader el = this.Bag_loader;
		el.Open(gameObject);
		EzLoaderOpened( el );
	}

    public void OnClick_Collections()
    {
        if (somethingOpened != null)
            return;

		EzPageLoader el = this.Collection_loader;
		el.Open(gameObject);
		EzLoaderOpened( el );
    }

    /// <summary>
    /// Opens the collection page on a given table. Unlike the button path, it also refuses during a
    /// friend-help scenario or while a confirm dialog shows, and it brings in the collection panel
    /// itself.
    /// </summary>
    public void OnMadeOpen_Collections(CollectTable table)
    {
		if ( somethingOpened != null ) return;
        if (FriendHelpScenarioHandler.instance.IsPlaying)
            return;
        if (ConfirmWidgetManager.instance.IsShowing)
            return;

		mainPanelManager.BringIn(Collection_panel);

		EzPageLoader el = this.Collection_loader;
		el.Data = table;
		el.Open(gameObject);
		EzLoaderOpened( el );
	}

    public void OnClick_MagicTree()
	{
		if ( somethingOpened != null )
            return;

        GeneralIndicatorHandler.instance.SetNew_Seed(null);
		EzPageLoader el = this.Magictree_loader;
		el.Open(gameObject);
		EzLoaderOpened( el );
    }

    public void OnClick_Costume()
    {
		if ( somethingOpened != null ) return;

        GeneralIndicatorHandler.instance.SetNew_Costume(null);
		EzPageLoader el = this.Costume_loader;
		el.Open(gameObject);
		EzLoaderOpened( el );
    }

    public void OnClick_Option()
    {
		if ( somethingOpened != null ) return;
		EzPageLoader el = this.Option_loader;
		el.Open(gameObject);
		EzLoaderOpened( el );
    }

    void Menu()
    {
    }

    void Back()
    {
        if (handler != null)
            handler.SendMessage("Back");
    }

    /// <summary>
    /// All four OnClick_Msg overloads follow one sequence. They dismiss the sub panel instantly,
    /// bring in the message panel by its object name instead of through Msg_panel, and open the
    /// loader with any extra arguments forwarded to Open. When a new message exists, the
    /// new-message button is first moved to layer 0.
    /// </summary>
    public void OnClick_Msg()
    {
		if ( somethingOpened != null ) return;
        if (MsgManager.instance.IsNewMessage)
            NewMsgBtn.gameObject.layer = 0;// default

		subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
		mainPanelManager.BringIn("8_Panel_Msg");

		EzPageLoader el = this.Msg_loader;
		el.Open(gameObject);
		EzLoaderOpened( el );
    }
    /// <summary>
    /// Opens the message page addressed to a friend name and id.
    /// </summary>
    public void OnClick_Msg(string FriendName, int cid)
    {
        if (somethingOpened != null)
            return;

        if (MsgManager.instance.IsNewMessage)
            NewMsgBtn.gameObject.layer = 0;// default

        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
        mainPanelManager.BringIn("8_Panel_Msg");

        EzPageLoader el = this.Msg_loader;
        el.Open(gameObject, FriendName, cid);
        EzLoaderOpened(el);
    }
    /// <summary>
    /// Opens the message page with an item and a type value.
    /// </summary>
    public void OnClick_Msg(GeneralItem item, int iType)
    {
        if (somethingOpened != null)
            return;

        if (MsgManager.instance.IsNewMessage)
            NewMsgBtn.gameObject.layer = 0;// default

        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
        mainPanelManager.BringIn("8_Panel_Msg");

        EzPageLoader el = this.Msg_loader;
        el.Open(gameObject, item, iType);
        EzLoaderOpened(el);
    }
    /// <summary>
    /// Opens the message page with both a friend target and an item.
    /// </summary>
    public void OnClick_Msg(string FriendName, int cid, GeneralItem item, int iType)
    {
        if (somethingOpened != null)
            return;

        if (MsgManager.instance.IsNewMessage)
            NewMsgBtn.gameObject.layer = 0;// default

        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
        mainPanelManager.BringIn("8_Panel_Msg");

        EzPageLoader el = this.Msg_loader;
        el.Open(gameObject, FriendName, cid, item, iType);
        EzLoaderOpened(el);
    }
    
    /// <summary>
    /// Passes an empty name plus the reward note through the same (string, int) Open overload that
    /// the message page uses for a friend name and id.
    /// </summary>
    public void OnClick_TreasureHunt(int rewardNote)
    {
        if (somethingOpened != null)
            return;
        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
        mainPanelManager.BringIn("15_Panel_TreasureHunt");
        EzPageLoader el = this.TreasureHunt_loader;
        el.Open(gameObject,"",rewardNote);
        EzLoaderOpened(el);
    }
    
    public void OnClick_MagicCloth()
    {
        if (somethingOpened != null)
            return;

        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
        mainPanelManager.BringIn("16_Panel_MagicCloth");
        EzPageLoader el = this.MagicCloth_loader;
        el.Open(gameObject);
        EzLoaderOpened(el);
    }

    /// <summary>
    /// Same as the parameterless version, but item is forwarded to Open.
    /// </summary>
    public void OnClick_MagicCloth( MagicClothItem item )
    {
        if (somethingOpened != null)
            return;

        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
        mainPanelManager.BringIn("16_Panel_MagicCloth");
        EzPageLoader el = this.MagicCloth_loader;
        el.Open(gameObject,item);
        EzLoaderOpened(el);
    }

    /// <summary>
    /// Blocks input at once and defers the market opening until no confirm dialog and no event
    /// sequence remain, polling both each frame. The coroutine then clears open pages, opens the
    /// market and releases that same block key.
    /// </summary>
    public void OpenMarket_WaitCloseConfirm(MarketCategory cat, int iid)
    {
        int blockkey = InputDataManagerReal.instance.BlockInput();
        StartCoroutine_Auto(OpenMarket_WaitCloseConfirm_(cat, iid, blockkey));
    }

    IEnumerator OpenMarket_WaitCloseConfirm_(MarketCategory cat, int iid, int blockkey)
    {
        while (ConfirmWidgetManager.instance.IsShowing)
            yield return 0;
        while (EventSequenceManager.instance.IsActive)
            yield return 0;
        // Clearing first empties the open-page slot; otherwise OnClick_Market would stop at its
        // own guard.
        ClearAllEzPanels();
        OnClick_Market(cat, iid);
        InputDataManagerReal.instance.UnBlockInput(blockkey);
    }

    public void OnClick_Market()
    {
        int Key = 0;
        // Starting the coroutine by name lets Unity pass the single int argument. The 0 passed
        // here is overwritten on the first-open path.
        StartCoroutine("OnClick_Market_", Key);
    }

    /// <summary>
    /// Opens the market with a category in Data and an item id in Data2 for the page to read. It
    /// uses the same payment gate as OpenEvenPage_market: with the checked market name and payment
    /// type 0, either SelectPayment takes over or, with no callback, nothing happens. Here the
    /// loader opens before the market panel is brought in by name, the reverse order of
    /// OpenEventPage.
    /// </summary>
    public void OnClick_Market(MarketCategory cat, int iid)
    {
        if (somethingOpened != null)
            return;

        int payment = InAppUnityScript.GetPaymentType();
        Debug.Log("Payment Type : " + payment);
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") && payment == 0 )
		{
			if (InAppUnityScript.getCallbackRef() == null)
			{
				Debug.Log("callback is null");
				return;
			}
			StartCoroutine_Auto(SelectPayment(cat, iid));
			return;
		}
		InAppUnityScript.StoreStart();
		Debug.Log("OnClick_Market");
        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);

        EzPageLoader page_loader = this.Market_loader;
        page_loader.Data = cat;
        page_loader.Data2 = iid;
        page_loader.Open(gameObject);
        EzLoaderOpened(page_loader);
        mainPanelManager.BringIn("7_Panel_Market");
    }
    /// <summary>
    /// Set by the first OnClick_Market() call and never reset in this class, so only that first
    /// opening takes the blocked, two-frame-delayed path.
    /// </summary>
    private bool market_firstloads = false;
    /// <summary>
    /// The first opening blocks input, waits two frames, opens the market with MarketCategory.None
    /// and id 0, then unblocks. Later openings skip both the delay and the block.
    /// </summary>
    IEnumerator OnClick_Market_(int key)
    {
        if (!market_firstloads)
        {
            market_firstloads = true;
            key = InputDataManagerReal.instance.BlockInput();
            yield return 0;
            Debug.Log("OnClick_Market_");
            yield return 0;
            OnClick_Market(MarketCategory.None, 0);
            InputDataManagerReal.instance.UnBlockInput(key);
            yield break;
        }
        OnClick_Market(MarketCategory.None, 0);
        yield break;
    }
    /// <summary>
    /// Shows the hub-registration confirm with the find-friend message. Its yes button leads to
    /// NewRegisteHub and its login button leads to OldRegisteHub.
    /// </summary>
    private void OpenHubGuidePopup()
    {
        RegisteHubConfirmController temp_confirm = ConfirmWidgetManager.instance.ShowConfirmRegisteHub("Confirm_NeedHub");
        temp_confirm.SetPopupMsg(SocialCommon.ACTIVE_ACCESS_POPUP_TYPE.FIND_FRIEND);
        temp_confirm.SetDelegate_yes(NewRegisteHub);
        temp_confirm.SetDelegate_login(OldRegisteHub);
        temp_confirm.SetBid(1);
    }

	/// <summary>
	/// Asks the plugin to show payment target selection, then polls each frame until the payment
	/// type leaves 0. A value of -1 counts as a cancel: the type is reset to 0 so the next market
	/// opening asks again, and nothing opens. Any other value refreshes the special item list,
	/// starts the store and calls OpenEventPage, so that method's guards are checked only after the
	/// wait.
	/// </summary>
	IEnumerator SelectPayment_OnEventPage(EzPageLoader el, UIPanel panel, object data)
	{
		InAppUnityScript.inAppUnityPlugin.iapSelectTarget((ISelectTargetCallback)InAppUnityScript.getCallbackRef());
		int payment;
		do 
		{
			yield return false;
			payment = InAppUnityScript.GetPaymentType();
		} while (payment == 0);
		
		if (payment == -1)
		{
			InAppUnityScript.SetPaymentType(0);
			yield break;
		}
		MarketDataList.instance.RefreshSpecialItemList();
		InAppUnityScript.StoreStart();
		OpenEventPage(el, panel, data);
	}

	/// <summary>
	/// Uses the same selection wait as SelectPayment_OnEventPage. On success it opens the market
	/// page directly with cat in Data and iid in Data2, bringing in the market panel first.
	/// </summary>
	IEnumerator SelectPayment(MarketCategory cat, int iid)
	{
		InAppUnityScript.inAppUnityPlugin.iapSelectTarget((ISelectTargetCallback)InAppUnityScript.getCallbackRef());
		int payment;
		do 
		{
			yield return false;
			payment = InAppUnityScript.GetPaymentType();
		} while (payment == 0);
		Debug.Log("Payment Type : " + payment);
		if (payment == -1)
		{
			InAppUnityScript.SetPaymentType(0);
			yield break;
		}
		MarketDataList.instance.RefreshSpecialItemList();
		InAppUnityScript.StoreStart();
		subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
		mainPanelManager.BringIn("7_Panel_Market");
		EzPageLoader el = this.Market_loader;
		el.Data = cat;
		el.Data2 = iid;
		el.Open(gameObject);
		EzLoaderOpened(el);
	}

    /// <summary>
    /// Starts linking the current temporary user to an existing hub account. It blocks input, shows
    /// a shadow and records the temporary user id, and it undoes the block and the shadow and stops
    /// if that id is 0. Otherwise it logs out of the hub, unlocks a locked temporary user and hands
    /// the block key to OldRegisteHub_.
    /// </summary>
    public void OldRegisteHub(IUIObject obj)
    {
        Debug.Log("Old Registe");
        GalrarexHub.transferingFormGuest = true;
        // The shadow sits at x 1000 and 50 units beyond this object's z.
        Vector3 Pos = new Vector3(1000, 0, gameObject.transform.position.z + 50);
        int iBlockKey = InputDataManagerReal.instance.BlockInput();
        iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(Pos);

        GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();
        if (GalrarexHub.iTempUniqueUserID == 0)
        {
            InputDataManagerReal.instance.UnBlockInput(iBlockKey);
            BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
            return;
        }

        GalrarexHub.HubLogout();
        if (GalrarexHub.HubIsLockedTempUser())
        {
            GalrarexHub.HubSetLockedTempUser(false);
        }

        StartCoroutine_Auto(OldRegisteHub_(iBlockKey));
    }


    /// <summary>
    /// Each wait loop polls HubCallbackHandler once per frame until it returns true, so each hub
    /// call must eventually report or the coroutine never finishes. The first two loops wait for
    /// the logout and then for the login view's result. What follows depends on that result: a
    /// brand-new join, a cancelled login, or a completed login that needs a server check.
    /// </summary>
    IEnumerator OldRegisteHub_(int block_key)
    {
       
        bool isOkLogout = false;
        while (!isOkLogout)
        {
            isOkLogout = GalrarexHub.HubCallbackHandler();
            yield return 0;
        }
        
        GalrarexHub.HubShowLoginView(null);
        
        //블럭쌓이는거 막기
        GalrarexHub.hubCallbackHandlerChangeUser = false;

        isOkLogout = false;
        while (!isOkLogout)
        {

            isOkLogout = GalrarexHub.HubCallbackHandler();
            yield return 0;
        }

        
        Debug.Log("Complete Login, Next");
        // A new join logs the temporary user back in and waits for the change-user callback. It
        // then reports a cancelled registration with a message, or waits until the hub reports a
        // login.
        if (GalrarexHub.HubNewJoinUserCallback())
        {
            Debug.Log("Was not Logined, New Join User!!");
            GalrarexHub.HubLoginTempUser();
            
            isOkLogout = false;
            while (!isOkLogout)
            {

                isOkLogout = GalrarexHub.HubCallbackHandler();
                yield return 0;
            }

            while (!GalrarexHub.HubChangeUserCallbackHandler())
                yield return 0;

            bool IsCancled = GalrarexHub.HubCancledRegisteHub();
            if (IsCancled)
            {
                Debug.Log("[Unity] Cancled Registe Hub");
                InputDataManagerReal.instance.UnBlockInput(block_key);
                BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);

                ConfirmController temp_confirm2 = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
                temp_confirm2.SetHideYesBtn(false);
                temp_confirm2.SetMsg(LanguagePack.Lang.MsgString( 49),
                                     "Please use the 'Sign up' button to Register.");

                GalrarexHub.transferingFormGuest = false;
                yield break;
            }

            while (!GalrarexHub.HubIsLogin())
                yield return 0;

            InputDataManagerReal.instance.UnBlockInput(block_key);
            BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
            GalrarexHub.transferingFormGuest = false;
            yield break;
        }
        
        // A cancelled login restores the temporary user, then releases input and the shadow.
        if (!GalrarexHub.HubIsLogin())
        {
            Debug.Log("[Unity] Cancled hub login");
            GalrarexHub.HubLoginTempUser();
            
            isOkLogout = false;
            while (!isOkLogout)
            {

                isOkLogout = GalrarexHub.HubCallbackHandler();
                yield return 0;
            }

            InputDataManagerReal.instance.UnBlockInput(block_key);
            BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
            GalrarexHub.transferingFormGuest = false;
            yield break;
        }
        
        // Asks the server whether the old temporary uid holds data. An answer of 1 shows a confirm
        // whose yes continues the merge and whose no cancels it; any other answer continues
        // straight away.
        int _oldUid = GalrarexHub.iTempUniqueUserID;
        ServerReply reply = RequestInterface.Req_DataUid("" + _oldUid);
        while (reply.packetBundle == null)
            yield return 0;
        
        Debug.Log("Req_DataUid = " + reply.packetBundle.answer.val);
        
        // Input is released before the confirm appears so that the user can answer it. The shadow
        // stays until ContinueOldRegisteHub_ or CancleOldRegsiteHub removes it.
        InputDataManagerReal.instance.UnBlockInput(block_key);

        
        if (reply.packetBundle.answer.val == 1)
        {
            ConfirmController mConfirmController = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
            mConfirmController.SetHideYesBtn(false);
            mConfirmController.SetDelegate_yes(ContinueOldRegisteHub);
            mConfirmController.SetDelegate_no(CancleOldRegsiteHub);

            mConfirmController.SetMsg(LanguagePack.Lang.MsgString( 47 ),
                                      LanguagePack.Lang.MsgString( 48 ) );
            // transferingFormGuest is cleared while the confirm waits; either answer sets it
            // again.
            GalrarexHub.transferingFormGuest = false;
            yield break;
        }
        else
        {
            ContinueOldRegisteHub();
        }
        yield break;
    }

    /// <summary>
    /// There are two overloads so the continuation can be called directly from OldRegisteHub_ and
    /// also bound as a UI delegate that takes an IUIObject. Both set the transfer flag and start
    /// ContinueOldRegisteHub_.
    /// </summary>
    public void ContinueOldRegisteHub()
    {
        Debug.Log("Continue Old Registe");
        GalrarexHub.transferingFormGuest = true;
        StartCoroutine_Auto(ContinueOldRegisteHub_());
    }

    public void ContinueOldRegisteHub(IUIObject obj)
    {
        Debug.Log("Continue Old Registe(IUIObject)");
        GalrarexHub.transferingFormGuest = true;
        StartCoroutine_Auto(ContinueOldRegisteHub_());       
    }

    /// <summary>
    /// Asks the server to move data from the stored temporary uid to the hub's uid and name, and
    /// waits for the reply. It pushes the avatar gender and account name to the hub, removes the
    /// temporary user and stores Last_Login as 1. It then reloads account info so the local name
    /// matches the server's avatar name, and saves the prefs.
    /// </summary>
    IEnumerator ContinueOldRegisteHub_()
    {
        // Takes a block key of its own, separate from the one that OldRegisteHub_ already
        // released.
        int key = InputDataManagerReal.instance.BlockInput();
        int _oldUid = GalrarexHub.iTempUniqueUserID;
        int newUid = GalrarexHub.HubGetUniqueUserID();
        string newName = GalrarexHub.HubGetUserName();
        ServerReply reply = RequestInterface.Req_LoginChangeHub("" + _oldUid, "" + newUid , newName);
        while (reply.packetBundle == null)
            yield return 0;

        if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
            GalrarexHub.HubSetUserAccountInfo(true, AccountDataStore.accountData.Name);
        else if (AvatarDataStore.SelectedAvatar.gender == Gender.Female)
            GalrarexHub.HubSetUserAccountInfo(false, AccountDataStore.accountData.Name);
        

        GalrarexHub.HubRemoveTempUser();
        BaseLoginHandlerWithHub.instance.iTypeTempUserLogin = 1;
        PlayerPrefs.SetInt("Last_Login", BaseLoginHandlerWithHub.instance.iTypeTempUserLogin);

        reply.packetBundle = null;
        reply = RequestInterface.Req_MyAccountInfo();
        while (reply.packetBundle == null)
            yield return 0;

        PacketBundle pbundle = reply.packetBundle;
        AccountDataStore.accountData.Name = pbundle.account_info.avatarName;
        AccountDataStore.accountData.Refresh();

        PlayerPrefs.Save();

        // Time.realtimeSinceStartup keeps the 10-second cap running even when timeScale is 0. A
        // friend-list callback that never fires ends the wait after about 10 s, and friend data is
        // fetched anyway.
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0.0f;
        while (!GalrarexHub.HubSearchedFriendListCallbackHandler() && elapsedTime < 10.0f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            yield return 0;
        }
        CommunityManager.instance.GetHubFriendData();
        InputDataManagerReal.instance.UnBlockInput(key);
        BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
        Debug.Log("[Unity] Complete Copy User Account");
        GalrarexHub.transferingFormGuest = false;
    }


    /// <summary>
    /// UI entry for declining the merge. It starts the coroutine that leaves the hub account and
    /// returns to the temporary user.
    /// </summary>
    public void CancleOldRegsiteHub(IUIObject obj)
    {
        Debug.Log("[Unity] Cancled Registe Hub");
        GalrarexHub.transferingFormGuest = true;
        StartCoroutine_Auto(CancleOldRegsiteHub());
    }
    
    
    /// <summary>
    /// Logs out and waits for the callback, then logs the temporary user in and waits again.
    /// Finally it releases its own block key and the shadow left by OldRegisteHub.
    /// </summary>
    IEnumerator CancleOldRegsiteHub()
    {
        int key = InputDataManagerReal.instance.BlockInput();
        
        GalrarexHub.HubLogout();
        bool isOkLogout = false;
        
        while (!isOkLogout)
        {
            isOkLogout = GalrarexHub.HubCallbackHandler();
            yield return 0;
        }
        
        GalrarexHub.HubLoginTempUser();
        
        isOkLogout = false;
        while (!isOkLogout)
        {
            isOkLogout = GalrarexHub.HubCallbackHandler();
            yield return 0;
        }
        
        InputDataManagerReal.instance.UnBlockInput(key);
        BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
        GalrarexHub.transferingFormGuest = false;
    }



    /// <summary>
    /// Starts creating a new hub account for the current temporary user. It blocks input, shows the
    /// shadow, stores the temporary uid, opens the hub sign-up view and unlocks a locked temporary
    /// user. It clears watingRegisteHub so that NewRegisteHub_ waits for a fresh change-user
    /// callback.
    /// </summary>
    public void NewRegisteHub(IUIObject obj)
    {
        GalrarexHub.transferingFormGuest = true;

        Debug.Log("New Registe");
        Vector3 Pos = new Vector3(1000, 0, gameObject.transform.position.z + 50);
        int iBlockKey = InputDataManagerReal.instance.BlockInput();
        iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(Pos);

        GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();

        GalrarexHub.HubShowSignUp();

        GalrarexHub.hubCallbackHandlerChangeUser = false;
        if (GalrarexHub.HubIsLockedTempUser())
        {
            GalrarexHub.HubSetLockedTempUser(false);
        }

        GalrarexHub.watingRegisteHub = false;
        StartCoroutine_Auto(NewRegisteHub_(iBlockKey));
    }


    /// <summary>
    /// Polls the change-user callback each frame until it reports, and stops there on a cancel.
    /// After the hub reports a login, it sends the same temporary uid as both the old and the new
    /// id together with the hub name; ContinueOldRegisteHub_ sends the hub's uid as the new id
    /// instead. It then renames the account locally, removes the temporary user and stores
    /// Last_Login as 1.
    /// </summary>
    IEnumerator NewRegisteHub_(int block_key)
    {
        while (!GalrarexHub.watingRegisteHub)
        {
            GalrarexHub.watingRegisteHub = GalrarexHub.HubChangeUserCallbackHandler();
            yield return 0;
        }
        bool IsCancled = GalrarexHub.HubCancledRegisteHub();
        if (IsCancled)
        {
            Debug.Log("[Unity] Cancled Registe Hub");
            InputDataManagerReal.instance.UnBlockInput(block_key);
            BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
            GalrarexHub.transferingFormGuest = false;
            yield break;
        }

        while (!GalrarexHub.HubIsLogin())
            yield return 0;
        
        int iBeforeUniqueUserID = GalrarexHub.iTempUniqueUserID;
        string HubName = GalrarexHub.HubGetUserName();
        Debug.Log("[Unity] Server Connect For Copy User Account");
        
        ServerReply reply = RequestInterface.Req_LoginChangeHub("" + iBeforeUniqueUserID, "" + iBeforeUniqueUserID, HubName);
        while (reply.packetBundle == null)
            yield return 0;
        
        AccountDataStore.accountData.Name = HubName;
        AccountDataStore.accountData.Refresh();
        GalrarexHub.HubRemoveTempUser();
        BaseLoginHandlerWithHub.instance.iTypeTempUserLogin = 1;
        PlayerPrefs.SetInt("Last_Login", BaseLoginHandlerWithHub.instance.iTypeTempUserLogin);

		PlayerPrefs.Save();

        InputDataManagerReal.instance.UnBlockInput(block_key);
        BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
        Debug.Log("[Unity] Complete Copy User Account");
        GalrarexHub.transferingFormGuest = false;
    }

    /// <summary>
    /// Opens the friend page and keeps NotYetOpenFriendPage set for 3 seconds through
    /// OnClick_Friends_. The guard returns only when a page is open and that flag is also set. With
    /// a page open after the 3 seconds have passed, the friend loader opens and takes over the
    /// slot.
    /// </summary>
    public void OnClick_Friends()
    {
        if ( somethingOpened != null && NotYetOpenFriendPage == true) return;

        EzPageLoader el = this.Friends_loader;
        el.Open(gameObject);
        EzLoaderOpened(el);
        NotYetOpenFriendPage = true;
        StartCoroutine_Auto(OnClick_Friends_());
    }

    IEnumerator OnClick_Friends_()
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 keeps the flag set.
        yield return new WaitForSeconds(3.0f);
        NotYetOpenFriendPage = false;
        yield break;
    }


    public void OnClick_Invite()
    {
        if (somethingOpened != null) return;

        EzPageLoader el = this.Invite_loader;
        el.Open(gameObject);
        EzLoaderOpened(el);

        // Open할때 닉네임창을 열어준다.
        GalrarexHub.DeviceOpenTextFieldSearchFriend();
    }
	
	public void OnClick_HubBtn()
	{
		GalrarexHub.HubShowMain("Playing_ShowHubMainView_Logout");
	}

	/// <summary>
	/// Shows the notice through MercurySample. Without a hub login it passes a fixed id. With a
	/// login it registers the hub unique id as the uid, turns plugin logging off and shows the
	/// notice for that uid.
	/// </summary>
	public void OnClick_MercuryBtn()
	{
		bool isTemp = GalrarexHub.HubIsLogin();
		if(!isTemp)
		{
			Debug.Log("devtest Hub not login");
			MercurySample.mercuryPlugin.forcedShowForNotice("12345678");
		}
		else if(isTemp)
		{
			int unique = GalrarexHub.HubGetUniqueUserID();
			string uid = unique.ToString();
			MercurySample.mercuryPlugin.setUid(uid);
			MercurySample.mercuryPlugin.setLog(false);
			MercurySample.mercuryPlugin.forcedShowForNotice(uid);
		}
		else
		{
			Debug.Log("devtest Exception");
		}
	}


	/// <summary>
	/// Ends redesign mode. It tells the handler object, when there is one, through SendMessage,
	/// then clears RedesignMode so that OnGUI and the market shortcuts stop treating input as
	/// redesign. It also shows the message buttons again.
	/// </summary>
	public void RedesignComplete()
	{
		if(handler != null)
		{
			handler.SendMessage("RedesignComplete");
		}
		EventBroadCaster.instance.RedesignMode = false;
		MsgBtn.Hide( false );
        NewMsgBtn.Hide( false );
	}

    void OnClick_ReserveCancel()
    {
        if (handler != null)
        {
            // Back and this method forward to the handler object by method name through
            // SendMessage. With the default options, Unity logs an error when no component on
            // handler has that method.
            handler.SendMessage("ReserveCancel");
        }
    }
}
