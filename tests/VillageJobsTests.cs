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
