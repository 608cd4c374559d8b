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
		server_.Reply("ReqAchieveList", "{\"aclist\":{\"acs\":[{\"acid\":1,\"cur\":10,\"max\":10,\"status\":0},{\"acid\":2,\"cur\":3,\"max\":5,\"status\":0}]}}");
		OpenTodo();
		page_.OnClick_TabAchieve();
		Assert.True(Until(() => page_.achieve_scroll.Count == 3 && !InputDataManagerReal.instance.IsBlocked, 5));
		AchieveController reached = Row(0), open = Row(1);
		Assert.Equal("10/10", reached.count.Text);
		Assert.True(reached.ActiveComplete);

		open.completeBtn.Click();
		reached.completeBtn.Click();
		Assert.True(Until(() => server_.Requests("ReqAchieveComplete").Length > 0, 5));
		Assert.Contains("acid=1 cur=10", server_.Requests("ReqAchieveComplete").Single());
		Assert.False(reached.ActiveComplete);
		Assert.Equal(8, reached.completeMark.layer);
	}

	AchieveController Row(int index) { return page_.achieve_scroll.GetItem(index).gameObject.GetComponent<AchieveController>(); }

	void OpenTodo()
	{
		StartToVillage(server_);
		VillageMainUICallbacks ui = (VillageMainUICallbacks)Object.FindObjectOfType(typeof(VillageMainUICallbacks));
		ui.OnClick_Todo();
		page_ = ui.Todo_loader.loadedPage.GetComponent<TodoUICallbacks>();
		Frames(2);
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
	}
}
