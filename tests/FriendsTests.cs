/*
 * Exercises the friends and invite pages of the village's main UI against one StandInServer that
 * the whole class shares through IClassFixture. OpenFriends and OpenInvite script the list replies
 * before StartToVillage, open the page from its main-UI button, and wait until input is unblocked.
 * Each test then clicks a row's button and waits for both the request on the server and the page's
 * list count to settle. Account builds one account entry, so the cids scripted in the replies are
 * what the assertions look for: 701 upward for friends, 801 for the single follower, and 901 to
 * 903 on the invite page.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Friends and followers: CommunityManager's lists and the friends page the village's main UI opens, sent to the stand-in game server.</summary>
public class FriendsTests : EngineTestBase, IClassFixture<StandInServer>
{
	/// <summary>
	/// Shared by every test of the class. The constructor clears it, so each test sees only its own
	/// replies and requests.
	/// </summary>
	readonly StandInServer server_;
	VillageMainUICallbacks ui_;
	FriendsUICallbacks page_;

	public FriendsTests(StandInServer server)
	{
		server_ = server;
		// Without clearing, a reply scripted by an earlier test (ReqFrvInfo, say) would still
		// answer this one. Single() on a request list would also count an earlier test's calls.
		server_.ClearReplies();
		server_.ClearRequests();
	}

	[Fact]
	public void TheFriendsPageListsFriendsAPageAtATimeAndTheFollowers()
	{
		// Seven friends are scripted, but only six rows show at first. Index 5 holds
		// MoreFriendBtn, which loads the rest.
		OpenFriends(7);
		Assert.Single(server_.Requests("ReqFriTitles"));
		Assert.Single(server_.Requests("ReqFriFollow"));
		Assert.Equal(7, CommunityManager.instance.AccountTitlefriendList.Length);
		Assert.Equal(new[] { 801 }, CommunityManager.instance.AccountTitlefollowList.Select(t => t.cid));
		Assert.Equal(6, page_.FriendsScroll.Count);
		Assert.Equal(1, page_.FollowersScroll.Count);
		Assert.NotEqual(0, page_.New_Follower.gameObject.layer);

		Item(page_.FriendsScroll, 5).MoreFriendBtn.Click();
		Assert.True(Until(() => page_.FriendsScroll.Count == 7 && !InputDataManagerReal.instance.IsBlocked, 5));
		// Each row's mainBtn carries its account_title as Data. Seven distinct cids shows the
		// second page added the missing friend instead of repeating one.
		Assert.Equal(7, Enumerable.Range(0, 7).Select(i => ((CommunityManager.account_title)Item(page_.FriendsScroll, i).mainBtn.Data).cid).Distinct().Count());

		// Once the friends page is closed the main UI can open another page, and somethingOpened
		// then holds the invite loader.
		Close(page_);
		Assert.True(GameObject.Find("InviteBtn").GetComponent<UIButton>().Click());
		Assert.Same(ui_.Invite_loader, ui_.somethingOpened);
	}

	[Fact]
	public void AnAcceptedFollowerBecomesAFriend()
	{
		OpenFriends(2);
		// Neighbors is read before the accept so the assertion below can check a change of exactly
		// one.
		int neighbors = AccountDataStore.accountData.Neighbors;
		// Accepting the one follower (cid 801) sends ReqFriAdd, moves it from the follow list into
		// the friend list, and takes its row off the followers scroll.
		Item(page_.FollowersScroll, 0).addBtn.Click();
		Assert.True(Until(() => page_.FollowersScroll.Count == 0 && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("friendid=801", server_.Requests("ReqFriAdd").Single());
		Assert.Equal(neighbors + 1, AccountDataStore.accountData.Neighbors);
		Assert.Equal(3, page_.FriendsScroll.Count);
		Assert.Contains(801, CommunityManager.instance.AccountTitlefriendList.Select(t => t.cid));
		Assert.Empty(CommunityManager.instance.AccountTitlefollowList);
		// With no follower left, New_Follower's layer goes to 0. The first test saw it nonzero
		// while cid 801 was waiting.
		Assert.Equal(0, page_.New_Follower.gameObject.layer);
	}

	[Fact]
	public void ADeletedFriendLeavesTheListAfterTheConfirm()
	{
		OpenFriends(2);
		int neighbors = AccountDataStore.accountData.Neighbors;
		// Deletes the first friend, cid 701. The two frames let the Confirm_Ok dialog appear
		// before it is looked up by name.
		Item(page_.FriendsScroll, 0).delBtn.Click();
		Frames(2);
		GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>().yesBtn.Click();
		// Two rows become one after the confirmed delete, and Neighbors drops by one.
		Assert.True(Until(() => page_.FriendsScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("friendid=701", server_.Requests("ReqFriDelete").Single());
		Assert.Equal(neighbors - 1, AccountDataStore.accountData.Neighbors);
		Assert.DoesNotContain(701, CommunityManager.instance.AccountTitleList.Select(t => t.cid));
	}

	[Fact]
	public void TheProtectedFriendIsNotDeleted()
	{
		// The name given here replaces the default Friend plus index. Deleting that friend brings
		// up Confirm_Information instead of Confirm_Ok, and the friend list keeps its single
		// entry.
		OpenFriends(1, "Ahri");
		Item(page_.FriendsScroll, 0).delBtn.Click();
		Frames(2);
		Assert.NotNull(GameObject.Find("Confirm_Information"));
		Assert.Null(GameObject.Find("Confirm_Ok"));
		Assert.Single(CommunityManager.instance.AccountTitlefriendList);
	}

	[Fact]
	public void TheInvitePageRecommendsSearchesListsHubFriendsAndOnlyStartsTheSnsLoginButAGuestMustRegisterToAdd()
	{
		InviteUICallbacks invite = OpenInvite();
		// The recommend request asks with lcnt=3. The scripted reply holds one account, so one
		// recommend row shows.
		Assert.Contains("lcnt=3", server_.Requests("ReqFriRecommend").Single());
		Assert.Equal(1, invite.RecommendScroll.Count);

		// Writes the search text into text input 4, which the search button sends as searchKey.
		Device.MainActivity.UicSetTextInputProperty_TEXT(4, "Eve");
		Assert.True(invite.UserSearchBtn.Click());
		Assert.True(Until(() => invite.MagicScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("searchKey=Eve", server_.Requests("ReqFriSearch").Single());
		// Search results fill MagicScroll and empty the recommend list.
		Assert.Equal(0, invite.RecommendScroll.Count);

		// As a guest, adding is stopped by Confirm_NeedHub and no ReqFriAdd goes out. The next
		// test sets iTypeTempUserLogin to 1 to get past it.
		Item(invite.MagicScroll, 0).addBtn.Click();
		Frames(2);
		Assert.NotNull(GameObject.Find("Confirm_NeedHub"));
		Assert.Empty(server_.Requests("ReqFriAdd"));

		// Switching to the hub tab sends ReqFriExtList and fills MagicScroll with the one scripted
		// hub account.
		Assert.True(invite.transform.Find("GalrarexHubTab").GetComponent<UIPanelTab>().Click());
		Assert.True(Until(() => server_.Requests("ReqFriExtList", 0).Length == 1 && invite.MagicScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));

		Assert.True(invite.transform.Find("FacebookTab").GetComponent<UIPanelTab>().Click());
		// With a condition that never holds, this call only lets 0.3 pass; its result is ignored.
		// After that the SNS tab is still unconnected, no second ReqFriExtList went out, and input
		// is free.
		Until(() => false, 0.3);
		Assert.False(invite.SnsFacebookIsConnect);
		Assert.Single(server_.Requests("ReqFriExtList"));
		Assert.False(InputDataManagerReal.instance.IsBlocked);
		Close(invite);
	}

	[Fact]
	public void ARegisteredPlayerAddsASearchedPlayer()
	{
		InviteUICallbacks invite = OpenInvite();
		// Set before the search so the add below passes the registration check and sends
		// ReqFriAdd.
		BaseLoginHandlerWithHub.instance.iTypeTempUserLogin = 1;
		Device.MainActivity.UicSetTextInputProperty_TEXT(4, "Eve");
		Assert.True(invite.UserSearchBtn.Click());
		Assert.True(Until(() => invite.MagicScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Item(invite.MagicScroll, 0).addBtn.Click();
		Assert.True(Until(() => server_.Requests("ReqFriAdd", 0).Length == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("friendid=902", server_.Requests("ReqFriAdd").Single());
		Assert.Contains(CommunityManager.instance.AccountTitlefriendList, friend => friend.cid == 902);
	}

	/// <summary>
	/// Scripts all three invite lists before the village starts, because the page asks for
	/// recommendations as soon as it opens.
	/// </summary>
	InviteUICallbacks OpenInvite()
	{
		server_.Reply("ReqFriRecommend", "{\"account_titles\":{\"accounts\":[" + Account(901, "Dan", 0) + "]}}");
		server_.Reply("ReqFriSearch", "{\"account_titles\":{\"accounts\":[" + Account(902, "Eve", 0) + "]}}");
		server_.Reply("ReqFriExtList", "{\"account_titles\":{\"accounts\":[" + Account(903, "Hub", 0) + "]}}");
		StartToVillage(server_);
		ui_ = (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks));
		Assert.True(GameObject.Find("InviteBtn").GetComponent<UIButton>().Click());
		InviteUICallbacks invite = ui_.Invite_loader.loadedPage.GetComponent<InviteUICallbacks>();
		Frames(2);
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		return invite;
	}

	[Fact]
	public void AFriendsRowOpensTheirVillageWithTheirActionsToAnswer()
	{
		// aqoid ["1"] paired with aqtype [2] is the one action the friend left. It is checked on
		// object 1 once the friend's village has loaded.
		server_.Reply("ReqFrvInfo", "{\"frvinfo\":{\"vid\":{fvid},\"fact\":0,\"fpow\":0,\"aqcnt\":1,\"aqoid\":[\"1\"],\"aqtype\":[2],\"rapexp\":0,\"rapcnt\":0,\"rapact\":0}}");
		OpenFriends(2);
		// Row 1 is the second friend, cid 702.
		Item(page_.FriendsScroll, 1).mainBtn.Click();
		// A friend's village loads the VillageReloader scene. Loaded must also hold before objects
		// are looked up in it.
		Assert.True(Until(() => Application.loadedLevelName == "VillageReloader" && VillageObjectManager.instance.Loaded, 10));
		Assert.False(VillageObjectManager.instance.IsMyVillage);
		Assert.Equal(702, VillageObjectManager.instance.VillageOwnerCid);
		Assert.Contains("friendid=702", server_.Requests("ReqFrvInfo").Single());
		Assert.Equal(2, VillageObjectManager.instance.FindObject("1").friendAction);
	}

	[Fact]
	public void AFriendsWishListShowsTheirWishesCoveredWhereIHaveNone()
	{
		// Only the first wish slot holds an item (1001). The zeros leave the other four slots
		// empty.
		server_.Reply("ReqWishGet", "{\"wishlist\":{\"cid\":{ownercid},\"list\":[1001,0,0,0,0]}}");
		OpenFriends(2);
		Item(page_.FriendsScroll, 0).wishlistBtn.Click();
		Assert.True(Until(() => page_.wishslots[0].Item != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("ownercid=701", server_.Requests("ReqWishGet").Last());
		Assert.Equal(1001, page_.wishslots[0].Item.iid);
		// The first wish is covered because the bag holds none of 1001. Empty slots such as index
		// 1 are switched off altogether.
		Assert.NotEqual(0, page_.WishItemCover[0].gameObject.layer);
		Assert.False(page_.wishslots[1].gameObject.activeSelf);

		// Pressing the wish slot opens the message page with that item already selected and the
		// friend's name filled in. Confirming sends the gift to cid 701.
		Press(page_, "wishBtn0");
		MsgUICallbacks msg = null;
		Assert.True(Until(() => (msg = (MsgUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(MsgUICallbacks))) != null && msg.iSelectItem != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Equal("Friend0", msg.Send_FriendName.Text);
		Press(msg, "SendBtn");
		Shown<ConfirmController>("Confirm_Ok").yesBtn.Click();
		Assert.True(Until(() => server_.Requests("ReqMsgSendGift", 0).Length == 1, 5));
		Assert.Contains("recvcid=701 itemid=1001 ", server_.Requests("ReqMsgSendGift").Single());
	}

	/// <summary>
	/// Both pages' rows carry a FriendItemController. The index counts rows from the top of the
	/// scroll list.
	/// </summary>
	static FriendItemController Item(UIScrollList list, int index) { return list.GetItem(index).gameObject.GetComponent<FriendItemController>(); }

	/// <summary>
	/// Builds one account entry; extid is cid plus 1000 written as a string (cid 701 gives "1701").
	/// follow is passed in, and only the follower's entry uses 1.
	/// </summary>
	static string Account(int cid, string name, int follow)
	{
		return "{\"acc\":\"" + name + "\",\"cid\":" + cid + ",\"lv\":3,\"on\":1,\"bd\":1,\"rapexp\":0,\"follow\":" + follow + ",\"req\":1,\"lastlogin\":0,\"extid\":\"" + (cid + 1000) + "\"}";
	}

	/// <summary>The village with this many friends and one follower, then the friends page opened from the main UI.</summary>
	void OpenFriends(int friends, string name = "Friend")
	{
		// The default name gives Friend0, Friend1 and so on by index. Any other name is used for
		// every friend. With friends = 2 the cids are 701 and 702.
		server_.Reply("ReqFriTitles", "{\"account_titles\":{\"accounts\":[" + string.Join(",", Enumerable.Range(0, friends).Select(i => Account(701 + i, name == "Friend" ? name + i : name, 0))) + "]}}");
		server_.Reply("ReqFriFollow", "{\"account_titles\":{\"accounts\":[" + Account(801, "Cat", 1) + "]}}");
		StartToVillage(server_);
		ui_ = (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks));
		Assert.True(GameObject.Find("FriendsBtn").GetComponent<UIButton>().Click());
		page_ = ui_.Friends_loader.loadedPage.GetComponent<FriendsUICallbacks>();
		Frames(2);
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
	}
}
