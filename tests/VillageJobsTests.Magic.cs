/*
 * Tests the magic tree page with its recipe, mix, binding and illustrated tabs, planted magic
 * trees, and the magic cloth page, where a set's piece is mixed from materials and a full set is
 * worn. Each test queues the inventory through Magics, which turns semicolon-separated "id,count"
 * pairs into the server's inventory JSON, together with replies for the actions it will take. It
 * then enters the village and opens a page through OpenMagicTree, OpenBindingTab or
 * OpenMagicCloth, each of which finds the page on the main UI's loader and waits until input is
 * unblocked. MixStep and SewingKit then walk the cloth page's set, mix and tool panels in the
 * order the page needs.
 */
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
			// Seeds 410 and 411 are held but 412 is not, so the recipe's second page cannot shake.
			server.Reply("ReqMyAllInventory", Magics("420,1;410,1;411,1"));
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenMagicTree();
			CaseController tree = page.recipeTabCallbacks.magic_container;
			Press(page.recipeTabCallbacks, "RecipeNextBtn");
			// The second recipe page shows seed 412 and hides the tree container, and its shake
			// click returns false.
			Assert.Equal("2/2", page.recipeTabCallbacks.page_label.Text);
			Assert.Equal(412, page.recipeTabCallbacks.seed_container.Item.iid);
			Assert.False(tree.gameObject.activeSelf);
			Assert.False(page.recipeTabCallbacks.shakeBtn.Click());
			Press(page.recipeTabCallbacks, "RecipePreBtn");
			Assert.Equal("1/2", page.recipeTabCallbacks.page_label.Text);
			Assert.Equal(420, tree.Item.iid);
			// Back on page 1, tree 420 is held once, so its plant button is on layer 8.
			Assert.Equal(8, tree.plantBtn.gameObject.layer);

			server.Reply("ReqObjCreate", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("56", 420, 0, 0, (int)TaskHelper.State.Ready, 0).Replace("\"x\":0,\"z\":0", "\"x\":{x},\"z\":{z}") + "}");
			Assert.True(tree.plantBtn.Click());
			PlaceableObject planted = PlaceableObject.ObjectInCreating;
			Assert.IsType<PlaceableObjectTree>(planted);
			// The tree is applied only after auto placement has ended and the magic tree page has
			// closed.
			Assert.True(Until(() => !VillageSceneHandler.instance.IsAutoPlacing && MainUI.somethingOpened == null, 5));
			CreateApply();
			Assert.True(Until(() => planted.mode == PlaceableObject.Mode.Scheduled, 10));
			Assert.Contains("iid=420 ", Sent(server, "ReqObjCreate"));
			// Planting from the magic page sends from=1.
			Assert.Contains(" from=1 ", Sent(server, "ReqObjCreate"));
			Assert.Same(planted, Placed("56"));
			Assert.Equal(TaskHelper.State.Ready, ((PlaceableObjectTree)planted).taskStateProcessor.state_);
			// Planting uses up the one 420 that was held.
			Assert.Equal(0, MagicsInventory.instance.RefBudget(420));
		}
	}

	[Fact]
	public void AMagicTreeNotInTheInventoryIsNotPlanted()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenMagicTree();
			CaseController tree = page.recipeTabCallbacks.magic_container;
			// Without 420 in the inventory its budget is 0 and its plant button on layer 0; the
			// click still returns true, but nothing is created and the page stays open.
			Assert.Equal(0, tree.Item.budget);
			Assert.Equal(0, tree.plantBtn.gameObject.layer);
			Assert.True(tree.plantBtn.Click());
			Frames(3);
			Assert.Null(PlaceableObject.ObjectInCreating);
			Assert.Same(MainUI.Magictree_loader, MainUI.somethingOpened);
			Close(page);
			// The magic cloth page also opens and closes in this village.
			Close(OpenMagicCloth());
		}
	}

	[Fact]
	public void PlantedMagicTreesAreWateredAndHarvestedByTaps()
	{
		using (StandInServer server = new StandInServer())
		{
			// Tree 2 is Ready and tree 3 is in Fruition, so a tap waters the first and harvests
			// the second.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 420, 4, 6, (int)TaskHelper.State.Ready, 0)
				+ "," + Obj("3", 420, 8, 6, (int)TaskHelper.State.Fruition, 3600), ""));
			StartToVillage(server);
			PlaceableObjectTree dry = (PlaceableObjectTree)Placed("2"), ripe = (PlaceableObjectTree)Placed("3");
			server.Reply("ReqObjGrow", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 420, 4, 6, (int)TaskHelper.State.Growing, 3600) + "}");
			server.Reply("ReqObjHarvest", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("3", 420, 8, 6, (int)TaskHelper.State.Harvesting, 1800) + "}");
			Tap(dry);
			Tap(ripe);
			// Both trees must be back in Scheduled mode, which happens once their replies have
			// been applied.
			Assert.True(Until(() => server.Requests("ReqObjHarvest", 0).Length == 1 && dry.mode == PlaceableObject.Mode.Scheduled && ripe.mode == PlaceableObject.Mode.Scheduled, 15));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=420", Sent(server, "ReqObjGrow"));
			Assert.Contains("objid=3 ", Sent(server, "ReqObjHarvest"));
			Assert.Equal(TaskHelper.State.Growing, dry.taskStateProcessor.state_);
			Assert.Equal(TaskHelper.State.Harvesting, ripe.taskStateProcessor.state_);
		}
	}

	/// <summary>A tap on the magic tree itself cleans it, so its rot widget's own button brings in the choice panel.</summary>
	[Fact]
	public void ARottenMagicTreeIsRevivedForStars()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 420, 4, 6, (int)TaskHelper.State.Rot, 0), ""));
			StartToVillage(server);
			PlaceableObjectTree rotten = (PlaceableObjectTree)Placed("2");
			// The reply's clinfo cs of 8 is the star count checked at the end; the panel shows a
			// price of 2.
			server.Reply("ReqObjRevive", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 420, 4, 6, (int)TaskHelper.State.Fruition, 3600) + "," + Clinfo(30, 1000).Replace("\"cs\":10", "\"cs\":8") + "}");
			StateRotSelectWidget_handler select = rotten.placeableWidgetController.CurrentWidget.RefGameObject.GetComponent<StateRotSelectWidget_handler>();
			Assert.True(select.mainPanel.transform.Find("SelectBtn").GetComponent<UIButton>().Click());
			Assert.Equal("2", select.needStar.Text);
			Assert.True(select.selectPanel.transform.Find("ReviveBtn").GetComponent<UIButton>().Click());
			Assert.True(Until(() => rotten.mode == PlaceableObject.Mode.Scheduled && server.Requests("ReqObjRevive", 0).Length == 1, 10));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=420", Sent(server, "ReqObjRevive"));
			Assert.Equal(TaskHelper.State.Fruition, rotten.taskStateProcessor.state_);
			Assert.Equal(8, AccountDataStore.accountData.Star);
		}
	}

	[Fact]
	public void AMissingSeedOfTheRecipeIsBoughtWithStarsAndTheNextRefusedWhenTheyRunShort()
	{
		using (StandInServer server = new StandInServer())
		{
			// Only seed 410 is held, one of the recipe's three.
			server.Reply("ReqMyAllInventory", Magics("410,1"));
			// Every buy gets this reply, whose cs of 2 sets the stars left after the first seed.
			server.Reply("ReqBuyItemBag", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[],\"stamina\":0,\"star\":0}," + Clinfo(30, 1000).Replace("\"cs\":10", "\"cs\":2") + "}");
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenMagicTree();
			MagicRecipeLinker recipe = page.recipeTabCallbacks.magic_container.GetComponentInChildren<MagicRecipeLinker>();
			Assert.Equal(new[] { 410, 411, 412 }, recipe.seeds.Select(s => s.Item.iid));
			// The third seed reads 0/1, none held of one needed, so shake is disabled, and the mix
			// list holds only 410.
			Assert.Equal("0/1", recipe.seedBudget[2].Text);
			Assert.False(recipe.shakeBtn.controlIsEnabled);
			Assert.Equal(1, page.mix_list.Count);

			Assert.True(recipe.seedBtns[2].Click());
			Assert.True(recipe.seedBuyBtn.Click());
			Assert.True(Shown<ConfirmController>("Confirm_Ok").yesBtn.Click());
			// Buying 412 brings its budget to 1, its label to 1/1 and the mix list to two kinds.
			Assert.True(Until(() => MagicsInventory.instance.RefBudget(412) == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
			Assert.Contains(" mcategory=10 itemid=412 count=1 clinfo=1", Sent(server, "ReqBuyItemBag"));
			Assert.Equal("1/1", recipe.seedBudget[2].Text);
			Assert.Equal(2, page.mix_list.Count);
			Assert.Equal(2, AccountDataStore.accountData.Star);

			Assert.True(recipe.seedBtns[1].Click());
			Assert.True(recipe.seedBuyBtn.Click());
			// With 2 stars left, the second seed, 411, is refused with the warning, and no second
			// buy request goes out.
			Assert.True(Until(() => GameObject.Find("Confirm_UnlockWarning") != null, 5));
			// One more second gives a wrongly sent request time to show.
			Seconds(1);
			Assert.Single(server.Requests("ReqBuyItemBag"));
			Assert.Equal(0, MagicsInventory.instance.RefBudget(411));
		}
	}

	/// <summary>The recipe tab's shake mixes its three seeds, then three seeds picked in the mix tab; each tree shows in the illustrated book.</summary>
	[Fact]
	public void SeedsAreMixedIntoMagicTreesByTheRecipesShakeAndByTheMixTab()
	{
		using (StandInServer server = new StandInServer())
		{
			// Two 410, two 411 and three 412, enough for two mixes of one of each.
			server.Reply("ReqMyAllInventory", Magics("410,2;411,2;412,3"));
			server.Reply("ReqRunMix", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[420],\"stamina\":0,\"star\":0}}");
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenMagicTree();
			Assert.True(page.recipeTabCallbacks.shakeBtn.Click());
			Assert.True(Until(() => MagicsInventory.instance.RefBudget(420) == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
			// The recipe's shake sends its three seeds in order, and the new tree 420 becomes the
			// book's selected tree.
			Assert.Contains("seed1=410 seed2=411 seed3=412", Sent(server, "ReqRunMix"));
			Assert.Equal(420, page.illtab_callbacks.currentSelectedMagictree_.Item.iid);

			Assert.True(page.mix_tabButton.Click());
			// Rows 0 to 2 are picked in order, filling the linkers with 410, 411 and 412.
			for (int i = 0; i < 3; i++) Assert.True(page.mix_list.GetItem(i).gameObject.GetComponent<CaseController>().mainBtn.Click());
			Assert.Equal(new[] { 410, 411, 412 }, page.seedLinkers.Select(s => s.Item.iid));
			Assert.True(page.shakeButton.Click());
			Assert.True(Until(() => MagicsInventory.instance.RefBudget(420) == 2 && !InputDataManagerReal.instance.IsBlocked, 5));
			Assert.Equal(2, server.Requests("ReqRunMix").Length);
			// After two mixes, 410 and 411 fall from 2 to 0 and 412 from 3 to 1, so one row is
			// left in the mix list and the linkers are emptied.
			Assert.Equal(0, MagicsInventory.instance.RefBudget(410));
			Assert.Equal(1, MagicsInventory.instance.RefBudget(412));
			Assert.Equal(1, page.mix_list.Count);
			Assert.Null(page.seedLinkers[0].Item);
		}
	}

	[Fact]
	public void AMagicTreeInTheInventoryAndAPlantedOneAreBoundWithAMagicCube()
	{
		using (StandInServer server = new StandInServer())
		{
			// One 420 in the magics and one 402 in the bags, plus a planted 420 as object 2 in
			// Harvesting.
			server.Reply("ReqMyAllInventory", Magics("420,1", "402,1"));
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 420, 4, 6, (int)TaskHelper.State.Harvesting, 600), ""));
			server.Reply("ReqRunMagictreeMix", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[421],\"stamina\":0,\"star\":0},\"runmagictreemix\":{\"useditems\":[420],\"deletedobjs\":[\"2\"]}}");
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenBindingTab();
			CaseController rainbow = page.binding_list.GetItem(0).gameObject.GetComponent<CaseController>();
			Assert.Equal(420, rainbow.Item.iid);
			// The binding row counts both 420 trees, the held one and the planted one, as a budget
			// of 2.
			Assert.Equal(2, rainbow.Item.budget);
			Assert.True(rainbow.mainBtn.Click());
			// Two clicks on the same row choose both trees, which puts the bind button on the
			// clickable layer.
			Assert.True(rainbow.mainBtn.Click());
			Assert.Equal(UIConstant.ClickableButtonLayer, page.bindButton.gameObject.layer);

			Assert.True(page.bindButton.Click());
			Assert.Equal(Msg(178), Shown<ConfirmController>("Confirm_Ok").msg_.Text);
			Assert.True(Shown<ConfirmController>("Confirm_Ok").yesBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_ResultMixMagicTree") != null, 5));
			// The held tree goes as objid1=0 and the planted one with its object id 2.
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " itemid1=420 itemid2=420 objid1=0 objid2=2", Sent(server, "ReqRunMagictreeMix"));
			// The reply's used item 420 and deleted object 2 are applied: 421 is gained, 420 drops
			// to 0, the 402 in the bag is consumed and the planted tree is gone.
			Assert.Equal(1, MagicsInventory.instance.RefBudget(421));
			Assert.Equal(0, MagicsInventory.instance.RefBudget(420));
			Assert.Equal(0, BagsInventory.instance.IsAmountItem(402));
			Assert.Null(VillageObjectManager.instance.FindObject("2"));
			Frames(1);
			// Unity's Destroy takes effect by the end of the frame, so the scene is searched one
			// frame later.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(PlaceableObjectTree)));
			Assert.Equal(421, page.binding_list.GetItem(0).gameObject.GetComponent<CaseController>().Item.iid);
			Assert.Equal(1, page.binding_list.Count);

			Assert.True(Shown<MagicClothRewardConfirmController>("Confirm_ResultMixMagicTree").yesBtn.Click());
			Assert.True(Until(() => !ConfirmWidgetManager.instance.IsShowing, 5));
			// Dismissing the result leaves the page on its illustrated tab.
			Assert.Same(page.ill_tab, page.tabManager.CurrentPanel);
		}
	}

	[Fact]
	public void TwoMagicTreesAreNotBoundWithoutAMagicCube()
	{
		using (StandInServer server = new StandInServer())
		{
			// Two 420 trees, but no 402 in the bags.
			server.Reply("ReqMyAllInventory", Magics("420,2"));
			StartToVillage(server);
			MagicTreeUICallbacks page = OpenBindingTab();
			CaseController rainbow = page.binding_list.GetItem(0).gameObject.GetComponent<CaseController>();
			Assert.True(rainbow.mainBtn.Click());
			Assert.True(rainbow.mainBtn.Click());
			Assert.Equal(UIConstant.ClickableButtonLayer, page.bindButton_shadow.gameObject.layer);
			Assert.Equal(UIConstant.DefaultButtonLayer, page.bindButton.gameObject.layer);
			// Without 402 the shadow button is the clickable one, and the cube label reads x0.
			Assert.Equal("x0", page.MagicCube_budget.Text);

			Press(page, "MagicTabs/BindingTab/GoBuyMagicCubeBtn");
			Assert.True(Shown<ConfirmController>("Confirm_Ok").yesBtn.Click());
			Assert.True(Until(() => MainUI.Market_loader.loadedPage != null && !InputDataManagerReal.instance.IsBlocked, 5));
			Frames(3);
			UIScrollList market = MainUI.Market_loader.loadedPage.GetComponent<MarketUICallbacks>().mainScrollList;
			CaseController cube = Enumerable.Range(0, market.Count).Select(i => market.GetItem(i).gameObject.GetComponent<CaseController>()).Single(r => r.Item != null && r.Item.iid == 402);
			Assert.True(cube.mainBtn.Click());
			Assert.True(Shown<ConfirmController>("Confirm_Buy").yesBtn.Click());
			Assert.True(Until(() => BagsInventory.instance.IsHaveItem(402), 5));
			// This market buy uses mcategory=2, where the star purchases of seeds and materials
			// use mcategory=10.
			Assert.Contains(" mcategory=2 itemid=402 count=1 ", Sent(server, "ReqBuyItemBag"));
		}
	}

	[Fact]
	public void AChosenSetsPieceIsMixedFromItsMaterialsWithTheGoldenSewingKitAndThePageGoesBackToTheSets()
	{
		using (StandInServer server = new StandInServer())
		{
			// The bags hold 400 and 401, the two toolref values sent later, plus two 5101, two
			// 402, one 15001 and one 1002; there are no magics.
			server.Reply("ReqMyAllInventory", Magics("", "400,1;401,1;5101,2;402,2;15001,1;1002,1"));
			server.Reply("ReqMagicMaterialMix", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[7511],\"stamina\":0,\"star\":0},\"magicmaterialmix\":{\"mixresult\":1,\"useditems\":[5101,402,15001]}}");
			StartToVillage(server);
			MagicClothUICallbacks page = OpenMagicCloth();
			// Set 7501's mix step makes part 7511; its third material slot has its cover on layer
			// 0 and shows a 50% chance before any kit is chosen.
			MagicClothMixController mix = MixStep(page, 7501);
			Assert.Equal(7511, mix.partsIcon.Item.iid);
			Assert.Equal(0, mix.Mix3_MaterialLinkers[2].MaterialCover.gameObject.layer);
			Assert.Equal("50%", mix.SelectedProbability1.Text);

			// Taking the golden kit puts the make button on layer 8.
			SewingKit(mix, "GoldenSewingBtn");
			Assert.Equal(8, mix.MakeBtn.gameObject.layer);
			Assert.True(mix.MakeBtn.Click());
			Assert.Equal(Msg(154), Shown<ConfirmController>("Confirm_Ok").msg_.Text);
			Assert.True(Shown<ConfirmController>("Confirm_Ok").yesBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_ResultMixMaterial") != null && !InputDataManagerReal.instance.IsBlocked, 5));
			Assert.Equal(Msg(157), Shown<MagicClothRewardConfirmController>("Confirm_ResultMixMaterial").msg_.Text);
			// Set 7501 with the golden kit sends reciperef 8002 and toolref 401; the reply uses
			// 5101, 402 and 15001 and gives 7511.
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " reciperef=8002 toolref=401", Sent(server, "ReqMagicMaterialMix"));
			Assert.Equal(1, ClothesInventory.instance.IsHaveItem(7511));
			// Tool 401 and the single 15001 are used up, so the third cover turns to layer 8 and
			// the make button goes back to layer 0.
			Assert.False(BagsInventory.instance.IsHaveItem(401));
			Assert.False(BagsInventory.instance.IsHaveItem(15001));
			Assert.Equal(8, mix.Mix3_MaterialLinkers[2].MaterialCover.gameObject.layer);
			Assert.Equal(0, mix.MakeBtn.gameObject.layer);

			// Back returns to the set panel with its back button on layer 0, while the result
			// popup is still up and is dismissed next.
			Press(page, "BackBtn");
			Assert.Same(page.Set_panel, page.panelmanager.CurrentPanel);
			Assert.Equal(0, page.backBtn.gameObject.layer);

			Assert.True(Shown<MagicClothRewardConfirmController>("Confirm_ResultMixMaterial").yesBtn.Click());
			// The second mix's reply is queued before its set is chosen; it gives 7049 and uses
			// 1002 as the third material.
			server.Reply("ReqMagicMaterialMix", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[7049],\"stamina\":0,\"star\":0},\"magicmaterialmix\":{\"mixresult\":1,\"useditems\":[5101,402,1002]}}");
			mix = MixStep(page, 7500);
			Assert.Equal(7049, mix.partsIcon.Item.iid);
			Assert.Equal(1002, mix.Mix3_materials[2].Item.iid);
			SewingKit(mix, "BasicSewingBtn");
			Assert.True(mix.MakeBtn.Click());
			Assert.True(Shown<ConfirmController>("Confirm_Ok").yesBtn.Click());
			Assert.Equal(7049, ((GeneralItem)Shown<MagicClothRewardConfirmController>("Confirm_ResultMixMaterial").yesBtn.Data).iid);
			// Set 7500 with the basic kit sends reciperef 8001 and toolref 400 as the second
			// request.
			Assert.Contains(" reciperef=8001 toolref=400", server.Requests("ReqMagicMaterialMix")[1]);
		}
	}

	[Fact]
	public void AFailedMagicClothMixShowsTheBrokenMaterialsAndTakesThemWithTheTool()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqMyAllInventory", Magics("", "400,1;5101,1;402,1;15001,1"));
			// mixresult 0 with used items 5101 and 402: the mix fails and those two materials are
			// lost.
			server.Reply("ReqMagicMaterialMix", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[],\"stamina\":0,\"star\":0},\"magicmaterialmix\":{\"mixresult\":0,\"useditems\":[5101,402]}}");
			StartToVillage(server);
			MagicClothMixController mix = MixStep(OpenMagicCloth(), 7501);
			SewingKit(mix, "BasicSewingBtn");
			Assert.True(mix.MakeBtn.Click());
			Assert.Equal(Msg(152), Shown<ConfirmController>("Confirm_Ok").msg_.Text);
			Assert.True(Shown<ConfirmController>("Confirm_Ok").yesBtn.Click());
			MagicClothRewardConfirmController result = Shown<MagicClothRewardConfirmController>("Confirm_ResultMixMaterial");
			Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
			Assert.Equal(Msg(158), result.msg_.Text);
			Assert.Equal(Msg(187), result.BrokenMsg_.Text);
			// The broken list starts with the two used items in the reply's order.
			Assert.Equal(new[] { 5101, 402 }, result.refreshs_Broken.Take(2).Select(b => ((UILabelItemLinker)b).Item.iid));
			// Tool 400 and material 402 are gone, while 15001, which is not in the used list,
			// stays.
			Assert.False(BagsInventory.instance.IsHaveItem(400));
			Assert.False(BagsInventory.instance.IsHaveItem(402));
			Assert.True(BagsInventory.instance.IsHaveItem(15001));
			Assert.True(result.yesBtn.Click());
			Assert.False(ConfirmWidgetManager.instance.IsShowing);
		}
	}

	[Fact]
	public void AMagicClothMixMissingAMaterialIsRefusedUntilTheMaterialIsBoughtFromItsSlot()
	{
		using (StandInServer server = new StandInServer())
		{
			// No 5101 is in the bag, so the first material slot's cover is on layer 8.
			server.Reply("ReqMyAllInventory", Magics("", "400,1;402,1;15001,1"));
			StartToVillage(server);
			MagicClothMixController mix = MixStep(OpenMagicCloth(), 7501);
			Assert.Equal(8, mix.Mix3_MaterialLinkers[0].MaterialCover.gameObject.layer);
			SewingKit(mix, "BasicSewingBtn");
			Assert.Equal(0, mix.MakeBtn.gameObject.layer);
			// Pressing make anyway brings the information popup and sends no request, so tool 400
			// is kept.
			Press(mix, "MakeDownBtn");
			ConfirmController refused = Shown<ConfirmController>("Confirm_Information");
			Assert.Equal(Msg(151), refused.msg_.Text);
			Seconds(1);
			Assert.Empty(server.Requests("ReqMagicMaterialMix"));
			Assert.True(BagsInventory.instance.IsHaveItem(400));

			Assert.True(refused.yesBtn.Click());
			Press(mix, "MixPanels/Mix3Panel/Material1/Material1Btn");
			// The offer names the material and its tree; noBtn on it leads on to the star confirm,
			// whose yes buys 5101.
			Assert.Equal(Msg(161, "[Magic Material Name]", "벽돌", "[Magic Tree Name]", "무지개나무"),
				Shown<ConfirmController>("Confirm_UnlockMagicMaterial").msg_.Text);
			Assert.True(Shown<ConfirmController>("Confirm_UnlockMagicMaterial").noBtn.Click());
			Assert.True(Shown<ConfirmController>("Confirm_Unlock").yesBtn.Click());
			Assert.True(Until(() => BagsInventory.instance.IsHaveItem(5101) && !InputDataManagerReal.instance.IsBlocked, 5));
			Assert.Contains(" mcategory=10 itemid=5101 ", Sent(server, "ReqBuyItemBag"));
			// Once 5101 is bought its cover drops to layer 0, and taking the kit again puts make
			// on layer 8.
			Assert.Equal(0, mix.Mix3_MaterialLinkers[0].MaterialCover.gameObject.layer);
			SewingKit(mix, "BasicSewingBtn");
			Assert.Equal(8, mix.MakeBtn.gameObject.layer);
		}
	}

	[Fact]
	public void AMissingCookiesOfferNamesItAndItsTreeInTheLanguagePickedInTheOptions()
	{
		using (StandInServer server = new StandInServer())
		{
			// No 15001 is in the bag, so the third material is the missing one.
			server.Reply("ReqMyAllInventory", Magics("", "400,1;402,1;5101,1"));
			StartToVillage(server);
			// The language choice made below is global, so finally sets Korean back for whatever
			// runs next, even when an assertion fails.
			try
			{
				MagicClothUICallbacks page = OpenMagicCloth();
				Press(MixStep(page, 7501), "MixPanels/Mix3Panel/Material3/Material3Btn");
				Assert.Equal(Msg(161, "[Magic Material Name]", "쿠키", "[Magic Tree Name]", "무지개나무"), Shown<ConfirmController>("Confirm_UnlockMagicMaterial").msg_.Text);
				Assert.True(Shown<ConfirmController>("Confirm_UnlockMagicMaterial").yesBtn.Click());
				Close(page);

				Assert.True(GameObject.Find("OptionBtn").GetComponent<UIButton>().Click());
				Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
				OptionPanelCallbacks options = MainUI.Option_loader.loadedPage.GetComponent<OptionPanelCallbacks>();
				Assert.True(options.lang_tab.Click());
				// French is picked on the language tab, and the options page is closed before the
				// cloth page is opened again.
				Assert.True(options.lang_fr.Click());
				Press(options, "option_panelmanager/option_gameoption/CloseBtn");
				Assert.True(Until(() => MainUI.somethingOpened == null && !InputDataManagerReal.instance.IsBlocked, 5));

				Press(MixStep(OpenMagicCloth(), 7501), "MixPanels/Mix3Panel/Material3/Material3Btn");
				// The same offer now names the material and the tree in French.
				Assert.Equal(Msg(161, "[Magic Material Name]", "Biscuit", "[Magic Tree Name]", "Arbre arc-en-ciel"), Shown<ConfirmController>("Confirm_UnlockMagicMaterial").msg_.Text);
			}
			finally
			{
				GlobalOptions.Select_Language(LanguagePack.LanguageType.KO);
			}
		}
	}

	[Fact]
	public void AnOwnedMagicClothSetIsWornAndSavedAsTheAvatarsLook()
	{
		using (StandInServer server = new StandInServer())
		{
			// All four pieces of set 7501 are among the clothes.
			server.Reply("ReqMyAllInventory", Magics("", clothes: "7510,1;7511,1;7512,1;7513,1"));
			StartToVillage(server);
			MagicClothUICallbacks page = OpenMagicCloth();
			Assert.True(SetRow(page, 7501).mainBtn.Click());
			Assert.True(Until(() => !page.avatarObject.previewAvatar.Loading, 5));
			// The preview puts on the set, and its config carries male_body-7.
			Assert.Contains("male_body-7", page.avatarObject.previewAvatar.GetConfig());

			Assert.True(page.transform.Find("ClothPanels/SetPanel/WearBtn").GetComponent<UIButton>().Click());
			Assert.True(Until(() => MainUI.somethingOpened == null && !InputDataManagerReal.instance.IsBlocked, 5));
			// Wearing sends each piece in its slot and closes the page; the saved avatar and the
			// village avatar both take the set.
			Assert.Contains(" body=7511 acc1=7512 acc2=7513 hat=7510 clinfo=1", Sent(server, "ReqSetAvatar"));
			Assert.Equal(7511, AvatarDataStore.SelectedAvatar.body);
			Assert.Equal(7510, AvatarDataStore.SelectedAvatar.hat);
			Assert.Contains("male_hat-7", CharacterMoveHandler.instance.avatarController.avatarObject.GetConfig());
		}
	}

	[Fact]
	public void AMagicClothSetMissingAPieceIsNotWorn()
	{
		using (StandInServer server = new StandInServer())
		{
			// Piece 7513 is missing, so wearing sends nothing, leaves input unblocked and keeps
			// the page open.
			server.Reply("ReqMyAllInventory", Magics("", clothes: "7510,1;7511,1;7512,1"));
			StartToVillage(server);
			MagicClothUICallbacks page = OpenMagicCloth();
			Assert.True(SetRow(page, 7501).mainBtn.Click());
			Assert.True(Until(() => !page.avatarObject.previewAvatar.Loading, 5));
			Assert.True(page.transform.Find("ClothPanels/SetPanel/WearBtn").GetComponent<UIButton>().Click());
			Seconds(1);
			Assert.False(InputDataManagerReal.instance.IsBlocked);
			Assert.Empty(server.Requests("ReqSetAvatar"));
			Assert.NotEqual(7511, AvatarDataStore.SelectedAvatar.body);
			Assert.Same(MainUI.MagicCloth_loader, MainUI.somethingOpened);
		}
	}

	/* ---------- the magic pages ---------- */

	static VillageMainUICallbacks MainUI { get { return (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks)); } }

	/// <summary>The magic tree button of the main UI opens its page.</summary>
	static MagicTreeUICallbacks OpenMagicTree()
	{
		Assert.True(GameObject.Find("MagicTreeBtn").GetComponent<UIButton>().Click());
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

	/// <summary>The magic cloth button of the main UI opens its page on the sets of the avatar's gender, the preview standing in the avatar's look.</summary>
	static MagicClothUICallbacks OpenMagicCloth()
	{
		Assert.True(GameObject.Find("MagicClothBtn").GetComponent<UIButton>().Click());
		MagicClothUICallbacks page = MainUI.MagicCloth_loader.loadedPage.GetComponent<MagicClothUICallbacks>();
		AvatarObject preview = page.avatarObject.previewAvatar;
		// Waits for the preview avatar to exist and finish loading, as well as for input to be
		// unblocked.
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked && preview.AvatarGameObject != null && !preview.Loading, 5));
		Frames(2);
		return page;
	}

	static CaseController SetRow(MagicClothUICallbacks page, int set)
	{
		// Single throws unless exactly one row shows the set, so this also checks that the list
		// holds the set just once.
		return Enumerable.Range(0, page.magicClothsScroll.Count).Select(i => page.magicClothsScroll.GetItem(i).gameObject.GetComponent<CaseController>()).Single(r => r.Item.iid == set);
	}

	/// <summary>A set chosen on the page and its mix step shown by the set panel's next step button.</summary>
	static MagicClothMixController MixStep(MagicClothUICallbacks page, int set)
	{
		Assert.True(SetRow(page, set).mainBtn.Click());
		Press(page, "ClothPanels/SetPanel/NextStepBtn");
		// The next step must land on the mix panel; callers then use the page's MixController.
		Assert.Same(page.Mix_panel, page.panelmanager.CurrentPanel);
		return page.MixController;
	}

	/// <summary>The mix step's sewing slot opens the tool panel, where the named kit is taken.</summary>
	static void SewingKit(MagicClothMixController mix, string kit)
	{
		Press(mix, "SelectToolBtn");
		// The tool panel must open on the first press and close once a kit is taken.
		Assert.True(mix.IsSelectToolOpened);
		Press(mix, "ToolPanels/ToolPanel/" + kit);
		Assert.False(mix.IsSelectToolOpened);
	}

	/// <summary>The player's inventory as the server holds it, with magic trees and seeds as "{id},{count}" pairs and bag items so.</summary>
	static string Magics(string magics, string bags = "", string clothes = "")
	{
		// Bags, clothes and magics take the pairs, while collects and inventory stay empty with 3
		// slots; Magics("410,2") gives magics items [{"id":410,"ct":2}] with empty bags and
		// clothes.
		return "{\"bags\":{\"items\":[" + Pairs(bags) + "]},\"clothes\":{\"items\":[" + Pairs(clothes) + "]},\"magics\":{\"items\":[" + Pairs(magics) + "]},"
			+ "\"collects\":{\"cols\":[]},\"inventory\":{\"slot\":3,\"items\":[]}}";
	}

	static string Pairs(string pairs)
	{
		// Empty entries are dropped, so an empty string gives an empty array, and each pair must
		// hold a comma because p.Split(',')[1] is read; "400,1;401,1" becomes
		// {"id":400,"ct":1},{"id":401,"ct":1}.
		return string.Join(",", pairs.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => "{\"id\":" + p.Split(',')[0] + ",\"ct\":" + p.Split(',')[1] + "}"));
	}
}
