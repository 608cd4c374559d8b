/*
 * Drives a building-completion page. When it opens with a house object, it asks the server how
 * many of each finishing material the player holds, builds one list row per needed material, and
 * enables the complete button only once all rows are completed. Row buttons route back here to
 * show hints, buy missing materials with stars, add wishes, or open a friend list for sending item
 * requests. If the player is on a temporary account, a friend request first leads through hub
 * sign-up or login, then server calls move the account to the hub identity. Most server steps
 * block input and poll the reply each frame before unblocking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingCompleteCallbacks : MonoBehaviour
{
	public WishListManager wishListManager;

	public CaseController_BldComplete scrollItemTemplate;

	public UIScrollList scrollbase;

	public UIScrollList scroll_friendlist;

	public UIPanel Friendlist_panel;

	public UIButton completeButton;

	public UIButton FreeCoinBtn;

	public SpriteText hintText;

	public GameObject FriendsConPrefab;

	public int SentUserId;

	/// <summary>
	/// Item iid picked by the last Request_Clicked; RequestSend_Clicked_ sends it and ends early
	/// while it is still 0.
	/// </summary>
	private int SendItemiid;

	private EzPageLoader ezPageLoader;

	/// <summary>
	/// Set only at the end of Initialize; until then OnClick_Close ignores clicks, so the page
	/// cannot close while rows are still being built.
	/// </summary>
	private bool CompleteLoad;

	private PlaceableObjectHouse buildingObject;

	/// <summary>
	/// Needed materials keyed by item iid, filled by Initialize and looked up by BuyBundle_; two
	/// slots with the same iid would make Add throw.
	/// </summary>
	private Dictionary<int, BuildNeedItem> needItems;

	/// <summary>
	/// Shadow key shared by the friend list, which stores it in Request_Clicked, and the page
	/// close; both destroy whatever key is held here.
	/// </summary>
	private int iCurrentShadowKeyForList;

	/// <summary>
	/// Flips on each friend-add click from a temporary account, so only every other such click
	/// opens the sign-up prompt.
	/// </summary>
	private bool bClickFriendAddBtn;

	/// <summary>
	/// Marks that the current Escape release was handled; OnGUI runs several times per frame and
	/// GetKeyUp stays true for that whole frame, so without it one release could act more than
	/// once.
	/// </summary>
	private bool keyUp;

	/// <summary>
	/// True while the friend list is open, so Escape closes that list instead of the page.
	/// </summary>
	private bool bIsFriendListOpened;

	/// <summary>
	/// Shadow key for the hub login and sign-up flows, destroyed when each of them finishes.
	/// </summary>
	private int iCurrentShadowKeyForHubPopup;

	/// <summary>
	/// Entry point called by the page loader; loader.Data must be a PlaceableObjectHouse or the
	/// cast throws. It sets the free-coin button, loads the wish list, then restarts
	/// WaitingOpenPage and starts Initialize, which both run over later frames.
	/// </summary>
	public void EzLoaderOpen(EzPageLoader loader)
	{
		this.ezPageLoader = loader;
		this.buildingObject = (PlaceableObjectHouse)loader.Data;
		// The free-coin button shows only for the two listed market names and only while
		// adTapjoySwitchLock is false; every other case hides it.
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals("tstore"))
		{
			if (!GalrarexHub.adTapjoySwitchLock)
			{
				this.FreeCoinBtn.gameObject.SetActiveRecursively(true);
			}
			else
			{
				this.FreeCoinBtn.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			this.FreeCoinBtn.gameObject.SetActiveRecursively(false);
		}
		this.wishListManager.Initialize(BagsInventory.instance.WishList);
		// Stopping by name first keeps a repeated open from running two waits at once; this works
		// because the coroutine is also started by name.
		base.StopCoroutine("WaitingOpenPage");
		base.StartCoroutine("WaitingOpenPage");
		base.StartCoroutine_Auto(this.Initialize());
	}

	/// <summary>
	/// Polls each frame until the page's world y is exactly 0, then calls
	/// DeviceMoPubIsHidden(false) unless a tutorial is running.
	/// </summary>
	private IEnumerator WaitingOpenPage()
	{
		while (base.gameObject.transform.position.y != 0f)
		{
			yield return 0;
		}
		if (!TutorialSequenceManager.instance.IsActive)
		{
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		}
		yield break;
	}

	/// <summary>
	/// A press re-arms keyUp, and only the first release after it acts. With input blocked or an
	/// error dialog showing, nothing happens. With another dialog showing, that dialog is closed,
	/// and closing the level-up bonus dialog also fires OnLevelUp. Otherwise a running tutorial is
	/// stopped and the friend list or the page is closed.
	/// </summary>
	private void OnGUI()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.keyUp = false;
			return;
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (this.keyUp)
			{
				return;
			}
			this.keyUp = true;
			if (InputDataManagerReal.instance.IsBlocked)
			{
				return;
			}
			if (ConfirmWidgetManager.instance.IsShowing)
			{
				if (ConfirmWidgetManager.instance.IsErrorMsg)
				{
					return;
				}
				Debug.LogWarning("!!!! Close dialog by buildingcomplete UI");
				bool isLevelup = false;
				// The panel name is read before ProcessCloseConfirm so the level-up case is still
				// known after the close.
				if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
				{
					isLevelup = true;
				}
				Debug.LogWarning("!!!! isLevelup : " + isLevelup);
				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
				if (isLevelup)
				{
					EventSequenceManager.instance.OnLevelUp();
				}
			}
			else
			{
				Debug.LogWarning("!!!! Close building complete UI by back key");
				if (TutorialSequenceManager.instance.IsActive)
				{
					TutorialSequenceManager.instance.StopTutorial(true);
				}
				if (this.bIsFriendListOpened)
				{
					this.Friends_Page_Close();
				}
				else
				{
					this.OnClick_Close();
				}
			}
		}
	}

	/// <summary>
	/// Ignored while input is blocked or before Initialize has finished. StopAllCoroutines ends
	/// every coroutine on this component, including any still polling a reply, before the list
	/// shadow is removed and the loader closes the page.
	/// </summary>
	public void OnClick_Close()
	{
		if (InputDataManagerReal.instance.IsBlocked)
		{
			return;
		}
		if (!this.CompleteLoad)
		{
			return;
		}
		base.StopAllCoroutines();
		BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForList);
		this.ezPageLoader.Close();
	}

	/// <summary>
	/// Hands every needed item to BuildingComplete and confirms the building sync, then closes.
	/// OnClick_Close's own checks can still skip the close, leaving the page open after the
	/// completion calls have run.
	/// </summary>
	public void OnClick_Complete()
	{
		Debug.Log("Complete Clicked");
		List<BuildNeedItem> list = new List<BuildNeedItem>();
		foreach (BuildNeedItem item in this.needItems.Values)
		{
			list.Add(item);
		}
		BagsInventory.instance.BuildingComplete(list);
		this.buildingObject.OnSyncConfirm();
		this.OnClick_Close();
	}

	/// <summary>
	/// Waits for the village to finish loading, asks the server for the building's condition with
	/// input blocked, then builds one row per material slot.
	/// </summary>
	private IEnumerator Initialize()
	{
		this.needItems = new Dictionary<int, BuildNeedItem>();
		while (VillageInitializer.instance == null)
		{
			yield return 0;
		}
		while (!VillageInitializer.instance.Complete)
		{
			yield return 0;
		}
		int block_key = InputDataManagerReal.instance.BlockInput();
		ServerReply reply = RequestInterface.Req_BldCondition(this.buildingObject.ObjId);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		GeneralItem gitem = this.buildingObject.Item;
		// Slots 1 to 4 are read from the item's database fields. For example, i = 2 reads
		// FinishingMaterials2, MaterialsNum2 and GetMaterials2, and takes the held count from
		// cond[1]. A slot whose material id parses to 0 is skipped, and a non-numeric value makes
		// int.Parse throw.
		for (int i = 1; i < 5; i++)
		{
			string name_item = "FinishingMaterials" + i;
			string name_num = "MaterialsNum" + i;
			string name_earn = "GetMaterials" + i;
			if (int.Parse(gitem.database(name_item)) != 0)
			{
				BuildNeedItem bitem = new BuildNeedItem(gitem.database(name_item), gitem.database(name_num), gitem.database(name_earn));
				// With no cond array in the reply, the held count starts at 0.
				bitem.haveNum = ((reply.packetBundle.bldcond.cond != null) ? reply.packetBundle.bldcond.cond[i - 1] : 0);
				this.needItems.Add(bitem.item.iid, bitem);
				// Items whose container or controller is missing still stay in needItems but get
				// no row delegates.
				UIListItemContainer con = this.scrollbase.CreateItem(this.scrollItemTemplate.gameObject) as UIListItemContainer;
				if (!(con == null))
				{
					CaseController_BldComplete controller = con.GetComponent<CaseController_BldComplete>();
					if (!(controller == null))
					{
						bitem.container = con;
						controller.SetItem(bitem);
						controller.SetDelegate_main(new EZValueChangedDelegate(this.Main_Clicked));
						controller.SetDelegate_unlock(new EZValueChangedDelegate(this.Unlock_Clicked));
						controller.SetDelegate_request(new EZValueChangedDelegate(this.Request_Clicked));
						controller.SetDelegate_ask(new EZValueChangedDelegate(this.Ask_Clicked));
						controller.SetDelegate_get(new EZValueChangedDelegate(this.Get_Clicked));
						controller.SetDelegate_publish(new EZValueChangedDelegate(this.Publish_Clicked));
						controller.SetDelegate_share(new EZValueChangedDelegate(this.Share_Clicked));
						controller.SetDelegate_wish(new EZValueChangedDelegate(this.Wish_Clicked));
					}
				}
			}
		}
		// CompleteLoad is set last, so closing is only possible once every row exists.
		BackgroundShadowManager.instance.ShowShadowTag(base.gameObject.transform);
		this.RefreshCompleteButton();
		this.CompleteLoad = true;
		yield break;
	}

	/// <summary>
	/// The button's layer becomes 8 when every needed item reports Completed and 0 otherwise; with
	/// no needed items at all, the page counts as completed.
	/// </summary>
	private void RefreshCompleteButton()
	{
		bool completed = true;
		foreach (BuildNeedItem bitem in this.needItems.Values)
		{
			if (!bitem.Completed)
			{
				completed = false;
			}
		}
		if (completed)
		{
			this.completeButton.gameObject.layer = 8;
		}
		else
		{
			this.completeButton.gameObject.layer = 0;
		}
	}

	/// <summary>
	/// Shows the clicked row's hint text.
	/// </summary>
	private void Main_Clicked(IUIObject obj)
	{
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Main_Clicked " + bitem.item.iid);
		this.hintText.Text = bitem.hint;
	}

	/// <summary>
	/// A star price above the account's stars opens a warning whose yes button leads to the star
	/// shop. An equal or lower price opens the unlock confirm, whose yes button starts BuyBundle_.
	/// </summary>
	private void Unlock_Clicked(IUIObject obj)
	{
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Unlock_Clicked " + bitem.item.iid);
		if (bitem.unlockStarPrice > AccountDataStore.accountData.Star)
		{
			ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_UnlockWarning_BuildingComplete");
			confirm.SetItem(bitem);
			confirm.SetDelegate_yes(new EZValueChangedDelegate(this.Confirm_UnlockWarning));
		}
		else
		{
			ConfirmController confirm2 = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Unlock_BuildingComplete");
			confirm2.SetItem(bitem);
			confirm2.SetDelegate_yes(new EZValueChangedDelegate(this.Confirm_Unlock));
		}
	}

	/// <summary>
	/// Reads the confirm button's Data as a GeneralItem and starts BuyBundle_ for it by name.
	/// </summary>
	private void Confirm_Unlock(IUIObject obj)
	{
		GeneralItem gitem = (GeneralItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Confirm_Unlock " + gitem.iid);
		base.StartCoroutine("BuyBundle_", gitem);
	}

	/// <summary>
	/// Buys only the missing count in the item's market category. For example, need 5 and have 2
	/// sends a purchase of 3, adds 3 to the bag and sets have to 5. An iid not in needItems throws.
	/// Afterwards the row is redrawn and the complete button refreshed.
	/// </summary>
	private IEnumerator BuyBundle_(GeneralItem item)
	{
		int iid = item.iid;
		BuildNeedItem bnitem = this.needItems[iid];
		int block_key = InputDataManagerReal.instance.BlockInput();
		ServerReply reply = RequestInterface.Req_BuyItemBag(int.Parse(item.database("MarketCategory")), iid, bnitem.needNum - bnitem.haveNum);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		BagsInventory.instance.AddBagItem(iid, bnitem.needNum - bnitem.haveNum);
		bnitem.haveNum = bnitem.needNum;
		CaseController_BldComplete controller = bnitem.container.GetComponent<CaseController_BldComplete>();
		controller.SetItem(bnitem);
		this.RefreshCompleteButton();
		yield break;
	}

	/// <summary>
	/// Closes this page before opening the star purchase from the main UI.
	/// </summary>
	private void Confirm_UnlockWarning(IUIObject obj)
	{
		GeneralItem gitem = (GeneralItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Confirm_UnlockWarning " + gitem.iid);
		this.OnClick_Close();
		EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
	}

	/// <summary>
	/// Puts a shadow 1000 units right of the friend panel, brings the panel in, remembers the
	/// requested iid and refills the friend list from scratch.
	/// </summary>
	private void Request_Clicked(IUIObject obj)
	{
		Vector3 shadowPosition = new Vector3(this.Friendlist_panel.gameObject.transform.position.x + 1000f, this.Friendlist_panel.gameObject.transform.position.y, this.Friendlist_panel.gameObject.transform.position.z);
		this.iCurrentShadowKeyForList = BackgroundShadowManager.instance.ShowShadowAccquire(shadowPosition);
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		DRATADEXMopubScript.DeviceMoPubIsHidden(true);
		this.bIsFriendListOpened = true;
		this.wishListManager.panelManager.BringIn("Friends_Panel");
		this.SendItemiid = bitem.item.iid;
		this.scroll_friendlist.ClearList(true);
		base.StopCoroutine("Request_Clicked_");
		base.StartCoroutine("Request_Clicked_");
	}

	/// <summary>
	/// Ignored while input is blocked; otherwise it clears the open flag and removes the list
	/// shadow.
	/// </summary>
	public void Friends_Page_Close()
	{
		if (InputDataManagerReal.instance.IsBlocked)
		{
			return;
		}
		DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		this.bIsFriendListOpened = false;
		BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForList);
	}

	/// <summary>
	/// Adds one friend row per frame with input blocked, skipping accounts whose follow is 1. For a
	/// req of 0 it passes true as SetDelegate_add's extra argument.
	/// </summary>
	private IEnumerator Request_Clicked_()
	{
		int block_key = InputDataManagerReal.instance.BlockInput();
		CommunityManager.account_title[] titles = CommunityManager.instance.AccountTitleList;
		foreach (CommunityManager.account_title title in titles)
		{
			if (title.follow == 1)
			{
				continue;
			}
			UIListItemContainer con = this.scroll_friendlist.CreateItem(this.FriendsConPrefab) as UIListItemContainer;
			if (!(con == null))
			{
				FriendItemController controller = con.GetComponent<FriendItemController>();
				if (!(controller == null))
				{
					controller.SetAccount(title);
					Debug.Log(title.account + " " + title.req);
					if (title.req == 0)
					{
						controller.SetDelegate_add(new EZValueChangedDelegate(this.RequestSend_Clicked), true);
					}
					else
					{
						controller.SetDelegate_add(new EZValueChangedDelegate(this.RequestSend_Clicked));
					}
					yield return 0;
				}
			}
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		yield break;
	}

	/// <summary>
	/// On iPhone or Android, bid is the temp-login type; elsewhere it is 1. With bid 0 the radio is
	/// reset and, on alternating clicks, a prompt offers hub sign-up (NewRegisteHub) or login
	/// (OldRegisteHub). Otherwise, a friend with req 0 only has its radio set on, and any other
	/// friend starts RequestSend_Clicked_, restarted by name so only one runs.
	/// </summary>
	private void RequestSend_Clicked(IUIObject obj)
	{
		CommunityManager.account_title title = (CommunityManager.account_title)((AutoSpriteControlBase)obj).Data;
		int key = InputDataManagerReal.instance.BlockInput();
		int bid;
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			bid = BaseLoginHandlerWithHub.instance.iTypeTempUserLogin;
		}
		else
		{
			bid = 1;
		}
		if (bid == 0)
		{
			((UIRadioBtn)obj).Value = false;
			if (this.bClickFriendAddBtn)
			{
				this.bClickFriendAddBtn = false;
				InputDataManagerReal.instance.UnBlockInput(key);
				return;
			}
			RegisteHubConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirmRegisteHub("Confirm_NeedHub");
			confirm.SetDelegate_yes(new EZValueChangedDelegate(this.NewRegisteHub));
			confirm.SetDelegate_login(new EZValueChangedDelegate(this.OldRegisteHub));
			confirm.SetBid(1);
			this.bClickFriendAddBtn = true;
			InputDataManagerReal.instance.UnBlockInput(key);
			return;
		}
		else
		{
			if (title.req == 0)
			{
				((UIRadioBtn)obj).Value = true;
				InputDataManagerReal.instance.UnBlockInput(key);
				return;
			}
			InputDataManagerReal.instance.UnBlockInput(key);
			base.StopCoroutine("RequestSend_Clicked_");
			base.StartCoroutine("RequestSend_Clicked_", title);
			return;
		}
	}

	/// <summary>
	/// Sends SendItemiid to the friend's cid, waits for the reply, sets req to 0 on acc, and shows
	/// an information dialog before unblocking input.
	/// </summary>
	private IEnumerator RequestSend_Clicked_(CommunityManager.account_title acc)
	{
		int block_key = InputDataManagerReal.instance.BlockInput();
		Debug.LogError("Send = " + AccountDataStore.accountData.Name + " To = " + acc.account);
		// With no item chosen, the coroutine ends here.
		if (this.SendItemiid == 0)
		{
			yield break;
		}
		ServerReply reply = RequestInterface.Req_RequestSend(acc.cid, this.SendItemiid);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		acc.req = 0;
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		confirm.SetHideYesBtn(false);
		confirm.SetMsg(LanguagePack.Lang.MsgString(40), LanguagePack.Lang.MsgString(53));
		InputDataManagerReal.instance.UnBlockInput(block_key);
		yield break;
	}

	/// <summary>
	/// Ask, Get, Publish and Share only log the row's item id.
	/// </summary>
	private void Ask_Clicked(IUIObject obj)
	{
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Ask_Clicked " + bitem.item.iid);
	}

	private void Get_Clicked(IUIObject obj)
	{
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Get_Clicked " + bitem.item.iid);
	}

	private void Publish_Clicked(IUIObject obj)
	{
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Publish_Clicked " + bitem.item.iid);
	}

	private void Share_Clicked(IUIObject obj)
	{
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Share_Clicked " + bitem.item.iid);
	}

	/// <summary>
	/// Adds the row's item to the wish list through AddWishTimed.
	/// </summary>
	private void Wish_Clicked(IUIObject obj)
	{
		BuildNeedItem bitem = (BuildNeedItem)((AutoSpriteControlBase)obj).Data;
		Debug.Log("Wish_Clicked " + bitem.item.iid);
		this.wishListManager.AddWishTimed(bitem.item);
	}

	/// <summary>
	/// Starts the login path for a guest: sets transferingFormGuest, blocks input, shows a shadow,
	/// then records the temp user id. With an id of 0 it undoes the block and shadow and stops;
	/// otherwise it logs out of the hub and hands the block key to OldRegisteHub_.
	/// </summary>
	public void OldRegisteHub(IUIObject obj)
	{
		Debug.Log("Old Registe");
		GalrarexHub.transferingFormGuest = true;
		Vector3 shadowPosition = new Vector3(1000f, 0f, base.gameObject.transform.position.z + 50f);
		int key = InputDataManagerReal.instance.BlockInput();
		this.iCurrentShadowKeyForHubPopup = BackgroundShadowManager.instance.ShowShadowAccquire(shadowPosition);
		GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();
		if (GalrarexHub.iTempUniqueUserID == 0)
		{
			InputDataManagerReal.instance.UnBlockInput(key);
			BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
		}
		else
		{
			GalrarexHub.HubLogout();
			base.StartCoroutine_Auto(this.OldRegisteHub_(key));
		}
	}

	/// <summary>
	/// Every branch ends by unblocking input and removing the shadow. Each clears
	/// transferingFormGuest too, except the one that starts the copy, which clears it at its end.
	/// </summary>
	private IEnumerator OldRegisteHub_(int block_key)
	{
		// Waits for the logout to report back, then shows the login view and waits again.
		bool bWaiting = false;
		while (!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		GalrarexHub.HubShowLoginView(null);
		bWaiting = false;
		while (!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		// A new user joined from the login view: the temp user is logged in, the change-user
		// callback is awaited, and a cancelled registration shows a message and stops.
		if (GalrarexHub.HubNewJoinUserCallback())
		{
			Debug.Log("Was not Logined, New Join User!!");
			GalrarexHub.HubLoginTempUser();
			bWaiting = false;
			while (!bWaiting)
			{
				bWaiting = GalrarexHub.HubCallbackHandler();
				yield return 0;
			}
			while (!GalrarexHub.HubChangeUserCallbackHandler())
			{
				yield return 0;
			}
			bool IsCancled = GalrarexHub.HubCancledRegisteHub();
			if (IsCancled)
			{
				Debug.Log("[Unity] Cancled Registe Hub");
				InputDataManagerReal.instance.UnBlockInput(block_key);
				BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
				ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
				confirm.SetHideYesBtn(false);
				confirm.SetMsg(LanguagePack.Lang.MsgString(49), "Please use the 'Sign up' button to Register.");
				GalrarexHub.transferingFormGuest = false;
				yield break;
			}
			while (!GalrarexHub.HubIsLogin())
			{
				yield return 0;
			}
			InputDataManagerReal.instance.UnBlockInput(block_key);
			BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
			GalrarexHub.transferingFormGuest = false;
		}
		else
		{
			Debug.Log("Complete Login, Next");
			// The login was dismissed, so the temp user is logged back in.
			if (!GalrarexHub.HubIsLogin())
			{
				Debug.Log("[Unity] Cancled hub login");
				GalrarexHub.HubLoginTempUser();
				bWaiting = false;
				while (!bWaiting)
				{
					bWaiting = GalrarexHub.HubCallbackHandler();
					yield return 0;
				}
				InputDataManagerReal.instance.UnBlockInput(block_key);
				BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
				GalrarexHub.transferingFormGuest = false;
			}
			else
			{
				// Logged in: the server is asked about the old uid. An answer of 1 asks the user
				// whether to go on, with yes leading to ContinueOldRegisteHub and no to
				// CancleOldRegsiteHub. Any other answer moves the account straight away.
				int _oldUid = GalrarexHub.iTempUniqueUserID;
				ServerReply reply = RequestInterface.Req_DataUid(string.Empty + _oldUid);
				while (reply.packetBundle == null)
				{
					yield return 0;
				}
				Debug.Log("Req_DataUid = " + reply.packetBundle.answer.val);
				if (reply.packetBundle.answer.val == 1)
				{
					ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
					con.SetHideYesBtn(false);
					con.SetDelegate_yes(new EZValueChangedDelegate(this.ContinueOldRegisteHub));
					con.SetDelegate_no(new EZValueChangedDelegate(this.CancleOldRegsiteHub));
					con.SetMsg(LanguagePack.Lang.MsgString(47), LanguagePack.Lang.MsgString(48));
					InputDataManagerReal.instance.UnBlockInput(block_key);
					BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
					GalrarexHub.transferingFormGuest = false;
				}
				else
				{
					this.ContinueOldRegisteHub();
					InputDataManagerReal.instance.UnBlockInput(block_key);
					BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Called from OldRegisteHub_, where transferingFormGuest is still set.
	/// </summary>
	public void ContinueOldRegisteHub()
	{
		base.StartCoroutine_Auto(this.ContinueOldRegisteHub_());
	}

	/// <summary>
	/// Yes handler of the confirm dialog; it sets transferingFormGuest again because the branch
	/// that showed the dialog cleared it.
	/// </summary>
	public void ContinueOldRegisteHub(IUIObject obj)
	{
		GalrarexHub.transferingFormGuest = true;
		base.StartCoroutine_Auto(this.ContinueOldRegisteHub_());
	}

	/// <summary>
	/// Moves the account from the temp uid to the hub uid and name on the server, stores gender and
	/// name in the hub, removes the temp user and saves Last_Login as 1. It then reloads account
	/// info for the avatar name and waits at most 10 seconds of real time for the hub friend list
	/// callback, then loads hub friends either way.
	/// </summary>
	private IEnumerator ContinueOldRegisteHub_()
	{
		int block_key = InputDataManagerReal.instance.BlockInput();
		int _oldUid = GalrarexHub.iTempUniqueUserID;
		int newUid = GalrarexHub.HubGetUniqueUserID();
		string newName = GalrarexHub.HubGetUserName();
		ServerReply reply = RequestInterface.Req_LoginChangeHub(string.Empty + _oldUid, string.Empty + newUid, newName);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		// Only Male and Female set the hub account info; any other gender skips this step.
		if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
		{
			GalrarexHub.HubSetUserAccountInfo(true, AccountDataStore.accountData.Name);
		}
		else if (AvatarDataStore.SelectedAvatar.gender == Gender.Female)
		{
			GalrarexHub.HubSetUserAccountInfo(false, AccountDataStore.accountData.Name);
		}
		GalrarexHub.HubRemoveTempUser();
		BaseLoginHandlerWithHub.instance.iTypeTempUserLogin = 1;
		PlayerPrefs.SetInt("Last_Login", BaseLoginHandlerWithHub.instance.iTypeTempUserLogin);
		reply.packetBundle = null;
		reply = RequestInterface.Req_MyAccountInfo();
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		PacketBundle pbundle = reply.packetBundle;
		AccountDataStore.accountData.Name = pbundle.account_info.avatarName;
		AccountDataStore.accountData.Refresh();
		PlayerPrefs.Save();
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime = 0f;
		while (!GalrarexHub.HubSearchedFriendListCallbackHandler() && elapsedTime < 10f)
		{
			elapsedTime = Time.realtimeSinceStartup - startTime;
			yield return 0;
		}
		CommunityManager.instance.GetHubFriendData();
		InputDataManagerReal.instance.UnBlockInput(block_key);
		BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
		GalrarexHub.transferingFormGuest = false;
		Debug.Log("[Unity] Complete Copy User Account");
		yield break;
	}

	/// <summary>
	/// No handler of the confirm dialog: logs out of the hub and logs the temp user back in.
	/// </summary>
	public void CancleOldRegsiteHub(IUIObject obj)
	{
		Debug.Log("[Unity] Cancled Registe Hub");
		GalrarexHub.transferingFormGuest = true;
		base.StartCoroutine_Auto(this.CancleOldRegsiteHub());
	}

	private IEnumerator CancleOldRegsiteHub()
	{
		int block_key = InputDataManagerReal.instance.BlockInput();
		GalrarexHub.HubLogout();
		bool bWaiting = false;
		while (!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		GalrarexHub.HubLoginTempUser();
		bWaiting = false;
		while (!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
		GalrarexHub.transferingFormGuest = false;
		yield break;
	}

	/// <summary>
	/// Starts hub sign-up for a guest. The change-user and waiting flags are reset before the
	/// sign-up view opens, so NewRegisteHub_ waits for a fresh callback; a locked temp user is
	/// unlocked.
	/// </summary>
	public void NewRegisteHub(IUIObject obj)
	{
		Debug.Log("New Registe1");
		GalrarexHub.transferingFormGuest = true;
		GalrarexHub.hubCallbackHandlerChangeUser = false;
		Debug.Log("New Registe2");
		Vector3 shadowPosition = new Vector3(1000f, 0f, base.gameObject.transform.position.z + 50f);
		int key = InputDataManagerReal.instance.BlockInput();
		this.iCurrentShadowKeyForHubPopup = BackgroundShadowManager.instance.ShowShadowAccquire(shadowPosition);
		Debug.Log("New Registe3");
		GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();
		GalrarexHub.HubShowSignUp();
		Debug.Log("New Registe4");
		if (GalrarexHub.HubIsLockedTempUser())
		{
			GalrarexHub.HubSetLockedTempUser(false);
		}
		Debug.Log("New Registe5");
		GalrarexHub.watingRegisteHub = false;
		base.StartCoroutine_Auto(this.NewRegisteHub_(key));
	}

	/// <summary>
	/// Waits for the change-user callback and, on cancel, unblocks input and stops. Otherwise, once
	/// logged in, it sends the temp uid as both the old and the new id with the hub name, stores
	/// that name locally, removes the temp user and saves Last_Login as 1.
	/// </summary>
	private IEnumerator NewRegisteHub_(int block_key)
	{
		Debug.Log("New Registe6");
		while (!GalrarexHub.watingRegisteHub)
		{
			GalrarexHub.watingRegisteHub = GalrarexHub.HubChangeUserCallbackHandler();
			yield return 0;
		}
		Debug.Log("New Registe7");
		bool IsCancled = GalrarexHub.HubCancledRegisteHub();
		if (IsCancled)
		{
			Debug.Log("[Unity] Cancled Registe Hub");
			InputDataManagerReal.instance.UnBlockInput(block_key);
			BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
			Debug.Log("New Registe8");
			GalrarexHub.transferingFormGuest = false;
			Debug.Log("New Registe9");
			yield break;
		}
		Debug.Log("New Registe10");
		while (!GalrarexHub.HubIsLogin())
		{
			yield return 0;
		}
		int iBeforeUniqueUserID = GalrarexHub.iTempUniqueUserID;
		string HubName = GalrarexHub.HubGetUserName();
		Debug.Log("[Unity] Server Connect For Copy User Account");
		ServerReply reply = RequestInterface.Req_LoginChangeHub(string.Empty + iBeforeUniqueUserID, string.Empty + iBeforeUniqueUserID, HubName);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		AccountDataStore.accountData.Name = HubName;
		AccountDataStore.accountData.Refresh();
		GalrarexHub.HubRemoveTempUser();
		BaseLoginHandlerWithHub.instance.iTypeTempUserLogin = 1;
		PlayerPrefs.SetInt("Last_Login", BaseLoginHandlerWithHub.instance.iTypeTempUserLogin);
		PlayerPrefs.Save();
		InputDataManagerReal.instance.UnBlockInput(block_key);
		BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKeyForHubPopup);
		GalrarexHub.transferingFormGuest = false;
		Debug.Log("[Unity] Complete Copy User Account");
		yield break;
	}

	/// <summary>
	/// Opens the offerwall for the hub user id and shows a shadow; the coroutine then blocks touch
	/// input for 4 seconds before removing the shadow.
	/// </summary>
	public void OnClick_FreeCoin()
	{
		int hubUserId = GalrarexHub.HubGetUniqueUserID();
		string userId = hubUserId.ToString();
		OfferwallSampleScripts.offerwallPlugin.initialize(userId, false, OfferwallSampleScripts.offerwallCallback);
		OfferwallSampleScripts.offerwallPlugin.show();
		Vector3 pos = new Vector3(1000f, 0f, base.gameObject.transform.position.z - 50f);
		int key = BackgroundShadowManager.instance.ShowShadowAccquire(pos);
		base.StartCoroutine_Auto(this.OnClick_FreeCoin_(key));
	}

	private IEnumerator OnClick_FreeCoin_(int key)
	{
		int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		// WaitForSeconds uses scaled time, so a changed time scale changes this delay.
		yield return new WaitForSeconds(4f);
		InputDataManagerReal.instance.UnBlockInput(Block_key);
		BackgroundShadowManager.instance.DestroyShadow(key);
		yield break;
	}
}
