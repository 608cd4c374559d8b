/*
 * Drives the village start and friends' interplay end to end. Each test queues canned JSON replies
 * by protocol name on a server, starts the program or reloads a village, and clicks the same
 * buttons a player would. It then checks both the requests the server logged and the account, bag
 * and object state that followed. Replies must be queued before the step that sends their request.
 * VisitFriend, FriendHelp and HelpWidget wrap the friend-village load, the pending-help list and
 * the help widget's buttons that several tests share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Social village jobs: the day's bonus at the village start, a friend's help accepted, a social action in a friend's village.</summary>
public partial class VillageJobsTests
{
	[Fact]
	public void TheFirstVillageStartOfTheDayGivesTheDayBonusAndStampsTheCalendarOnce()
	{
		using (StandInServer server = new StandInServer())
		{
			string[] day = GalrarexHub.GetDeviceDailyData().Split('_');
			// The third underscore-separated field of the device's daily data is taken as today's
			// day. earlier is any other day: 2 when today is 1, else 1. The attend list therefore
			// always holds two distinct days, e.g. today 15 gives [1,15].
			int today = int.Parse(day[2]), earlier = today == 1 ? 2 : 1;
			server.Reply("ReqVillageDataList", VillageData(House, ""));
			// No day is received yet and three day rewards are offered. The rest of the test
			// clicks through three confirm popups, one per reward.
			server.Reply("ReqDayBonusGet", "{\"calendar\":{\"attend\":[" + earlier + "," + today + "],\"recv\":[]},\"dayrewards\":{\"drs\":[{\"bid\":1},{\"bid\":2},{\"bid\":3}]}}");
			Host.Start();
			Assert.True(Until(() => GameObject.Find("Confirm_DailyBonus") != null, 60));
			// The request carries the first five fields of the daily data run together and the
			// sixth as off, exactly as read from the device.
			Assert.Contains("today=" + day[0] + day[1] + day[2] + day[3] + day[4] + " off=" + day[5], Sent(server, "ReqDayBonusGet"));
			DailyBonusCallbacks calendar = (DailyBonusCallbacks)Object.FindObjectOfType(typeof(DailyBonusCallbacks));
			// There is one stamp per attended day in the calendar, two here.
			Assert.Equal(2, calendar.GetComponentsInChildren<UIButtonAnimateControl>().Count(s => s.name == "DailyStamp(Clone)"));
			Assert.Equal(1, BagsInventory.instance.IsAmountItem(1001));
			// The village does not finish initializing while a bonus popup is up; it completes
			// only after the last of the three confirms.
			Assert.False(VillageInitializer.instance.Complete);

			Assert.True(GameObject.Find("Confirm_DailyBonus").GetComponent<BonusConfirmController>().yesBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_DailyBingo") != null, 10));
			// Layer 8 on a display's received mark is how the test tells that reward was marked;
			// each confirm marks the next display.
			Assert.Equal(8, calendar.bonusDisplays[0].receivedMark.layer);
			Assert.True(GameObject.Find("Confirm_DailyBingo").GetComponent<BonusConfirmController>().yesBtn.Click());
			Assert.True(Until(() => GameObject.Find("Confirm_DailyBingo") != null && calendar.bonusDisplays[1].receivedMark.layer == 8, 10));
			// Thirty idle frames check that the village does not complete on its own before the
			// third confirm.
			Frames(30);
			Assert.False(VillageInitializer.instance.Complete);
			Assert.True(GameObject.Find("Confirm_DailyBingo").GetComponent<BonusConfirmController>().yesBtn.Click());
			Assert.True(Until(() => VillageInitializer.instance != null && VillageInitializer.instance.Complete, 10));
			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// this checks that the calendar was destroyed.
			Assert.True(calendar == null);

			SceneLoader.instance.MyVillageReload();
			Assert.True(Until(() => Application.loadedLevelName == "VillageReloader" && VillageInitializer.instance != null && VillageInitializer.instance.Complete, 20));
			// After a reload, the single logged request and the handler's Completed flag show the
			// bonus ran once per day.
			Assert.Single(server.Requests("ReqDayBonusGet"));
			Assert.True(DailyBonusHandler.instance.Completed);
		}
	}

	[Fact]
	public void AFriendsHelpAcceptedIsReplayedWithItsStateAndRewards()
	{
		using (StandInServer server = new StandInServer())
		{
			// Object 2 starts in the Ready state; the pending help listed for it is what the
			// accept and cancel tests act on.
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Ready, 0), ""));
			server.Reply("ReqFractList", FriendHelp("2"));
			// The action reply grants 5 exp, 10 coins and 1 star and moves the crop to Growing
			// with an rtick of 60. The assertions below check that each of these landed.
			server.Reply("ReqFractAction", "{\"fractresults\":{\"fractions\":[{\"type\":1,\"rewards\":{\"exp\":5,\"money\":10,\"items\":[],\"stamina\":0,\"star\":1},"
				+ "\"obj_stat\":" + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Growing, 60) + "}]}}");
			StartToVillage(server);
			PlaceableObjectCrop crop = (PlaceableObjectCrop)Placed("2");
			// Values are read before accepting so the rewards can be checked as differences.
			int exp = AccountDataStore.accountData.Exp, coin = AccountDataStore.accountData.Coin, star = AccountDataStore.accountData.Star;
			Assert.True(HelpWidget("AcceptBtn").Click());
			// Both the single action request and the end of the help scenario are awaited before
			// any state is checked.
			Assert.True(Until(() => server.Requests("ReqFractAction", 0).Length == 1 && !FriendHelpScenarioHandler.instance.IsPlaying, 20));
			// aqid, sidx, cnt and friendid are echoed back from the FriendHelp entry.
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " friendid=777 aqid=q1 sidx=3 cnt=1", Sent(server, "ReqFractAction"));
			Assert.Equal((int)TaskHelper.State.Growing, crop.vilObject.obj_stat.cur_st);
			Assert.Equal(TaskHelper.State.Growing, crop.taskStateProcessor.state_);
			Assert.Equal(exp + 5, AccountDataStore.accountData.Exp);
			Assert.Equal(coin + 10, AccountDataStore.accountData.Coin);
			Assert.Equal(star + 1, AccountDataStore.accountData.Star);
			// The crop drops its pending friend actions once the help is handled.
			Assert.Null(crop.friendActList);
		}
	}

	[Fact]
	public void AFriendsHelpCancelledIsToldToTheServerAndLeavesTheCropAsItWas()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqVillageDataList", VillageData(House + "," + Obj("2", 1001, 4, 6, (int)TaskHelper.State.Ready, 0), ""));
			server.Reply("ReqFractList", FriendHelp("2"));
			StartToVillage(server);
			PlaceableObjectCrop crop = (PlaceableObjectCrop)Placed("2");
			Assert.True(HelpWidget("CancelBtn").Click());
			// A cancel sends ReqFractCancel with the same fields an accept would send, and never
			// an action request; the crop keeps its Ready state.
			Assert.Contains("vid=" + NetworkHandler.instance.CID + " friendid=777 aqid=q1 sidx=3 cnt=1", Sent(server, "ReqFractCancel"));
			Assert.Empty(server.Requests("ReqFractAction", 0));
			Assert.Null(crop.friendActList);
			Assert.Equal(TaskHelper.State.Ready, crop.taskStateProcessor.state_);
		}
	}

	[Fact]
	public void ASocialActionInAFriendsVillageRaisesTheRapportAndGivesItsReward()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			// Two social actions are left today and today's is not done, so the button is expected
			// to work.
			StateFriendActionWidget_handler widget = VisitFriend(server, 2, 0);
			server.Reply("ReqFrvSocialact", "{\"answer\":{\"val\":40,\"str\":\"\"},\"rewards\":{\"exp\":0,\"money\":0,\"items\":[19001],\"stamina\":0,\"star\":0}}");
			Assert.True(widget.action_1.GetComponent<UIButton>().Click());
			// RapAct becomes 1 at the click, before the reply is read; that is the state the
			// refusal test starts from.
			Assert.Equal(1, AccountDataStore.accountData.RapAct);
			Assert.True(Until(() => GameObject.Find("Confirm_RapportExp") != null && !SocialActionManager.instance.InProgress, 20));
			Assert.Contains("friendid=777 fvid=777 actid=1", Sent(server, "ReqFrvSocialact"));
			Assert.True(Until(() => BagsInventory.instance.IsAmountItem(19001) == 1, 5));
			Assert.True(GameObject.Find("Confirm_RapportExp").GetComponent<ConfirmController>().yesBtn.Click());
			// SocialExp takes the answer's val of 40 once the rapport popup is confirmed, and
			// RemainSocial drops from 2 to 1.
			Assert.Equal(40, AccountDataStore.accountData.SocialExp);
			Assert.Equal(1, AccountDataStore.accountData.RemainSocial);
		}
	}

	[Fact]
	public void ASocialActionIsRefusedOnceTodaysIsDone()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			StateFriendActionWidget_handler widget = VisitFriend(server, 1, 1);
			// With rapAct 1, Click reports false. Five frames later no request has been sent and
			// no action is in progress.
			Assert.False(widget.action_1.GetComponent<UIButton>().Click());
			Frames(5);
			Assert.Empty(server.Requests("ReqFrvSocialact", 0));
			Assert.False(SocialActionManager.instance.InProgress);
		}
	}

	/// <summary>The friend 777's village visited, with the social actions left today and whether today's is done; the widget over the friend's avatar.</summary>
	static StateFriendActionWidget_handler VisitFriend(StandInServer server, int remainSocial, int rapAct)
	{
		// The friend's village is also loaded from a ReqVillageDataList reply, here holding only
		// the house.
		server.Reply("ReqVillageDataList", VillageData(House, ""));
		// rapcnt and rapact carry the two arguments into the friend info reply.
		server.Reply("ReqFrvInfo", "{\"frvinfo\":{\"vid\":777,\"fact\":0,\"fpow\":0,\"aqcnt\":0,\"aqoid\":[],\"aqtype\":[],\"rapexp\":10,\"rapcnt\":" + remainSocial + ",\"rapact\":" + rapAct + "}}");
		SceneLoader.instance.FreindVillageReload(777);
		Assert.True(Until(() => Application.loadedLevelName == "VillageReloader" && VillageInitializer.instance != null && VillageInitializer.instance.Complete, 20));
		// Two more frames pass after the village completes, before the widget is read.
		Frames(2);
		return (StateFriendActionWidget_handler)VillageInitializer.instance.FuckingFriendWidget;
	}

	/// <summary>The server's list of friends' helps waiting on my village: Nell's help on one object.</summary>
	static string FriendHelp(string objid)
	{
		// There is one pending help, of type 1, on the given object from friend 777. Its aqid,
		// sidx and cnt are what accept and cancel echo in their requests.
		return "{\"fractlist\":{\"fracts\":[{\"aqid\":\"q1\",\"sidx\":3,\"cnt\":1,\"oids\":[\"" + objid + "\"],\"types\":[1],\"friendid\":777,\"extid\":\"0\",\"fname\":\"Nell\"}]}}";
	}

	/// <summary>A button of the help-accept widget that floats over the helped object.</summary>
	static UIButton HelpWidget(string button)
	{
		// Waits for the widget to exist, then finds the named button by its child path under the
		// widget.
		Assert.True(Until(() => Object.FindObjectOfType(typeof(StateHelpAcceptWidget_handler)) != null, 5));
		return ((StateHelpAcceptWidget_handler)Object.FindObjectOfType(typeof(StateHelpAcceptWidget_handler))).transform.Find(button).GetComponent<UIButton>();
	}
}
