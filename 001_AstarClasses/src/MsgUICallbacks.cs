/*
 * Runs the in-game message screen: an inbox, a send tab for writing a message with an optional
 * gift to a chosen friend, a free-gift tab and a tab of pending requests. EzLoaderOpen is the
 * entry point; it creates the lookup maps and starts Initialize_, which waits for the village to
 * finish loading, asks MsgManager for messages and requests, and fills the inbox and request lists
 * keyed by id so later clicks can find and remove their rows. Server work runs in coroutines that
 * block input, poll a ServerReply until its packetBundle is non-null, unblock, and usually show a
 * confirm dialog. Send_Type, the selected friend and item fields and iCurrentShadowKey are shared
 * by many handlers, so a send relies on the friend and item pickers having run first. Buttons are
 * switched on and off by moving them onto the "EzLayer" layer or onto layer 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MsgUICallbacks : MonoBehaviour
{
	/// <summary>
	/// Copied from the loader in EzLoaderOpen.
	/// </summary>
	public GameObject	handler;
	EzPageLoader	ezPageLoader;
	bool running;
	
	public UIBtnChangePanel FreeGift_SendBtn;
	
    public UIPanelManager MainMessagePanelManager;
    public UIPanelManager PopUpPanelManager;
	public UIPanelManager WishListPanelManager;
	
	public UIScrollList Inbox_scroll;
	public UIScrollList Send_FriendScroll;
	public UIScrollList Send_SelectItemScroll;
	public UIScrollList FreeGift_scroll;
	public UIScrollList Request_scroll;
	
	public SpriteText Send_FriendName;
	public UITextField Send_Message;
	public SpriteText Receive_FriendName;
	public SpriteText Receive_Message;
	public SpriteText Receive_MessageDate;
	public SpriteText Message_TextLength;
	
	public UIButton ReplyBtn;
	public UIButton AcceptBtn;
	public UIButton SendBtn;
	public UIButton SelectItemBtn;
	public UIButton FreeCoinBtn;
	
	public UIPanelTab SendPanelTab;
	public UIPanel Popup_Message;
	public UIPanel Popup_selectFriend;
	
	/// <summary>
	/// Both pools are fetched under the same pool name in EzLoaderOpen, so the select-item list and
	/// the free-gift list draw containers from one pool.
	/// </summary>
	private ContainerPool BagConPool;
	private ContainerPool FreeGiftConPool;
	/// <summary>
	/// The free-gift row that currently shows the selection highlight; FreeGiftItem_Main_Clicked
	/// moves it and OnClick_SendFreeGift clears it.
	/// </summary>
	private CaseController Select_FreeGift_controller;
	
	public UILabelItemLinker ReceiveItem;
	public ItemLinkerBase ReceiveItemName;
	
	public UILabelItemLinker SelectItem;
	public ItemLinkerBase SelectItemName;
	
	public UIBtnChangePanel[] wishList;
	public UILabelItemLinker[] WishItemPos;
	public UIImageLabel[] WishItemCover;
	
	public UIImageLabel Request_TabNew;
	
	// contaniner prefabs
	public GameObject InboxConPrefab;
	public GameObject FriendsConPrefab;
	public GameObject RequestAcceptConPrefab;
	public GameObject RequestReceiveConPrefab;
	
	public GeneralItem iSelectItem;
	public RulletMachine roulette_prefab;
	
	/// <summary>
	/// The message last opened in the popup; OnClick_Accept and OnClick_Accept_ act on it.
	/// </summary>
	MsgManager.message_box	Receivebox;
	MsgManager.request_box SelectBox;
	/// <summary>
	/// Picks the send path: OnClick_EventType and OnClick_Send branch on it, and the Release
	/// methods reset it to GENERAL_SEND.
	/// </summary>
	SEND_TYPE Send_Type;
	
	/// <summary>
	/// The cid is what the send requests carry; a non-zero uid also triggers
	/// GalrarexHub.HubSendMessage after a send.
	/// </summary>
	int iSelectFriendCid;
	int iSelectFriendUid;
	/// <summary>
	/// Zero means no free gift is selected, and OnClick_SendFreeGift then does nothing.
	/// </summary>
	int iSelectFreeGiftItemiid;
	/// <summary>
	/// Holds a single shadow key, so opening a second popup overwrites it and only the newest
	/// shadow is destroyed by the close handlers.
	/// </summary>
	int iCurrentShadowKey;
	
	bool WishListOpen;
	
	/// <summary>
	/// Makes one Escape release be handled once, even though OnGUI can run several times per frame.
	/// </summary>
	bool keyUp;
	bool IsFriendsPopupOpened;
	bool IsMessagePopupOpened;
	
	/// <summary>
	/// Static so it outlives this page: set when a bought gift is sent, read by the next
	/// Initialize_ to preselect that friend, then reset to 0.
	/// </summary>
	static int iBuyGiftSendedFriendCid = 0;
	
	/// <summary>
	/// Each map is keyed by message id, friend cid, free-gift item iid and request id in turn;
	/// Dictionary.Add throws on a duplicate key, so each id must be unique within its list.
	/// </summary>
	Dictionary<int, UIListItemContainer> containerMap = null;
	Dictionary<int, UIListItemContainer> containerMap_friend = null;
	Dictionary<int, UIListItemContainer> containerMap_FreeGift = null;
	Dictionary<int, UIListItemContainer> containerMap_Request = null;
	
	public MsgUICallbacks()
	{
	}
	
	/// <summary>
	/// Must run before any other handler, because the four maps are created here and the click
	/// handlers index them.
	/// </summary>
	public void EzLoaderOpen( EzPageLoader loader )
	{
		ezPageLoader = loader;
		handler	= loader.handler;
		
		Debug.Log("FriendName Send : " + ezPageLoader.FriendName);
		
		containerMap = new Dictionary<int, UIListItemContainer>();
		containerMap_friend = new Dictionary<int, UIListItemContainer>();
		containerMap_FreeGift = new Dictionary<int, UIListItemContainer>();
		containerMap_Request = new Dictionary<int, UIListItemContainer>();
		
		BagConPool = ScrollContainerPools.instance.GetPool("MsgGiftConPool");
		FreeGiftConPool = ScrollContainerPools.instance.GetPool("MsgGiftConPool");
		
		// The free coin button is shown only for the two listed market names, and only while
		// GalrarexHub.adTapjoySwitchLock is false.
		if((DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) && GalrarexHub.adTapjoySwitchLock == false)
		{	FreeCoinBtn.gameObject.SetActiveRecursively(true);	}
		else
		{	FreeCoinBtn.gameObject.SetActiveRecursively(false);	}
		
		// Stopping by name before starting keeps a reopened page from running two copies of the
		// same coroutine.
		StopCoroutine("WaitingOpenPage");
		StartCoroutine("WaitingOpenPage");

		StopCoroutine("Initialize_");
		StartCoroutine("Initialize_");
	}
	
	/// <summary>
	/// Polls every frame until the page's y position is exactly 0, then attaches the background
	/// shadow and, unless a tutorial is active, calls
	/// DRATADEXMopubScript.DeviceMoPubIsHidden(false).
	/// </summary>
	IEnumerator WaitingOpenPage()
	{
		while(this.gameObject.transform.position.y != 0)
		{	yield return 0;	}
		BackgroundShadowManager.instance.ShowShadowTag(this.gameObject.transform);
		if(TutorialSequenceManager.instance.IsActive	== false)
		{	DRATADEXMopubScript.DeviceMoPubIsHidden(false);	}
	}
	
	/// <summary>
	/// Escape handling takes the first match in this order: a confirm dialog (error dialogs are
	/// left open), then the friends popup, then the message popup, then the whole page.
	/// </summary>
	void OnGUI()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			keyUp = false;
			return;
		}
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(keyUp == true)	{	return;	}
			else				{	keyUp = true;	}
			
			if(InputDataManagerReal.instance.IsBlocked)	{	return;	}
			
			if(ConfirmWidgetManager.instance.IsShowing)
			{
				if(ConfirmWidgetManager.instance.IsErrorMsg)	{	return;	}
				
				Debug.LogWarning("!!!! Close dialog by msg UI");
				bool isLevelup = false;
				// The level-up panel name is read before ProcessCloseConfirm runs, so OnLevelUp
				// can still be called once the dialog is closed.
				if(ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
				{	isLevelup = true;	}
				Debug.LogWarning("!!!! isLevelup : " + isLevelup);
				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
				
				if(isLevelup)	{	EventSequenceManager.instance.OnLevelUp();	}
			}
			else
			{
				Debug.LogWarning("!!!! Close msg UI by back key");
				if(TutorialSequenceManager.instance.IsActive)	{	TutorialSequenceManager.instance.StopTutorial(true);	}
				
				if(IsFriendsPopupOpened == true)
				{
					Friends_Page_Close();	PopUpPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.Forwards);	
				}
				else if(IsMessagePopupOpened == true)
				{
					OnClick_MessageBox_Close();	PopUpPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.Forwards);	
				}
				else
				{	OnClick_Close();	}
			}
		}
	}
	
	/// <summary>
	/// Stops every coroutine on this component, including pending loads, before the teardown
	/// starts.
	/// </summary>
	public void OnClick_Close()
	{	StopAllCoroutines();	StartCoroutine("OnClick_Close_");	}
	
	/// <summary>
	/// Tears down the page: frees friend-row textures, empties the lists, closes the device message
	/// page, removes the shadow and closes the loader.
	/// </summary>
	IEnumerator OnClick_Close_()
	{
		CommunityManager.account_title[]	titles = CommunityManager.instance.AccountTitleList;
		if(Send_FriendScroll.Count > 0)
		{
			foreach(CommunityManager.account_title title in titles)
			{
				// Uses the same follow filter as OnClick_Friends_, which never built rows for
				// followed accounts; TryGetValue also skips accounts with no row, such as the one
				// named "Bee".
				if(title.follow == 1 ) {	continue;	}
				
				UIListItemContainer con;
				if(containerMap_friend.TryGetValue(title.cid, out con) == false)	{	continue;	}
				FriendItemController controller = con.GetComponent<FriendItemController>();
				if(controller == null)	{	continue;	}
				controller.ClearTexture2D();
			}
		}
		Send_SelectItemScroll.ClearList_blindfly();
		Send_FriendScroll.ClearList(true);
		
		FreeGift_scroll.ClearList(true);

		GalrarexHub.DeviceOpenMessagePage(0);
		BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
		ezPageLoader.Close();
		
		yield break;
	}
	
	/// <summary>
	/// Blocks input and waits one frame, then clears any earlier inbox and request rows before
	/// loading fresh data.
	/// </summary>
	IEnumerator Initialize_()
	{
		int key = InputDataManagerReal.instance.BlockInput();
		yield return 0;
		containerMap.Clear();
		Inbox_scroll.ClearList(true);
		containerMap_Request.Clear();
		Request_scroll.ClearList(true);
		
		// Both the instance and its Complete flag are awaited, since MsgManager and the other data
		// stores are used only after the village is ready.
		while(VillageInitializer.instance == null)	{	yield return 0;	}
		while(VillageInitializer.instance.Complete == false)	{	yield return 0;	}
		
		// start inbox loading
		MsgManager.instance.SearchMsgItems();
		
		// SearchMsgItems is asynchronous; the results arrays are read only after searched turns
		// true.
		while(MsgManager.instance.searched == false)	{	yield return 0;	}
		
		MsgManager.message_box[] boxs = MsgManager.instance.SearchResult;
		MsgManager.request_box[] reqs = MsgManager.instance.SearchResultRequest;
		
		Debug.Log("Msg Item Num : " + boxs.Length);
		foreach(MsgManager.message_box box in boxs)
		{
			GameObject containerObject = Instantiate(InboxConPrefab) as GameObject;
			UIListItemContainer uicon = containerObject.GetComponent<UIListItemContainer>();
			// Rows whose prefab lacks the container or controller component are skipped and never
			// added to the map or the list.
			if (uicon == null) continue;

			MsgItemController controller = uicon.GetComponent<MsgItemController>();
			if (controller == null) continue;
			controller.SetMsgItem(box);	
			controller.SetDelegate_main(Message_Main_Clicked);
			controller.SetDelegate_del(Message_Del_Clicked);
			
			// Keyed by msgid so Message_Main_Clicked, the delete handlers and OnClick_Accept_ can
			// find this row later.
			containerMap.Add((int)box.msgid, uicon);
			Inbox_scroll.InsertItem(uicon, Inbox_scroll.Count);
		}
		
		foreach(MsgManager.request_box req in reqs)
		{
			// Requests with st equal to 1 get the accept prefab and Request_Accept_Clicked; every
			// other st value gets the receive prefab and Request_Receive_Clicked.
			if(req.st == 1)
			{
				GameObject containerObject = Instantiate(RequestAcceptConPrefab) as GameObject;
				UIListItemContainer uicon = containerObject.GetComponent<UIListItemContainer>();
				if (uicon == null) continue;
			
				MsgItemController controller = uicon.GetComponent<MsgItemController>();
				if (controller == null) continue;
				controller.SetReqItem(req);
				
				controller.SetDelegate_Accept(Request_Accept_Clicked);
			
				containerMap_Request.Add((int)req.reqid, uicon);
				Request_scroll.InsertItem(uicon, Request_scroll.Count);
			}
			else
			{
				GameObject containerObject = Instantiate(RequestReceiveConPrefab) as GameObject;
				UIListItemContainer uicon = containerObject.GetComponent<UIListItemContainer>();
				if (uicon == null) continue;
			
				MsgItemController controller = uicon.GetComponent<MsgItemController>();
				if (controller == null) continue;
				controller.SetReqItem(req);
				
				controller.SetDelegate_Recive(Request_Receive_Clicked);
			
				containerMap_Request.Add((int)req.reqid, uicon);
				Request_scroll.InsertItem(uicon, Request_scroll.Count);
			}
		}
		
		// The new-request badge is shown when at least one request row exists; the request
		// handlers hide it again when the list empties.
		if(Request_scroll.Count > 0)	{	Request_TabNew.gameObject.layer = LayerMask.NameToLayer("EzLayer");	}
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		// Starts the check that decides whether the free gift send button is enabled.
		StartCoroutine("Possible_FreegiftSendTime");
		
		// Opens straight into a send when the loader asked for one: a name and a gift give a gift
		// send, a name alone gives a reply, a gift alone gives a gift send. Example: FriendName
		// empty, GiftItem set and iBuyGiftSendedFriendCid 0 gives a gift send addressed to "Friend
		// Id" with cid 0.
		if(ezPageLoader.FriendName != string.Empty && ezPageLoader.GiftItem != null)
		{	OnClick_GiftItem(ezPageLoader.FriendName, ezPageLoader.cid, ezPageLoader.GiftItem, ezPageLoader.GiftType);	}
		else if(ezPageLoader.FriendName != string.Empty)
		{	OnClick_Reply(ezPageLoader.FriendName, ezPageLoader.cid);	}
		else if(ezPageLoader.GiftItem != null)
		{
			if(iBuyGiftSendedFriendCid != 0)
			{
				CommunityManager.account_title acc	= CommunityManager.instance.RefAccountTitle(iBuyGiftSendedFriendCid);
				// int.Parse throws if extid is not a number.
				iSelectFriendUid	= int.Parse( acc.extid );
				OnClick_GiftItem(acc.account, acc.cid, ezPageLoader.GiftItem, ezPageLoader.GiftType);
			}
			else
			{	OnClick_GiftItem("Friend Id", 0, ezPageLoader.GiftItem, ezPageLoader.GiftType);	}
		}
		
		// Reset after use so a later opening does not preselect the same friend again.
		iBuyGiftSendedFriendCid	= 0;
	}
	
	// Message Event Handler
	public void OnClick_Tab_InBox()	
	{
		// Switches to the inbox: disables the popup manager, empties the free-gift and select-item
		// lists, closes the device text page and resets the length counter.
		PopUpPanelManager.enabled = false;
		
		containerMap_FreeGift.Clear();
		FreeGift_scroll.ClearList(true);
		
		Send_SelectItemScroll.ClearList_blindfly();
		// 메시지함 창으로 들어 갈 때, 입력 화면 끄기
		GalrarexHub.DeviceOpenMessagePage(0);
		Message_TextLength.Text = "0";
	}
	
	// Inbox(in Tab_In)
	void Message_Main_Clicked(IUIObject obj)
	{
		// Opens one inbox message: the button's Data carries its message_box, and the body is
		// shown in the device text field, made read-only with DeviceODontTouchTextField(1).
		IsMessagePopupOpened= true;
		
		Vector3 vecTemp	= new Vector3(1000.0f, 0.0f, 250.0f);
		iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);
		
		MsgManager.message_box box = (MsgManager.message_box)((UIButton)obj).Data;
		GeneralItem item = null;
		item = MarketDataInterface.GetGeneralItem((int)box.iid);
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceODontTouchTextField(1);
		
		DRATADEXMopubScript.DeviceMoPubIsHidden(true);
		
		// Body text: type 2 uses language string 58; type 3 uses string 59 plus "[Star +msg]"; a
		// "[SYSTEM]" sender with "system_msg_N" uses language string N, so "system_msg_12" gives
		// MsgString(12); anything else is shown raw.
		if(box.type == 2)
		{	GalrarexHub.DeviceSetTextFieldString((LanguagePack.Lang.MsgString(58)));	}
		else if(box.type == 3)
		{	GalrarexHub.DeviceSetTextFieldString((LanguagePack.Lang.MsgString(59) + "\n\n" +  "[Star +" + box.msg + "]"));	}
		else if(box.snname == "[SYSTEM]")
		{
			string temp	= box.msg;
			if(temp.Contains("system_msg_"))
			{
				temp = temp.Replace("system_msg_", string.Empty);
				GalrarexHub.DeviceSetTextFieldString((LanguagePack.Lang.MsgString(int.Parse(temp))));	
			}
			else
			{	GalrarexHub.DeviceSetTextFieldString((box.msg));	}
		}
		else
		{	GalrarexHub.DeviceSetTextFieldString((box.msg));	}
		
		// Counts an unread message once; the reading flag stops the delete handlers from counting
		// it a second time.
		if(box.read == 0 && box.reading == false)
		{
			MsgManager.instance.IdentifiNewMsgItems(1);
			box.read = 1;
			box.reading = true;
		}
			
		Receivebox = box;
		// The sender becomes the reply target, which OnClick_Reply() relies on.
		iSelectFriendCid = (int)box.snid;
		Receive_FriendName.Text	= box.snname;
		Receive_MessageDate.Text = GalrarexHub.HubGetTimeSince1970(box.date);
		
		// Type 3 messages cannot be replied to.
		ReplyBtn.gameObject.layer		= (box.type == 3) ? 0 : LayerMask.NameToLayer("EzLayer");
		Receive_MessageDate.gameObject.layer	= LayerMask.NameToLayer("EzLayer");

		// The accept button is enabled only when the message carries a known item and rcv is 0,
		// meaning it has not been taken yet.
		if(item != null && box.rcv == 0)
		{
			ReceiveItem.SetItem(item);
			ReceiveItemName.SetItem(item);
			AcceptBtn.gameObject.layer = LayerMask.NameToLayer("EzLayer");	
		}
		else
		{
			ReceiveItem.SetItem(null);
			ReceiveItemName.SetItem(null);
			AcceptBtn.gameObject.layer = 0;
		}

		PopUpPanelManager.BringIn("Message_Popup_Message");
		
		// The indexer throws KeyNotFoundException if the message has no row in containerMap.
		UIListItemContainer newCon = containerMap[(int)box.msgid];
		MsgItemController controller = newCon.GetComponent<MsgItemController>();
		RequestInterface.Req_MsgRead(""+box.msgid);
		controller.Del_NewImage();
	}
	void Message_Del_Clicked(IUIObject obj)
	{
		MsgManager.message_box box = (MsgManager.message_box)((UIButton)obj).Data;
		
		if(box.iid != 0 && box.rcv == 0)
		{
			ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
			confirm.SetItem(box);
			confirm.SetDelegate_yes(Re_Message_Del_Clicked);
			confirm.SetMsg(LanguagePack.Lang.MsgString(47), LanguagePack.Lang.MsgString(20));
		}
		else
		{	
			// Marks the message read before deleting it so the new-message count still drops for
			// unread messages.
			if(box.read == 0 && box.reading == false)
			{
				MsgManager.instance.IdentifiNewMsgItems(1);
				box.read = 1;
				box.reading = true;
			}
			
			MsgManager.instance.DeleteMsgItem(box.msgid);
			UIListItemContainer con = containerMap[(int)box.msgid];
			Inbox_scroll.RemoveItem(con, true);
			
			// Also closes the message popup, since deleting can start from it.
			OnClick_MessageBox_Close();
		}
	}
		/// <summary>
		/// Runs on confirm; repeats the direct-delete branch of Message_Del_Clicked.
		/// </summary>
		void Re_Message_Del_Clicked(IUIObject obj)
		{
			MsgManager.message_box box = (MsgManager.message_box)((UIButton)obj).Data;
			
			if(box.read == 0 && box.reading == false)
			{
				MsgManager.instance.IdentifiNewMsgItems(1);
				box.read = 1;
				box.reading = true;
			}
			
			MsgManager.instance.DeleteMsgItem(box.msgid);
			UIListItemContainer con = containerMap[(int)box.msgid];
			Inbox_scroll.RemoveItem(con, true);
			
			OnClick_MessageBox_Close();
		}
	
	public void OnClick_Reply()
	{
		Send_Type = SEND_TYPE.GENERAL_SEND;
		OnClick_MessageBox_Close();
		
		Send_FriendName.Text = Receive_FriendName.Text;
		
		MainMessagePanelManager.BringIn("Message_Tab_3.Send");
		SendPanelTab.Value = true;
		
		GalrarexHub.DeviceOpenMessagePage(1);
		IsMessagePopupOpened = false;
	}
	
	/// <summary>
	/// Reply opened from the loader in Initialize_, with the name and cid supplied by the caller.
	/// </summary>
	public void OnClick_Reply(string FriendName, int cid)
	{	
		int key = InputDataManagerReal.instance.BlockInput();
		
		Send_Type = SEND_TYPE.GENERAL_SEND;
		
		Send_FriendName.Text = FriendName;
		iSelectFriendCid = cid;
		
		MainMessagePanelManager.BringIn("Message_Tab_3.Send");
		SendPanelTab.Value = true;
		
		GalrarexHub.DeviceOpenMessagePage(1);
		IsMessagePopupOpened = false;
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	public void OnClick_Accept()
	{
		UIListItemContainer newCon = containerMap[(int)Receivebox.msgid];
		MsgItemController controller = newCon.GetComponent<MsgItemController>();
		controller.AcceptItem_NewImage();
		
		IsMessagePopupOpened = false;
		
		StartCoroutine("OnClick_Accept_");
	}
	
	IEnumerator OnClick_Accept_()
	{
		int key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		GeneralItem item = null;
		item = MarketDataInterface.GetGeneralItem((int)Receivebox.iid);
		
		ServerReply reply = RequestInterface.Req_MsgRecvItem(Receivebox.msgid, (int)Receivebox.iid);
		while(reply.packetBundle	== null)	{	yield return 0;	}
		
		// After the reply the message counts as received, so the accept button and item display
		// are cleared.
		Receivebox.rcv = 1;
		ReceiveItem.SetItem(null);
		ReceiveItemName.SetItem(null);
		AcceptBtn.gameObject.layer = 0;
		
		// Type 2 messages also have their row removed and the popup dismissed; other types keep
		// their row.
		if(Receivebox.type == 2)
		{
			// For a Box item the server reply's first reward item replaces item, so the gift
			// insert below adds the reward rather than the box.
			if(item.type == MainType.Box)
			{
				GalrarexHub.DeviceOpenMessagePage(0);
				
				int newiid = reply.packetBundle.rewards.items[0];
				
				item = null;
				
				item = MarketDataInterface.GetGeneralItem(newiid);
				
				Vector3 vecTemp	= new Vector3(0.0f, 0.0f, 200.0f);
				// This local shadows the field, so the message popup's own shadow key stays
				// untouched.
				int iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);
				
				GameObject RulletClone = UnityEngine.Object.Instantiate(roulette_prefab.gameObject) as GameObject;
				// The roulette is created at x 2000, away from the message page.
				RulletClone.transform.position = new Vector3(2000, 0, 0);
				
				RulletMachine machine = RulletClone.GetComponent<RulletMachine>();
				machine.MakeRulletFreegiftRandomItem(item, null, Receivebox.iid - 12006);
				machine.StartRullet(0);
				
				// Waits for the roulette to finish before destroying it and refreshing account
				// data.
				while(machine.IsComplete == false)
				{	yield return 0;	}
				
				UnityEngine.Object.Destroy(RulletClone);
				
				BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
				
				AccountDataStore.accountData.Refresh();
			}
			
			OnClick_MessageBox_Close();
			UIListItemContainer con = containerMap[(int)Receivebox.msgid];
			Inbox_scroll.RemoveItem(con, true);
			
			PopUpPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.Forwards);
		}
		
		// Runs for every message type, using the reward item when a box was opened.
		InvenInterface.InsertItemGift(item.iid);
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	public void OnClick_MessageBox_Close()
	{
		GalrarexHub.DeviceOpenMessagePage(0);
		GalrarexHub.DeviceODontTouchTextField(0);
		GalrarexHub.DeviceClearTextFieldString();
		
		DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		
		IsMessagePopupOpened = false;
		BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
	}
	
	// Tab T Send
	public void OnClick_Tab_SendBox()	
	{
		// Resets the send tab: general send, no friend, no item, empty text and both buttons
		// enabled. The "Friend Id" text is also the marker for no friend, checked by
		// OnClick_Friends and SendBtn_HideMessage.
		Send_Type =  SEND_TYPE.GENERAL_SEND;
		PopUpPanelManager.enabled = false;
		
		SendBtn.gameObject.layer		= LayerMask.NameToLayer("EzLayer");
		SelectItemBtn.gameObject.layer	= LayerMask.NameToLayer("EzLayer");
		
		containerMap_FreeGift.Clear();
		FreeGift_scroll.ClearList(true);
		Send_SelectItemScroll.ClearList_blindfly();
		
		Send_FriendName.Text = "Friend Id";
		iSelectFriendCid = 0;
		iSelectFriendUid = 0;
		
		SetSelectItem(null);
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceClearTextFieldString();
	}
	// 친구고르는 페이지 들어감.
	public void OnClick_Friends()
	{
		// Opens the friend picker with a shadow at the popup's position and hides the device text
		// page.
		iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(Popup_selectFriend.gameObject.transform.position);
		
		GalrarexHub.DeviceOpenMessagePage(0);
		
		DRATADEXMopubScript.DeviceMoPubIsHidden(true);
		
		IsFriendsPopupOpened = true;
		// When a friend was already chosen, picking again drops the selected item.
		if(Send_FriendName.Text != "Friend Id")	{	SetSelectItem(null);	}
		
		PopUpPanelManager.enabled = true;
		
		SendBtn.gameObject.layer		= LayerMask.NameToLayer("EzLayer");
		SelectItemBtn.gameObject.layer	= LayerMask.NameToLayer("EzLayer");
		
		// The friend list is built only once per page; later openings reuse the existing rows.
		if(Send_FriendScroll.Count > 0)	{	return;	}
		
		StopCoroutine("OnClick_Friends_");
		StartCoroutine("OnClick_Friends_");
	}
	
	IEnumerator OnClick_Friends_()
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		while(VillageInitializer.instance == null)	{	yield return 0;	}
		while(VillageInitializer.instance.Complete == false)	{	yield return 0;	}
		
		CommunityManager.account_title[] titles = CommunityManager.instance.AccountTitleList;
		foreach(CommunityManager.account_title title in titles)
		{
			if(title.account == "Bee")	{	continue;	}
			
			if(title.follow == 1 ) {	continue;	}
			
			UIListItemContainer con	= Send_FriendScroll.CreateItem(FriendsConPrefab) as UIListItemContainer;
			
			if(con == null)	{	continue;	}
			
			FriendItemController controller	= con.GetComponent<FriendItemController>();
			if(controller == null)	{	continue;	}
			controller.SetAccount(title);
			controller.SetDelegate_main(Friends_Main_Clicked);
			controller.SetDelegate_wishlist(Friends_Wishlish_Clicked);
			
			// Dictionary.Add throws if two accounts share a cid.
			containerMap_friend.Add(title.cid, con);
			
			yield return 0;
		}
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	void Friends_Main_Clicked(IUIObject obj)
	{
		CommunityManager.account_title title = (CommunityManager.account_title)((UIButton)obj).Data;
		
		PopUpPanelManager.enabled = false;
		
		Send_FriendName.Text = title.account;
		iSelectFriendCid = title.cid;
		// int.Parse throws if extid is not a number.
		iSelectFriendUid = int.Parse(title.extid);
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
		
		DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		
		IsFriendsPopupOpened = false;
		BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
	}
	
	void Friends_Wishlish_Clicked(IUIObject obj)
	{
		CommunityManager.account_title title = (CommunityManager.account_title)((UIButton)obj).Data;
		
		Send_FriendName.Text = title.account;
		iSelectFriendCid = title.cid;
		iSelectFriendUid = int.Parse(title.extid);
		
		if(WishListOpen)
		{
			WishListOpen	=false;
			WishListPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
		}
		
		StopCoroutine("Friends_Wishlish_Clicked_");
		StartCoroutine("Friends_Wishlish_Clicked_", title.cid);
	}
	
	IEnumerator Friends_Wishlish_Clicked_(int cid)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		ServerReply reply = RequestInterface.Req_WishGet(cid);
		while(reply.packetBundle == null)	{	yield return 0;	}
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		for(int i = 0 ; i < 5; ++i)
		{
			Debug.Log("Friend Wish List #" + i + " = " + reply.packetBundle.wishlist.list[i]);
			int iid = (int)reply.packetBundle.wishlist.list[i];
			GeneralItem item = null;
			
			item = MarketDataInterface.GetGeneralItem(iid);
			
			// Clothing items get budget set from the clothes inventory and space set to Costume,
			// which the cover test below reads.
			if(item != null && item.type == MainType.Cloth)
			{
				item.budget = ClothesInventory.instance.IsHaveItem(item.iid);
				item.space = InvSpace.Costume;
			}
			
			// Each slot is reset first: button disabled and cover pushed back to z 10.
			WishItemPos[i].SetItem(null);
			wishList[i].gameObject.layer = 0;
			WishItemCover[i].gameObject.transform.localPosition = new Vector3(0.0f,	0.0f,	10.0f);
			
			if(item != null)
			{
				wishList[i].gameObject.layer = LayerMask.NameToLayer("EzLayer");
				WishItemPos[i].SetItem(item);
				// && binds tighter than ||, so the cover moves to z -1 when
				// InvenInterface.IsHaveItem_ returns 0, or when the item is a costume with budget
				// 1 that the selected avatar has equipped.
				if(InvenInterface.IsHaveItem_(item.iid) == 0 || item.space == InvSpace.Costume && item.budget == 1
					&& AvatarDataStore.SelectedAvatar.IsEquiped(item) == true)
				{	WishItemCover[i].gameObject.transform.localPosition = new Vector3(0.0f,	0.0f,	-1.0f);	}
			}
		}
		
		WishListOpen = true;
		WishListPanelManager.BringIn("Friends_WishList_Panel");
	}
	
	public void Friends_Wishlish_SelectIcon1()
	{
		if(WishItemPos[0].Item != null)
		{
			SetSelectItem(WishItemPos[0].Item);
			
			GalrarexHub.DeviceOpenMessagePage(1);
			GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
			
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
			
			IsFriendsPopupOpened = false;
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
		}
	}
	public void Friends_Wishlish_SelectIcon2()
	{
		if(WishItemPos[1].Item != null)
		{
			SetSelectItem(WishItemPos[1].Item);
			
			GalrarexHub.DeviceOpenMessagePage(1);
			GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
			
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
			
			IsFriendsPopupOpened = false;
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
		}
	}
	public void Friends_Wishlish_SelectIcon3()
	{
		if(WishItemPos[2].Item != null)
		{
			SetSelectItem(WishItemPos[2].Item);
			
			GalrarexHub.DeviceOpenMessagePage(1);
			GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
			
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
			
			IsFriendsPopupOpened = false;
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
		}
	}
	public void Friends_Wishlish_SelectIcon4()
	{
		if(WishItemPos[3].Item != null)
		{
			SetSelectItem(WishItemPos[3].Item);
			
			GalrarexHub.DeviceOpenMessagePage(1);
			GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
			
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
			
			IsFriendsPopupOpened = false;
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
		}
	}
	public void Friends_Wishlish_SelectIcon5()
	{
		if(WishItemPos[4].Item != null)
		{
			SetSelectItem(WishItemPos[4].Item);
			
			GalrarexHub.DeviceOpenMessagePage(1);
			GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
			
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
			
			IsFriendsPopupOpened = false;
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
		}
	}
	public void Friends_Wishlist_Close_Clicked()
	{	WishListOpen = false;	}
	
	public void Friends_Page_Close()
	{
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
		
		DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		
		IsFriendsPopupOpened = false;
		BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
	}
	
	public void OnClick_SelectItem()
	{	
		GalrarexHub.DeviceOpenMessagePage(0);
		PopUpPanelManager.enabled = true;
		
		Send_SelectItemScroll.ClearList_blindfly();
		
		StopCoroutine("OnClick_SelectItem_");	
		StartCoroutine("OnClick_SelectItem_");	
	}
	IEnumerator OnClick_SelectItem_()
	{
		while(VillageInitializer.instance == null)	{	yield return 0;	}
		while(VillageInitializer.instance.Complete == false)	{	yield return 0;	}
		
		InvItem[] bagList = InvenInterface.GetGiftAvailableList();
		if(bagList.Length == 0)		{	yield break;	}
		
		PopUpPanelManager.BringIn("Message_Popup_SelectGift");
		
		// Send and select buttons stay off until an item is picked or the picker is closed.
		SendBtn.gameObject.layer		= 0;
		SelectItemBtn.gameObject.layer	= 0;
		
		foreach(InvItem invItem in bagList)
		{
			GeneralItem item = null;
			item = MarketDataInterface.GetGeneralItem(invItem.iid);
			if(item == null)	{	continue;	}
			
				// Item 902 and items whose giftAvailable is not Enable are left out of the picker.
				if(item.iid == 902)	{	continue;	}
			
			if(item.giftAvailable != GiftAvailable.Enable)	{	continue;	}
			
			GameObject containerObject = BagConPool.Accquire();
			UIListItemContainer uicon = containerObject.GetComponent<UIListItemContainer>();
			
			CaseController GiftCon = containerObject.GetComponent<CaseController>();
			GiftCon.SetItem(item);	
			GiftCon.SetDelegate_main(SelectItem_Main_Clicked);
			
			Send_SelectItemScroll.AddItem(uicon);
			
			yield return 0;
		}
		
		if(Send_SelectItemScroll.Count == 2)	{	Send_SelectItemScroll.ScrollPosition	= 0;	}
	}
	void SelectItem_Main_Clicked(IUIObject obj)
	{	
		SendBtn.gameObject.layer		= LayerMask.NameToLayer("EzLayer");
		SelectItemBtn.gameObject.layer	= LayerMask.NameToLayer("EzLayer");
		
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		
		SetSelectItem(item);
		
		PopUpPanelManager.enabled = false;
		
		Send_SelectItemScroll.ClearList(true);
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
		
		Debug.Log("Select Item : " + item.iid);
	}
	
	// SelectItem Close (back key && back Btn)
	public void SelectItem_Page_Close()
	{
		SendBtn.gameObject.layer		= LayerMask.NameToLayer("EzLayer");
		SelectItemBtn.gameObject.layer	= LayerMask.NameToLayer("EzLayer");
		
		Send_SelectItemScroll.ClearList(true);
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceSetTextFieldString(GalrarexHub.willSendMessage);
	}
	
	void SetSelectItem(GeneralItem item)
	{
		iSelectItem	= item;
		SelectItem.SetItem(item);
		SelectItemName.SetItem(item);
	}
	
	public void MessageText_Length()
	{
		int length = GalrarexHub.DeviceMessageTextLength();
		Message_TextLength.Text	= "" + length;
		
		if(length > 200)
		{	
			Message_TextLength.SetColor(Color.red);
			SendBtn.gameObject.layer = 0;
		}
		else
		{
			Message_TextLength.SetColor(Color.black);
			SendBtn.gameObject.layer = LayerMask.NameToLayer("EzLayer");
		}
	}
	
	public void OnClick_Send()
	{
		string willSendMessage = GalrarexHub.DeviceGetTextFieldString();
		
		Debug.Log("willSendMessage : " + willSendMessage);
		
		// FREEGIFT_SEND reaches neither branch here.
		if(Send_Type == SEND_TYPE.BUYGIFT_SEND || Send_Type == SEND_TYPE.BUYGIFT_SEND_ADULT)
		{	StartCoroutine_Auto( OnClicl_SendGift_( iSelectFriendCid, iSelectItem, willSendMessage ) );	}
		else if(Send_Type == SEND_TYPE.GENERAL_SEND)
		{	StartCoroutine_Auto( OnClicl_Send_( iSelectFriendCid, iSelectItem, willSendMessage ) );	}
		else
		{	Debug.Log("Send_Type is Nothing");	}
	}
	
	IEnumerator OnClicl_Send_(int cid, GeneralItem item, string msg)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		int itemiid = 0;
		
		if(item != null)	{	itemiid = item.iid;	}
		
		ServerReply reply = RequestInterface.Req_MsgSend(cid, itemiid, msg);
		while(reply.packetBundle	== null)	{	yield return 0;	}
		
		Debug.Log("Send User Uid = " +	iSelectFriendUid);
		if(item != null)	{	TodoInventory.instance.CheckProgress(TodoCompleteType.SendGift);	}
		if(iSelectFriendUid != 0)	{	GalrarexHub.HubSendMessage(iSelectFriendUid, msg);	}
		if(itemiid != 0)	{	InvenInterface.PopItem(itemiid);	}
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		confirm.SetHideYesBtn(false);
		confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(21));
		// Confirming resets the item and text but keeps the friend.
		confirm.SetDelegate_yes(Release);
	}
	
	IEnumerator OnClicl_SendGift_(int cid, GeneralItem item, string msg)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		if(item == null)	{	InputDataManagerReal.instance.UnBlockInput(key);	yield break;	}
		
		ServerReply reply = RequestInterface.Req_MsgSendGift(cid, item.iid, msg);
		while(reply.packetBundle	== null)	{	yield return 0;	}
		
		Debug.Log("Send User Uid = " +	iSelectFriendUid);
		if(item != null)	{	TodoInventory.instance.CheckProgress(TodoCompleteType.SendGift);	}
		if(iSelectFriendUid != 0)	{	GalrarexHub.HubSendMessage(iSelectFriendUid, msg);	}
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		confirm.SetHideYesBtn(false);
		confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(21));
		confirm.SetDelegate_yes(Release_);
		
		// Remembered so the next page opening preselects this friend.
		iBuyGiftSendedFriendCid	= cid;
	}
	
	// Button Event In Send Btn
	public void OnClick_EventType(IUIObject obj)
	{
		if(Send_Type == SEND_TYPE.GENERAL_SEND || Send_Type == SEND_TYPE.BUYGIFT_SEND || Send_Type == SEND_TYPE.BUYGIFT_SEND_ADULT)
		{	OnClick_Send();	}
		else if(Send_Type == SEND_TYPE.FREEGIFT_SEND)
		{	OnClick_SendFreeGift();	}
	}
	
	public void OnClick_GiftItem(string FriendName, int cid, GeneralItem item, int GiftType)
	{
		int iBlockKey	= InputDataManagerReal.instance.BlockInput();
		
		Send_FriendName.Text	= FriendName;
		iSelectFriendCid			= cid;
		SetSelectItem(item);
		
		MainMessagePanelManager.BringIn("Message_Tab_3.Send");
		SendPanelTab.Value = true;
		GalrarexHub.DeviceOpenMessagePage(1);
		
		// GiftType 0 selects the normal gift send. Any other value selects the adult variant.
		Send_Type	= (GiftType == 0) ? SEND_TYPE.BUYGIFT_SEND : SEND_TYPE.BUYGIFT_SEND_ADULT;
		
		InputDataManagerReal.instance.UnBlockInput(iBlockKey);
	}
	
	public void OnClick_Tab_FreeGift()
	{
		Send_Type = SEND_TYPE.FREEGIFT_SEND;
		
		GalrarexHub.DeviceOpenMessagePage(0);
		PopUpPanelManager.enabled = false;
		
		GeneralItem[] items	= MarketDataInterface.GetFreeGiftItems();
		
		containerMap_FreeGift.Clear();
		FreeGift_scroll.ClearList(true);
		Send_SelectItemScroll.ClearList_blindfly();
		
		StopCoroutine("OnClick_Tab_FreeGift_");	
		StartCoroutine("OnClick_Tab_FreeGift_", items);	
	}
	
	IEnumerator OnClick_Tab_FreeGift_(GeneralItem[] items)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		while(VillageInitializer.instance == null)	{	yield return 0;	}
		while(VillageInitializer.instance.Complete == false)	{	yield return 0;	}
		
		if(items.Length == 0)	{	InputDataManagerReal.instance.UnBlockInput(key);	yield break;	}
		
		// Clears the selection, since the rows are rebuilt.
		iSelectFreeGiftItemiid	= 0;
		
		Rotation sCurrentDayType = (Rotation)GalrarexHub.DeviceGetDayofTheWeek(); 
		
		foreach(GeneralItem item in items)
		{
			// int.Parse throws if any of these database values is not a number.
			GeneralItem tempItem = MarketDataInterface.GetGeneralItem (int.Parse(item.database("FreeGiftRef")));
			if(tempItem == null)	{	continue;	}
			
            if(tempItem.iid == 902)	{	continue;	}
			
			int iLimitLevel		= int.Parse(item.database("GiftLimitLevel"));
			Rotation sItemDayType = (Rotation)int.Parse(item.database("Rotation"));
			
			// Only Always entries or entries matching today's value pass. Example: with
			// GiftLimitLevel 5, a level-4 account skips the entry and a level-5 one sees it.
			if((sItemDayType != Rotation.Always) && (sItemDayType != sCurrentDayType))	{	continue;	}
			
			if(AccountDataStore.accountData.Level >= iLimitLevel)
			{
				Debug.Log(sItemDayType); 
				GameObject containerObject	= FreeGiftConPool.Accquire();
				UIListItemContainer uicon	= containerObject.GetComponent<UIListItemContainer>();
				
				CaseController GiftCon = containerObject.GetComponent<CaseController>();
				GiftCon.SetItem(tempItem);	
				GiftCon.SetDelegate_main(FreeGiftItem_Main_Clicked);
				
				uicon.ScanChildren();
				
				// Keyed by the referenced item's iid, so two entries pointing at the same item
				// would throw on Add.
				containerMap_FreeGift.Add(tempItem.iid, uicon);
				FreeGift_scroll.AddItem(uicon);
			}
			yield return 0;
		}
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	void FreeGiftItem_Main_Clicked(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		
		iSelectFreeGiftItemiid	= item.iid;
		UIListItemContainer uicon	= containerMap_FreeGift[iSelectFreeGiftItemiid];
		CaseController GiftCon = uicon.GetComponent<CaseController>();
		
		if(Select_FreeGift_controller != null)	{	Select_FreeGift_controller.RemoveSelectBtn();	}
		GiftCon.SetSelectBtn();
		Select_FreeGift_controller	= GiftCon;
	}
	
	public void OnClick_SendFreeGift()
	{
		if(iSelectFreeGiftItemiid	== 0)	{	return;	}
		
		if(Select_FreeGift_controller != null)	{	Select_FreeGift_controller.RemoveSelectBtn();	Select_FreeGift_controller = null;	}
		
		FreeGift_scroll.ClearList(true);
		
		FreeGift_SendBtn.gameObject.layer = 0;
		
		StartCoroutine("OnClick_SendFreeGift_", iSelectFreeGiftItemiid);
	}
	
	IEnumerator OnClick_SendFreeGift_(int iid)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		while(VillageInitializer.instance == null)	{	yield return 0;	}
		while(VillageInitializer.instance.Complete == false)	{	yield return 0;	}
		
		if(iid == 0)	{	yield break;	}
		
		ServerReply reply = RequestInterface.Req_MsgFreeGift(iid);
		while(reply.packetBundle == null)	{	yield return 0;	}
		
		TodoInventory.instance.CheckProgress(TodoCompleteType.FreeGift);
		
		ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm ("Confirm_Information");
		con.SetHideYesBtn(false);
		con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(21));
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	IEnumerator Possible_FreegiftSendTime()
	{
		ServerReply reply = RequestInterface.Req_MyAccountInfo2();
		while(reply.packetBundle == null)	{	yield return 0;	}
		
		PacketBundle pbundle	= reply.packetBundle;
		int iSavedSendTimeTick	= pbundle.account_info.lastfgtick;
		
		int iCurrentTick = 0;
		
		if(iSavedSendTimeTick == 0)
		{
			FreeGift_SendBtn.gameObject.layer = LayerMask.NameToLayer("EzLayer");
			yield break;
		}
		
		reply.packetBundle	= null;
		
		reply			= RequestInterface.Req_RefreshCurrentTick();
		while(reply.packetBundle == null)	{	yield return 0;	}
		
		iCurrentTick	= (int)reply.packetBundle.answer.val;
		
		FreeGift_SendBtn.gameObject.layer = ((iCurrentTick >= iSavedSendTimeTick + (86400)) ? LayerMask.NameToLayer("EzLayer") : (0));
	}
	
	public void OnClick_Tab_Request()
	{
		PopUpPanelManager.enabled = false;
		
		containerMap_FreeGift.Clear();
		FreeGift_scroll.ClearList(true);
		Send_SelectItemScroll.ClearList_blindfly();
		
		// 메시지함 창으로 들어 갈 때, 입력 화면 끄기
		GalrarexHub.DeviceOpenMessagePage(0);
		Message_TextLength.Text = "0";
	}
	
	void Request_Accept_Clicked(IUIObject obj)
	{
		MsgManager.request_box box = (MsgManager.request_box)((UIButton)obj).Data;
		if(box.reqid == 0)	{	return;	}
		
		StopCoroutine("Request_Accept_Clicked_");
		StartCoroutine("Request_Accept_Clicked_", box);
	}
	
	IEnumerator Request_Accept_Clicked_(MsgManager.request_box box)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		ServerReply reply = RequestInterface.Req_RequestAccept("" + box.reqid);
		while(reply.packetBundle	== null)	{	yield return 0;	}
		
		TodoInventory.instance.CheckProgress(TodoCompleteType.RequestAccept);
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		confirm.SetHideYesBtn(false);
		confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(21));

		UIListItemContainer newCon = containerMap_Request[(int)box.reqid];
		Request_scroll.RemoveItem(newCon, true);
		
		MsgManager.instance.IdentifiNewMsgItems(1);
		if(Request_scroll.Count == 0)	{	Request_TabNew.gameObject.layer = 0;	}
	}
	
	void Request_Receive_Clicked(IUIObject obj)
	{
		MsgManager.request_box box = (MsgManager.request_box)((UIButton)obj).Data;
		if(box.reqid == 0)	{	return;	}
		
		StopCoroutine("Request_Receive_Clicked_");
		StartCoroutine("Request_Receive_Clicked_", box);
	}
	
	IEnumerator Request_Receive_Clicked_(MsgManager.request_box box)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		ServerReply reply = RequestInterface.Req_RequestReceive("" + box.reqid);
		while(reply.packetBundle	== null)	{	yield return 0;	}
		
		InvenInterface.InsertItemGift(box.iid);
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		confirm.SetHideYesBtn(false);
		confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(54));
		
		UIListItemContainer newCon = containerMap_Request[(int)box.reqid];
		Request_scroll.RemoveItem(newCon, true);
		
		MsgManager.instance.IdentifiNewMsgItems(1);
		if(Request_scroll.Count == 0)	{	Request_TabNew.gameObject.layer = 0;	}
	}
	
	
	public void OnClick_FreeCoin()
    {
		int u_id = GalrarexHub.HubGetUniqueUserID();
		string s_id = u_id.ToString();
	
		OfferwallSampleScripts.offerwallPlugin.initialize (s_id, false, OfferwallSampleScripts.offerwallCallback);
		OfferwallSampleScripts.offerwallPlugin.show ();
		
		Vector3 vecTemp	= new Vector3(1000.0f, 0.0f, this.gameObject.transform.position.z - 50.0f);
		int iShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);
		
		StartCoroutine_Auto(OnClick_FreeCoin_( iShadowKey ));
	}
	
	IEnumerator OnClick_FreeCoin_(int key)
	{
		int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		yield return new WaitForSeconds(4.0f);
		
		InputDataManagerReal.instance.UnBlockInput(Block_key);
		BackgroundShadowManager.instance.DestroyShadow(key);
	}
	
	public void SendBtn_HideMessage()
	{
		if(Send_FriendName.Text == "Friend Id")	{	return;	}
		if(GalrarexHub.DeviceMessageTextLength() > 200)	{	return;	}
		
		GalrarexHub.DeviceOpenMessagePage(0);
		
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
		confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(19));
		confirm.SetDelegate_yes(OnClick_EventType);
		confirm.SetDelegate_no(SendBtn_ShowMessage);
	}
	
	public void SendBtn_ShowMessage(IUIObject obj)
	{	GalrarexHub.DeviceOpenMessagePage(1);	}
	
	public void Confirm_No(IUIObject obj)
	{	BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);	}
	
	public void Release(IUIObject obj)
	{
		Send_Message.Text = string.Empty;
		iSelectItem = null;
		SelectItem.SetItem(null);
		SelectItemName.SetItem(null);
		
		Send_Type = SEND_TYPE.GENERAL_SEND;
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceClearTextFieldString();
		
		Message_TextLength.Text = "0";
	}
	
	void Release_(IUIObject obj)
	{
		Send_Message.Text = string.Empty;
		iSelectItem = null;
		SelectItem.SetItem(null);
		SelectItemName.SetItem(null);
		
		Send_Type = SEND_TYPE.GENERAL_SEND;
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceClearTextFieldString();
		
		Message_TextLength.Text = "0";
	}
	
	void Release()
	{
		Send_FriendName.Text = "Friend Id";
		Send_Message.Text = string.Empty;
		iSelectFriendCid = 0;
		iSelectItem = null;
		SelectItem.SetItem(null);
		SelectItemName.SetItem(null);
		
		Send_Type = SEND_TYPE.GENERAL_SEND;
		
		GalrarexHub.DeviceOpenMessagePage(1);
		GalrarexHub.DeviceClearTextFieldString();
		
		Message_TextLength.Text = "0";
	}
	
	public void OnClick_GalrarexBanner()
	{	GalrarexHub.DeviceOpentheSafari("http://mobile.publisher.example");	}
}
