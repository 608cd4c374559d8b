/*
 * Covers a crop's rot and growth jobs and a monster obstacle's life, each test starting its own
 * StandInServer with a village where object 2 is a crop or object 9 a monster beside House. A test
 * taps the object, drives the widget or popup that comes up, then waits until the object is back
 * in Scheduled mode or destroyed, and finally reads the request the server recorded and the local
 * state. Replies for an action are queued after StartToVillage but before the tap, so they are
 * ready when the request goes out. RotSelect and InstantGrowButton hold the shared tap-and-wait
 * steps.
 */
using UnityEngine;
using Xunit;

public partial class VillageJobsTests
{
	[Fact]
	public void ARottenCropIsCleanedFromItsSelectWidget()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Rot, 0), ""));
			StartToVillage(server);
			PlaceableObjectCrop rotten = (PlaceableObjectCrop)Placed("2");
			StateRotSelectWidget_handler select = RotSelect(rotten);
			select.panelManager.transform.Find("SelectPanel/CleanBtn").GetComponent<UIButton>().Click();
			WidgetOver<SyncCleanWidget_handler>(rotten);
			// A destroyed Unity object compares equal to null, so this waits for the crop's
			// removal.
			Assert.True(Until(() => rotten == null, 10));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=1001", Sent(server, "ReqObjClean"));
			// With its only crop cleaned, the village's crop count drops to 0.
			Assert.Equal(0, PlaceableObject.TotalPlaceableObjectCrop);
		}
	}

	[Fact]
	public void ARottenCropIsRevivedForStars()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Rot, 0), ""));
			StartToVillage(server);
			PlaceableObjectCrop rotten = (PlaceableObjectCrop)Placed("2");
			// The reply turns the crop back to Fruition and carries a clinfo whose cs is 9, the
			// star count checked at the end.
			server.Reply("ReqObjRevive", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Fruition, 3600)
				+ ",\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":9,\"sa\":0,\"srt\":300}}");
			StateRotSelectWidget_handler select = RotSelect(rotten);
			// Reviving costs 1 star here, as the select panel shows.
			Assert.Equal("1", select.needStar.Text);
			select.panelManager.transform.Find("SelectPanel/ReviveBtn").GetComponent<UIButton>().Click();
			Assert.True(Until(() => rotten.mode == PlaceableObject.Mode.Scheduled && server.Requests("ReqObjRevive", 0).Length == 1, 10));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=1001", Sent(server, "ReqObjRevive"));
			Assert.Equal(TaskHelper.State.Fruition, rotten.taskStateProcessor.state_);
			// The revived crop counts as grown once and not yet harvested.
			Assert.Equal(1, rotten.taskStateProcessor.GrowCount);
			Assert.Equal(0, rotten.taskStateProcessor.HarvestCount);
			Assert.Equal(9, AccountDataStore.accountData.Star);
			Assert.Equal(1, PlaceableObject.TotalPlaceableObjectCrop);
		}
	}

	[Fact]
	public void ReviveWithTooFewStarsOpensTheMarketInstead()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Rot, 0), ""));
			StartToVillage(server);
			// Zero stars are below the 1-star price, so revive must open the market instead of
			// sending a request.
			AccountDataStore.accountData.Star = 0;
			PlaceableObjectCrop rotten = (PlaceableObjectCrop)Placed("2");
			RotSelect(rotten).panelManager.transform.Find("SelectPanel/ReviveBtn").GetComponent<UIButton>().Click();
			Assert.True(Until(() => EventBroadCaster.instance.RefMainUI.Market_loader.loadedPage != null, 5));
			// Ten more frames give a wrongly sent revive request time to appear.
			Frames(10);
			Assert.Empty(server.Requests("ReqObjRevive", 0));
			Assert.Equal(TaskHelper.State.Rot, rotten.taskStateProcessor.state_);
		}
	}

	[Fact]
	public void AGrowingCropIsGrownAtOnceForStars()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Growing, 7300), ""));
			StartToVillage(server);
			server.Reply("ReqObjInstant", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Fruition, 3600)
				+ ",\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":7,\"sa\":0,\"srt\":300}}");
			PlaceableObjectCrop growing = (PlaceableObjectCrop)Placed("2");
			InstantGrowButton(growing, "3").Click();
			ConfirmController unlock = Shown<ConfirmController>("Confirm_Unlock");
			// The confirm shows the 3-star price with an empty title; yes sends star=3, and the
			// reply's cs of 7 becomes the account's stars.
			Assert.Equal("3", unlock.starPrice.Text);
			Assert.Empty(unlock.title_.Text);
			unlock.yesBtn.Click();
			Assert.True(Until(() => growing.mode == PlaceableObject.Mode.Scheduled && server.Requests("ReqObjInstant", 0).Length == 1, 10));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " star=3", Sent(server, "ReqObjInstant"));
			Assert.Equal(TaskHelper.State.Fruition, growing.taskStateProcessor.state_);
			Assert.Equal(7, AccountDataStore.accountData.Star);
		}
	}

	[Fact]
	public void InstantGrowWithTooFewStarsOffersTheStarShopInstead()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1002, 4, 6, (int)TaskHelper.State.Growing, 7300), ""));
			StartToVillage(server);
			// Two stars against a price of 3: the plain confirm never appears, and the warning's
			// yes leads to the market instead.
			AccountDataStore.accountData.Star = 2;
			PlaceableObjectCrop growing = (PlaceableObjectCrop)Placed("2");
			InstantGrowButton(growing, "3").Click();
			Frames(1);
			Assert.Null(GameObject.Find("Confirm_Unlock"));
			Shown<ConfirmController>("Confirm_UnlockWarning").yesBtn.Click();
			Assert.True(Until(() => EventBroadCaster.instance.RefMainUI.Market_loader.loadedPage != null, 5));
			Assert.Empty(server.Requests("ReqObjInstant", 0));
			Assert.Equal(TaskHelper.State.Growing, growing.taskStateProcessor.state_);
		}
	}

	[Fact]
	public void AMonsterIsHitByToolLevelUntilItDies()
	{
		using (StandInServer server = new StandInServer())
		{
			// rcnt is raised from 1 to 3 so that the monster takes more than one hit.
			server.Reply("ReqVillageDataList", VillageData(House, Obstacle("9", 21001, 8, 10).Replace("\"rcnt\":1", "\"rcnt\":3")));
			// Item 17003 is put in the bag beside 17000, so the first hit is made with both
			// present.
			server.Reply("ReqMyAllInventory", AxeInTheBag.Replace("{\"id\":17000,\"ct\":1}", "{\"id\":17000,\"ct\":1},{\"id\":17003,\"ct\":1}"));
			StartToVillage(server);
			PlaceableObjectMonster fox = (PlaceableObjectMonster)VillageObjectManager.instance.FindObject("9").po;
			Assert.Equal(3, fox.taskStateProcessor.RemainHarvest);

			server.Reply("ReqMonsterAct", "{\"seed\":{\"ctick\":{ctick}},\"os\":{\"osid\":\"9\",\"iid\":21001,\"rcnt\":1}}");
			Tap(fox);
			Assert.True(Until(() => server.Requests("ReqMonsterAct", 0).Length == 1 && fox.mode == PlaceableObject.Mode.Scheduled && !CharacterMoveHandler.instance.avatarController.IsReserved, 10));
			Assert.False(((MonsterDisplay)fox.placeableDisplay).MonsterScriptRef.toDie);
			// One hit brings RemainHarvest from 3 to 1, and the widget's bar reads 1/3, matching
			// the remaining count over the starting one.
			Assert.Equal(1f / 3f, WidgetOver<StateMonsterWidget_handler>(fox).progressbar.Value);
			Assert.Equal(1, fox.taskStateProcessor.RemainHarvest);

			// With 17003 taken out, only 17000 remains; the reply's rcnt of 0 makes this hit the
			// last, and the monster object is destroyed.
			BagsInventory.instance.Pop(17003);
			server.Reply("ReqMonsterAct", "{\"seed\":{\"ctick\":{ctick}},\"os\":{\"osid\":\"9\",\"iid\":21001,\"rcnt\":0}}");
			Tap(fox);
			Assert.True(Until(() => fox == null, 10));
			Assert.All(server.Requests("ReqMonsterAct"), r => Assert.Contains("vid=" + NetworkHandler.instance.CID + " osid=9 clinfo=1", r));
			Assert.Equal(2, server.Requests("ReqMonsterAct").Length);
			// Killing the monster brings up the Confirm_NPCShow popup.
			Assert.NotNull(GameObject.Find("Confirm_NPCShow"));
		}
	}

	[Fact]
	public void AMonsterIsNotHitWithoutATool()
	{
		using (StandInServer server = new StandInServer())
		{
			// No AxeInTheBag reply is queued here, so the bag holds no tool for the monster.
			server.Reply("ReqVillageDataList", VillageData(House, Obstacle("9", 21001, 8, 10)));
			StartToVillage(server);
			PlaceableObject fox = VillageObjectManager.instance.FindObject("9").po;
			Tap(fox);
			// The avatar is not reserved for the monster; two seconds later no hit has been sent
			// and the monster still exists.
			Assert.False(CharacterMoveHandler.instance.avatarController.IsAlreadyReserved(fox));
			Seconds(2);
			Assert.Empty(server.Requests("ReqMonsterAct", 0));
			Assert.False(fox == null);
		}
	}

	[Fact]
	public void TheMonsterMovesOnTheDaysFirstVisit()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House, Obstacle("9", 21001, 8, 10)));
			// StartToVillage is not used; the test waits for up to 30 seconds on the
			// ReqMonsterMove request itself before it reads any positions.
			Host.Start();
			Assert.True(Until(() => server.Requests("ReqMonsterMove", 0).Length == 1, 30));
			PlaceableObject fox = VillageObjectManager.instance.FindObject("9").po, house = VillageObjectManager.instance.FindObject("1").po;
			Vector2 grid = fox.GridPos;
			// The request must carry the monster's grid cell after the move and a rotation r from
			// 0 to 3.
			Assert.Matches("osid=9 vid=" + NetworkHandler.instance.CID + " x=" + (int)grid.x + " z=" + (int)grid.y + " r=[0-3]", Sent(server, "ReqMonsterMove"));
			// After the move the monster stands either at the house's position or at (4, 0, 5).
			Assert.Contains(fox.transform.position, new[] { house.transform.position, new Vector3(4f, 0f, 5f) });
		}
	}

	/* ---------- helpers ---------- */

	/// <summary>A tap on a rotten crop brings in its select widget's choice panel.</summary>
	static StateRotSelectWidget_handler RotSelect(PlaceableObjectCrop crop)
	{
		Tap(crop);
		StateRotSelectWidget_handler select = crop.placeableWidgetController.CurrentWidget.RefGameObject.GetComponent<StateRotSelectWidget_handler>();
		// The tap must leave the choice panel current, so callers can press its buttons straight
		// away.
		Assert.Same(select.selectPanel, select.panelManager.CurrentPanel);
		return select;
	}

	/// <summary>A tap on a growing crop shows its timed widget with the instant-grow button at its star price.</summary>
	static UIButton InstantGrowButton(PlaceableObjectCrop crop, string price)
	{
		Tap(crop);
		// mojo is assigned inside the condition, so once Until returns true it holds the handler
		// whose price matched.
		MojoHandler mojo = null;
		// The timed widget and its child handler are polled until both exist and the handler shows
		// the expected price.
		Assert.True(Until(() => crop.placeableWidgetController.CurrentTimedWidget != null
			&& (mojo = crop.placeableWidgetController.CurrentTimedWidget.RefGameObject.GetComponentInChildren<MojoHandler>()) != null && mojo.starPrice.Text == price, 5));
		return mojo.btn;
	}
}
