/*
 * Runs a friend-invite panel. On open it fills a recommended list, and it runs keyword, Facebook
 * and hub friend searches into a paged scroll list. It also sends friend requests and walks a
 * guest player through signing up for, or logging into, a hub account. EzLoaderOpen creates the
 * row map that every search and add step reads, then Initialize waits for village startup before
 * requesting recommendations. Each search coroutine clears the map and list, waits for the server
 * reply, builds up to five rows plus a more row, and keeps paging state in shared counters that
 * the more and all handlers continue from. Most waits block input with a key from BlockInput and
 * release it with UnBlockInput, and the registration flows also hold a background shadow keyed by
 * iCurrentShadowKey until they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InviteUICallbacks : MonoBehaviour
{
	public UITextField keyword;
	public UIScrollList MagicScroll;
	public UIScrollList RecommendScroll;
	public UIScrollList pTempScrollList;
	public SpriteText RecommendTextBox;
	public UIButton UserSearchBtn;
	public GameObject MagicItem;
	public GameObject MoreBtnItem;
	/// <summary>
	/// Refreshed from SnsManager on each Facebook tab click; it decides between starting a login
	/// and loading the friend list.
	/// </summary>
	public bool SnsFacebookIsConnect;
	/// <summary>
	/// Index of the last account row created in MagicScroll, not a count. After a batch ending at
	/// index 4, the more handlers add one to get 5, which is both the next account index and the
	/// list position of the more row they remove.
	/// </summary>
	private int iCount_SearchFriend_Magic;
	/// <summary>
	/// Exclusive end index of the batch the next more click builds; it grows by five or is clamped
	/// to the result length.
	/// </summary>
	private int iCount_Max_Magic;
	/// <summary>
	/// Key returned by ShowShadowAccquire when a registration flow starts; whichever coroutine ends
	/// the flow passes it to DestroyShadow.
	/// </summary>
	private int iCurrentShadowKey;
	/// <summary>
	/// Alternates between clicks on an add button while the player is a temp user, so the hub
	/// confirm opens on one click and the next click only resets the flag.
	/// </summary>
	private bool bClickFriendAddBtn;
	/// <summary>
	/// Set on Escape release so the release is handled once, even though OnGUI runs several times
	/// in a frame and each call sees GetKeyUp true; the next key press resets it.
	/// </summary>
	private bool keyUp;
	/// <summary>
	/// Maps an account cid to its row container, with the more row stored under -4. It is created
	/// in EzLoaderOpen, so no search or add step may run before that. Dictionary.Add throws if the
	/// same cid is added twice without a Clear in between.
	/// </summary>
	private Dictionary<int, UIListItemContainer> containerMap;
	private EzPageLoader ezPageLoader;
	/// <summary>
	/// Number of recommended accounts requested when the panel opens.
	/// </summary>
	private int iRecommendNumbers = 3;
	/// <summary>
	/// True while rows remain beyond the current batch, which makes a builder append a more row.
	/// </summary>
	private bool bMoreFriend_Magic = true;
	/// <summary>
	/// Called by the page loader on open. It must run before any search or add handler because it
	/// creates containerMap, and OnClick_Close later closes the page through the loader kept here.
	/// </summary>
	public void EzLoaderOpen(EzPageLoader loader)
	{
		this.keyword.Text = string.Empty;
		this.ezPageLoader = loader;
		BackgroundShadowManager.instance.ShowShadowTag(base.gameObject.transform);
		this.containerMap = new Dictionary<int, UIListItemContainer>();
		this.RecommendScroll.ClearList(true);
		this.RecommendTextBox.Hide(false);
		// Joins three language-pack messages on separate lines for the empty recommend area; every
		// search hides the box again.
		this.RecommendTextBox.Text = LanguagePack.Lang.MsgString((ushort)61) + "\n" + LanguagePack.Lang.MsgString((ushort)62) + "\n" + LanguagePack.Lang.MsgString((ushort)63);
		base.StartCoroutine_Auto(this.Initialize());
	}
	/// <summary>
	/// Handles the device back key. A release first closes an open confirm dialog, and only when no
	/// dialog is showing does it close this panel.
	/// </summary>
	private void OnGUI()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.keyUp = false;
		}
		else if (Input.GetKeyUp(KeyCode.Escape))
		{
			// OnGUI is called for several events per frame and GetKeyUp stays true for that whole
			// frame, so this flag lets only the first call act.
			if (this.keyUp)
			{
				return;
			}
			this.keyUp = true;
			// The key is ignored while input is blocked by a pending request.
			if (InputDataManagerReal.instance.IsBlocked)
			{
				return;
			}
			if (ConfirmWidgetManager.instance.IsShowing)
			{
				// Error messages stay open; the back key does not dismiss them.
				if (ConfirmWidgetManager.instance.IsErrorMsg)
				{
					return;
				}
				Debug.LogWarning("!!!! Close dialog by collection UI");
				bool isLevelup = false;
				// The panel name is captured before ProcessCloseConfirm so the level-up event can
				// still be raised after the dialog is closed.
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
				Debug.LogWarning("!!!! Close collection UI by back key");
				// A running tutorial is stopped before the panel closes.
				if (TutorialSequenceManager.instance.IsActive)
				{
					TutorialSequenceManager.instance.StopTutorial(true);
				}
				this.OnClick_Close();
			}
		}
	}
	/// <summary>
	/// Closes the panel unless input is blocked. The native search field is closed and every
	/// coroutine is stopped before the loader closes, so no pending wait goes on to build rows
	/// afterwards.
	/// </summary>
	public void OnClick_Close()
	{
		if (InputDataManagerReal.instance.IsBlocked)
		{
			return;
		}
		UIManager.instance.KeyboardClear = false;
		GalrarexHub.DeviceCloseTextFieldSearchFriend();
		base.StopAllCoroutines();
		this.ezPageLoader.Close();
	}
	/// <summary>
	/// Builds the recommended list once the village is ready, with input blocked for the whole
	/// load; on pads a BlockInput overload with fixed offsets is used instead.
	/// </summary>
	private IEnumerator Initialize()
	{
		int block_key;
		if (!SizeSelectorForUICamera.IsPad)
		{
			block_key = InputDataManagerReal.instance.BlockInput();
		}
		else
		{
			block_key = InputDataManagerReal.instance.BlockInput(-384f, 0f);
		}
		// Two loops are needed: the instance may not exist yet, and once it does, its Complete
		// flag is awaited.
		while (VillageInitializer.instance == null)
		{
			yield return 0;
		}
		while (!VillageInitializer.instance.Complete)
		{
			yield return 0;
		}
		ServerReply reply = CommunityManager.instance.SearchRecommandFriends(this.iRecommendNumbers);
		// A reply is ready when packetBundle is set; the results are then read from
		// CommunityManager.SearchResult, not from the reply.
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		CommunityManager.account_title[] titles = CommunityManager.instance.SearchResult;
		for (int i = 0; i < titles.Length; i++)
		{
			CommunityManager.account_title title = titles[i];
			UIListItemContainer uiLIC = this.RecommendScroll.CreateItem(this.MagicItem) as UIListItemContainer;
			// Rows whose container or controller is missing are skipped without stopping the load.
			if (!(uiLIC == null))
			{
				FriendItemController con = uiLIC.GetComponent<FriendItemController>();
				if (!(con == null))
				{
					// With extid "0", a later add from this row takes the hub path in Add_Process:
					// "0" is one character, so it is parsed to 0 and sent to HubRequestMakeFriend.
					title.extid = "0";
					con.SetAccount(title);
					con.SetDelegate_add(new EZValueChangedDelegate(this.Add_Clicked));
					this.containerMap.Add(title.cid, uiLIC);
					// Yielding after each row spreads row creation across frames.
					yield return 0;
				}
			}
		}
		// The focus delegate is attached only after loading; OnClick_SearchBar has an empty body.
		this.keyword.SetFocusDelegate(new UITextField.FocusDelegate(this.OnClick_SearchBar));
		InputDataManagerReal.instance.UnBlockInput(block_key);
		yield break;
	}
	/// <summary>
	/// The magic tab runs the same keyword search as the search button.
	/// </summary>
	public void MagicTab_Click()
	{
		this.OnClick_Search();
	}
	/// <summary>
	/// Reads the current Facebook state. With no connection it only starts the SDK login and does
	/// nothing more in this call; when connected it starts ConnectFacebook_ by name.
	/// </summary>
	public void FacebookTab_Click()
	{
		this.SnsFacebookIsConnect = SnsManager.SnsFacebookIsConnected();
		if (!this.SnsFacebookIsConnect)
		{
			SnsManager.SnsFacebookLogin();
		}
		else
		{
			base.StartCoroutine("ConnectFacebook_");
		}
	}
	/// <summary>
	/// Waits for the Facebook login callback, refreshes SnsFacebookIsConnect, then follows the same
	/// steps as ConnectFacebook_.
	/// </summary>
	public IEnumerator FacebookTab_Click_()
	{
		while (!SnsManager.SnsFacebookLoginCallback())
		{
			yield return 0;
		}
		this.SnsFacebookIsConnect = SnsManager.SnsFacebookIsConnected();
		CommunityManager.instance.GetFacebookFriend_list();
		bool bTemp = false;
		int block_key = InputDataManagerReal.instance.BlockInput();
		// Polls the success flag once per frame, with input blocked, until the friend list has
		// arrived.
		while (!bTemp)
		{
			bTemp = CommunityManager.instance.bSuccessFacebookFri_List;
			yield return 0;
		}
		this.RecommendScroll.ClearList(true);
		this.RecommendTextBox.Hide(true);
		InputDataManagerReal.instance.UnBlockInput(block_key);
		// The search coroutine is stopped by name before it restarts, so only one Facebook search
		// fills MagicScroll at a time. StopCoroutine with a string only affects coroutines started
		// with a string, which is why these calls use names.
		base.StopCoroutine("OnClick_Search_Facebook_");
		base.StartCoroutine("OnClick_Search_Facebook_");
		yield break;
	}
	/// <summary>
	/// Clears the recommendations and restarts the hub friend search, stopping any earlier run of
	/// it first.
	/// </summary>
	public void GalrarexHubTab_Click()
	{
		this.RecommendScroll.ClearList(true);
		this.RecommendTextBox.Hide(true);
		base.StopCoroutine("OnClick_Search_Hub_");
		base.StartCoroutine("OnClick_Search_Hub_");
	}
	/// <summary>
	/// Waits until the Facebook login callback reports true, requests the friend list, and polls
	/// bSuccessFacebookFri_List with input blocked. It then clears the recommendations and restarts
	/// the Facebook search, which reads sFacebookUserFriendUserId from CommunityManager.
	/// </summary>
	private IEnumerator ConnectFacebook_()
	{
		while (!SnsManager.SnsFacebookLoginCallback())
		{
			yield return 0;
		}
		CommunityManager.instance.GetFacebookFriend_list();
		bool bTemp = false;
		int block_key = InputDataManagerReal.instance.BlockInput();
		while (!bTemp)
		{
			bTemp = CommunityManager.instance.bSuccessFacebookFri_List;
			yield return 0;
		}
		this.RecommendScroll.ClearList(true);
		this.RecommendTextBox.Hide(true);
		InputDataManagerReal.instance.UnBlockInput(block_key);
		base.StopCoroutine("OnClick_Search_Facebook_");
		base.StartCoroutine("OnClick_Search_Facebook_");
		yield break;
	}
	/// <summary>
	/// An empty native search field is ignored, leaving the recommendations on screen.
	/// </summary>
	public void OnClick_Search()
	{
		if (GalrarexHub.DeviceGetTextFieldSearchFriend().Length == 0)
		{
			return;
		}
		this.RecommendScroll.ClearList(true);
		this.RecommendTextBox.Hide(true);
		base.StopCoroutine("OnClick_Search_");
		base.StartCoroutine("OnClick_Search_");
	}
	/// <summary>
	/// Keyword search. It resets the map, the list and the paging state, sends the text from the
	/// native field, and shows the first page.
	/// </summary>
	private IEnumerator OnClick_Search_()
	{
		this.containerMap.Clear();
		this.MagicScroll.ClearList(true);
		this.iCount_SearchFriend_Magic = 0;
		this.bMoreFriend_Magic = true;
		string key = GalrarexHub.DeviceGetTextFieldSearchFriend();
		ServerReply reply = CommunityManager.instance.SearchFriends(key);
		int block_key = InputDataManagerReal.instance.BlockInput();
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		CommunityManager.account_title[] accs = CommunityManager.instance.SearchResult;
		// Set after every keyword reply, empty or not; the Facebook and hub searches set it only
		// on an empty result.
		UIManager.instance.KeyboardClear = true;
		if (accs.Length == 0)
		{
			// With no matches the field is cleared and shows a hint instead of a list.
			GalrarexHub.DeviceClearTextFieldSearchFriend();
			GalrarexHub.DeviceSetHintTextFieldSearchFriend("nothing");
		}
		else
		{
			// First page trace with 12 results: the max becomes 5, rows 0 to 4 are built, and
			// iCount_SearchFriend_Magic ends at 4. A more row then becomes list item 5, and 12 >
			// 10 sets the max to 10 for the next click. With exactly 5 results all rows fit and no
			// more row is added.
			if (accs.Length <= 5)
			{
				this.iCount_Max_Magic = accs.Length;
				this.bMoreFriend_Magic = false;
			}
			else
			{
				this.iCount_Max_Magic = 5;
			}
			// A null container or controller ends the coroutine; input has already been released
			// by then.
			for (int i = this.iCount_SearchFriend_Magic; i < this.iCount_Max_Magic; i++)
			{
				UIListItemContainer uiLIC = this.MagicScroll.CreateItem(this.MagicItem) as UIListItemContainer;
				if (uiLIC == null)
				{
					yield break;
				}
				FriendItemController controller = uiLIC.GetComponent<FriendItemController>();
				if (controller == null)
				{
					yield break;
				}
				controller.SetAccount(accs[i]);
				controller.SetDelegate_add(new EZValueChangedDelegate(this.Add_Clicked));
				this.containerMap.Add(accs[i].cid, uiLIC);
				// Records the index just built, not the count; the more handlers add one before
				// continuing.
				this.iCount_SearchFriend_Magic = i;
			}
			if (!this.bMoreFriend_Magic)
			{
				yield break;
			}
			// The more row receives the whole result array, and More_Clicked and AllFriend_Clicked
			// read it back from the clicked button's Data.
			UIListItemContainer uiLIC2 = this.MagicScroll.CreateItem(this.MoreBtnItem) as UIListItemContainer;
			if (uiLIC2 == null)
			{
				yield break;
			}
			FriendItemController controller2 = uiLIC2.GetComponent<FriendItemController>();
			if (controller2 == null)
			{
				yield break;
			}
			controller2.SetAccounts(accs);
			controller2.SetDelegate_more(new EZValueChangedDelegate(this.More_Clicked));
			controller2.SetDelegate_allfriend(new EZValueChangedDelegate(this.AllFriend_Clicked));
			// Stored under -4 so the more handlers can drop this entry before adding the next
			// page.
			this.containerMap.Add(-4, uiLIC2);
			// Sets the end of the next page: it adds five if more than five rows remain past the
			// current end, otherwise it clamps to the length and stops offering more. With 7
			// results the max becomes 7, and the next page holds rows 5 and 6.
			if (accs.Length > this.iCount_Max_Magic + 5)
			{
				this.iCount_Max_Magic += 5;
			}
			else
			{
				this.iCount_Max_Magic = accs.Length;
				this.bMoreFriend_Magic = false;
			}
		}
		yield break;
	}
	/// <summary>
	/// Same flow as the keyword search, but it queries with the Facebook friend ids kept in
	/// CommunityManager and a leading argument of 1; the paging trace in OnClick_Search_ applies
	/// unchanged.
	/// </summary>
	private IEnumerator OnClick_Search_Facebook_()
	{
		string sTempFacebookFriendExtIds = string.Empty;
		this.containerMap.Clear();
		this.MagicScroll.ClearList(true);
		this.iCount_SearchFriend_Magic = 0;
		this.bMoreFriend_Magic = true;
		sTempFacebookFriendExtIds = CommunityManager.instance.sFacebookUserFriendUserId;
		ServerReply reply = CommunityManager.instance.SearchFriends_Facebook(1, sTempFacebookFriendExtIds);
		int block_key = InputDataManagerReal.instance.BlockInput();
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		CommunityManager.account_title[] accs = CommunityManager.instance.SearchResult;
		if (accs.Length == 0)
		{
			GalrarexHub.DeviceClearTextFieldSearchFriend();
			GalrarexHub.DeviceSetHintTextFieldSearchFriend("nothing");
			UIManager.instance.KeyboardClear = true;
		}
		else
		{
			if (accs.Length <= 5)
			{
				this.iCount_Max_Magic = accs.Length;
				this.bMoreFriend_Magic = false;
			}
			else
			{
				this.iCount_Max_Magic = 5;
			}
			for (int i = this.iCount_SearchFriend_Magic; i < this.iCount_Max_Magic; i++)
			{
				UIListItemContainer uiLIC = this.MagicScroll.CreateItem(this.MagicItem) as UIListItemContainer;
				if (uiLIC == null)
				{
					yield break;
				}
				FriendItemController controller = uiLIC.GetComponent<FriendItemController>();
				if (controller == null)
				{
					yield break;
				}
				controller.SetAccount(accs[i]);
				controller.SetDelegate_add(new EZValueChangedDelegate(this.Add_Clicked));
				this.containerMap.Add(accs[i].cid, uiLIC);
				this.iCount_SearchFriend_Magic = i;
			}
			if (!this.bMoreFriend_Magic)
			{
				yield break;
			}
			UIListItemContainer uiLIC2 = this.MagicScroll.CreateItem(this.MoreBtnItem) as UIListItemContainer;
			if (uiLIC2 == null)
			{
				yield break;
			}
			FriendItemController controller2 = uiLIC2.GetComponent<FriendItemController>();
			if (controller2 == null)
			{
				yield break;
			}
			controller2.SetAccounts(accs);
			controller2.SetDelegate_more(new EZValueChangedDelegate(this.More_Clicked));
			controller2.SetDelegate_allfriend(new EZValueChangedDelegate(this.AllFriend_Clicked));
			this.containerMap.Add(-4, uiLIC2);
			if (accs.Length > this.iCount_Max_Magic + 5)
			{
				this.iCount_Max_Magic += 5;
			}
			else
			{
				this.iCount_Max_Magic = accs.Length;
				this.bMoreFriend_Magic = false;
			}
		}
		yield break;
	}
	/// <summary>
	/// Same flow as the keyword search, but it queries with the user friend ext ids kept in
	/// CommunityManager and a leading argument of 0.
	/// </summary>
	private IEnumerator OnClick_Search_Hub_()
	{
		string sTempUserFriendExtIds = string.Empty;
		this.containerMap.Clear();
		this.MagicScroll.ClearList(true);
		this.iCount_SearchFriend_Magic = 0;
		this.bMoreFriend_Magic = true;
		sTempUserFriendExtIds = CommunityManager.instance.sUserFriendExtId;
		ServerReply reply = CommunityManager.instance.SearchFriends_Hub(0, sTempUserFriendExtIds);
		int block_key = InputDataManagerReal.instance.BlockInput();
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		CommunityManager.account_title[] accs = CommunityManager.instance.SearchResult;
		if (accs.Length == 0)
		{
			GalrarexHub.DeviceClearTextFieldSearchFriend();
			GalrarexHub.DeviceSetHintTextFieldSearchFriend("nothing");
			UIManager.instance.KeyboardClear = true;
		}
		else
		{
			if (accs.Length <= 5)
			{
				this.iCount_Max_Magic = accs.Length;
				this.bMoreFriend_Magic = false;
			}
			else
			{
				this.iCount_Max_Magic = 5;
			}
			for (int i = this.iCount_SearchFriend_Magic; i < this.iCount_Max_Magic; i++)
			{
				UIListItemContainer uiLIC = this.MagicScroll.CreateItem(this.MagicItem) as UIListItemContainer;
				if (uiLIC == null)
				{
					yield break;
				}
				FriendItemController controller = uiLIC.GetComponent<FriendItemController>();
				if (controller == null)
				{
					yield break;
				}
				controller.SetAccount(accs[i]);
				controller.SetDelegate_add(new EZValueChangedDelegate(this.Add_Clicked));
				this.containerMap.Add(accs[i].cid, uiLIC);
				this.iCount_SearchFriend_Magic = i;
			}
			if (!this.bMoreFriend_Magic)
			{
				yield break;
			}
			UIListItemContainer uiLIC2 = this.MagicScroll.CreateItem(this.MoreBtnItem) as UIListItemContainer;
			if (uiLIC2 == null)
			{
				yield break;
			}
			FriendItemController controller2 = uiLIC2.GetComponent<FriendItemController>();
			if (controller2 == null)
			{
				yield break;
			}
			controller2.SetAccounts(accs);
			controller2.SetDelegate_more(new EZValueChangedDelegate(this.More_Clicked));
			controller2.SetDelegate_allfriend(new EZValueChangedDelegate(this.AllFriend_Clicked));
			this.containerMap.Add(-4, uiLIC2);
			if (accs.Length > this.iCount_Max_Magic + 5)
			{
				this.iCount_Max_Magic += 5;
			}
			else
			{
				this.iCount_Max_Magic = accs.Length;
				this.bMoreFriend_Magic = false;
			}
		}
		yield break;
	}
	/// <summary>
	/// Moves the counter from the last built index to the first unbuilt one, which is also the more
	/// row's list position. It then starts the next page with the account array cast from the
	/// button's Data.
	/// </summary>
	private void More_Clicked(IUIObject obj)
	{
		this.iCount_SearchFriend_Magic++;
		CommunityManager.account_title[] accs = (CommunityManager.account_title[])(obj as UIButton).Data;
		base.StartCoroutine("More_Clicked_", accs);
	}
	/// <summary>
	/// Builds the next page. After one frame with input blocked, it removes the more row from the
	/// map and list and adds rows up to iCount_Max_Magic. If bMoreFriend_Magic still holds, it
	/// appends a new more row and advances the page end. With 12 results the second click builds
	/// rows 10 and 11 and adds no more row.
	/// </summary>
	private IEnumerator More_Clicked_(CommunityManager.account_title[] accs)
	{
		int block_key;
		if (!SizeSelectorForUICamera.IsPad)
		{
			block_key = InputDataManagerReal.instance.BlockInput();
		}
		else
		{
			block_key = InputDataManagerReal.instance.BlockInput(-384f, 0f);
		}
		yield return 0;
		this.containerMap.Remove(-4);
		// The more row sits right after the last account row, so its list index equals the
		// advanced counter.
		this.MagicScroll.RemoveItem(this.iCount_SearchFriend_Magic, true);
		this.pTempScrollList = this.MagicScroll;
		for (int i = this.iCount_SearchFriend_Magic; i < this.iCount_Max_Magic; i++)
		{
			UIListItemContainer uiLIC = this.pTempScrollList.CreateItem(this.MagicItem) as UIListItemContainer;
			if (uiLIC == null)
			{
				yield break;
			}
			FriendItemController controller = uiLIC.GetComponent<FriendItemController>();
			if (controller == null)
			{
				yield break;
			}
			controller.SetAccount(accs[i]);
			controller.SetDelegate_add(new EZValueChangedDelegate(this.Add_Clicked));
			this.containerMap.Add(accs[i].cid, uiLIC);
			this.iCount_SearchFriend_Magic = i;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		if (!this.bMoreFriend_Magic)
		{
			yield break;
		}
		UIListItemContainer uiLIC2 = this.pTempScrollList.CreateItem(this.MoreBtnItem) as UIListItemContainer;
		if (uiLIC2 == null)
		{
			yield break;
		}
		FriendItemController controller2 = uiLIC2.GetComponent<FriendItemController>();
		if (controller2 == null)
		{
			yield break;
		}
		controller2.SetAccounts(accs);
		controller2.SetDelegate_more(new EZValueChangedDelegate(this.More_Clicked));
		controller2.SetDelegate_allfriend(new EZValueChangedDelegate(this.AllFriend_Clicked));
		this.containerMap.Add(-4, uiLIC2);
		if (accs.Length > this.iCount_Max_Magic + 5)
		{
			this.iCount_Max_Magic += 5;
		}
		else
		{
			this.iCount_Max_Magic = accs.Length;
			this.bMoreFriend_Magic = false;
		}
		yield break;
	}
	/// <summary>
	/// Works like More_Clicked, but the coroutine it starts builds every remaining row at once.
	/// </summary>
	private void AllFriend_Clicked(IUIObject obj)
	{
		this.iCount_SearchFriend_Magic++;
		CommunityManager.account_title[] accs = (CommunityManager.account_title[])(obj as UIButton).Data;
		base.StartCoroutine("AllFriend_Clicked_", accs);
	}
	/// <summary>
	/// Removes the more row and adds rows from the advanced counter to the end of the array,
	/// ignoring iCount_Max_Magic; no more row is added afterwards.
	/// </summary>
	private IEnumerator AllFriend_Clicked_(CommunityManager.account_title[] accs)
	{
		int block_key;
		if (!SizeSelectorForUICamera.IsPad)
		{
			block_key = InputDataManagerReal.instance.BlockInput();
		}
		else
		{
			block_key = InputDataManagerReal.instance.BlockInput(-384f, 0f);
		}
		yield return 0;
		this.containerMap.Remove(-4);
		this.MagicScroll.RemoveItem(this.iCount_SearchFriend_Magic, true);
		this.pTempScrollList = this.MagicScroll;
		for (int i = this.iCount_SearchFriend_Magic; i < accs.Length; i++)
		{
			UIListItemContainer uiLIC = this.pTempScrollList.CreateItem(this.MagicItem) as UIListItemContainer;
			if (uiLIC == null)
			{
				yield break;
			}
			FriendItemController controller = uiLIC.GetComponent<FriendItemController>();
			if (controller == null)
			{
				yield break;
			}
			controller.SetAccount(accs[i]);
			controller.SetDelegate_add(new EZValueChangedDelegate(this.Add_Clicked));
			this.containerMap.Add(accs[i].cid, uiLIC);
			this.iCount_SearchFriend_Magic = i;
		}
		InputDataManagerReal.instance.UnBlockInput(block_key);
		yield break;
	}
	/// <summary>
	/// Decides between adding a friend and asking a guest to register. On iPhone and Android it
	/// uses the login type from BaseLoginHandlerWithHub; every other platform counts as type 1 and
	/// always takes the add path.
	/// </summary>
	private void Add_Clicked(IUIObject obj)
	{
		UnityEngine.Debug.Log("!!!!! Add_Clicked");
		int iExtId;
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			iExtId = BaseLoginHandlerWithHub.instance.iTypeTempUserLogin;
		}
		else
		{
			iExtId = 1;
		}
		// Login type 0 unchecks the radio button and, on alternate clicks, shows the hub confirm,
		// whose yes and login buttons lead to NewRegisteHub and OldRegisteHub.
		if (iExtId == 0)
		{
			(obj as UIRadioBtn).Value = false;
			if (this.bClickFriendAddBtn)
			{
				UnityEngine.Debug.Log("!!!!!bClickFriendAddBtn : True");
				this.bClickFriendAddBtn = false;
				return;
			}
			RegisteHubConfirmController registeHubConfirmController = ConfirmWidgetManager.instance.ShowConfirmRegisteHub("Confirm_NeedHub");
			registeHubConfirmController.SetDelegate_yes(new EZValueChangedDelegate(this.NewRegisteHub));
			registeHubConfirmController.SetDelegate_login(new EZValueChangedDelegate(this.OldRegisteHub));
			registeHubConfirmController.SetBid(1);
			this.bClickFriendAddBtn = true;
		}
		else
		{
			// The radio button's Data holds the row's account; Add_Process looks up its row by
			// cid.
			CommunityManager.account_title acc = (CommunityManager.account_title)(obj as UIRadioBtn).Data;
			UnityEngine.Debug.Log("Add_Clicked " + acc.account);
			base.StartCoroutine("Add_Process", acc);
		}
	}
	/// <summary>
	/// Sends the add request with input blocked. After the reply, an extid longer than eight
	/// characters ends the process. A shorter one is parsed as an int and sent as a hub friend
	/// request, and the coroutine waits for that callback before releasing input. Eight decimal
	/// digits at most stay below int.MaxValue.
	/// </summary>
	private IEnumerator Add_Process(CommunityManager.account_title acc)
	{
		UIListItemContainer con = this.containerMap[acc.cid];
		ServerReply reply = CommunityManager.instance.AddFriend(acc.cid, false);
		int block_key = InputDataManagerReal.instance.BlockInput();
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		if (acc.extid.Length > 8)
		{
			InputDataManagerReal.instance.UnBlockInput(block_key);
		}
		else
		{
			int friendExtid = int.Parse(acc.extid);
			GalrarexHub.HubRequestMakeFriend(friendExtid);
			while (!GalrarexHub.HubCallbackHandlerRequestFriend())
			{
				yield return 0;
			}
			InputDataManagerReal.instance.UnBlockInput(block_key);
		}
		yield break;
	}
	public void OnClick_SearchBar(IUIObject obj)
	{
	}
	/// <summary>
	/// Starts moving a guest to an existing hub account: it blocks input, shows a shadow and
	/// records the temp user's unique id. An id of 0 undoes both and stops. Otherwise the hub
	/// session is logged out, the temp user is unlocked, and the block key is passed to
	/// OldRegisteHub_, which releases it.
	/// </summary>
	public void OldRegisteHub(IUIObject obj)
	{
		UnityEngine.Debug.Log("Old Registe");
		GalrarexHub.transferingFormGuest = true;
		Vector3 position = new Vector3(1000f, 0f, base.gameObject.transform.position.z + 50f);
		int block_key = InputDataManagerReal.instance.BlockInput();
		this.iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(position);
		GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();
		if (GalrarexHub.iTempUniqueUserID == 0)
		{
			InputDataManagerReal.instance.UnBlockInput(block_key);
			BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
		}
		else
		{
			GalrarexHub.HubLogout();
			if (GalrarexHub.HubIsLockedTempUser())
			{
				GalrarexHub.HubSetLockedTempUser(false);
			}
			base.StartCoroutine_Auto(this.OldRegisteHub_(block_key));
		}
	}
	/// <summary>
	/// Waits for the logout callback, opens the hub login view and waits for its callback, clearing
	/// hubCallbackHandlerChangeUser in between.
	/// </summary>
	private IEnumerator OldRegisteHub_(int block_key)
	{
		bool bWaiting = false;
		while (!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		GalrarexHub.HubShowLoginView(null);
		GalrarexHub.hubCallbackHandlerChangeUser = false;
		bWaiting = false;
		while (!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		UnityEngine.Debug.Log("Complete Login, Next");
		// When HubNewJoinUserCallback reports true, the temp user is logged back in and the flow
		// waits for the change-user callback. It then either reports a cancelled registration or
		// waits for the hub login.
		if (GalrarexHub.HubNewJoinUserCallback())
		{
			UnityEngine.Debug.Log("Was not Logined, New Join User!!");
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
			// A cancel releases input and the shadow and shows an information dialog pointing the
			// player to the sign-up button.
			bool IsCancled = GalrarexHub.HubCancledRegisteHub();
			if (IsCancled)
			{
				UnityEngine.Debug.Log("[Unity] Cancled Registe Hub");
				InputDataManagerReal.instance.UnBlockInput(block_key);
				BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
				ConfirmController confirmCon = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
				confirmCon.SetHideYesBtn(false);
				confirmCon.SetMsg(LanguagePack.Lang.MsgString((ushort)49), "Please use the 'Sign up' button to Register.");
				GalrarexHub.transferingFormGuest = false;
				yield break;
			}
			while (!GalrarexHub.HubIsLogin())
			{
				yield return 0;
			}
			InputDataManagerReal.instance.UnBlockInput(block_key);
			BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
			GalrarexHub.transferingFormGuest = false;
			yield break;
		}
		else
		{
			// If the login view ended without a hub login, the temp user is logged back in and the
			// flow ends.
			if (!GalrarexHub.HubIsLogin())
			{
				UnityEngine.Debug.Log("[Unity] Cancled hub login");
				GalrarexHub.HubLoginTempUser();
				bWaiting = false;
				while (!bWaiting)
				{
					bWaiting = GalrarexHub.HubCallbackHandler();
					yield return 0;
				}
				InputDataManagerReal.instance.UnBlockInput(block_key);
				BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
				GalrarexHub.transferingFormGuest = false;
				yield break;
			}
			// Asks the server about the temp user's id. An answer of 1 shows a confirm whose yes
			// continues the move and whose no returns to the temp user; any other answer continues
			// directly. Input is released first, but the shadow stays until either path destroys
			// it.
			int _oldUid = GalrarexHub.iTempUniqueUserID;
			ServerReply reply = RequestInterface.Req_DataUid(string.Empty + _oldUid);
			while (reply.packetBundle == null)
			{
				yield return 0;
			}
			UnityEngine.Debug.Log("Req_DataUid = " + reply.packetBundle.answer.val);
			InputDataManagerReal.instance.UnBlockInput(block_key);
			if (reply.packetBundle.answer.val == 1)
			{
				ConfirmController confirmCon2 = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
				confirmCon2.SetHideYesBtn(false);
				confirmCon2.SetDelegate_yes(new EZValueChangedDelegate(this.ContinueOldRegisteHub));
				confirmCon2.SetDelegate_no(new EZValueChangedDelegate(this.CancleOldRegsiteHub));
				confirmCon2.SetMsg(LanguagePack.Lang.MsgString((ushort)47), LanguagePack.Lang.MsgString((ushort)48));
				GalrarexHub.transferingFormGuest = false;
			}
			else
			{
				this.ContinueOldRegisteHub();
			}
			yield break;
		}
	}
	/// <summary>
	/// Parameterless overload for the direct call from OldRegisteHub_; the IUIObject overload
	/// serves the confirm button. Both set transferingFormGuest again because the confirm branch
	/// cleared it.
	/// </summary>
	public void ContinueOldRegisteHub()
	{
		UnityEngine.Debug.Log("Continue Old Registe");
		GalrarexHub.transferingFormGuest = true;
		base.StartCoroutine_Auto(this.ContinueOldRegisteHub_());
	}
	public void ContinueOldRegisteHub(IUIObject obj)
	{
		UnityEngine.Debug.Log("Continue Old Registe(IUIObject)");
		GalrarexHub.transferingFormGuest = true;
		base.StartCoroutine_Auto(this.ContinueOldRegisteHub_());
	}
	/// <summary>
	/// Moves server data from the temp id to the hub account's id and name, and copies the avatar's
	/// gender and name to the hub. It then removes the temp user, stores login type 1 under
	/// Last_Login, and refreshes the local account name from the server.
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
		// A gender that is neither Male nor Female leaves the hub account info unset.
		if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
		{
			GalrarexHub.HubSetUserAccountInfo(true, AccountDataStore.accountData.Name);
		}
		else if (AvatarDataStore.SelectedAvatar.gender == Gender.Female)
		{
			GalrarexHub.HubSetUserAccountInfo(false, AccountDataStore.accountData.Name);
		}
		GalrarexHub.HubRemoveTempUser();
		// With type 1, Add_Clicked on phones now sends friend requests instead of showing the
		// registration prompt.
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
		// Waits at most 10 seconds of real time for the hub friend list callback;
		// realtimeSinceStartup is unaffected by timeScale. GetHubFriendData runs whether or not
		// the callback arrived.
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime = 0f;
		while (!GalrarexHub.HubSearchedFriendListCallbackHandler() && elapsedTime < 10f)
		{
			elapsedTime = Time.realtimeSinceStartup - startTime;
			yield return 0;
		}
		CommunityManager.instance.GetHubFriendData();
		InputDataManagerReal.instance.UnBlockInput(block_key);
		BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
		UnityEngine.Debug.Log("[Unity] Complete Copy User Account");
		GalrarexHub.transferingFormGuest = false;
		yield break;
	}
	public void CancleOldRegsiteHub(IUIObject obj)
	{
		UnityEngine.Debug.Log("[Unity] Cancled Registe Hub");
		GalrarexHub.transferingFormGuest = true;
		base.StartCoroutine_Auto(this.CancleOldRegsiteHub());
	}
	/// <summary>
	/// Undoes the move: it logs out of the hub, waits for the callback, logs the temp user back in
	/// and waits again, then releases input and the shadow.
	/// </summary>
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
		BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
		GalrarexHub.transferingFormGuest = false;
		yield break;
	}
	/// <summary>
	/// Starts creating a new hub account for a guest. It records the temp id, opens sign-up, and
	/// clears the change-user flag and watingRegisteHub, so the poll in NewRegisteHub_ waits for a
	/// fresh result.
	/// </summary>
	public void NewRegisteHub(IUIObject obj)
	{
		GalrarexHub.transferingFormGuest = true;
		UnityEngine.Debug.Log("New Registe");
		Vector3 position = new Vector3(1000f, 0f, base.gameObject.transform.position.z + 50f);
		int block_key = InputDataManagerReal.instance.BlockInput();
		this.iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(position);
		GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();
		GalrarexHub.HubShowSignUp();
		GalrarexHub.hubCallbackHandlerChangeUser = false;
		if (GalrarexHub.HubIsLockedTempUser())
		{
			GalrarexHub.HubSetLockedTempUser(false);
		}
		GalrarexHub.watingRegisteHub = false;
		base.StartCoroutine_Auto(this.NewRegisteHub_(block_key));
	}
	/// <summary>
	/// Polls the change-user callback into watingRegisteHub, then ends on a cancel or waits for the
	/// hub login. It sends the temp id as both the old and the new id, along with the hub user
	/// name. The local name, login type and Last_Login are then updated as in the existing-account
	/// flow.
	/// </summary>
	private IEnumerator NewRegisteHub_(int block_key)
	{
		while (!GalrarexHub.watingRegisteHub)
		{
			GalrarexHub.watingRegisteHub = GalrarexHub.HubChangeUserCallbackHandler();
			yield return 0;
		}
		bool IsCancled = GalrarexHub.HubCancledRegisteHub();
		if (IsCancled)
		{
			UnityEngine.Debug.Log("[Unity] Cancled Registe Hub");
			InputDataManagerReal.instance.UnBlockInput(block_key);
			BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
			GalrarexHub.transferingFormGuest = false;
			yield break;
		}
		else
		{
			while (!GalrarexHub.HubIsLogin())
			{
				yield return 0;
			}
			int iBeforeUniqueUserID = GalrarexHub.iTempUniqueUserID;
			string HubName = GalrarexHub.HubGetUserName();
			UnityEngine.Debug.Log("[Unity] Server Connect For Copy User Account");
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
			BackgroundShadowManager.instance.DestroyShadow(this.iCurrentShadowKey);
			UnityEngine.Debug.Log("[Unity] Complete Copy User Account");
			GalrarexHub.transferingFormGuest = false;
			yield break;
		}
	}
}
