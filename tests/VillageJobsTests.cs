/*
 * Runs the village's jobs end to end. Each test queues the server's replies, loads the village
 * with StartToVillage, and then acts as the player does: taps, finger touches, button clicks and
 * market rows. It checks the scene and the requests the server logged. The string builders near
 * the end produce the JSON for the village data, objects, obstacles and clinfo that the replies
 * are made from. Sent, Placed and Flat read the results back. A reply must be queued before the
 * action that sends its request, and checks that wait on the game's answer poll with Until.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The village's jobs run from their entry points after the program's own start to a loaded village.</summary>
public partial class VillageJobsTests : EngineTestBase
{
	/// <summary>
	/// The main house: objid 1, item 13000 at grid 0,0. Every village reply built in these tests
	/// lists it first, and tests take its position as the avatar's start.
	/// </summary>
	const string House = "{\"objid\":\"1\",\"vid\":{cid},\"iid\":13000,\"x\":0,\"z\":0,\"r\":0,\"cur_st\":3,\"ctick\":{tick},\"rtick\":0,\"rgw\":0,\"rhv\":0}";

	[Fact]
	public void LoadsMyVillageAndAFriendsFromTheReplies()
	{
		using (StandInServer server = new StandInServer())
		{
			// Crop 2 at grid 4,6 and obstacle 9 at grid 8,10 in my own village.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, 1, 60), Obstacle("9", 18001, 8, 10)));
			StartToVillage(server);
			int me = NetworkHandler.instance.CID;
			Assert.Contains("ownercid=" + me + " vid=" + me, Sent(server, "ReqVillageDataList"));
			Assert.Contains("vid=" + me + " ownercid=" + me, Sent(server, "ReqObstacleList"));
			Assert.True(VillageObjectManager.instance.IsMyVillage);
			// World position is half the grid numbers: crop 2 at x 4, z 6 stands at (2, 0, 3), and
			// obstacle 9 at x 8, z 10 stands at (4, 0, 5).
			Assert.Equal(new Vector3(2f, 0f, 3f), Placed("2").transform.position);
			Assert.IsType<PlaceableObjectCrop>(Placed("2"));
			Assert.IsType<PlaceableObjectObstacle>(VillageObjectManager.instance.VillageObstacles.Single().po);
			Assert.Equal(new Vector3(4f, 0f, 5f), VillageObjectManager.instance.VillageObstacles.Single().po.transform.position);

			// Second village reply, for the friend: crop 5 at grid 10,12, which becomes world (5,
			// 0, 6), and crop 6 in the Rot state.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("5", 1002, 10, 12, 1, 600) + "," + Obj("6", 1001, 14, 12, (int)TaskHelper.State.Rot, 0), ""));
			// The friend info lists object 5 with aqtype 2, which is read back below as its
			// friendAction.
			server.Reply("ReqFrvInfo", "{\"frvinfo\":{\"vid\":777,\"fact\":0,\"fpow\":0,\"aqcnt\":1,\"aqoid\":[\"5\"],\"aqtype\":[2],\"rapexp\":0,\"rapcnt\":0,\"rapact\":0}}");
			SceneLoader.instance.FreindVillageReload(777);
			// Polls until the reloader scene is loaded and its initializer has completed, because
			// the friend's village loads through a scene change.
			Assert.True(Until(() => Application.loadedLevelName == "VillageReloader" && VillageInitializer.instance != null && VillageInitializer.instance.Complete, 20));
			Assert.Equal(777, VillageObjectManager.instance.VillageOwnerCid);
			Assert.Contains("friendid=777 fvid=777", Sent(server, "ReqFrvInfo"));
			// The second village data request asks for the friend's village.
			Assert.Contains("ownercid=777 vid=777", server.Requests("ReqVillageDataList")[1]);
			Assert.Equal(new Vector3(5f, 0f, 6f), Placed("5").transform.position);
			Assert.Equal(2, VillageObjectManager.instance.FindObject("5").friendAction);
			WidgetOver<StateRotWidget_handler>(Placed("6"));
			// Objects and obstacles from my own village have gone after the reload.
			Assert.Null(VillageObjectManager.instance.FindObject("2"));
			Assert.Empty(VillageObjectManager.instance.VillageObstacles);
		}
	}

	[Fact]
	public void AMarketCropIsPlacedAndCreatedOnTheServer()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			// Object 55 in the Ready state, with coin 990 in clinfo for the coin check at the end.
			server.Reply("ReqObjCreate", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("55", 1001, 0, 0, (int)TaskHelper.State.Ready, 0).Replace("\"x\":0,\"z\":0", "\"x\":{x},\"z\":{z}")
				+ "," + Clinfo(30, 990) + "}");
			PlaceableObject crop = MarketItemToVillage(1001, "CropTabBtn");
			Assert.Equal(PlaceableObject.Mode.Create, crop.mode);
			Vector3 placed = crop.transform.position;
			// Dropping the crop onto the main house leaves it where it was placed, because the
			// spot is taken.
			Drag(crop, Placed("1").transform.position);
			Assert.Equal(placed, crop.transform.position);
			// World (3, 0, 4) is doubled to grid x 6, z 8 in the create request below.
			Drag(crop, new Vector3(3f, 0f, 4f));
			CreateApply();
			WidgetOver<SyncCreateWidget_handler>(crop);
			Assert.True(Until(() => crop.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.IsType<StateReadyWidget_handler>(crop.placeableWidgetController.CurrentWidget);
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " iid=1001 x=6 z=8 r=0 from=0 clinfo=1", Sent(server, "ReqObjCreate"));
			Assert.Same(crop, Placed("55"));
			// The created crop is counted toward the crop total, and the coins come from the
			// reply's clinfo.
			Assert.Equal(1, PlaceableObject.TotalPlaceableObjectCrop);
			Assert.Equal(990, AccountDataStore.accountData.Coin);
		}
	}

	[Fact]
	public void ADecorationFromTheBagThatTheServerRefusesGoesBackToTheBag()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqMyAllInventory", Magics("", "4001,1"));
			StartToVillage(server);
			// A notice with errlv 0 refuses the decoration.
			server.Reply("ReqDecCreate", "{\"notibundle\":{\"noti\":[{\"errlv\":0,\"num\":1,\"msg\":\"refused\"}]}}");
			Press("BagBtn");
			Assert.True(Until(() => MainUI.Bag_loader.loadedPage != null && !InputDataManagerReal.instance.IsBlocked, 5));
			UIScrollList bag = MainUI.Bag_loader.loadedPage.GetComponent<BagPanelCallbacks>().ScrollList_Bag;
			Assert.True(bag.GetItem(0).gameObject.GetComponent<CaseController>().mainBtn.Click());
			PlaceableObject fence = PlaceableObject.ObjectInCreating;
			Assert.True(Until(() => !VillageSceneHandler.instance.IsAutoPlacing, 5));
			CreateApply();
			// After the refusal the object in creation is destroyed and item 4001 goes back to the
			// bag with a count of 1.
			Assert.True(Until(() => fence == null, 10));
			Assert.Contains("iid=4001 ", Sent(server, "ReqDecCreate"));
			Assert.Equal(1, BagsInventory.instance.IsAmountItem(4001));
		}
	}

	[Fact]
	public void ACropOverTheLimitIsRefusedWithoutAskingTheServer()
	{
		using (StandInServer server = new StandInServer())
		{
			// Eleven crops with ids 2 to 12 at grid x 0, 2, …, 20 and z 6, which together with the
			// house fills the crop limit.
			server.Reply("ReqVillageDataList", VillageData(House + string.Concat(Enumerable.Range(0, 11).Select(i => "," + Obj("" + (2 + i), 1001, 2 * i, 6, 1, 60))), ""));
			StartToVillage(server);
			// The count already equals the limit of 11, so a twelfth crop is refused locally.
			Assert.Equal(11, PlaceableObject.MaximumPlaceableObjectCrop);
			PlaceableObject crop = MarketItemToVillage(1001, "CropTabBtn");
			Frames(3);
			// Within three frames the crop in creation is destroyed, no create request is sent,
			// and the total stays at 11.
			Assert.True(crop == null);
			Assert.Empty(server.Requests("ReqObjCreate"));
			Assert.Equal(11, PlaceableObject.TotalPlaceableObjectCrop);
			// Message 133 has [Crop Count] replaced by the limit.
			Assert.Equal(Msg(133, "[Crop Count]", "11"), GameObject.Find("Confirm_NPCShow").GetComponent<ConfirmController>().msg_.Text);
		}
	}

	[Fact]
	public void RedesignRotatesAndMovesADecorationAndSendsTheMovesOnComplete()
	{
		using (StandInServer server = new StandInServer())
		{
			// Fence 3 at grid 2,-2 stands at world (1, 0, -1).
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("3", 4001, 2, -2, 0, 0), ""));
			StartToVillage(server);
			PlaceableObject fence = Placed("3");
			Press("RedesignBtn");
			Frames(2);
			Assert.True(EventBroadCaster.instance.RedesignMode);
			Assert.Equal(PlaceableObject.Mode.Redesign, fence.mode);

			VillageRedesignWidget_handler widget = TouchInRedesign(fence);
			Press(widget, "RedesignRotateBtn");
			Assert.True(Until(() => fence.RotateNum == 1, 5));
			CameraMoveHandler view = PlaceableTouchManager.instance.cameraMoveHandler;
			// World (1.5, 0, -1) doubles to grid x 3, z -2. Together with one rotation this gives
			// "objs=3,3,-2,1" (objid, x, z, rotation) in the moves request.
			Vector3 edge = new Vector3(1.5f, 0f, -1f);
			Assert.True(OnScreen(edge));
			Drag(fence, edge);
			// The camera follows the drag; the check waits for it to stop focusing and then finds
			// it looking within 0.1 of the drop point.
			Assert.True(Until(() => !view.IsFocusing, 5));
			Assert.True(Flat(view.lookatObject.transform.position - edge) < 0.1f);
			Press(widget, "RedesignApplyBtn");
			Press("RedesignCompleteBtn");
			// Moves are sent only when redesign is completed, as one ReqObjMoves.
			Assert.True(Until(() => server.Requests("ReqObjMoves", 0).Length == 1, 5));
			Assert.Contains("ojct=1 objs=3,3,-2,1 ", Sent(server, "ReqObjMoves"));
			Assert.False(EventBroadCaster.instance.RedesignMode);
			Assert.Equal(PlaceableObject.Mode.Scheduled, fence.mode);
			Assert.Equal(edge, fence.transform.position);
		}
	}

	[Fact]
	public void RedesignSellsACropAndStoresADecorationInTheBag()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 0, 6, 1, 60) + "," + Obj("3", 4001, 4, 6, 0, 0), ""));
			StartToVillage(server);
			Press("RedesignBtn");
			Frames(2);

			PlaceableObject crop = Placed("2");
			Press(TouchInRedesign(crop), "RedesignSellBtn");
			// Selling needs a yes on the confirm. The crop is destroyed and removed from the crop
			// count.
			Assert.True(Shown<ConfirmController>("Confirm_RedesignSell").yesBtn.Click());
			Assert.False(ConfirmWidgetManager.instance.IsShowing);
			Frames(2);
			Assert.True(crop == null);
			Assert.Null(VillageObjectManager.instance.FindObject("2"));
			Assert.Equal(0, PlaceableObject.TotalPlaceableObjectCrop);
			Assert.Contains("objid=2", Sent(server, "ReqSellItemField"));

			PlaceableObject fence = Placed("3");
			Press(TouchInRedesign(fence), "RedesignStoreBtn");
			// Storing sends the fence to the inventory, drops it from the village and shows
			// message 206 with the item's name.
			Assert.True(Until(() => fence == null, 5));
			Assert.Contains("objid=3", Sent(server, "ReqObjToInventory"));
			Assert.Null(VillageObjectManager.instance.FindObject("3"));
			Assert.True(BagsInventory.instance.IsSavedStoreItem(4001));
			Assert.Equal(Msg(206, "[Item Name]", MarketDataInterface.GetGeneralItem(4001).name), Shown<ConfirmController>("Confirm_GeneralPopup").msg_.Text);
			// Ends redesign mode and lets it finish for a second.
			Press("RedesignCompleteBtn");
			Seconds(1);
		}
	}

	/// <summary>The main UI reads the phone's back key: an open page closes first, then a shown dialog, then redesign ends; with nothing open the device is asked for its exit popup.</summary>
	[Fact]
	public void ThePhonesBackKeyClosesThePageThenTheDialogThenRedesignThenAsksToExit()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 0, 6, 1, 60), ""));
			StartToVillage(server);
			// Answers every exit popup left over from the start, so that the checks at the end see
			// only the ones the back key brings up.
			while (Device.MainActivity.PressDialogButton(false)) { }
			VillageMainUICallbacks ui = EventBroadCaster.instance.RefMainUI;
			Press("BagBtn");
			GameObject bag = ui.Bag_loader.loadedPage;
			Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
			// The first back press closes the open bag page, and nothing is left marked as opened.
			BackKey();
			Assert.True(bag == null);
			Assert.Null(ui.somethingOpened);

			Press("RedesignBtn");
			Frames(2);
			Press(TouchInRedesign(Placed("2")), "RedesignSellBtn");
			Shown<ConfirmController>("Confirm_RedesignSell");
			// With the sell confirm showing, back closes only the dialog and redesign stays on.
			BackKey();
			Assert.False(ConfirmWidgetManager.instance.IsShowing);
			Assert.True(EventBroadCaster.instance.RedesignMode);
			// The next back press ends redesign without selling, and the crop goes back to
			// Scheduled.
			BackKey();
			Assert.False(EventBroadCaster.instance.RedesignMode);
			Assert.Equal(PlaceableObject.Mode.Scheduled, Placed("2").mode);
			Assert.Empty(server.Requests("ReqSellItemField"));
			Assert.False(Device.MainActivity.PressDialogButton(false));

			// With nothing open, back makes the device show its exit popup, which this press
			// answers.
			BackKey();
			Assert.True(Device.MainActivity.PressDialogButton(false));
		}
	}

	/// <summary>A press on the phone's back key, down and up over the next two frames.</summary>
	static void BackKey()
	{
		Device.MainActivity.PressBackKey();
		// Three frames are stepped before returning, so the main UI has read the key before the
		// next check.
		Frames(3);
	}

	[Fact]
	public void StoringIntoAFullInventoryOffersASlotInsteadAndBuysIt()
	{
		using (StandInServer server = new StandInServer())
		{
			// Three items fill the three inventory slots, so storing cannot go ahead.
			server.Reply("ReqMyAllInventory", "{\"bags\":{\"items\":[]},\"clothes\":{\"items\":[]},\"magics\":{\"items\":[]},\"collects\":{\"cols\":[]},"
				+ "\"inventory\":{\"slot\":3,\"items\":[{\"id\":1001,\"ct\":1},{\"id\":1002,\"ct\":1},{\"id\":2001,\"ct\":1}]}}");
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("3", 4001, 4, 6, 0, 0), ""));
			StartToVillage(server);
			Press("RedesignBtn");
			Frames(2);
			PlaceableObject fence = Placed("3");
			Press(TouchInRedesign(fence), "RedesignStoreBtn");
			Frames(2);
			// No store request is sent; the general popup offers a slot instead.
			Assert.Empty(server.Requests("ReqObjToInventory"));
			Assert.True(GameObject.Find("Confirm_GeneralPopup").GetComponent<ConfirmController>().yesBtn.Click());
			// Buying the slot raises the maximum from 3 to 4 with one request, and the popup then
			// shows message 208. The fence stays in the village.
			Assert.True(Until(() => BagsInventory.instance.Slot_Max_Count == 4, 5));
			Assert.Single(server.Requests("ReqInventoryBuySlot"));
			Assert.Equal(Msg(208), Shown<ConfirmController>("Confirm_GeneralPopup").msg_.Text);
			Assert.False(fence == null);
			Press("RedesignCompleteBtn");
			Seconds(1);
		}
	}

	[Fact]
	public void TappedCropsAreWateredAndHarvestedByTheAvatarsQueue()
	{
		using (StandInServer server = new StandInServer())
		{
			// Crop 2 waits for water at grid -2,2 and crop 3 is ripe at grid 2,2.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, -2, 2, (int)TaskHelper.State.Ready, 0)
				+ "," + Obj("3", 1001, 2, 2, (int)TaskHelper.State.Fruition, 3600), ""));
			StartToVillage(server);
			PlaceableObjectCrop dry = (PlaceableObjectCrop)Placed("2"), ripe = (PlaceableObjectCrop)Placed("3");
			WidgetOver<StateReadyWidget_handler>(dry);
			WidgetOver<StateFruitionWidget_handler>(ripe);
			server.Reply("ReqObjGrow", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 1001, -2, 2, (int)TaskHelper.State.Growing, 60) + "}");
			server.Reply("ReqObjHarvest", "{\"seed\":{\"ctick\":{ctick}},\"rewards\":{\"exp\":2,\"money\":0,\"items\":[],\"stamina\":0,\"star\":0}}");
			// Both taps queue tasks on the avatar, and the sync widgets show while each task waits
			// for its reply.
			Tap(dry);
			Tap(ripe);
			WidgetOver<SyncWaterWidget_handler>(dry);
			WidgetOver<SyncHarvestWidget_handler>(ripe);
			// The harvested crop is destroyed and the watered one returns to Scheduled. That
			// leaves one crop, with a grow count of 1.
			Assert.True(Until(() => ripe == null && dry.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.Null(dry.placeableWidgetController.CurrentWidget);
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=1001", Sent(server, "ReqObjGrow"));
			Assert.Contains("objid=3 ", Sent(server, "ReqObjHarvest"));
			Assert.Equal(TaskHelper.State.Growing, dry.taskStateProcessor.state_);
			Assert.Equal(1, dry.taskStateProcessor.GrowCount);
			Assert.Equal(1, PlaceableObject.TotalPlaceableObjectCrop);
			Transform icon = null;
			// The harvest reply's exp of 2 makes an exp icon appear under the reward effect
			// handler. Its position and scale are then checked against the screen ranges.
			Assert.True(Until(() => (icon = RewardEffectHandler.instance.transform.Cast<Transform>().FirstOrDefault(t => t.name == "ExpImg(Clone)")) != null, 10));
			Assert.InRange(icon.localPosition.x, AndroidDevice.SpaceWidthn, 480f + AndroidDevice.SpaceWidth);
			Assert.InRange(icon.localPosition.y, 0f, 320f);
			Assert.True(icon.localScale.x > 0f);
		}
	}

	[Fact]
	public void ATapIsRefusedWhenTheStaminaLeftIsTooLow()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Ready, 0)
				+ "," + Obj("3", 1001, 8, 6, (int)TaskHelper.State.Fruition, 3600), ""));
			StartToVillage(server);
			PlaceableObjectCrop dry = (PlaceableObjectCrop)Placed("2"), ripe = (PlaceableObjectCrop)Placed("3");
			// The harvest reply's clinfo sets stamina to 0, so the next tap cannot be afforded.
			server.Reply("ReqObjHarvest", "{\"seed\":{\"ctick\":{ctick}}," + Clinfo(0, 1000) + "}");
			Tap(ripe);
			Assert.True(Until(() => ripe == null, 10));
			Assert.Equal(0, AccountDataStore.accountData.Stamina_display);
			Tap(dry);
			// The dry crop is not reserved for the avatar, and three seconds later no grow request
			// has been sent and it is still Ready.
			Assert.False(CharacterMoveHandler.instance.avatarController.IsAlreadyReserved(dry));
			Seconds(3);
			Assert.Empty(server.Requests("ReqObjGrow"));
			Assert.Equal(TaskHelper.State.Ready, dry.taskStateProcessor.state_);
		}
	}

	[Fact]
	public void TappedAnimalsAreFedGroomedAndRemoved()
	{
		using (StandInServer server = new StandInServer())
		{
			// Animal 4 is Ready, animal 5 is in Fruition and animal 6 can be removed, at grid x 4,
			// 8 and 12.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("4", 3001, 4, 6, (int)TaskHelper.State.Ready, 0)
				+ "," + Obj("5", 3001, 8, 6, (int)TaskHelper.State.Fruition, 7200) + "," + Obj("6", 3001, 12, 6, (int)TaskHelper.State.Removable, 0), ""));
			StartToVillage(server);
			PlaceableObjectAnimal hungry = (PlaceableObjectAnimal)Placed("4"), ripe = (PlaceableObjectAnimal)Placed("5"), old = (PlaceableObjectAnimal)Placed("6");
			WidgetOver<StateRemovableWidget_handler>(old);
			server.Reply("ReqObjGrow", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("4", 3001, 4, 6, (int)TaskHelper.State.Growing, 120) + "}");
			server.Reply("ReqObjHarvest", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("5", 3001, 8, 6, (int)TaskHelper.State.Harvesting, 300) + "}");
			Tap(hungry);
			Tap(ripe);
			Tap(old);
			WidgetOver<SyncGroomingWidget_handler>(ripe);
			WidgetOver<SyncRemoveWidget_handler>(old);
			// Polls until the removed animal is destroyed, the other two are Scheduled and one
			// harvest request is logged. Each was tapped once.
			Assert.True(Until(() => old == null && hungry.mode == PlaceableObject.Mode.Scheduled && ripe.mode == PlaceableObject.Mode.Scheduled && server.Requests("ReqObjHarvest", 0).Length == 1, 15));
			Assert.Contains("objid=4 ", Sent(server, "ReqObjGrow"));
			Assert.Contains("objid=5 ", Sent(server, "ReqObjHarvest"));
			Assert.Contains("objid=6 ", Sent(server, "ReqObjDestroy"));
			Assert.Equal(TaskHelper.State.Growing, hungry.taskStateProcessor.state_);
			Assert.Equal(TaskHelper.State.Harvesting, ripe.taskStateProcessor.state_);
			Assert.Null(ripe.placeableWidgetController.CurrentWidget);
			// The grow reply gave rtick 120, so 60 more ticks put the progress bar at half. The
			// remaining time then reads 0:00 or 0:01 and some seconds.
			NetworkHandler.instance.Tick += 60;
			Tap(hungry);
			StateGrowWidget_handler grow = WidgetOver<StateGrowWidget_handler>(hungry, true);
			Frames(1);
			Assert.Equal(0.5f, grow.progressbar.Value, 1);
			Assert.Matches(@"^0:0[01]:\d\d$", grow.remainTime.Text);

			// Records each animal's position and waits until at least one has moved more than 0.1
			// on the ground.
			AnimalController[] chickens = UnityEngine.Object.FindObjectsOfType(typeof(AnimalController)).Cast<AnimalController>().ToArray();
			Vector3[] at = chickens.Select(c => c.transform.position).ToArray();
			Assert.True(Until(() => Enumerable.Range(0, chickens.Length).Any(i => chickens[i].IsMoving && Flat(chickens[i].transform.position - at[i]) > 0.1f), 20));
		}
	}

	[Fact]
	public void ATappedHouseUnderConstructionIsBuiltAStepFurther()
	{
		using (StandInServer server = new StandInServer())
		{
			// Object 7 is under construction with rgw 2; the work reply lowers it to 1.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("7", 5001, 4, 6, (int)HouseHelper.State.Building, 0).Replace("\"rgw\":0", "\"rgw\":2"), ""));
			StartToVillage(server);
			PlaceableObjectHouse cottage = (PlaceableObjectHouse)Placed("7");
			WidgetOver<StateBuildWidget_handler>(cottage);
			server.Reply("ReqBldWork", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("7", 5001, 4, 6, (int)HouseHelper.State.Building, 0).Replace("\"rgw\":0", "\"rgw\":1") + "}");
			Tap(cottage);
			SyncBuildWidget_handler steps = WidgetOver<SyncBuildWidget_handler>(cottage);
			Frames(1);
			// The step widget reads "2/3" while the work request waits.
			Assert.Equal("2/3", steps.stepinfo.Text);
			Assert.True(Until(() => server.Requests("ReqBldWork", 0).Length == 1 && cottage.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.IsType<StateBuildWidget_handler>(cottage.placeableWidgetController.CurrentWidget);
			Assert.Contains("objid=7 ", Sent(server, "ReqBldWork"));
			Assert.Equal(HouseHelper.State.Building, cottage.taskStateProcessor.state_);
			// The rgw of 1 from the reply is stored on the object.
			Assert.Equal(1, cottage.vilObject.obj_stat.rgw);
		}
	}

	[Fact]
	public void ATappedSwingIsUsedAndRechargesFromTheReply()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("8", 4101, 4, 6, 0, 0), ""));
			StartToVillage(server);
			PlaceableObjectFuncdeco swing = (PlaceableObjectFuncdeco)Placed("8");
			Assert.Equal(FDecoHelper.State.Usable, swing.taskStateProcessor.state_);
			// The use reply sets rtick 600, so the next tap shows the recharge widget with 10:00
			// or just under remaining.
			server.Reply("ReqDecUse", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("8", 4101, 4, 6, 0, 600) + "}");
			Tap(swing);
			Assert.True(Until(() => server.Requests("ReqDecUse", 0).Length == 1 && swing.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.Contains("objid=8 ", Sent(server, "ReqDecUse"));
			Assert.Equal(FDecoHelper.State.Recharging, swing.taskStateProcessor.state_);
			Tap(swing);
			StateRechargingWidget_handler recharging = WidgetOver<StateRechargingWidget_handler>(swing, true);
			Frames(1);
			Assert.Matches(@"^0:(09:[0-5]\d|10:00)$", recharging.remainTime.Text);
		}
	}

	[Fact]
	public void ARockAndAWeedAreRemovedWithTheAxeInTheBagAndRefusedWithout()
	{
		using (StandInServer server = new StandInServer())
		{
			// Obstacles 9 and 10 are item 18001 and obstacle 11 is item 18002. The bag holds item
			// 17000.
			server.Reply("ReqVillageDataList", VillageData(House, Obstacle("9", 18001, 8, 10) + "," + Obstacle("10", 18001, 12, 10) + "," + Obstacle("11", 18002, 4, 10)));
			server.Reply("ReqMyAllInventory", AxeInTheBag);
			StartToVillage(server);
			PlaceableObject rock = VillageObjectManager.instance.FindObject("9").po, other = VillageObjectManager.instance.FindObject("10").po, weed = VillageObjectManager.instance.FindObject("11").po;
			server.Reply("ReqObstacleAct", "{\"seed\":{\"ctick\":{ctick}},\"os\":{\"osid\":\"9\",\"iid\":18001,\"rcnt\":0}}");
			Tap(rock);
			Assert.True(Until(() => rock == null, 10));
			Assert.Contains("osid=9", Sent(server, "ReqObstacleAct"));
			server.Reply("ReqObstacleAct", "{\"seed\":{\"ctick\":{ctick}},\"os\":{\"osid\":\"11\",\"iid\":18002,\"rcnt\":0}}");
			Tap(weed);
			Assert.True(Until(() => weed == null, 10));
			Assert.Contains("osid=11", server.Requests("ReqObstacleAct")[1]);

			// Popping item 17000 from the bag makes the tap on the third obstacle fail. It is not
			// reserved, and two seconds later still only two act requests have been sent.
			BagsInventory.instance.Pop(17000);
			Tap(other);
			Assert.False(CharacterMoveHandler.instance.avatarController.IsAlreadyReserved(other));
			Seconds(2);
			Assert.Equal(2, server.Requests("ReqObstacleAct").Length);
			Assert.False(other == null);
		}
	}

	[Fact]
	public void ObstaclesGrowBackWhileThePlayerWasAway()
	{
		using (StandInServer server = new StandInServer())
		{
			// An ltick of 1 in the obstacle list, rather than the current tick, makes the start
			// send ReqObstacleAdd.
			server.Reply("ReqVillageDataList", VillageData(House, "").Replace("\"ltick\":{tick}", "\"ltick\":1"));
			server.Reply("ReqMyAllInventory", AxeInTheBag);
			StartToVillage(server);
			string add = Sent(server, "ReqObstacleAdd");
			// Reads the number that follows "osct=" in the add request.
			int count = int.Parse(add.Substring(add.IndexOf("osct=") + 5).Split(' ')[0]);
			Assert.True(count > 0);
			// The added data starts with item 18001 or 18002, and the scene holds as many
			// obstacles as the request counted.
			Assert.Matches("data=1800[12],", add);
			PlaceableObjectObstacle[] grown = UnityEngine.Object.FindObjectsOfType(typeof(PlaceableObjectObstacle)).Cast<PlaceableObjectObstacle>().ToArray();
			Assert.Equal(count, grown.Length);
			Vector3 avatar = CharacterMoveHandler.instance.avatarController.transform.position;
			// Picks the 18001 obstacle nearest the avatar and taps the ground at its position.
			PlaceableObject rock = grown.Where(o => o.Item.iid == 18001).OrderBy(o => Flat(o.transform.position - avatar)).First();
			TapGround(rock.transform.position);
			Assert.True(Until(() => server.Requests("ReqObstacleAct", 0).Length == 1, 20));
			Assert.Contains("osid=" + rock.vilObject.obj_stat.objid + " ", server.Requests("ReqObstacleAct").Single());
		}
	}

	[Fact]
	public void ATreasureBoxIsMadeAndFoundByWalkingToIt()
	{
		using (StandInServer server = new StandInServer())
		{
			// The bag holds item 17006 instead of 17000.
			server.Reply("ReqMyAllInventory", AxeInTheBag.Replace("17000", "17006"));
			server.Reply("ReqLoginNew", "{\"seed\":{\"mtsid\":\"sid{uid}\",\"cid\":{uid},\"ctick\":{tick},\"stick\":{tick},\"ping\":0,\"result\":0},\"login\":{\"tick\":{tick},\"resType\":0,\"resStr\":\"\"},"
				+ "\"avatar\":{\"name\":\"Player{uid}\",\"ownercid\":{uid},\"sex\":1,\"hair\":7001,\"hair_opt\":1,\"face\":7017,\"face_opt\":1,\"body\":7049,\"acc1\":0,\"acc2\":0,\"hat\":0},"
				+ "\"clinfo\":{\"lv\":7,\"ex\":300,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":10,\"sa\":0,\"srt\":300}}");
			server.Reply("ReqMyAccountInfo2", "{\"account_info\":{\"cid\":{cid},\"avatarName\":\"Player{cid}\",\"exp\":300,\"lev\":7,\"coin\":1000,\"star\":10,\"stamina\":30,\"neighbors\":0,\"lastfgtick\":0},"
				+ "\"clinfo\":{\"lv\":7,\"ex\":300,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":10,\"sa\":0,\"srt\":300}}");
			// The obstacle list has ltrstick 1, and with that reply the start sends a treasure
			// create for 18006.
			server.Reply("ReqObstacleList", "{\"seed\":{\"ctick\":{ctick}},\"obslist\":{\"obs\":[],\"ltick\":{tick},\"ltrstick\":1}}");
			StartToVillage(server);
			Assert.Contains("iid=18006", Sent(server, "ReqTreasureCreate"));
			Assert.True(TreasureObjectManager.instance.IsCreated);
			StateTreasureBoxWidget_handler box = WidgetOver<StateTreasureBoxWidget_handler>(TreasureObjectManager.instance.TreasureObj.GetComponent<PlaceableObject>());
			Frames(1);
			Assert.Equal(Vector3.zero, box.mark.transform.localPosition);
			server.Reply("ReqTreasureFound", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[19001],\"stamina\":0,\"star\":0}}");
			TapGround(TreasureObjectManager.instance.TreasureObjPos);
			// The ground tap at the box reserves it as the avatar's task. Walking there sends
			// ReqTreasureFound, removes the box and adds item 19001 to the bag.
			Assert.True(CharacterMoveHandler.instance.avatarController.IsAlreadyReserved(TreasureObjectManager.instance.TreasureObj.GetComponent<PlaceableObject>()));
			Assert.True(Until(() => !TreasureObjectManager.instance.IsCreated && server.Requests("ReqTreasureFound", 0).Length == 1, 20));
			Assert.Contains("iid=18006", Sent(server, "ReqTreasureFound"));
			Assert.True(Until(() => BagsInventory.instance.IsAmountItem(19001) == 1, 5));
			Assert.Equal(Msg(140, "[Treasure Note Name]", MarketDataInterface.GetGeneralItem(19001).name), GameObject.Find("Confirm_MootaShow").GetComponent<ConfirmController>().msg_.Text);
		}
	}

	[Fact]
	public void TheViewIsDraggedWithinTheVillageAndPinchedBetweenItsZoomLimits()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			CameraMoveHandler view = PlaceableTouchManager.instance.cameraMoveHandler;
			Camera camera = GlobalCameraReference.instance.SpaceCamera;
			// Screen points for world x 0 and x 1 on the ground.
			Vector3 from = camera.WorldToScreenPoint(Vector3.zero), to = camera.WorldToScreenPoint(new Vector3(1f, 0f, 0f));
			// Dragging one world unit to the right moves the look-at point to x -1, the opposite
			// way.
			Finger(from, (from + to) / 2f, to, to);
			Assert.Equal(-1f, view.lookatObject.transform.position.x, 3);
			Assert.Equal(0f, view.lookatObject.transform.position.z, 3);
			// A drag of 20 more units is held at a distance of 4 from the origin, which leaves the
			// main house off screen.
			Vector3 far = camera.WorldToScreenPoint(view.lookatObject.transform.position + new Vector3(20f, 0f, 0f));
			Finger(to, far);
			Assert.Equal(4f, new Vector2(view.lookatObject.transform.position.x, view.lookatObject.transform.position.z).magnitude, 3);
			Assert.False(OnScreen(Placed("1").transform.position));
			Vector3 look = view.lookatObject.transform.position;
			// Dragging back three units brings the main house on screen again.
			Finger(camera.WorldToScreenPoint(look + new Vector3(1.5f, 0f, 0f)), camera.WorldToScreenPoint(look - new Vector3(1.5f, 0f, 0f)));
			Assert.True(OnScreen(Placed("1").transform.position));

			VillageCameraController zoom = view.villCameraController;
			// Ten steps each way reach the zoom limits: an orthographic size of 0.5 zoomed in and
			// 3 zoomed out.
			for (int i = 0; i < 10; i++) zoom.SetZoom(true, view.lookatObject.transform, 100f);
			Assert.Equal(0.5f, camera.orthographicSize);
			for (int i = 0; i < 10; i++) zoom.SetZoom(false, view.lookatObject.transform, 100f);
			Assert.Equal(3f, camera.orthographicSize);
		}
	}

	[Fact]
	public void TheAvatarWalksToATappedPointButNotWhileATaskIsReserved()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, -2, 2, (int)TaskHelper.State.Ready, 0), ""));
			StartToVillage(server);
			AvatarController avatar = CharacterMoveHandler.instance.avatarController;
			// The avatar starts within 0.5 of the main house, with y between 0 and 0.1.
			Assert.True(Flat(avatar.transform.position - Placed("1").transform.position) < 0.5f);
			Assert.InRange(avatar.transform.position.y, 0f, 0.1f);
			Assert.True(OnScreen(Placed("1").transform.position));
			Vector3 point = new Vector3(1f, 0f, -0.5f);
			// A ground tap walks the avatar to within 0.5 of the point.
			FingerTap(point);
			Assert.True(Until(() => !avatar.IsMoving && Flat(avatar.transform.position - point) < 0.5f, 10));

			PlaceableObject crop = Placed("2");
			Tap(crop);
			// While the crop's task is reserved, a tap on the ground is refused. The avatar
			// finishes at the crop once the grow request is logged.
			Assert.True(avatar.IsReserved);
			Vector3 refused = new Vector3(1f, 0f, 1f);
			FingerTap(refused);
			Assert.True(Until(() => server.Requests("ReqObjGrow", 0).Length == 1 && !avatar.IsReserved, 10));
			Assert.True(Flat(avatar.transform.position - crop.transform.position) < 0.5f);
			// The avatar's position equals its parent's once the task is done.
			Assert.Equal(avatar.transform.parent.position, avatar.transform.position);
		}
	}

	/* ---------- the player's part ---------- */

	/// <summary>An item's row pressed on its tab of the market opened by the main UI's button: the page's handler takes it to the village, auto-placed.</summary>
	static PlaceableObject MarketItemToVillage(int iid, string tab)
	{
		Assert.True(MarketRow(iid, tab).mainBtn.Click());
		// The object in creation is read right after the click, before auto-placing ends.
		PlaceableObject po = PlaceableObject.ObjectInCreating;
		Assert.True(Until(() => !VillageSceneHandler.instance.IsAutoPlacing, 5));
		return po;
	}

	/// <summary>An item's row on its tab of the market opened by the main UI's button.</summary>
	static CaseController MarketRow(int iid, string tab)
	{
		// Opens the market from the main UI button and waits for the page and for input to be
		// unblocked.
		Assert.True(GameObject.Find("MarketBtn").GetComponent<UIButton>().Click());
		Assert.True(Until(() => MainUI.Market_loader.loadedPage != null && !InputDataManagerReal.instance.IsBlocked, 5));
		MarketUICallbacks market = MainUI.Market_loader.loadedPage.GetComponent<MarketUICallbacks>();
		// Switches to the named category tab and waits again before reading the list.
		Assert.True(market.transform.Find("CategoryTabs/" + tab).GetComponent<UIPanelTab>().Click());
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		UIScrollList list = market.mainScrollList;
		// First throws if no row carries the item, so a missing item fails the test at this point.
		return Enumerable.Range(0, list.Count).Select(i => list.GetItem(i).gameObject.GetComponent<CaseController>()).First(r => r.Item != null && r.Item.iid == iid);
	}

	/// <summary>A tap on an object in redesign mode (through the village's tap) opens its redesign widget.</summary>
	static VillageRedesignWidget_handler TouchInRedesign(PlaceableObject po)
	{
		// The object must already be in redesign mode, or the tap does not open the redesign
		// widget.
		Assert.True(Until(() => po.mode == PlaceableObject.Mode.Redesign, 5));
		Tap(po);
		Frames(1);
		return (VillageRedesignWidget_handler)UnityEngine.Object.FindObjectOfType(typeof(VillageRedesignWidget_handler));
	}

	/// <summary>The object's widget (or the timed one a tap shows) once it is the prefab of that handler.</summary>
	static T WidgetOver<T>(PlaceableObject po, bool timed = false) where T : class, IWidgetHandler
	{
		// Polls until the widget is of type T, then reads it again for the return, so the same
		// widget slot is used both times.
		Assert.True(Until(() => (timed ? po.placeableWidgetController.CurrentTimedWidget : po.placeableWidgetController.CurrentWidget) is T, 10));
		return (T)(timed ? po.placeableWidgetController.CurrentTimedWidget : po.placeableWidgetController.CurrentWidget);
	}

	/// <summary>A tap on the object where the village camera shows it.</summary>
	internal static void Tap(PlaceableObject po)
	{
		// Converts the object's world position to a screen point for the touch manager's tap.
		Vector3 screen = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(po.transform.position);
		PlaceableTouchManager.instance.OnTap(1, new Vector2(screen.x, screen.y));
	}

	/// <summary>The object dragged by a finger from where the village camera shows it to a point of the village, over several frames.</summary>
	static void Drag(PlaceableObject po, Vector3 to)
	{
		Camera camera = GlobalCameraReference.instance.SpaceCamera;
		Vector3 from = camera.WorldToScreenPoint(po.transform.position), at = camera.WorldToScreenPoint(to);
		// The repeated end point holds the finger still for a frame before it is lifted there.
		Finger(from, at, at);
	}

	/// <summary>A finger put down on the screen at the first point, moved to the next ones a frame each (held still where a point repeats) and lifted at the last, as the phone's touches come.</summary>
	static void Finger(params Vector3[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			// The first point begins the touch, a point equal to the one before is Stationary, and
			// any other point is Moved. A single point therefore gives Began and then Ended, which
			// is a tap.
			TouchPhase phase = i == 0 ? TouchPhase.Began : points[i] == points[i - 1] ? TouchPhase.Stationary : TouchPhase.Moved;
			Input.touches = new Touch[] { new Touch { position = new Vector2(points[i].x, points[i].y), phase = phase } };
			Frames(1);
		}
		// Lifts the finger at the last point, then clears the touches so none are left over for
		// the next frame.
		Input.touches = new Touch[] { new Touch { position = new Vector2(points[points.Length - 1].x, points[points.Length - 1].y), phase = TouchPhase.Ended } };
		Frames(1);
		Input.touches = new Touch[0];
	}

	/// <summary>A finger's tap on a point of the village where the village camera shows it on the screen.</summary>
	static void FingerTap(Vector3 point)
	{
		// A point off screen cannot be tapped, so the test fails here first.
		Assert.True(OnScreen(point));
		Finger(GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(point));
	}

	/// <summary>
	/// True only strictly inside the screen: a point on an edge counts as off.
	/// </summary>
	static bool OnScreen(Vector3 point)
	{
		Vector3 screen = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(point);
		return screen.x > 0f && screen.y > 0f && screen.x < Screen.width && screen.y < Screen.height;
	}

	/// <summary>The view moved to a point of the village and a tap on the ground there.</summary>
	static void TapGround(Vector3 point)
	{
		// Moves the view to the point before converting it to a screen position for the tap.
		PlaceableTouchManager.instance.cameraMoveHandler.FocusOnPosition(point);
		Vector3 screen = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(point);
		PlaceableTouchManager.instance.OnTap(1, new Vector2(screen.x, screen.y));
	}

	/// <summary>The create widget's apply button.</summary>
	static void CreateApply()
	{
		Press((VillageCreateWidget_handler)UnityEngine.Object.FindObjectOfType(typeof(VillageCreateWidget_handler)), "CreateApplyBtn");
	}

	/// <summary>A press on the named button of the main UI.</summary>
	static void Press(string button)
	{
		// Find fails with an exception if no object has that name.
		Assert.True(GameObject.Find(button).GetComponent<UIButton>().Click());
	}

	/* ---------- the server's village data ---------- */

	const string AxeInTheBag = "{\"bags\":{\"items\":[{\"id\":17000,\"ct\":1}]},\"clothes\":{\"items\":[]},\"magics\":{\"items\":[]},\"collects\":{\"cols\":[]},\"inventory\":{\"slot\":3,\"items\":[]}}";

	/// <summary>
	/// Joins the object and obstacle texts into their arrays; either may be empty. Tests that need
	/// another ltick replace its text.
	/// </summary>
	static string VillageData(string objs, string obs)
	{
		return "{\"seed\":{\"mtsid\":\"{mtsid}\",\"cid\":{cid},\"ctick\":{ctick},\"stick\":{tick},\"ping\":0,\"result\":0},"
			+ "\"obj_list\":{\"objs\":[" + objs + "]},\"obslist\":{\"obs\":[" + obs + "],\"ltick\":{tick},\"ltrstick\":{tick}}}";
	}

	/// <summary>
	/// Every object has r 0, rgw 0 and rhv 1; tests that need another rgw replace the "rgw":0 text.
	/// </summary>
	static string Obj(string objid, int iid, int x, int z, int state, int rtick)
	{
		return "{\"objid\":\"" + objid + "\",\"vid\":{cid},\"iid\":" + iid + ",\"x\":" + x + ",\"z\":" + z + ",\"r\":0,\"cur_st\":" + state
			+ ",\"ctick\":{tick},\"rtick\":" + rtick + ",\"rgw\":0,\"rhv\":1}";
	}

	/// <summary>
	/// Every obstacle has r 0 and rcnt 1.
	/// </summary>
	static string Obstacle(string osid, int iid, int x, int z)
	{
		return "{\"osid\":\"" + osid + "\",\"iid\":" + iid + ",\"x\":" + x + ",\"z\":" + z + ",\"r\":0,\"rcnt\":1}";
	}

	/// <summary>
	/// sc carries stamina and gd carries coins, as the stamina 0 and coin 990 checks show. cs is
	/// fixed at 10, and the star test edits it by replacing text.
	/// </summary>
	static string Clinfo(int stamina, int coin)
	{
		return "\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":" + stamina + ",\"sm\":30,\"st\":0,\"gd\":" + coin + ",\"cs\":10,\"sa\":0,\"srt\":300}";
	}

	/// <summary>The one request the server logged for a protocol (its log is read as it comes).</summary>
	static string Sent(StandInServer server, string protocol)
	{
		// Waits for the first request to be logged, then requires exactly one, so Single fails if
		// more than one was sent.
		Assert.True(Until(() => server.Requests(protocol, 0).Length > 0, 5));
		return server.Requests(protocol).Single();
	}

	/// <summary>
	/// Distance on the ground plane, ignoring height.
	/// </summary>
	static float Flat(Vector3 v)
	{
		return new Vector2(v.x, v.z).magnitude;
	}

	static PlaceableObject Placed(string objid)
	{
		// FindObject returns null for an unknown objid, so this throws for an object that is gone.
		return VillageObjectManager.instance.FindObject(objid).po;
	}
}
