/*
 * Runs the friends page. Once the page loader opens it, it fills a friends list and a followers
 * list five rows at a time and wires each row's buttons back to handlers here. From those rows the
 * user can page in more rows, accept a follower as a friend, delete a friend, view a friend's
 * wishlist, send a message or visit a friend's village. containerMap links each account cid to its
 * row so later handlers can find and remove that row. The keys -1 and -2 hold the friends and
 * followers "more" rows. Most handlers are coroutines that block input while waiting on a server
 * reply and unblock it when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsUICallbacks : MonoBehaviour {
	public UIPanelManager wishPanelManager;
	public UIBistateInteractivePanel wishPanel;
	
	public UIScrollList FriendsScroll;
	public UIScrollList FollowersScroll;
	public GameObject friendItem;
	public GameObject followerItem;
	public GameObject MoreBtnItem;
	
	public UIImageLabel New_Friends;
	public UIImageLabel New_Follower;
	
	/// <summary>
	/// Only indexes 0 to 4 are used, with WishItemCover as a parallel array of the same length.
	/// </summary>
	public UILabelItemLinker[] wishslots = null;
	public UIButton[] wishBtns = null;
	/// <summary>
	/// Holds the cid from Del_Clicked until the yes button calls Del_Confirm, because that delegate
	/// receives no account.
	/// </summary>
	private int del_friend_cid;
	/// <summary>
	/// Maps an account cid to its row in either list, plus the two "more" rows under -1 and -2.
	/// </summary>
	private Dictionary<int, UIListItemContainer> containerMap;
	private Dictionary<int, CommunityManager.account_title> friend_Map;
	private Dictionary<int, CommunityManager.account_title> follow_Map;
	public UIImageLabel[] WishItemCover;
	/// <summary>
	/// Set by Wishlist_Clicked and read by PlzWishItem to address the request.
	/// </summary>
	public CommunityManager.account_title wish_title;
	public CommunityManager.account_title[] titles;
	
	private EzPageLoader ezPageLoader;
	/// <summary>
	/// Count of friend rows already paged in. The next "more" press starts at this index.
	/// </summary>
	private int index_more_friend = 0;
	private int index_more_follow = 0;
	/// <summary>
	/// Page size. Each "more" press adds up to this many rows.
	/// </summary>
	private int index_more_number = 5;
	
	/// <summary>
	/// Entry point. It must run before any other handler, because it creates the maps and stores
	/// the loader that OnClick_Close uses.
	/// </summary>
	public void EzLoaderOpen( EzPageLoader loader ) {
		ezPageLoader = loader;
		BackgroundShadowManager.instance.ShowShadowTag( transform );
		
		containerMap = new Dictionary< int, UIListItemContainer >();
		friend_Map = new Dictionary< int, CommunityManager.account_title >();
		follow_Map = new Dictionary< int, CommunityManager.account_title >();
		
		StartCoroutine( "Initialize" );
	}
	
	bool keyUp = false;
	/// <summary>
	/// OnGUI can run several times per frame, so keyUp makes sure one Escape release is handled
	/// once, until the next key-down resets it.
	/// </summary>
	private void OnGUI()
	{
		if( Input.GetKeyDown (KeyCode.Escape) )
		{
			keyUp = false;
			return;
		}
		
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			if( keyUp )
				return;			
			keyUp = true;
			
			if( InputDataManagerReal.instance.IsBlocked )
				return;			
			
			// An open dialog is closed before the page itself. Error dialogs are left alone.
			if ( ConfirmWidgetManager.instance.IsShowing )
			{
				if (ConfirmWidgetManager.instance.IsErrorMsg)
					return;
				
				Debug.LogWarning("!!!! Close dialog by collection UI");
				bool isLevelup = false;
				// The panel name is read before closing, because ProcessCloseConfirm changes the
				// current panel. A level-up bonus dialog then continues the level-up sequence.
				if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
					isLevelup = true;
				Debug.LogWarning("!!!! isLevelup : " + isLevelup);

				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
				
				if (isLevelup)
					EventSequenceManager.instance.OnLevelUp();
			}
			else
			{
				Debug.LogWarning("!!!! Close collection UI by back key");

				if (TutorialSequenceManager.instance.IsActive)
					TutorialSequenceManager.instance.StopTutorial(true);
				
				OnClick_Close();
			}
		}
	}
	
	public void OnClick_Close()
	{
		// An empty followers list means no pending requests, so the request mark is hidden.
		if(FollowersScroll.Count == 0)
			EventBroadCaster.instance.DisplayFriendRequestMark(false);
		
		// Stops any pending load or server wait before the page closes.
		StopAllCoroutines();
		ezPageLoader.Close();
	}
	
	private IEnumerator Initialize()
	{
		// On a pad the block call gets a different argument. The result is a key that must be
		// passed back to UnBlockInput.
		int inputBlockKey = (SizeSelectorForUICamera.IsPad == false) ? InputDataManagerReal.instance.BlockInput() : InputDataManagerReal.instance.BlockInput(-384f); // (ipad / 2) * -1

		// Waits until the village is set up, because CommunityManager's lists are read next.
		while( VillageInitializer.instance == null )
			yield return 0;
		
		while( VillageInitializer.instance.Complete == false )
			yield return 0;
		
		CommunityManager.instance.RefreshSort();
		CommunityManager.account_title[] friend_titles = CommunityManager.instance.AccountTitlefriendList;
		CommunityManager.account_title[] follow_titles = CommunityManager.instance.AccountTitlefollowList;
		
		// With 12 friends this is 5, so rows 0 to 4 are shown and a "more" row is added below.
		int iCount_Friend_Max = friend_titles.Length > index_more_number ? index_more_number : friend_titles.Length;
		int iCount_follow_Max = follow_titles.Length > index_more_number ? index_more_number : follow_titles.Length;
		for(int i=0; i<iCount_follow_Max; ++i)
		{
			UIListItemContainer con = FollowersScroll.CreateItem(followerItem) as UIListItemContainer;
			if(null == con) continue;
			
			FriendItemController controller = con.GetComponent<FriendItemController>();
			if(null == controller) continue;
			
			controller.SetAccount(follow_titles[i]);
			controller.SetDelegate_add(Add_Clicked);
			
			containerMap.Add(follow_titles[i].cid, con);
			// Creates one row per frame to spread the cost.
			yield return 0;
		}
		
		for(int i=0; i<iCount_Friend_Max; ++i)
		{
			UIListItemContainer con = FriendsScroll.CreateItem(friendItem) as UIListItemContainer;
			if(null == con) continue;
			
			FriendItemController controller = con.GetComponent<FriendItemController>();
			if(null == controller) continue;
			
			controller.SetAccount(friend_titles[i]);
			controller.SetDelegate_del(Del_Clicked);
			controller.SetDelegate_main(Friends_Main_Clicked);
			controller.SetDelegate_wishlist(Wishlist_Clicked);
			controller.SetDelegate_message(Message_Clicked);
			controller.SetIsHelp(friend_titles[i]);
			
			containerMap.Add(friend_titles[i].cid, con);
			yield return 0;
		}
		
		// index_more_friend becomes 5, so the first "more" press starts at the sixth account.
		if(friend_titles.Length > index_more_number)
		{
			index_more_friend = index_more_number;
			UIListItemContainer con = FriendsScroll.CreateItem(MoreBtnItem) as UIListItemContainer;
			FriendItemController controller = con.GetComponent<FriendItemController>();
			controller.SetAccounts(CommunityManager.instance.AccountTitlefriendList);
			controller.SetDelegate_more(Friend_More_Clicked);
			controller.SetDelegate_allfriend(Friend_All_Clicked);
			containerMap.Add(-1, con);
		}
		
		if(follow_titles.Length > index_more_number)
		{
			index_more_follow = index_more_number;
			UIListItemContainer con = FollowersScroll.CreateItem(MoreBtnItem) as UIListItemContainer;
			FriendItemController controller = con.GetComponent<FriendItemController>();
			controller.SetAccounts(CommunityManager.instance.AccountTitlefollowList);
			controller.SetDelegate_more(Follow_More_Clicked);
			controller.SetDelegate_allfriend(Follow_All_Clicked);
			containerMap.Add(-2, con);
		}
		
		// The follower marker is moved onto the drawn layer only when there are followers. Layer 0
		// hides it.
		if(0 != FollowersScroll.Count)
			New_Follower.gameObject.layer = LayerMask.NameToLayer("EzLayer");
		else
			New_Follower.gameObject.layer = 0;
		
		InputDataManagerReal.instance.UnBlockInput( inputBlockKey );
	}

	/// <summary>
	/// Clears all five slots before the panel re-reveals, so slots from the previous friend never
	/// show while the new reply is pending.
	/// </summary>
	private void Wishlist_Clicked(IUIObject obj)
	{
		CommunityManager.account_title title
			= (CommunityManager.account_title) (((UIButton)obj).Data);
		wish_title = title;
		
		Debug.Log("Wishlist Clicked " + title.account);

		for(int i = 0; i< 5; ++i)
		{
			wishslots[i].SetItem(null);
			wishslots[i].gameObject.SetActiveRecursively(false);
			WishItemCover[i].gameObject.layer = 0;
		}
		wishPanel.Dismiss();
		wishPanel.Reveal();
		
		// Stops a fill still waiting for an earlier friend, so its reply can't overwrite this one.
		StopCoroutine("wishlistFill_");
		StartCoroutine("wishlistFill_", title.cid);
	}
	
	
	/// <summary>
	/// Polls until the reply arrives, then reads five item ids into the slots. Unknown ids leave a
	/// slot hidden.
	/// </summary>
	private IEnumerator wishlistFill_(int cid)
	{
		int inputBlockKey = InputDataManagerReal.instance.BlockInput();
		ServerReply reply = RequestInterface.Req_WishGet(cid);
		
		while( reply.packetBundle == null )
			yield return 0;
		
		for(int i = 0; i < 5; ++i)
		{
			int iid = reply.packetBundle.wishlist.list[i];
			
			GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
			// For clothes, budget records whether the item is already in the clothes inventory,
			// and space marks it as a costume.
			if(item != null && item.type == MainType.Cloth)
			{
				item.budget = ClothesInventory.instance.IsHaveItem(item.iid);
				item.space = InvSpace.Costume;
			}
				
			if(item != null)
			{
				wishslots[i].SetItem(item);
				wishslots[i].gameObject.SetActiveRecursively(true);
				
				// The cover is shown when IsHaveItem_ returns 0, or when the item is a costume
				// with budget 1 that the selected avatar has on.
				if(InvenInterface.IsHaveItem_(item.iid) == 0 ||
				(item.space == InvSpace.Costume && item.budget == 1 &&
			 	AvatarDataStore.SelectedAvatar.IsEquiped(item)))
				{ 
					WishItemCover[i].gameObject.layer = LayerMask.NameToLayer("EzLayer");
				}
			}
		}
		
		InputDataManagerReal.instance.UnBlockInput( inputBlockKey );
	}
	
	/// <summary>
	/// Each of the five handlers ignores taps while input is blocked or while its slot is empty.
	/// </summary>
	public void WishIcon_Selected1()
	{
		if( InputDataManagerReal.instance.IsBlocked )
			return;
		
		if(wishslots[0].Item == null)
			return;
		
		PlzWishItem(wishslots[0].Item);
	}
	
	public void WishIcon_Selected2()
	{
		if( InputDataManagerReal.instance.IsBlocked )
			return;
		
		if(wishslots[1].Item == null)
			return;
		
		PlzWishItem(wishslots[1].Item);
	}
	
	public void WishIcon_Selected3()
	{
		if( InputDataManagerReal.instance.IsBlocked )
			return;
		
		if(wishslots[2].Item == null)
			return;
		
		PlzWishItem(wishslots[2].Item);
	}
	
	public void WishIcon_Selected4()
	{
		if( InputDataManagerReal.instance.IsBlocked )
			return;
		
		if(wishslots[3].Item == null)
			return;
		
		PlzWishItem(wishslots[3].Item);
	}
	
	public void WishIcon_Selected5()
	{
		if( InputDataManagerReal.instance.IsBlocked )
			return;

		if(wishslots[4].Item == null)
			return;
		
		PlzWishItem(wishslots[4].Item);
	}
	
	/// <summary>
	/// Closes this page first, then opens the main UI's message screen for wish_title with the item
	/// attached.
	/// </summary>
	private void PlzWishItem(GeneralItem item)
	{
		GameObject _main = GameObject.Find("_Main_Callbacks");
		VillageMainUICallbacks main = _main.GetComponent<VillageMainUICallbacks>();
		
		OnClick_Close();
		main.OnClick_Msg(wish_title.account, wish_title.cid, item, 0);
	}
	
	public void Wishlist_Close()
	{
		if( InputDataManagerReal.instance.IsBlocked )
			return;
		
		wishPanel.Dismiss();
	}
	
	/// <summary>
	/// Sets the hub flags for a friend-village switch, then clears the row textures and reloads the
	/// scene through ClearListItem.
	/// </summary>
	private void Friends_Main_Clicked(IUIObject obj)
	{
		GalrarexHub.BlockBecauseNowLoading = true; //HubSwitching
		GalrarexHub.IsMyVillage = false;
		CommunityManager.account_title title = (CommunityManager.account_title) (((UIButton)obj).Data);
		Debug.Log("Friends Main Clicked " + title.account);
		
		GalrarexHub.adMoPubSwitchLock = true;
		ExportUserPhoto.friendtitle = title;
		
		ClearListItem(title.cid);
	}
	
	/// <summary>
	/// Starts the connection, then blocks input until VillageObjectManager reports it is connected.
	/// </summary>
	private IEnumerator LoadFriendVillage(int cid)
	{
		VillageObjectManager.instance.Connect(cid, true);
		
		int inputBlockKey = InputDataManagerReal.instance.BlockInput();
		while(VillageObjectManager.instance.Connected == false)
			yield return 0;
		
		InputDataManagerReal.instance.UnBlockInput( inputBlockKey );
	}
	
	private void Del_Clicked(IUIObject obj)
	{
		CommunityManager.account_title title = (CommunityManager.account_title) (((UIButton)obj).Data);
		Debug.Log("Del Clicked " + title.account);
		
		// This one account name gets an information dialog instead of a delete confirmation.
		if(title.account == "Ahri")
		{
			ConfirmController controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
			controller.SetHideYesBtn(false);
			controller.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(55));
		}
		else
		{
			del_friend_cid = title.cid;
			ConfirmController controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
			controller.SetMsg("Delete Friend", LanguagePack.Lang.MsgString(22));			
			controller.SetDelegate_yes(Del_Confirm);
		}
	}
	
	private void Del_Confirm(IUIObject obj)
	{
		StartCoroutine("Del_Confirm_", del_friend_cid);
	}
	
	private IEnumerator Del_Confirm_( int cid )
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		//Remove
		UIListItemContainer con = containerMap[cid];
		
		// The row is removed only after the server replies.
		ServerReply reply = CommunityManager.instance.DelFriend(cid);
		
		while( reply.packetBundle == null )
		{
			yield return 0;
		}
		
		FriendsScroll.RemoveItem(con);
		containerMap.Remove(cid);
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
	}
	/// <summary>
	/// Follower rows hand back a radio button, unlike the plain buttons on friend rows.
	/// </summary>
	private void Add_Clicked(IUIObject obj)
	{
		CommunityManager.account_title title = (CommunityManager.account_title) (((UIRadioBtn)obj).Data);
		StartCoroutine("Add_Process", title);
	}
	
	/// <summary>
	/// Accepts a follower. It moves the row from the followers list to the end of the friends list
	/// and keeps the "more" row last.
	/// </summary>
	IEnumerator Add_Process(CommunityManager.account_title title)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		bool isMoreBtn = false;
		
		//Remove
		UIListItemContainer con = containerMap[title.cid];
		
		ServerReply reply = CommunityManager.instance.AddFriend(title.cid, true);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}

		// The "more" row is taken off first so the new friend row is appended above it. It is
		// recreated at the end.
		if(containerMap.ContainsKey(-1))
		{
			isMoreBtn = true;
			containerMap.Remove(-1);
			// Removed by position: the "more" row is always the last item in the friends list.
			FriendsScroll.RemoveItem(FriendsScroll.Count-1);
		}
		
		// These fields are updated on the shared title before SetAccount builds the friend row
		// from it.
		title.follow = 0;
		title.req = 1;
		title.bd = 1;
		
		FollowersScroll.RemoveItem(con);
		containerMap.Remove(title.cid);
		
		con = FriendsScroll.CreateItem(friendItem) as UIListItemContainer;
		if(null == con) yield break;
		
		FriendItemController controller = con.GetComponent<FriendItemController>();
		if(null == controller) yield break;

		if(0 == FollowersScroll.Count)
			New_Follower.gameObject.layer = 0;
		
		controller.SetAccount(title);
		controller.SetDelegate_del(Del_Clicked);
		controller.SetDelegate_main(Friends_Main_Clicked);
		controller.SetDelegate_wishlist(Wishlist_Clicked);
		controller.SetDelegate_message(Message_Clicked);
		controller.SetIsHelp(title);
		containerMap.Add(title.cid, con);
		
		// extid must be numeric, or int.Parse throws.
		int extid = int.Parse(title.extid);
		GalrarexHub.HubAcceptMakeFriend(extid);
		
		// Input stays blocked until the hub reports the friend callback as handled.
		while (GalrarexHub.HubCallbackHandlerRequestFriend() == false)
		{
			yield return 0;
		}
		
		if(isMoreBtn == true)
		{
			con = FriendsScroll.CreateItem(MoreBtnItem) as UIListItemContainer;
			FriendItemController more_controller = con.GetComponent<FriendItemController>();
			more_controller.SetAccounts(CommunityManager.instance.AccountTitlefriendList);
			more_controller.SetDelegate_more(Friend_More_Clicked);
			more_controller.SetDelegate_allfriend(Friend_All_Clicked);
			containerMap.Add(-1, con);
			// One more friend row is now shown, so the paging start moves past it. The paging
			// loops also skip any cid already mapped, so this account is never added twice.
			index_more_friend++;
		}

		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	public void More_List()
	{
		StartCoroutine("More_List_");
	}
	
	/// <summary>
	/// Only waits one frame.
	/// </summary>
	IEnumerator More_List_()
	{
		yield return 0;
	}
	
	private void Friend_More_Clicked(IUIObject obj)
	{
		CommunityManager.account_title[] accs = (CommunityManager.account_title[]) (((UIButton)obj).Data);
		StartCoroutine("Friend_More_Clicked_", accs);
	}
	
	/// <summary>
	/// Pages in the next block of friends. Example with 12 accounts and index 5: Add_Friends =
	/// min(12, 10) = 10, rows 5 to 9 are added, 12 &gt; 10 so a new "more" row is created and the
	/// index becomes 10. The next press adds rows 10 and 11 and creates no "more" row.
	/// </summary>
	private IEnumerator Friend_More_Clicked_(CommunityManager.account_title[] accs)
	{
		int inputBlockKey = (SizeSelectorForUICamera.IsPad == false) ? InputDataManagerReal.instance.BlockInput() : InputDataManagerReal.instance.BlockInput(-384f); // (ipad / 2) * -1
		yield return 0;
		
		// The "more" row is always last, so it is removed by position.
		containerMap.Remove(-1);
		FriendsScroll.RemoveItem(FriendsScroll.Count-1);
		
		int Add_Friends = accs.Length > (index_more_friend + index_more_number) ? (index_more_friend + index_more_number) : accs.Length;
		Debug.Log("Add_Friends = " + Add_Friends);
		
		for(int i=index_more_friend; i<Add_Friends; ++i)
		{
			// Skips accounts already shown, such as a follower accepted earlier.
			if(containerMap.ContainsKey(accs[i].cid)) continue;
			UIListItemContainer con = FriendsScroll.CreateItem(friendItem) as UIListItemContainer;
			if(null == con) yield break;
			
			FriendItemController controller = con.GetComponent<FriendItemController>();
			if(null == controller) yield break;
			
			controller.SetAccount(accs[i]);
			controller.SetDelegate_del(Del_Clicked);
			controller.SetDelegate_main(Friends_Main_Clicked);
			controller.SetDelegate_wishlist(Wishlist_Clicked);
			controller.SetDelegate_message(Message_Clicked);
			controller.SetIsHelp(accs[i]);
			
			containerMap.Add(accs[i].cid, con);
		}
		InputDataManagerReal.instance.UnBlockInput( inputBlockKey );
		
		if(accs.Length > Add_Friends)
		{
			UIListItemContainer con = FriendsScroll.CreateItem(MoreBtnItem) as UIListItemContainer;
			FriendItemController controller = con.GetComponent<FriendItemController>();
			controller.SetAccounts(accs);
			controller.SetDelegate_more(Friend_More_Clicked);
			controller.SetDelegate_allfriend(Friend_All_Clicked);
			containerMap.Add(-1, con);
			index_more_friend = Add_Friends;
		}
		
	}

	private void Friend_All_Clicked(IUIObject obj)
	{
		CommunityManager.account_title[] accs = (CommunityManager.account_title[]) (((UIButton)obj).Data);
		StartCoroutine("Friend_All_Clicked_", accs);
	}
	
	/// <summary>
	/// Adds every remaining friend from index_more_friend to the end. No "more" row is re-created.
	/// </summary>
	private IEnumerator Friend_All_Clicked_(CommunityManager.account_title[] accs)
	{
		int inputBlockKey = (SizeSelectorForUICamera.IsPad == false) ? InputDataManagerReal.instance.BlockInput() : InputDataManagerReal.instance.BlockInput(-384f); // (ipad / 2) * -1
		yield return 0;
		
		containerMap.Remove(-1);
		FriendsScroll.RemoveItem(FriendsScroll.Count-1);
		
		int Add_Friends = accs.Length;
		
		for(int i=index_more_friend; i<Add_Friends; ++i)
		{
			if(containerMap.ContainsKey(accs[i].cid)) continue;
			UIListItemContainer con = FriendsScroll.CreateItem(friendItem) as UIListItemContainer;
			if(null == con) yield break;
			
			FriendItemController controller = con.GetComponent<FriendItemController>();
			if(null == controller) yield break;
			
			controller.SetAccount(accs[i]);
			controller.SetDelegate_del(Del_Clicked);
			controller.SetDelegate_main(Friends_Main_Clicked);
			controller.SetDelegate_wishlist(Wishlist_Clicked);
			controller.SetDelegate_message(Message_Clicked);
			controller.SetIsHelp(accs[i]);
			
			containerMap.Add(accs[i].cid, con);
		}
		InputDataManagerReal.instance.UnBlockInput( inputBlockKey );
	}

	private void Follow_More_Clicked(IUIObject obj)
	{
		CommunityManager.account_title[]  accs = (CommunityManager.account_title[]) (((UIButton)obj).Data);
		StartCoroutine("Follow_More_Clicked_", accs);
	}
	
	/// <summary>
	/// Same paging as the friends version, but on the followers list under key -2. Follower rows
	/// get only the accept handler.
	/// </summary>
	private IEnumerator Follow_More_Clicked_(CommunityManager.account_title[] accs)
	{
		int inputBlockKey = (SizeSelectorForUICamera.IsPad == false) ? InputDataManagerReal.instance.BlockInput() : InputDataManagerReal.instance.BlockInput(-384f); // (ipad / 2) * -1
		yield return 0;
		
		containerMap.Remove(-2);
		FollowersScroll.RemoveItem(FollowersScroll.Count-1);
		
		int Add_Friends = accs.Length > (index_more_follow + index_more_number) ? (index_more_follow + index_more_number) : accs.Length;
		Debug.Log("Add_Friends = " + Add_Friends);
		
		for(int i=index_more_follow; i<Add_Friends; ++i)
		{
			if(containerMap.ContainsKey(accs[i].cid)) continue;
			UIListItemContainer con = FollowersScroll.CreateItem(followerItem) as UIListItemContainer;
			if(null == con) yield break;
			
			FriendItemController controller = con.GetComponent<FriendItemController>();
			if(null == controller) yield break;
			
			controller.SetAccount(accs[i]);
			controller.SetDelegate_add(Add_Clicked);
			
			containerMap.Add(accs[i].cid, con);
		}
		InputDataManagerReal.instance.UnBlockInput( inputBlockKey );
		
		if(accs.Length > Add_Friends)
		{
			UIListItemContainer con = FollowersScroll.CreateItem(MoreBtnItem) as UIListItemContainer;
			FriendItemController controller = con.GetComponent<FriendItemController>();
			controller.SetAccounts(accs);
			controller.SetDelegate_more(Follow_More_Clicked);
			controller.SetDelegate_allfriend(Follow_All_Clicked);
			containerMap.Add(-2, con);
			index_more_follow = Add_Friends;
		}
	}
	
	private void Follow_All_Clicked(IUIObject obj)
	{
		CommunityManager.account_title[] accs = (CommunityManager.account_title[]) (((UIButton)obj).Data);
		StartCoroutine("Follow_All_Clicked_", accs);
	}
	
	/// <summary>
	/// Adds all remaining followers and leaves no "more" row.
	/// </summary>
	private IEnumerator Follow_All_Clicked_(CommunityManager.account_title[] accs)
	{
		int inputBlockKey = (SizeSelectorForUICamera.IsPad == false) ? InputDataManagerReal.instance.BlockInput() : InputDataManagerReal.instance.BlockInput(-384f); // (ipad / 2) * -1
		yield return 0;
		
		containerMap.Remove(-2);
		FollowersScroll.RemoveItem(FollowersScroll.Count-1);
		
		int Add_Friends = accs.Length;		
		for(int i=index_more_follow; i<Add_Friends; ++i)
		{
			if(containerMap.ContainsKey(accs[i].cid)) continue;
			UIListItemContainer con = FollowersScroll.CreateItem(followerItem) as UIListItemContainer;
			if(null == con) yield break;
			
			FriendItemController controller = con.GetComponent<FriendItemController>();
			if(null == controller) yield break;
						
			controller.SetAccount(accs[i]);
			controller.SetDelegate_add(Add_Clicked);
			containerMap.Add(accs[i].cid, con);
		}
		InputDataManagerReal.instance.UnBlockInput( inputBlockKey );
	}
	
	private void Message_Clicked(IUIObject obj)
	{
		CommunityManager.account_title title = (CommunityManager.account_title) (((UIButton)obj).Data);
		// Messages to this one account name are ignored.
		if("Bee" == title.account)
			return;

		GameObject _main = GameObject.Find("_Main_Callbacks");
		VillageMainUICallbacks main = _main.GetComponent<VillageMainUICallbacks>();

		OnClick_Close();
		main.OnClick_Msg(title.account, title.cid);
	}
	
	public void ClearListItem(int cid)
	{
		StartCoroutine("ClearListItem_", cid);
	}
	
	/// <summary>
	/// Clears the texture of every mapped row whose cid is in AccountTitleList, then asks
	/// SceneLoader to reload the village for the given cid.
	/// </summary>
	private IEnumerator ClearListItem_(int cid)
	{
		CommunityManager.account_title[] titles = CommunityManager.instance.AccountTitleList;

		foreach (CommunityManager.account_title title in titles)
		{
			if (containerMap.ContainsKey(title.cid) == true)
			{
				UIListItemContainer con = containerMap[title.cid];
			
				FriendItemController controller = con.GetComponent<FriendItemController>();
				if(null == controller) continue;
				controller.ClearTexture2D();
			}
		}
		
		SceneLoader.instance.FreindVillageReload(cid);
		yield break;
	}
}
