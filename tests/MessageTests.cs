/*
 * Drives the village's inbox page end to end against one StandInServer shared by the class. Each
 * test queues canned replies for the message, request, friend and inventory protocols, starts the
 * game into the village and opens the page through a main UI button. It then clicks rows and
 * buttons and checks both the page's state and the requests the server logged. Open records how
 * many ReqMsgList2 requests existed before the page opened, so counts stay right on the shared
 * server. Across these tests a gameObject layer of 0 marks a hidden button and any other layer a
 * shown one.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Messages: the inbox page the village's main UI opens (MsgUICallbacks over MsgManager), sent to the stand-in game server.</summary>
public class MessageTests : EngineTestBase, IClassFixture<StandInServer>
{
	/// <summary>
	/// Three messages: 11 is unread, 12 is read, and 13 is a read type-2 message carrying item 1001
	/// that has not been received (rcv 0).
	/// </summary>
	const string Inbox = "{\"msglist\":{\"msgs\":[" +
		"{\"msgid\":\"11\",\"date\":1000,\"snid\":777,\"snname\":\"Ann\",\"iid\":0,\"rcv\":0,\"read\":0,\"msg\":\"hello\",\"type\":1}," +
		"{\"msgid\":\"12\",\"date\":1000,\"snid\":778,\"snname\":\"Bob\",\"iid\":0,\"rcv\":0,\"read\":1,\"msg\":\"old\",\"type\":1}," +
		"{\"msgid\":\"13\",\"date\":1000,\"snid\":778,\"snname\":\"Bob\",\"iid\":1001,\"rcv\":0,\"read\":1,\"msg\":\"a gift\",\"type\":2}]}}";
	/// <summary>
	/// Two pending requests, one row each in Request_scroll; the request tests accept row 0 (reqid
	/// 21) and receive row 1 (reqid 22, item 5101).
	/// </summary>
	const string Requests = "{\"reqlist\":{\"reqs\":[{\"reqid\":\"21\",\"fid\":777,\"name\":\"Ann\",\"iid\":1001,\"st\":1}," +
		"{\"reqid\":\"22\",\"fid\":778,\"name\":\"Bob\",\"iid\":5101,\"st\":2}]}}";

	/// <summary>
	/// A single friend with cid 777, so every friend list in these tests shows one row, and req
	/// starts at 1.
	/// </summary>
	const string Friends = "{\"account_titles\":{\"accounts\":[{\"acc\":\"Ann\",\"cid\":777,\"lv\":3,\"on\":1,\"bd\":0,\"follow\":0,\"req\":1,\"lastlogin\":0,\"extid\":\"555\"}]}}";

	/// <summary>
	/// xUnit keeps this fixture for the whole class but builds a new test object per test, so the
	/// constructor empties its queued replies and logged requests; otherwise one test's leftovers
	/// would leak into the next.
	/// </summary>
	readonly StandInServer server_;
	MsgUICallbacks page_;
	/// <summary>
	/// Reaching the village already loads the message list, so Open stores the count logged before
	/// the inbox button is pressed.
	/// </summary>
	int sentBefore_;

	public MessageTests(StandInServer server)
	{
		server_ = server;
		server_.ClearReplies();
		server_.ClearRequests();
	}

	[Fact]
	public void TheInboxLoadsMessagesAndRequestsAndCountsTheNewOnes()
	{
		OpenInbox();
		// Opening the page sends exactly one more message-list request, asking for 20 entries, and
		// one more request list.
		Assert.Equal(sentBefore_ + 1, server_.Requests("ReqMsgList2").Length);
		Assert.Contains("lcnt=20", server_.Requests("ReqMsgList2").Last());
		Assert.Equal(sentBefore_ + 1, server_.Requests("ReqRequestList").Length);
		Assert.Equal(new long[] { 11, 12, 13 }, MsgManager.instance.SearchResult.Select(m => m.msgid));
		// Three is the one unread message plus the two pending requests; accepting or receiving a
		// request later lowers it by one each.
		Assert.Equal(3, MsgManager.instance.CountNewMessage);
		Assert.True(MsgManager.instance.IsNewMessage);
		Assert.Equal(3, page_.Inbox_scroll.Count);
		Assert.Equal(2, page_.Request_scroll.Count);
		Close(page_);
	}

	[Fact]
	public void ReadingAMessageShowsItsTextAndCountsItReadOnce()
	{
		OpenInbox();
		// Row 0 is unread message 11, so opening it sends ReqMsgRead and drops the new count from
		// 3 to 2.
		Row(0).mainBtn.Click();
		Frames(2);
		Assert.Equal("11", Sent("ReqMsgRead", "msgid"));
		Assert.Equal(2, MsgManager.instance.CountNewMessage);
		Assert.Equal("hello", GalrarexHub.DeviceGetTextFieldString());
		Assert.Equal("Ann", page_.Receive_FriendName.Text);
		// A plain message offers Reply and hides Accept.
		Assert.NotEqual(0, page_.ReplyBtn.gameObject.layer);
		Assert.Equal(0, page_.AcceptBtn.gameObject.layer);

		// Reopening message 11 and opening already-read 12 leave the count at 2, so a message is
		// counted read only once.
		Row(0).mainBtn.Click();
		Row(1).mainBtn.Click();
		Assert.Equal(2, MsgManager.instance.CountNewMessage);

		// The gift row shows the text from Msg(58) in place of its own, shows Accept and presents
		// item 1001.
		Row(2).mainBtn.Click();
		Assert.Equal(Msg(58), GalrarexHub.DeviceGetTextFieldString());
		Assert.NotEqual(0, page_.AcceptBtn.gameObject.layer);
		Assert.Equal(1001, page_.ReceiveItem.Item.iid);
	}

	[Fact]
	public void DeletingAMessageRemovesItsRowAndAnUnclaimedGiftAsksFirst()
	{
		OpenInbox();
		// The gift row is taken before the delete, because removing row 1 moves it from index 2 to
		// index 1.
		MsgItemController gift = Row(2);
		Row(1).delBtn.Click();
		Assert.Equal("12", Sent("ReqMsgDelete", "msgid"));
		Assert.Equal(2, page_.Inbox_scroll.Count);

		// An unclaimed gift sends nothing and keeps its row until the Confirm_Ok dialog, showing
		// Msg(20), is answered yes.
		gift.delBtn.Click();
		Frames(2);
		Assert.Single(server_.Requests("ReqMsgDelete"));
		Assert.Equal(2, page_.Inbox_scroll.Count);
		ConfirmController confirm = GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>();
		Assert.Equal(Msg(20), confirm.msg_.Text);
		confirm.yesBtn.Click();
		Assert.True(Until(() => server_.Requests("ReqMsgDelete", 0).Length == 2, 5));
		Assert.Equal("13", Sent("ReqMsgDelete", "msgid"));
		Assert.Equal(1, page_.Inbox_scroll.Count);
	}

	[Fact]
	public void AcceptingAGiftTakesTheItemAndABoxGiftRollsItsReward()
	{
		// Adds message 14, a type-2 gift of item 12007, making four rows, with the gift of 1001
		// still at index 2.
		OpenInbox(Inbox.Replace("]}}", ",{\"msgid\":\"14\",\"date\":1000,\"snid\":778,\"snname\":\"Bob\",\"iid\":12007,\"rcv\":0,\"read\":1,\"msg\":\"box\",\"type\":2}]}}"));
		int carrots = Bag(1001);
		Row(2).mainBtn.Click();
		Assert.True(page_.AcceptBtn.Click());
		// Accepting removes the row (4 to 3), hides Accept and adds one 1001 to the bag.
		Assert.True(Until(() => page_.Inbox_scroll.Count == 3, 5));
		Assert.Equal("13", Sent("ReqMsgRecvItem", "msgid"));
		Assert.Equal("1001", Sent("ReqMsgRecvItem", "itemid"));
		Assert.Equal(0, page_.AcceptBtn.gameObject.layer);
		Assert.Equal(carrots + 1, Bag(1001));

		// The next ReqMsgRecvItem reply rewards one 1001, so the box 12007 is turned into that
		// item: the bag ends with carrots + 2 and no 12007.
		server_.Reply("ReqMsgRecvItem", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[1001],\"stamina\":0,\"star\":0}}");
		// After the first removal, index 2 now holds message 14.
		Row(2).mainBtn.Click();
		Assert.True(page_.AcceptBtn.Click());
		Assert.True(Until(() => page_.Inbox_scroll.Count == 2, 5));
		Assert.Equal("12007", Sent("ReqMsgRecvItem", "itemid"));
		Assert.Equal(carrots + 2, Bag(1001));
		Assert.Equal(0, Bag(12007));
	}

	[Fact]
	public void SendingAMessageWithABagItemGoesToTheChosenFriend()
	{
		OpenInbox();
		Assert.True(page_.SendPanelTab.Click());
		Press(page_, "SelectFriendBtn");
		// Waits for the friend list to fill and for input to be unblocked, because clicks made
		// while it is blocked are not guaranteed to land.
		Assert.True(Until(() => page_.Send_FriendScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		page_.Send_FriendScroll.GetItem(0).gameObject.GetComponent<FriendItemController>().mainBtn.Click();
		Assert.Equal("Ann", page_.Send_FriendName.Text);

		Assert.True(page_.SelectItemBtn.Click());
		// The one bag item comes from the ReqMyAllInventory reply (5101, count 2).
		Assert.True(Until(() => page_.Send_SelectItemScroll.Count == 1, 5));
		// Closing the picker empties its list but leaves Send shown.
		Press(page_, "SelectItemCloseBtn");
		Assert.Equal(0, page_.Send_SelectItemScroll.Count);
		Assert.NotEqual(0, page_.SendBtn.gameObject.layer);
		Assert.True(page_.SelectItemBtn.Click());
		Assert.True(Until(() => page_.Send_SelectItemScroll.Count == 1, 5));
		page_.Send_SelectItemScroll.GetItem(0).gameObject.GetComponent<CaseController>().mainBtn.Click();
		Assert.Equal(5101, page_.iSelectItem.iid);

		SendTyped("thanks");
		// Sending attaches one of the two 5101s, leaving 1.
		Assert.True(Until(() => Bag(5101) == 1, 5));
		Assert.Equal("777", Sent("ReqMsgSend", "recvcid"));
		Assert.Equal("5101", Sent("ReqMsgSend", "itemid"));
		Assert.Equal("thanks", Sent("ReqMsgSend", "msg"));
		Close(page_);
		// Closing the page must free the main UI so another page can open.
		NextPageOpens();
	}

	[Fact]
	public void AMessageWithNoFriendChosenOrOverTwoHundredCharactersIsNotSent()
	{
		OpenInbox();
		Assert.True(page_.SendPanelTab.Click());
		// With no friend chosen, pressing Send opens no confirm.
		Type("thanks");
		Assert.True(page_.SendBtn.Click());
		Frames(2);
		Assert.Null(GameObject.Find("Confirm_Ok"));

		Press(page_, "SelectFriendBtn");
		Assert.True(Until(() => page_.Send_FriendScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		page_.Send_FriendScroll.GetItem(0).gameObject.GetComponent<FriendItemController>().mainBtn.Click();
		// 201 characters is one over the limit: the length label shows 201 in red, Send is hidden
		// and no ReqMsgSend goes out.
		Type(new string('a', 201));
		Assert.Equal("201", page_.Message_TextLength.Text);
		Assert.Equal(Color.red, page_.Message_TextLength.color);
		Assert.Equal(0, page_.SendBtn.gameObject.layer);
		Assert.True(page_.SendBtn.Click());
		Frames(2);
		Assert.Null(GameObject.Find("Confirm_Ok"));
		Assert.Empty(server_.Requests("ReqMsgSend"));

		// Switching tabs resets the length label, and typing into slot 2 is then refused.
		Press(page_, "InboxTab");
		Assert.Equal("0", page_.Message_TextLength.Text);
		Assert.False(Device.MainActivity.TypeText(2, "more"));
	}

	[Fact]
	public void AnItemOffAFriendsWishListIsSentToThem()
	{
		// The wish list has 5101 only in its second slot, which WishItemPos[1] and WishBtn2 refer
		// to.
		server_.Reply("ReqWishGet", "{\"wishlist\":{\"cid\":{ownercid},\"list\":[0,5101,0,0,0]}}");
		OpenInbox();
		Assert.True(page_.SendPanelTab.Click());
		Press(page_, "SelectFriendBtn");
		Assert.True(Until(() => page_.Send_FriendScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		page_.Send_FriendScroll.GetItem(0).gameObject.GetComponent<FriendItemController>().wishlistBtn.Click();
		Assert.True(Until(() => page_.WishItemPos[1].Item != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("ownercid=777", server_.Requests("ReqWishGet").Last());
		// The empty first slot's button stays hidden.
		Assert.Equal(0, page_.wishList[0].gameObject.layer);

		// Picking a wish item selects it and fills in the wish list's owner as recipient.
		Press(page_, "WishBtn2");
		Assert.Equal(5101, page_.iSelectItem.iid);
		Assert.Equal("Ann", page_.Send_FriendName.Text);
		SendTyped("for you");
		Assert.True(Until(() => Bag(5101) == 1, 5));
		Assert.Equal("777", Sent("ReqMsgSend", "recvcid"));
		Assert.Equal("5101", Sent("ReqMsgSend", "itemid"));
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		// The first back press must not raise a confirm widget; the second closes the page so the
		// main UI has nothing opened.
		Device.MainActivity.PressBackKey();
		Frames(3);
		Assert.False(ConfirmWidgetManager.instance.IsShowing);
		Device.MainActivity.PressBackKey();
		Assert.True(Until(() => EventBroadCaster.instance.RefMainUI.somethingOpened == null, 5));
		NextPageOpens();
	}

	[Fact]
	public void AGiftBoughtInTheMarketIsSentToTheChosenFriend()
	{
		// Gifting market item 1 and confirming opens the message page in send mode, with item
		// 17000 chosen and no friend yet, shown as "Friend Id".
		Open(ui =>
		{
			Assert.True(GameObject.Find("MarketBtn").GetComponent<UIButton>().Click());
			Frames(10);
			ui.Market_loader.loadedPage.GetComponent<MarketUICallbacks>().mainScrollList.GetItem(1).gameObject.GetComponent<CaseController>().giftBtn.Click();
			Shown<ConfirmController>("Confirm_Gift").yesBtn.Click();
		});
		Assert.Equal(17000, page_.iSelectItem.iid);
		Assert.Equal("Friend Id", page_.Send_FriendName.Text);
		Press(page_, "SelectFriendBtn");
		Assert.True(Until(() => page_.Send_FriendScroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		page_.Send_FriendScroll.GetItem(0).gameObject.GetComponent<FriendItemController>().mainBtn.Click();
		SendTyped("enjoy");
		// A market gift goes out as ReqMsgSendGift rather than ReqMsgSend and never enters the
		// bag.
		Assert.True(Until(() => server_.Requests("ReqMsgSendGift", 0).Length == 1, 5));
		Assert.Equal("777", Sent("ReqMsgSendGift", "recvcid"));
		Assert.Equal("17000", Sent("ReqMsgSendGift", "itemid"));
		Assert.Equal("enjoy", Sent("ReqMsgSendGift", "msg"));
		Assert.Equal(0, Bag(17000));
	}

	[Fact]
	public void TheDailyFreeGiftIsSentOnceADayHasPassed()
	{
		// A lastfgtick of 1000 makes the last free gift old enough that the page shows its send
		// button once ReqCurTick has answered.
		server_.Reply("ReqMyAccountInfo2", Account("1000"));
		OpenInbox();
		Assert.True(Until(() => server_.Requests("ReqCurTick", 0).Length > 0, 5));
		Frames(5);
		Assert.NotEqual(0, page_.FreeGift_SendBtn.gameObject.layer);

		Press(page_, "FreeGiftTab");
		Assert.True(Until(() => page_.FreeGift_scroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		page_.FreeGift_scroll.GetItem(0).gameObject.GetComponent<CaseController>().mainBtn.Click();
		Assert.True(page_.FreeGift_SendBtn.Click());
		// Sending the chosen free gift hides the button again.
		Assert.Equal("1001", Sent("ReqMsgFreeGift", "itemid"));
		Assert.Equal(0, page_.FreeGift_SendBtn.gameObject.layer);
	}

	[Fact]
	public void TheFreeGiftSendStaysHiddenWithinADayOfTheLastOne()
	{
		server_.Reply("ReqMyAccountInfo2", Account("{tick}"));
		OpenInbox();
		Assert.True(Until(() => server_.Requests("ReqCurTick", 0).Length > 0, 5));
		// Until with a condition that is never true simply waits 0.3 so a late change to the
		// button would show up.
		Until(() => false, 0.3);
		Assert.Equal(0, page_.FreeGift_SendBtn.gameObject.layer);
	}

	[Fact]
	public void AcceptingAFriendsRequestAndReceivingARequestedItemClearTheirRows()
	{
		OpenInbox();
		Press(page_, "RequestTab");
		Assert.Equal("0", page_.Message_TextLength.Text);
		// Row 1 is taken first, because accepting row 0 removes it and shifts the rows.
		MsgItemController receive = page_.Request_scroll.GetItem(1).gameObject.GetComponent<MsgItemController>();
		page_.Request_scroll.GetItem(0).gameObject.GetComponent<MsgItemController>().AcceptBtn.Click();
		Assert.True(Until(() => page_.Request_scroll.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Equal("21", Sent("ReqRequestAccept", "reqid"));
		Assert.Equal(2, MsgManager.instance.CountNewMessage);

		receive.ReceiveBtn.Click();
		Assert.True(Until(() => page_.Request_scroll.Count == 0, 5));
		Assert.Equal("22", Sent("ReqRequestReceive", "reqid"));
		// Receiving request 22 adds one 5101 to the two already owned.
		Assert.Equal(3, Bag(5101));
		Assert.Equal(1, MsgManager.instance.CountNewMessage);
		// With no requests left, the tab's new marker is hidden.
		Assert.Equal(0, page_.Request_TabNew.gameObject.layer);
	}

	[Fact]
	public void AMemberAsksAFriendForAMaterialFromTheBuildingPageOnce()
	{
		server_.Reply("ReqFriTitles", Friends);
		// The village data is changed so its cur_st reads 2 instead of 3, which the test relies on
		// for building 1's page to list one material row.
		server_.Reply("ReqVillageDataList", System.IO.File.ReadAllText(StandInServer.RepoFile("host/replies/ReqVillageDataList.json")).Replace("\"cur_st\":3", "\"cur_st\":2"));
		HubLoginTests.MemberToVillage("mira");
		VillageJobsTests.Tap(VillageObjectManager.instance.FindObject("1").po);
		BuildingCompleteCallbacks building = EventBroadCaster.instance.RefMainUI.BuildingComplete_loader.loadedPage.GetComponent<BuildingCompleteCallbacks>();
		Assert.True(Until(() => building.scrollbase.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));

		building.scrollbase.GetItem(0).gameObject.GetComponent<CaseController_BldComplete>().requestBtn.Click();
		Assert.True(Until(() => building.scroll_friendlist.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		UIRadioBtn ask = building.scroll_friendlist.GetItem(0).gameObject.GetComponent<FriendItemController>().addBtn;
		ask.Click();
		Assert.True(Until(() => server_.Requests("ReqRequestSend", 0).Length == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("fid=777 itemid=5101", server_.Requests("ReqRequestSend")[0]);
		// After asking, the friend's req flag drops from 1 to 0, so the second click sends no
		// further ReqRequestSend.
		Assert.Equal(0, CommunityManager.instance.RefAccountTitle(777).req);

		ask.Click();
		Until(() => false, 0.3);
		Assert.Single(server_.Requests("ReqRequestSend"));
	}

	/// <summary>
	/// Builds the account reply with the given lastfgtick; {cid} is left as it is in the reply
	/// text.
	/// </summary>
	static string Account(string lastFreeGiftTick)
	{
		return "{\"account_info\":{\"cid\":{cid},\"avatarName\":\"Me\",\"exp\":0,\"lev\":1,\"coin\":1000,\"star\":10,\"stamina\":30,\"neighbors\":0,\"lastfgtick\":" + lastFreeGiftTick + "}}";
	}

	/// <summary>Typing in the message page's native field (slot 2), its watcher's answer delivered.</summary>
	static void Type(string text)
	{
		Assert.True(Device.MainActivity.TypeText(2, text));
		Frames(2);
	}

	/// <summary>
	/// Types the text, presses Send and answers yes in the Confirm_Ok dialog, which must appear
	/// within two frames.
	/// </summary>
	void SendTyped(string text)
	{
		Type(text);
		Assert.True(page_.SendBtn.Click());
		Frames(2);
		GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>().yesBtn.Click();
	}

	/// <summary>
	/// A missing bag entry counts as zero rather than failing.
	/// </summary>
	static int Bag(int iid)
	{
		InvItem item = BagsInventory.instance.GetBagItem(iid);
		return item == null ? 0 : item.budget;
	}


	MsgItemController Row(int index) { return page_.Inbox_scroll.GetItem(index).gameObject.GetComponent<MsgItemController>(); }

	/// <summary>A field of the last request the server logged for a protocol.</summary>
	string Sent(string protocol, string field)
	{
		Assert.True(Until(() => server_.Requests(protocol, 0).Length > 0, 5));
		string token = server_.Requests(protocol).Last().Split(' ').FirstOrDefault(t => t.StartsWith(field + "="));
		return token == null ? null : token.Substring(field.Length + 1);
	}

	/// <summary>Once the message page is closed, the main UI's bag button opens the bag.</summary>
	static void NextPageOpens()
	{
		Assert.True(GameObject.Find("BagBtn").GetComponent<UIButton>().Click());
		Assert.Same(EventBroadCaster.instance.RefMainUI.Bag_loader, EventBroadCaster.instance.RefMainUI.somethingOpened);
	}

	void OpenInbox(string inbox = Inbox) { Open(ui => Assert.True(GameObject.Find("MsgBtn").GetComponent<UIButton>().Click()), inbox); }

	/// <summary>
	/// All replies are queued before StartToVillage, so the first loads already see them. Open then
	/// waits for the initial search, records the list count, runs the opening action and waits
	/// until the request list is fetched again, the search is done and input is free.
	/// </summary>
	void Open(Action<VillageMainUICallbacks> open, string inbox = Inbox)
	{
		server_.Reply("ReqMsgList2", inbox);
		server_.Reply("ReqRequestList", Requests);
		server_.Reply("ReqFriTitles", Friends);
		server_.Reply("ReqMyAllInventory", "{\"bags\":{\"items\":[{\"id\":5101,\"ct\":2}]},\"clothes\":{\"items\":[]},\"magics\":{\"items\":[]},\"collects\":{\"cols\":[]},\"inventory\":{\"slot\":0,\"items\":[]}}");
		StartToVillage(server_);
		VillageMainUICallbacks ui = (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks));
		Assert.True(Until(() => MsgManager.instance.searched, 10));
		sentBefore_ = server_.Requests("ReqMsgList2").Length;
		open(ui);
		page_ = ui.Msg_loader.loadedPage.GetComponent<MsgUICallbacks>();
		Assert.True(Until(() => server_.Requests("ReqRequestList", 0).Length > sentBefore_ && MsgManager.instance.searched && !InputDataManagerReal.instance.IsBlocked, 10));
	}
}
