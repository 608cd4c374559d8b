using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The village's jobs run from their entry points after the program's own start to a loaded village.</summary>
public class VillageJobsTests : EngineTestBase
{
	const string House = "{\"objid\":\"1\",\"vid\":{cid},\"iid\":13000,\"x\":20,\"z\":20,\"r\":0,\"cur_st\":3,\"ctick\":{tick},\"rtick\":0,\"rgw\":0,\"rhv\":0}";

	[Fact]
	public void LoadsMyVillageAndAFriendsFromTheReplies()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, 1, 60), Obstacle("9", 18001, 8, 10)));
			StartToVillage(server);
			int me = NetworkHandler.instance.CID;
			Assert.Contains("ownercid=" + me + " vid=" + me, server.Requests("ReqVillageDataList")[0]);
			Assert.Contains("vid=" + me + " ownercid=" + me, server.Requests("ReqObstacleList")[0]);
			Assert.True(VillageObjectManager.instance.IsMyVillage);
			Assert.Equal(new Vector3(2f, 0f, 3f), Placed("2").transform.position);
			Assert.IsType<PlaceableObjectCrop>(Placed("2"));
			Assert.IsType<PlaceableObjectObstacle>(VillageObjectManager.instance.VillageObstacles.Single().po);
			Assert.Equal(new Vector3(4f, 0f, 5f), VillageObjectManager.instance.VillageObstacles.Single().po.transform.position);

			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("5", 1002, 10, 12, 1, 600), ""));
			server.Reply("ReqFrvInfo", "{\"frvinfo\":{\"vid\":777,\"fact\":0,\"fpow\":0,\"aqcnt\":1,\"aqoid\":[\"5\"],\"aqtype\":[2],\"rapexp\":0,\"rapcnt\":0,\"rapact\":0}}");
			SceneLoader.instance.FreindVillageReload(777);
			Assert.True(Until(() => Application.loadedLevelName == "VillageReloader" && VillageInitializer.instance != null && VillageInitializer.instance.Complete, 20));
			Assert.Equal(777, VillageObjectManager.instance.VillageOwnerCid);
			Assert.Contains("friendid=777 fvid=777", server.Requests("ReqFrvInfo").Single());
			Assert.Contains("ownercid=777 vid=777", server.Requests("ReqVillageDataList")[1]);
			Assert.Equal(new Vector3(5f, 0f, 6f), Placed("5").transform.position);
			Assert.Equal(2, VillageObjectManager.instance.FindObject("5").friendAction);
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
			server.Reply("ReqObjCreate", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("55", 1001, 0, 0, 0, 0).Replace("\"x\":0,\"z\":0", "\"x\":{x},\"z\":{z}")
				+ ",\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":990,\"cs\":10,\"sa\":0,\"srt\":300}}");
			PlaceableObject crop = MarketItemToVillage(1001);
			Assert.Equal(PlaceableObject.Mode.Create, crop.mode);
			crop.transform.position = new Vector3(3f, 0f, 4f);
			CreateApply();
			Assert.True(Until(() => crop.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " iid=1001 x=6 z=8 r=0 from=0 clinfo=1", server.Requests("ReqObjCreate").Single());
			Assert.Same(crop, Placed("55"));
			Assert.Equal(1, PlaceableObject.TotalPlaceableObjectCrop);
			Assert.Equal(990, AccountDataStore.accountData.Coin);
		}
	}

	[Fact]
	public void ACropOverTheLimitIsRefusedWithoutAskingTheServer()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + string.Concat(Enumerable.Range(0, 11).Select(i => "," + Obj("" + (2 + i), 1001, 2 * i, 6, 1, 60))), ""));
			StartToVillage(server);
			Assert.Equal(11, PlaceableObject.MaximumPlaceableObjectCrop);
			PlaceableObject crop = MarketItemToVillage(1001);
			CreateApply();
			Frames(3);
			Assert.True(crop == null);
			Assert.Empty(server.Requests("ReqObjCreate"));
			Assert.Equal(11, PlaceableObject.TotalPlaceableObjectCrop);
			Assert.NotNull(GameObject.Find("Confirm_NPCShow"));
		}
	}

	[Fact]
	public void RedesignRotatesAndMovesADecorationAndSendsTheMovesOnComplete()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("3", 4001, 4, 6, 0, 0), ""));
			StartToVillage(server);
			PlaceableObject fence = Placed("3");
			EventBroadCaster.instance.RefMainUI.Redesign();
			Frames(2);
			Assert.True(EventBroadCaster.instance.RedesignMode);
			Assert.Equal(PlaceableObject.Mode.Redesign, fence.mode);

			VillageRedesignWidget_handler widget = TouchInRedesign(fence);
			widget.RedesignRotate();
			Assert.True(Until(() => fence.RotateNum == 1, 5));
			fence.transform.position = new Vector3(5f, 0f, 1f);
			widget.RedesignApply();
			EventBroadCaster.instance.RefMainUI.RedesignComplete();
			Assert.True(Until(() => server.Requests("ReqObjMoves").Length == 1 && PlaceableObject.FlushRedesignedCompleted, 5));
			Assert.Contains("ojct=1 objs=3,10,2,1 ", server.Requests("ReqObjMoves")[0]);
			Assert.False(EventBroadCaster.instance.RedesignMode);
			Assert.Equal(PlaceableObject.Mode.Scheduled, fence.mode);
			Assert.Equal(new Vector3(5f, 0f, 1f), fence.transform.position);
		}
	}

	[Fact]
	public void RedesignSellsACropAndStoresADecorationInTheBag()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 0, 6, 1, 60) + "," + Obj("3", 4001, 4, 6, 0, 0), ""));
			StartToVillage(server);
			EventBroadCaster.instance.RefMainUI.Redesign();
			Frames(2);

			PlaceableObject crop = Placed("2");
			TouchInRedesign(crop).RedesignSell();
			ConfirmController sell = GameObject.Find("Confirm_RedesignSell").GetComponent<ConfirmController>();
			Assert.True(sell.yesBtn.Click());
			Frames(2);
			Assert.True(crop == null);
			Assert.Null(VillageObjectManager.instance.FindObject("2"));
			Assert.Equal(0, PlaceableObject.TotalPlaceableObjectCrop);
			Assert.Contains("objid=2", server.Requests("ReqSellItemField").Single());

			PlaceableObject fence = Placed("3");
			TouchInRedesign(fence).RedesignStore();
			Assert.True(Until(() => fence == null, 5));
			Assert.Contains("objid=3", server.Requests("ReqObjToInventory").Single());
			Assert.Null(VillageObjectManager.instance.FindObject("3"));
			Assert.True(BagsInventory.instance.IsSavedStoreItem(4001));
		}
	}

	[Fact]
	public void StoringIntoAFullInventoryOffersASlotInsteadAndBuysIt()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqMyAllInventory", "{\"bags\":{\"items\":[]},\"clothes\":{\"items\":[]},\"magics\":{\"items\":[]},\"collects\":{\"cols\":[]},"
				+ "\"inventory\":{\"slot\":3,\"items\":[{\"id\":1001,\"ct\":1},{\"id\":1002,\"ct\":1},{\"id\":2001,\"ct\":1}]}}");
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("3", 4001, 4, 6, 0, 0), ""));
			StartToVillage(server);
			EventBroadCaster.instance.RefMainUI.Redesign();
			Frames(2);
			PlaceableObject fence = Placed("3");
			TouchInRedesign(fence).RedesignStore();
			Frames(2);
			Assert.Empty(server.Requests("ReqObjToInventory"));
			Assert.True(GameObject.Find("Confirm_GeneralPopup").GetComponent<ConfirmController>().yesBtn.Click());
			Assert.True(Until(() => BagsInventory.instance.Slot_Max_Count == 4, 5));
			Assert.Single(server.Requests("ReqInventoryBuySlot"));
			Assert.False(fence == null);
		}
	}

	/* ---------- the player's part ---------- */

	/// <summary>An item bought in the market goes to the village (the market page's handler) and is auto-placed.</summary>
	static PlaceableObject MarketItemToVillage(int iid)
	{
		GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
		item.space = InvSpace.Market;
		new GameObject("MarketHandler").AddComponent<MarketHandler>().MarketItemToVillage(item);
		PlaceableObject po = PlaceableObject.ObjectInCreating;
		Assert.True(Until(() => !VillageSceneHandler.instance.IsAutoPlacing, 5));
		return po;
	}

	/// <summary>A tap on an object in redesign mode opens its redesign widget.</summary>
	static VillageRedesignWidget_handler TouchInRedesign(PlaceableObject po)
	{
		po.OnTouch(CharacterMoveHandler.instance.avatarController);
		Frames(1);
		return (VillageRedesignWidget_handler)UnityEngine.Object.FindObjectOfType(typeof(VillageRedesignWidget_handler));
	}

	/// <summary>The create widget's apply button.</summary>
	static void CreateApply()
	{
		((VillageCreateWidget_handler)UnityEngine.Object.FindObjectOfType(typeof(VillageCreateWidget_handler))).CreateApply();
	}

	/* ---------- the server's village data ---------- */

	static string VillageData(string objs, string obs)
	{
		return "{\"seed\":{\"mtsid\":\"{mtsid}\",\"cid\":{cid},\"ctick\":{ctick},\"stick\":{tick},\"ping\":0,\"result\":0},"
			+ "\"obj_list\":{\"objs\":[" + objs + "]},\"obslist\":{\"obs\":[" + obs + "],\"ltick\":{tick},\"ltrstick\":{tick}}}";
	}

	static string Obj(string objid, int iid, int x, int z, int state, int rtick)
	{
		return "{\"objid\":\"" + objid + "\",\"vid\":{cid},\"iid\":" + iid + ",\"x\":" + x + ",\"z\":" + z + ",\"r\":0,\"cur_st\":" + state
			+ ",\"ctick\":{tick},\"rtick\":" + rtick + ",\"rgw\":0,\"rhv\":1}";
	}

	static string Obstacle(string osid, int iid, int x, int z)
	{
		return "{\"osid\":\"" + osid + "\",\"iid\":" + iid + ",\"x\":" + x + ",\"z\":" + z + ",\"r\":0,\"rcnt\":1}";
	}

	static PlaceableObject Placed(string objid)
	{
		return VillageObjectManager.instance.FindObject(objid).po;
	}
}
