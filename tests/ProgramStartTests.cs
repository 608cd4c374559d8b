/*
 * Runs the program's start from Host.Start against the game server and checks how the login reply
 * decides what follows. A plain reply connects and loads the village, and a notice with errlv 1 or
 * 2 opens the Confirm_GeneralError dialog. An errlv 0 notice neither connects nor throws. Replies
 * are set with server.Reply before the start, and the server's request log counts how often each
 * protocol was sent.
 */
using UnityEngine;
using Xunit;

/// <summary>The program's start as the host runs it: StartSceneLoader to a connected NetworkHandler and a loaded village.</summary>
public class ProgramStartTests : EngineTestBase
{
	[Fact]
	public void StartLogsInAsGuestAndLoadsTheVillage()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			Assert.True(NetworkHandler.instance.Connected);
			Assert.Single(server.Requests("ReqLoginNew"));
			Assert.Equal("PetusVillage", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AnErrorNoticeInTheLoginReplyOpensTheCriticalDialogInsteadOfConnecting()
	{
		using (StandInServer server = new StandInServer())
		{
			// A notice with errlv 1 and num 7 replaces the login reply; the dialog must carry both
			// numbers as "(Err.[1] Id.[7])" while the program stays in Scene_Base, unconnected.
			server.Reply("ReqLoginNew", "{\"notibundle\":{\"noti\":[{\"errlv\":1,\"num\":7,\"msg\":\"refused\"}]}}");
			Host.Start();
			Assert.True(Until(() => GameObject.Find("Confirm_GeneralError") != null, 30));
			// Thirty more frames after the dialog appears, so the checks below are made once the
			// start has had time to go on past it.
			Frames(30);
			ConfirmController dialog = GameObject.Find("Confirm_GeneralError").GetComponent<ConfirmController>();
			Assert.Contains("(Err.[1] Id.[7])", dialog.msg_.Text);
			Assert.False(NetworkHandler.instance.Connected);
			Assert.Equal("Scene_Base", Application.loadedLevelName);
		}
	}

	/// <summary>
	/// An errlv 0 notice with an empty message, used here both as a login reply and as a clock
	/// reply.
	/// </summary>
	const string SilentNotice = "{\"notibundle\":{\"noti\":[{\"errlv\":0,\"num\":1,\"msg\":\"\"}]}}";

	[Fact]
	public void AResumeWhoseClockReplyIsASilentNoticeGivesTheInputBack()
	{
		using (StandInServer server = new StandInServer())
		{
			StartToVillage(server);
			// Set only after the village has loaded, so only the resume's ReqCurTick gets the
			// notice; clearing the log lets the wait below count that one request alone.
			server.Reply("ReqCurTick", SilentNotice);
			server.ClearRequests();
			// Unity sends OnApplicationPause with false when the app resumes; sending it by hand
			// starts the resume's clock request.
			NetworkHandler.instance.SendMessage("OnApplicationPause", false);
			// A wait of 0 makes Requests look once, so Until does the retrying over frames.
			Assert.True(Until(() => server.Requests("ReqCurTick", 0).Length == 1, 10));
			Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		}
	}

	[Fact]
	public void ASilentNoticeInTheLoginReplyLeavesTheLoginUnconnectedWithoutAThrow()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqLoginNew", SilentNotice);
			using (ConsoleLog log = new ConsoleLog())
			{
				Host.Start();
				Assert.True(Until(() => server.Requests("ReqLoginNew", 0).Length == 1, 30));
				Frames(10);
				Assert.DoesNotContain("Exception", log.Text);
			}
			Assert.False(NetworkHandler.instance.Connected);
		}
	}

	[Fact]
	public void AMaintenanceNoticeOnTheTitleStartsItAgainOnYesAndTheLoginGoesOnToTheVillage()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqLoginNew", "{\"notibundle\":{\"noti\":[{\"errlv\":2,\"num\":3,\"msg\":\"maintenance\"}]}}");
			// Serves the village data list from the repository's reply file so the login after the
			// restart can reach a complete village.
			server.Serve("ReqVillageDataList.json", System.IO.File.ReadAllText(StandInServer.RepoFile("host/replies/ReqVillageDataList.json")));
			Host.Start();
			ConfirmController dialog = Shown<ConfirmController>("Confirm_GeneralError");
			Assert.Equal(LanguagePack.Lang.MsgString(MessageNumber.kNOTIC_SERVER_MAINTENANCE), dialog.msg_.Text);
			// Deleting the reply file takes the maintenance notice away, so the login after Yes
			// gets the server's normal reply; that is why two login requests are counted at the
			// end.
			System.IO.File.Delete(System.IO.Path.Combine(server.RepliesDir, "ReqLoginNew.json"));

			Assert.True(dialog.yesBtn.Click());
			Assert.True(Until(() => NetworkHandler.instance != null && NetworkHandler.instance.Connected, 60));
			TodaysBonusSeen();
			Assert.True(Until(() => VillageInitializer.instance != null && VillageInitializer.instance.Complete, 60));
			Assert.Equal(2, server.Requests("ReqLoginNew").Length);
		}
	}
}
