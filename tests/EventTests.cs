using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The village's events: the event queue (EventSequenceManager) holding a level-up until its bonus is taken, the tutor
/// message box paging through a mission's explanation for the tutorial, and the event button's address (ReqGetEventInfo)
/// at the village start and on resume, the event button opening it.
/// </summary>
public class EventTests : EngineTestBase, IDisposable
{
	/// <summary>
	/// A new test-class instance is built for each test, so every test gets its own server, and
	/// Dispose stops it afterwards.
	/// </summary>
	readonly StandInServer server_ = new StandInServer();

	/// <summary>
	/// Hides the base Dispose with new. The server is stopped and the account data's Refresh_DK
	/// runs before the base cleanup, so the next test does not see this test's account values.
	/// </summary>
	public new void Dispose()
	{
		server_.Dispose();
		AccountDataStore.accountData.Refresh_DK();
		base.Dispose();
	}

	// The tutor message box as the main UI holds it.
	static TutorMessegeHandler TutorBox()
	{
		Assert.NotNull(TutorMessegeHandler.instance);
		return TutorMessegeHandler.instance;
	}

	/// <summary>
	/// Pages the tutor forward through its Next button found by path, and fails the test if the
	/// click is not taken.
	/// </summary>
	static void Next(TutorMessegeHandler tutor)
	{
		Assert.True(tutor.transform.Find("TutorPanels/TutorPanel/TutorNextBtn").GetComponent<UIButton>().Click());
	}

	[Fact]
	public void LevelUpHoldsTheQueueUntilItsBonusIsTakenThenTheQueuedFinishRuns()
	{
		StartToVillage(server_);
		TutorMessegeHandler tutor = TutorBox();
		AccountDataStore.accountData.Exp = 45;
		EventBroadCaster.instance.CheckLevelUp();
		EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.TodoFinish, 2);

		Assert.True(Until(() => GameObject.Find("Confirm_LevelupBonus") != null, 10));
		Frames(5);
		Assert.Equal(EventSequenceManager.EventSeqType.LevelUp, EventSequenceManager.instance.CurrentEvent.type);
		Assert.True(Shown<GeneralRewardConfirmController>("Confirm_LevelupBonus").yesBtn.Click());
		Assert.False(ConfirmWidgetManager.instance.IsShowing);
		Assert.True(Until(() => !EventSequenceManager.instance.IsActive, 10));

		Assert.True(tutor.Completed);
	}

	[Fact]
	public void ARunningTutorialMissionShowsTheTutorWhoPagesThroughItsExplanationBeforeItEnds()
	{
		server_.Reply("ReqTodoList", "{\"tdlist\":{\"todos\":[{\"tid\":\"t4\",\"todoid\":4,\"seq1\":0,\"seq2\":0,\"seq3\":0}]}}");
		StartToVillage(server_);
		TutorMessegeHandler tutor = TutorBox();
		Assert.True(Until(() => TutorialSequenceManager.instance.IsActive && tutor.panelManager.CurrentPanel == tutor.panel, 10));
		Assert.Equal("마을에 온 걸 환영해!", tutor.msg.Text);
		Assert.Equal(8, tutor.faceRoot.layer);
		// Each Next click replaces the message and changes which tutor face root sits on layer 8.
		// The third click ends the explanation.
		Next(tutor);
		Assert.Equal("밭과 동물을 눌러서 돌봐 줘.", tutor.msg.Text);
		Assert.Equal(8, tutor.happyRoot.layer);
		Next(tutor);
		Assert.Equal("먼저 당근부터 심어 보자!", tutor.msg.Text);
		Assert.True(TutorialSequenceManager.instance.IsActive);
		Next(tutor);
		// Two frames let the sequence wind down after its last page before its state is read.
		Frames(2);

		Assert.True(tutor.Completed);
		Assert.False(TutorialSequenceManager.instance.IsActive);
		Assert.Equal(1001, TutorialSequenceManager.instance.WaitingConBaseNumber);
		// Finishing the explanation reports the mission's progress once, carrying its tid t4.
		Assert.True(Until(() => server_.Requests("ReqTodoProgress", 0).Length == 1, 5));
		Assert.Contains("tid=t4", server_.Requests("ReqTodoProgress")[0]);
	}

	[Fact]
	public void EventAddressShowsTheEventButtonThatOpensItAndAnEmptyOneOnResumeHidesIt()
	{
		// The reply carries the address with escaped slashes. The asserts below expect main.Url to
		// hold the plain address.
		server_.Reply("ReqGetEventInfo", "{\"event_info\":{\"url\":\"http:\\\\/\\\\/event.example\\\\/spring\"}}");
		StartToVillage(server_);
		VillageMainUICallbacks main = EventBroadCaster.instance.RefMainUI;
		Assert.True(Until(() => main.Url != string.Empty, 5));
		Assert.Equal("http://event.example/spring", main.Url);
		Assert.Equal(8, main.webViewBtn.gameObject.layer);
		Assert.True(main.webViewBtn.Click());
		WebViewObject page = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject));
		Assert.Equal("http://event.example/spring", page.url);
		Assert.True(page.visible);

		server_.Reply("ReqGetEventInfo", "{\"event_info\":{\"url\":\"\"}}");
		// OnApplicationPause(false) plays the part of a resume. The reply set just above has an
		// empty url, so the second ReqGetEventInfo empties Url and the button's layer drops to 0.
		main.SendMessage("OnApplicationPause", false);
		Assert.True(Until(() => main.Url == string.Empty, 5));

		Assert.Equal(0, main.webViewBtn.gameObject.layer);
		Assert.Equal(2, server_.Requests("ReqGetEventInfo").Length);
	}
}
