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
			DayBonusSeen();
			PlaceableObjectCrop rotten = (PlaceableObjectCrop)Placed("2");
			StateRotSelectWidget_handler select = RotSelect(rotten);
			select.panelManager.transform.Find("SelectPanel/CleanBtn").GetComponent<UIButton>().Click();
			Assert.True(Until(() => rotten == null, 10));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=1001", Sent(server, "ReqObjClean"));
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
			DayBonusSeen();
			PlaceableObjectCrop rotten = (PlaceableObjectCrop)Placed("2");
			server.Reply("ReqObjRevive", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Fruition, 3600)
				+ ",\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":9,\"sa\":0,\"srt\":300}}");
			StateRotSelectWidget_handler select = RotSelect(rotten);
			Assert.Equal("1", select.needStar.Text);
			select.panelManager.transform.Find("SelectPanel/ReviveBtn").GetComponent<UIButton>().Click();
			Assert.True(Until(() => rotten.mode == PlaceableObject.Mode.Scheduled && server.Requests("ReqObjRevive", 0).Length == 1, 10));
			Assert.Contains("objid=2 vid=" + NetworkHandler.instance.CID + " iid=1001", Sent(server, "ReqObjRevive"));
			Assert.Equal(TaskHelper.State.Fruition, rotten.taskStateProcessor.state_);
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
			DayBonusSeen();
			AccountDataStore.accountData.Star = 0;
			PlaceableObjectCrop rotten = (PlaceableObjectCrop)Placed("2");
			RotSelect(rotten).panelManager.transform.Find("SelectPanel/ReviveBtn").GetComponent<UIButton>().Click();
			Assert.True(Until(() => EventBroadCaster.instance.RefMainUI.Market_loader.loadedPage != null, 5));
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
			DayBonusSeen();
			server.Reply("ReqObjInstant", "{\"seed\":{\"ctick\":{ctick}},\"obj_stat\":" + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Fruition, 3600)
				+ ",\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":7,\"sa\":0,\"srt\":300}}");
			PlaceableObjectCrop growing = (PlaceableObjectCrop)Placed("2");
			InstantGrowButton(growing, "3").Click();
			Frames(1);
			GameObject.Find("Confirm_Unlock").GetComponent<ConfirmController>().yesBtn.Click();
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
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Growing, 7300), ""));
			StartToVillage(server);
			DayBonusSeen();
			AccountDataStore.accountData.Star = 2;
			PlaceableObjectCrop growing = (PlaceableObjectCrop)Placed("2");
			InstantGrowButton(growing, "3").Click();
			Frames(1);
			Assert.Null(GameObject.Find("Confirm_Unlock"));
			GameObject.Find("Confirm_UnlockWarning").GetComponent<ConfirmController>().yesBtn.Click();
			Assert.True(Until(() => EventBroadCaster.instance.RefMainUI.Market_loader.loadedPage != null, 5));
			Assert.Empty(server.Requests("ReqObjInstant", 0));
			Assert.Equal(TaskHelper.State.Growing, growing.taskStateProcessor.state_);
		}
	}

	/* ---------- helpers ---------- */

	/// <summary>A tap on a rotten crop brings in its select widget's choice panel.</summary>
	static StateRotSelectWidget_handler RotSelect(PlaceableObjectCrop crop)
	{
		Tap(crop);
		StateRotSelectWidget_handler select = crop.placeableWidgetController.CurrentWidget.RefGameObject.GetComponent<StateRotSelectWidget_handler>();
		Assert.Same(select.selectPanel, select.panelManager.CurrentPanel);
		return select;
	}

	/// <summary>A tap on a growing crop shows its timed widget with the instant-grow button at its star price.</summary>
	static UIButton InstantGrowButton(PlaceableObjectCrop crop, string price)
	{
		Tap(crop);
		MojoHandler mojo = null;
		Assert.True(Until(() => crop.placeableWidgetController.CurrentTimedWidget != null
			&& (mojo = crop.placeableWidgetController.CurrentTimedWidget.RefGameObject.GetComponentInChildren<MojoHandler>()) != null && mojo.starPrice.Text == price, 5));
		return mojo.btn;
	}
}
