/*
 * Drives houses through their jobs: it queues the server's replies for village data, inventory and
 * building condition, taps the house or presses market and redesign buttons, and then checks the
 * scene against the requests the server logged. A house awaiting its items opens a completion page
 * listing them. A short item can be bought there with stars, and completion uses up the items. The
 * main house is upgraded in place from the market once the coins suffice. In redesign mode a
 * building is expanded to a size it was offered, and a failed reply keeps the old building. The
 * two helpers at the end find the completion page and its first row.
 */
using UnityEngine;
using Xunit;

/// <summary>Houses: the completion page with the items a built house needs, the main house's upgrade and a building's resize.</summary>
public partial class VillageJobsTests
{
	/// <summary>
	/// Inventory reply with two of item 5101 in the bags and three empty inventory slots. The
	/// missing-item test edits the count by replacing the exact text "ct":2, so that text must stay
	/// as written.
	/// </summary>
	const string BricksInTheBag = "{\"bags\":{\"items\":[{\"id\":5101,\"ct\":2}]},\"clothes\":{\"items\":[]},\"magics\":{\"items\":[]},\"collects\":{\"cols\":[]},\"inventory\":{\"slot\":3,\"items\":[]}}";

	/// <summary>
	/// The condition reply is queued before the tap because the tap sends ReqBldCondition for
	/// object 7. The complete reply is queued before the button click that sends ReqBldComplete.
	/// </summary>
	[Fact]
	public void ATappedHouseAwaitingItsItemsOpensTheCompletionPageAndIsCompleted()
	{
		using (StandInServer server = new StandInServer())
		{
			// Object 7 is item 5001 at grid x 4, z 6 in the Confirm state, beside the main house,
			// with no obstacles.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("7", 5001, 4, 6, (int)HouseHelper.State.Confirm, 0), ""));
			server.Reply("ReqMyAllInventory", BricksInTheBag);
			server.Reply("ReqBldCondition", "{\"bldcond\":{\"objid\":\"7\",\"cond\":[2,0,0,0]}}");
			StartToVillage(server);
			PlaceableObjectHouse cottage = (PlaceableObjectHouse)Placed("7");
			// Waiting for the confirm-state widget makes sure the house is fully loaded before it
			// is tapped.
			WidgetOver<StateConfirmWidget_handler>(cottage);
			Tap(cottage);
			BuildingCompleteCallbacks page = CompletionPage();
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " objid=7", Sent(server, "ReqBldCondition"));
			// With enough items the page sets the complete button on layer 8; the test below
			// expects layer 0 while an item is short.
			Assert.Equal(8, page.completeButton.gameObject.layer);

			server.Reply("ReqBldComplete", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("7", 5001, 4, 6, (int)HouseHelper.State.Complete, 0) + "}");
			Assert.True(page.completeButton.Click());
			WidgetOver<SyncConfirmWidget_handler>(cottage);
			// Polls until exactly one complete request is logged and the house has gone back to
			// Scheduled mode, so the checks below read the state after the reply.
			Assert.True(Until(() => server.Requests("ReqBldComplete", 0).Length == 1 && cottage.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.Null(cottage.placeableWidgetController.CurrentWidget);
			Assert.Contains("objid=7 vid=" + NetworkHandler.instance.CID, Sent(server, "ReqBldComplete"));
			Assert.Equal(HouseHelper.State.Complete, cottage.taskStateProcessor.state_);
			// Completing the house used up both bricks from the bag.
			Assert.Equal(0, BagsInventory.instance.IsAmountItem(5101));
		}
	}

	/// <summary>
	/// One brick fewer than in the test above keeps the complete button shut. Buying the shortfall
	/// with stars opens it without sending a complete request.
	/// </summary>
	[Fact]
	public void AMissingItemKeepsTheCompletionShutUntilItIsBoughtWithStars()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("7", 5001, 4, 6, (int)HouseHelper.State.Confirm, 0), ""));
			// The inventory reply now holds one brick instead of two.
			server.Reply("ReqMyAllInventory", BricksInTheBag.Replace("\"ct\":2", "\"ct\":1"));
			server.Reply("ReqBldCondition", "{\"bldcond\":{\"objid\":\"7\",\"cond\":[1,0,0,0]}}");
			StartToVillage(server);
			Tap(Placed("7"));
			BuildingCompleteCallbacks page = CompletionPage();
			Assert.Equal(0, page.completeButton.gameObject.layer);

			// The buy reply's clinfo has cs changed from 10 to 9, and that is where the star count
			// of 9 asserted below comes from.
			server.Reply("ReqBuyItemBag", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[],\"stamina\":0,\"star\":0}," + Clinfo(30, 1000).Replace("\"cs\":10", "\"cs\":9") + "}");
			// The first row's unlock button opens the star confirm for the missing item.
			Assert.True(Row(page).unlockBtn.Click());
			Assert.Equal("1", Shown<ConfirmController>("Confirm_Unlock_BuildingComplete").starPriceBuildingComplete.Text);
			Assert.True(Shown<ConfirmController>("Confirm_Unlock_BuildingComplete").yesBtn.Click());
			Assert.True(Until(() => page.completeButton.gameObject.layer == 8, 5));
			// The purchase asks only for the one missing brick, which brings the bag from 1 to 2.
			Assert.Contains("mcategory=10 itemid=5101 count=1", Sent(server, "ReqBuyItemBag"));
			Assert.Equal(2, BagsInventory.instance.IsAmountItem(5101));
			Assert.Equal(9, AccountDataStore.accountData.Star);

			// Closing the page sends no complete request. Tapping the house again reopens the
			// page, which still lists one row.
			Close(page);
			Assert.Empty(server.Requests("ReqBldComplete"));
			Tap(Placed("7"));
			Assert.Equal(1, CompletionPage().scrollbase.Count);
		}
	}

	[Fact]
	public void AMissingItemIsNotBoughtWithTooFewStars()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("7", 5001, 4, 6, (int)HouseHelper.State.Confirm, 0), ""));
			// The account reply leaves a single star, so the unlock press is expected to show the
			// warning confirm rather than the purchase confirm.
			server.Reply("ReqMyAccountInfo2", "{\"account_info\":{\"cid\":{cid},\"avatarName\":\"Me\",\"exp\":0,\"lev\":1,\"coin\":1000,\"star\":1,\"stamina\":30,\"neighbors\":0,\"lastfgtick\":0}}");
			StartToVillage(server);
			Tap(Placed("7"));
			BuildingCompleteCallbacks page = CompletionPage();
			Assert.True(Row(page).unlockBtn.Click());
			// The two frames give the dialog time to appear before it is looked up by name.
			Frames(2);
			Assert.NotNull(GameObject.Find("Confirm_UnlockWarning_BuildingComplete"));
			Assert.Null(GameObject.Find("Confirm_Unlock_BuildingComplete"));
			Assert.Empty(server.Requests("ReqBuyItemBag"));
			Assert.Equal(0, BagsInventory.instance.IsAmountItem(5101));
		}
	}

	[Fact]
	public void TheMainHouseRefusedForTooFewCoinsAndBoughtOnceTheyAreThereIsUpgradedInPlaceWithABiggerVillage()
	{
		using (StandInServer server = new StandInServer())
		{
			// Unlocks item 13001 in the market so that its row can be pressed.
			server.Reply("ReqUnlockMarketList", "{\"unlocklist\":{\"itemids\":[13001]}}");
			StartToVillage(server);
			PlaceableObjectHouse home = (PlaceableObjectHouse)Placed("1");
			// With 400 coins the purchase is refused with the not-enough-coin confirm. The market
			// page is then closed so that MarketRow can open it again.
			AccountDataStore.accountData.Coin = 400;
			Assert.True(MarketRow(13001, "BuildingTabBtn").mainBtn.Click());
			Assert.True(Shown<ConfirmController>("Confirm_NotEnoughCoin").okBtn.Click());
			Close(MainUI.Market_loader.loadedPage.GetComponent<MarketUICallbacks>());
			AccountDataStore.accountData.Coin = 1000;

			// The create reply is the main house's own text with 13000 replaced by 13001, so it
			// keeps objid 1 at grid 0,0.
			server.Reply("ReqBldCreate", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + House.Replace("13000", "13001") + "}");
			MarketItemToVillage(13001, "BuildingTabBtn");
			// Two obstacle list requests are expected: one from the start and one after the
			// upgrade.
			Assert.True(Until(() => home.mode == PlaceableObject.Mode.Scheduled && server.Requests("ReqObstacleList", 0).Length == 2, 10));
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " iid=13001 x=0 z=0 r=0 from=0 clinfo=1", Sent(server, "ReqBldCreate"));
			Assert.Equal(13001, home.Item.iid);
			// The upgraded house is renamed and the first ground becomes type 3. The widget then
			// turns up under the new ground's clone.
			Assert.Equal("MainHouse_2", home.gameObject.name);
			Assert.Equal(3, VillageObjectManager.instance.VillageGrounds[0].type);
			Assert.True(Until(() => GameObject.Find("map_green_3(Clone)/MootaWidget/StateMootaWidget") != null, 5));
			Assert.True(BagsInventory.instance.IsPurchased(13001));
		}
	}

	[Fact]
	public void ABuildingIsNotContractedToASizeNotBoughtButExpandedInPlaceToOneBought()
	{
		using (StandInServer server = new StandInServer())
		{
			// Object 7 is item 5011, complete at grid x 4, z 6; the resize list offers only 5010.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("7", 5011, 4, 6, (int)HouseHelper.State.Complete, 0), ""));
			server.Reply("ReqBldResizeList", "{\"bld_resize_list\":{\"itemids\":[5010]}}");
			StartToVillage(server);
			Press("RedesignBtn");
			Frames(2);
			PlaceableObject bakery = Placed("7");
			VillageRedesignWidget_handler widget = TouchInRedesign(bakery);
			// The contract press creates no object and leaves the building at world (2, 0, 3),
			// which is grid 4, 6 halved. No resize request is sent.
			Press(widget, "ResizeContractBtn");
			Frames(2);
			Assert.Null(PlaceableObject.ObjectInCreating);
			Assert.Equal(new Vector3(2f, 0f, 3f), bakery.transform.position);
			Assert.Empty(server.Requests("ReqBldResize", 0));

			Press(widget, "ResizeExpandBtn");
			// The expand press puts a new object of item 5010 into creation, and it is auto-placed
			// before the apply button is pressed.
			PlaceableObjectHouse larger = (PlaceableObjectHouse)PlaceableObject.ObjectInCreating;
			Assert.Equal(5010, larger.Item.iid);
			Assert.True(Until(() => !VillageSceneHandler.instance.IsAutoPlacing, 5));
			Press((VillageCreateWidget_handler)UnityEngine.Object.FindObjectOfType(typeof(VillageCreateWidget_handler)), "ResizingApplyBtn");
			Assert.True(Until(() => larger.mode == PlaceableObject.Mode.Scheduled, 10));
			// The request names the old item 5011 and the new 5010 at the same grid position as
			// before.
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " objid=7 itemid=5011 resizeid=5010 x=4 z=6 r=0", Sent(server, "ReqBldResize"));
			Frames(1);
			// Unity's == null reports that the old object has been destroyed, and the new object
			// now answers to objid 7.
			Assert.True(bakery == null);
			Assert.Same(larger, Placed("7"));
			Assert.Equal(HouseHelper.State.Complete, larger.taskStateProcessor.state_);
			// Ends redesign mode and gives it a second to finish before the test closes.
			Press("RedesignCompleteBtn");
			Seconds(1);
		}
	}

	[Fact]
	public void AResizeRefusedWithASilentNoticeShowsTheFailureAndKeepsTheBuilding()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("7", 5011, 4, 6, (int)HouseHelper.State.Complete, 0), ""));
			server.Reply("ReqBldResizeList", "{\"bld_resize_list\":{\"itemids\":[5010]}}");
			// A notice with errlv 0 and an empty message is the whole reply to the resize.
			server.Reply("ReqBldResize", "{\"notibundle\":{\"noti\":[{\"errlv\":0,\"num\":1,\"msg\":\"\"}]}}");
			StartToVillage(server);
			Press("RedesignBtn");
			Frames(2);
			PlaceableObject bakery = Placed("7");
			Press(TouchInRedesign(bakery), "ResizeExpandBtn");
			PlaceableObject larger = PlaceableObject.ObjectInCreating;
			Assert.True(Until(() => !VillageSceneHandler.instance.IsAutoPlacing, 5));
			Press((VillageCreateWidget_handler)UnityEngine.Object.FindObjectOfType(typeof(VillageCreateWidget_handler)), "ResizingApplyBtn");
			// The failure is shown as message 218 in the general popup. The object in creation is
			// then destroyed and the old building keeps objid 7.
			Assert.Equal(Msg(218), Shown<ConfirmController>("Confirm_GeneralPopup").msg_.Text);
			Assert.True(Until(() => larger == null, 5));
			Assert.Same(bakery, Placed("7"));
		}
	}

	/* ---------- helpers ---------- */

	static CaseController_BldComplete Row(BuildingCompleteCallbacks page)
	{
		// The first row in the page's scroll list. GetItem(0) relies on CompletionPage having
		// waited until the list had rows.
		return page.scrollbase.GetItem(0).gameObject.GetComponent<CaseController_BldComplete>();
	}

	/// <summary>The completion page the main UI opened, once it has listed the house's needed items.</summary>
	static BuildingCompleteCallbacks CompletionPage()
	{
		// Fails at once if the main UI has not loaded the completion page.
		GameObject loaded = EventBroadCaster.instance.RefMainUI.BuildingComplete_loader.loadedPage;
		Assert.NotNull(loaded);
		BuildingCompleteCallbacks page = loaded.GetComponent<BuildingCompleteCallbacks>();
		// Waits until the needed items are listed and input is unblocked, so the buttons read
		// afterwards respond to clicks.
		Assert.True(Until(() => page.scrollbase.Count > 0 && !InputDataManagerReal.instance.IsBlocked, 5));
		return page;
	}
}
