using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Todo and achievements: the todo page the village's main UI opens (TodoUICallbacks), sent to the stand-in game server.</summary>
public class TodoTests : EngineTestBase, IClassFixture<StandInServer>
{
	readonly StandInServer server_;
	TodoUICallbacks page_;

	public TodoTests(StandInServer server)
	{
		server_ = server;
		server_.ClearReplies();
		server_.ClearRequests();
	}

	[Fact]
	public void TheAchievementTabListsEveryAchievementAndCompletesAReachedOne()
	{
		// Three achievements: acid 1 at 10/10 and acid 3 at 23/20 are reached, acid 2 at 3/5 is
		// not; the count text shows cur/max even when cur passes max.
		server_.Reply("ReqAchieveList", "{\"aclist\":{\"acs\":[{\"acid\":1,\"cur\":10,\"max\":10,\"status\":0},{\"acid\":2,\"cur\":3,\"max\":5,\"status\":0},{\"acid\":3,\"cur\":23,\"max\":20,\"status\":0}]}}");
		OpenTodo();
		Assert.True(page_.transform.Find("AchieveTab").GetComponent<UIPanelTab>().Click());
		Assert.True(Until(() => page_.achieve_scroll.Count == 3 && !InputDataManagerReal.instance.IsBlocked, 5));
		AchieveController reached = Row(0), open = Row(1);
		Assert.Equal("10/10", reached.count.Text);
		Assert.True(reached.ActiveComplete);
		Assert.Equal("23/20", Row(2).count.Text);
		Assert.True(Row(2).ActiveComplete);

		// The unreached row is clicked first, yet Single expects only acid 1's request with
		// cur=10, so that click sends nothing.
		open.completeBtn.Click();
		reached.completeBtn.Click();
		Assert.True(Until(() => server_.Requests("ReqAchieveComplete", 0).Length > 0, 5));
		Assert.Contains("acid=1 cur=10", server_.Requests("ReqAchieveComplete").Single());
		Assert.False(reached.ActiveComplete);
		Assert.Equal(8, reached.completeMark.layer);
	}

	[Fact]
	public void ATodoIsListedCountsAHarvestAndCompletesWithItsReward()
	{
		server_.Reply("ReqTodoList", "{\"tdlist\":{\"todos\":[{\"tid\":\"t2\",\"todoid\":2,\"seq1\":1,\"seq2\":1,\"seq3\":1,\"tv1\":2,\"tv2\":1}]}}");
		OpenTodo();
		Assert.Equal(1, page_.todo_scroll.Count);
		TodoInvenItem todo = Assert.Single(TodoInventory.instance.DoingList);

		TodoInventory.instance.CheckProgress(TodoCompleteType.HarvestObject, MarketDataInterface.GetGeneralItem(1001));
		Assert.True(Until(() => server_.Requests("ReqTodoProgress", 0).Length == 1 && !TodoInventory.instance.IsProcessingTodoid(2, 1), 5));
		Assert.Contains("tid=t2", server_.Requests("ReqTodoProgress")[0]);
		Assert.Equal(3, todo.info.tv1);

		// Set only now, after the progress, so this reply serves the completion sent by the
		// popup's yes; its reward item 5101 must then reach the bag.
		server_.Reply("ReqTodoComplete", "{\"tdinfo\":{\"tid\":\"t2\",\"todoid\":2},\"rewards\":{\"exp\":0,\"money\":0,\"items\":[5101],\"stamina\":0,\"star\":0},\"nexttds\":{\"todoids\":[]}}");
		Assert.True(Shown<TodoConfirmController>("Todo_CompletePopup").yesBtn.Click());
		Assert.True(Until(() => BagsInventory.instance.GetBagItem(5101) != null, 5));
		Assert.Contains("tid=t2", server_.Requests("ReqTodoComplete").Single());
		Assert.Empty(TodoInventory.instance.DoingList);
		Close(page_);
	}

	[Fact]
	public void AHarvestReportTheServerRefusesLetsTheNextHarvestBeReported()
	{
		server_.Reply("ReqTodoList", "{\"tdlist\":{\"todos\":[{\"tid\":\"t2\",\"todoid\":2,\"seq1\":1,\"seq2\":1,\"seq3\":1,\"tv1\":0,\"tv2\":1}]}}");
		// Every progress report is refused with an errlv 0 notice; the second harvest must still
		// send a request, so the refusal does not leave the step marked as processing.
		server_.Reply("ReqTodoProgress", "{\"notibundle\":{\"noti\":[{\"errlv\":0,\"num\":1,\"msg\":\"refused\"}]}}");
		OpenTodo();
		GeneralItem crop = MarketDataInterface.GetGeneralItem(1001);
		TodoInventory.instance.CheckProgress(TodoCompleteType.HarvestObject, crop);
		Assert.True(Until(() => server_.Requests("ReqTodoProgress", 0).Length == 1 && !TodoInventory.instance.IsProcessingTodoid(2, 1), 5));

		TodoInventory.instance.CheckProgress(TodoCompleteType.HarvestObject, crop);
		Assert.True(Until(() => server_.Requests("ReqTodoProgress", 0).Length == 2 && !TodoInventory.instance.IsProcessingTodoid(2, 1), 5));
	}

	[Fact]
	public void AStepIsUnlockedWithStarsAndNotWithTooFew()
	{
		server_.Reply("ReqTodoList", "{\"tdlist\":{\"todos\":[{\"tid\":\"t2\",\"todoid\":2,\"seq1\":1,\"seq2\":1,\"seq3\":1,\"tv2\":1}]}}");
		OpenTodo();
		TodoInvenItem todo = TodoInventory.instance.DoingList.Single();
		int price = todo.UnlockPrice(1);
		AccountDataStore.accountData.Star = price - 1;
		Unlock(1);
		Until(() => false, 0.3);
		Assert.Empty(server_.Requests("ReqTodoUnlock"));

		// Exactly the price is enough: the same steps now send one unlock request for t2.
		AccountDataStore.accountData.Star = price;
		Unlock(1);
		Assert.True(Until(() => server_.Requests("ReqTodoUnlock", 0).Length == 1, 5));
		Assert.Contains("tid=t2", server_.Requests("ReqTodoUnlock")[0]);
	}

	/// <summary>The todo row's detail popup (todo 2's mission title, finish message and the check mark of its second goal, the one done), its unlock button for a step, then yes on the unlock confirm.</summary>
	void Unlock(int step)
	{
		page_.todo_scroll.GetItem(0).gameObject.GetComponent<TodoSlot>().mainBtn.Click();
		TodoConfirmController detail = Shown<TodoConfirmController>("Todo_DetailPopup");
		Assert.Equal("수확의 시간", detail.title_.Text);
		Assert.Equal("풍성한 수확이에요!", detail.rewardMsg.Text);
		Assert.Equal(new[] { 0, 8, 0 }, new[] { detail.checkComplete1, detail.checkComplete2, detail.checkComplete3 }.Select(check => check.gameObject.layer));
		(step == 1 ? detail.unlockBtn1 : step == 2 ? detail.unlockBtn2 : detail.unlockBtn3).Click();
		Shown<TodoUnlockConfirmController>("Confirm_TodoUnlock").yesBtn.Click();
		Frames(2);
	}

	[Fact]
	public void TheQuickSlotsShowTheVillagesTodosAndACompletedOneLeaves()
	{
		server_.Reply("ReqTodoList", "{\"tdlist\":{\"todos\":[{\"tid\":\"t2\",\"todoid\":2,\"seq1\":1,\"seq2\":1,\"seq3\":1,\"tv1\":3,\"tv2\":1}]}}");
		StartToVillage(server_);
		TodoQuickSlotHandler slots = (TodoQuickSlotHandler)Object.FindObjectOfType(typeof(TodoQuickSlotHandler));
		Assert.True(Until(() => slots.mainScroll.Count == 1, 5));
		TodoQuickSlot slot = slots.mainScroll.GetItem(0).gameObject.GetComponent<TodoQuickSlot>();
		Assert.Equal(2, slot.Item.todoid);

		slot.mainBtn.Click();
		Assert.True(Shown<TodoConfirmController>("Todo_CompletePopup").yesBtn.Click());
		// Checked right after yes with no frame run, so the slot leaves before the server answers;
		// the request is awaited afterwards.
		Assert.Equal(0, slots.mainScroll.Count);
		Assert.True(Until(() => server_.Requests("ReqTodoComplete", 0).Length == 1, 5));
	}

	AchieveController Row(int index) { return page_.achieve_scroll.GetItem(index).gameObject.GetComponent<AchieveController>(); }

	void OpenTodo()
	{
		StartToVillage(server_);
		VillageMainUICallbacks ui = (VillageMainUICallbacks)Object.FindObjectOfType(typeof(VillageMainUICallbacks));
		Assert.True(GameObject.Find("TodoBtn").GetComponent<UIButton>().Click());
		page_ = ui.Todo_loader.loadedPage.GetComponent<TodoUICallbacks>();
		Frames(2);
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
	}
}
