using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The magic tree and magic cloth jobs: the magic tree page opened from the main UI, a planted magic tree's tasks, the magic cloth page.</summary>
public partial class VillageJobsTests
{
	[Fact]
	public void AMagicTreeOfTheRecipeTabIsPlantedInTheVillage()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqMyAllInventory", Magics("420,1"));
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenMagicTree();
			CaseController tree = page.recipeTabCallbacks.magic_container;
			Assert.Equal(420, tree.Item.iid);
			Assert.Equal(8, tree.plantBtn.gameObject.layer);

			server.Reply("ReqObjCreate", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("56", 420, 0, 0, (int)TaskHelper.State.Ready, 0).Replace("\"x\":0,\"z\":0", "\"x\":{x},\"z\":{z}") + "}");
			Assert.True(tree.plantBtn.Click());
			PlaceableObject planted = PlaceableObject.ObjectInCreating;
			Assert.IsType<PlaceableObjectTree>(planted);
			Assert.True(Until(() => !VillageSceneHandler.instance.IsAutoPlacing && MainUI.somethingOpened == null, 5));
			CreateApply();
			Assert.True(Until(() => planted.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.Contains("iid=420 ", Sent(server, "ReqObjCreate"));
			Assert.Contains(" from=1 ", Sent(server, "ReqObjCreate"));
			Assert.Same(planted, Placed("56"));
			Assert.Equal(TaskHelper.State.Ready, ((PlaceableObjectTree)planted).taskStateProcessor.state_);
		}
	}

	[Fact]
	public void PlantedMagicTreesAreWateredAndHarvestedByTaps()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 420, 4, 6, (int)TaskHelper.State.Ready, 0)
				+ "," + Obj("3", 420, 8, 6, (int)TaskHelper.State.Fruition, 3600), ""));
			StartToVillage(server);
			DayBonusSeen();
			PlaceableObjectTree dry = (PlaceableObjectTree)Placed("2"), ripe = (PlaceableObjectTree)Placed("3");
			server.Reply("ReqObjGrow", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 420, 4, 6, (int)TaskHelper.State.Growing, 3600) + "}");
			server.Reply("ReqObjHarvest", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("3", 420, 8, 6, (int)TaskHelper.State.Harvesting, 1800) + "}");
			Tap(dry);
			Tap(ripe);
			Assert.True(Until(() => server.Requests("ReqObjHarvest", 0).Length == 1 && dry.mode == PlaceableObject.Mode.Scheduled && ripe.mode == PlaceableObject.Mode.Scheduled, 15));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=420", Sent(server, "ReqObjGrow"));
			Assert.Contains("objid=3 ", Sent(server, "ReqObjHarvest"));
			Assert.Equal(TaskHelper.State.Growing, dry.taskStateProcessor.state_);
			Assert.Equal(TaskHelper.State.Harvesting, ripe.taskStateProcessor.state_);
		}
	}

	/* ---------- the magic pages ---------- */

	static VillageMainUICallbacks MainUI { get { return (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks)); } }

	/// <summary>The magic tree button of the main UI opens its page.</summary>
	static MagicTreeUICallbacks OpenMagicTree()
	{
		MainUI.OnClick_MagicTree();
		MagicTreeUICallbacks page = MainUI.Magictree_loader.loadedPage.GetComponent<MagicTreeUICallbacks>();
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		Frames(3);
		return page;
	}

	/// <summary>The player's inventory as the server holds it, with magic trees and seeds as "{id},{count}" pairs and bag items so.</summary>
	static string Magics(string magics, string bags = "", string clothes = "")
	{
		return "{\"bags\":{\"items\":[" + Pairs(bags) + "]},\"clothes\":{\"items\":[" + Pairs(clothes) + "]},\"magics\":{\"items\":[" + Pairs(magics) + "]},"
			+ "\"collects\":{\"cols\":[]},\"inventory\":{\"slot\":3,\"items\":[]}}";
	}

	static string Pairs(string pairs)
	{
		return string.Join(",", pairs.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => "{\"id\":" + p.Split(',')[0] + ",\"ct\":" + p.Split(',')[1] + "}"));
	}
}
