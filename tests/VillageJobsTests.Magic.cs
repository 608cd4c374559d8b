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

	[Fact]
	public void AMissingSeedOfTheRecipeIsBoughtWithStarsAndTheNextRefusedWhenTheyRunShort()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqMyAllInventory", Magics("410,1"));
			server.Reply("ReqBuyItemBag", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[],\"stamina\":0,\"star\":0}," + Clinfo(30, 1000).Replace("\"cs\":10", "\"cs\":2") + "}");
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenMagicTree();
			MagicRecipeLinker recipe = page.recipeTabCallbacks.magic_container.GetComponentInChildren<MagicRecipeLinker>();
			Assert.Equal(new[] { 410, 411, 412 }, recipe.seeds.Select(s => s.Item.iid));
			Assert.Equal("0/1", recipe.seedBudget[2].Text);
			Assert.False(recipe.shakeBtn.controlIsEnabled);
			Assert.Equal(1, page.mix_list.Count);

			Assert.True(recipe.seedBtns[2].Click());
			Assert.True(recipe.seedBuyBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_Ok") != null, 5));
			Assert.True(GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>().yesBtn.Click());
			Assert.True(Until(() => MagicsInventory.instance.RefBudget(412) == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
			Assert.Contains(" mcategory=10 itemid=412 count=1 clinfo=1", Sent(server, "ReqBuyItemBag"));
			Assert.Equal("1/1", recipe.seedBudget[2].Text);
			Assert.Equal(2, page.mix_list.Count);
			Assert.Equal(2, AccountDataStore.accountData.Star);

			Assert.True(recipe.seedBtns[1].Click());
			Assert.True(recipe.seedBuyBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_UnlockWarning") != null, 5));
			Seconds(1);
			Assert.Single(server.Requests("ReqBuyItemBag"));
			Assert.Equal(0, MagicsInventory.instance.RefBudget(411));
		}
	}

	[Fact]
	public void AMagicTreeInTheInventoryAndAPlantedOneAreBoundWithAMagicCube()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqMyAllInventory", Magics("420,1", "402,1"));
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 420, 4, 6, (int)TaskHelper.State.Harvesting, 600), ""));
			server.Reply("ReqRunMagictreeMix", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[421],\"stamina\":0,\"star\":0},\"runmagictreemix\":{\"useditems\":[420],\"deletedobjs\":[\"2\"]}}");
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenBindingTab();
			CaseController rainbow = page.binding_list.GetItem(0).gameObject.GetComponent<CaseController>();
			Assert.Equal(420, rainbow.Item.iid);
			Assert.Equal(2, rainbow.Item.budget);
			Assert.True(rainbow.mainBtn.Click());
			Assert.True(rainbow.mainBtn.Click());
			Assert.Equal(UIConstant.ClickableButtonLayer, page.bindButton.gameObject.layer);

			Assert.True(page.bindButton.Click());
			Assert.True(GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>().yesBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_ResultMixMagicTree") != null, 5));
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " itemid1=420 itemid2=420 objid1=0 objid2=2", Sent(server, "ReqRunMagictreeMix"));
			Assert.Equal(1, MagicsInventory.instance.RefBudget(421));
			Assert.Equal(0, MagicsInventory.instance.RefBudget(420));
			Assert.Equal(0, BagsInventory.instance.IsAmountItem(402));
			Assert.Null(VillageObjectManager.instance.FindObject("2"));
			Frames(1);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(PlaceableObjectTree)));
			Assert.Equal(421, page.binding_list.GetItem(0).gameObject.GetComponent<CaseController>().Item.iid);
			Assert.Equal(1, page.binding_list.Count);
		}
	}

	[Fact]
	public void TwoMagicTreesAreNotBoundWithoutAMagicCube()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqMyAllInventory", Magics("420,2"));
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenBindingTab();
			CaseController rainbow = page.binding_list.GetItem(0).gameObject.GetComponent<CaseController>();
			Assert.True(rainbow.mainBtn.Click());
			Assert.True(rainbow.mainBtn.Click());
			Assert.Equal(UIConstant.ClickableButtonLayer, page.bindButton_shadow.gameObject.layer);
			Assert.Equal(UIConstant.DefaultButtonLayer, page.bindButton.gameObject.layer);
			Assert.Equal("x0", page.MagicCube_budget.Text);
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

	/// <summary>The magic tree page on its binding tab, the tab's list loaded.</summary>
	static MagicTreeUICallbacks OpenBindingTab()
	{
		MagicTreeUICallbacks page = OpenMagicTree();
		Assert.True(page.transform.Find("BindingTabBtn").GetComponent<UIPanelTab>().Click());
		Assert.True(Until(() => page.binding_list.Count > 0 && !InputDataManagerReal.instance.IsBlocked, 5));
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
