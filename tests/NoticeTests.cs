/*
 * Runs the program from its start against a fresh StandInServer per test to check the title
 * screen's notice list, the patcher's alert and the user agreement. Notice builds one notice row:
 * an id, an always flag, an end time and one text per language, of which only the first is
 * checked.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The title screen's notices (the patcher's alert and the notice list) and the user agreement, from the program's start.</summary>
public class NoticeTests : EngineTestBase
{
	static string Notice(int id, bool always, string toDate, string ko)
	{
		return "[" + id + ",\"" + (always ? "true" : "false") + "\",\"" + toDate + "\",\"" + ko + "\",\"en\",\"de\",\"fr\",\"jp\",\"chh\",\"chs\"]";
	}

	[Fact]
	public void NoticeListShowsAlwaysAndUnseenNoticesOverTheTitleUntilClosedAndRemembersTheNewestId()
	{
		using (StandInServer server = new StandInServer())
		{
			// Notice 3 has expired; 4 is not always shown and is no newer than the stored
			// Notice_ID of 4, so it counts as seen. 1 is always shown and 5 is new, giving
			// "always\nnew\n", and the stored id rises to the newest, 5.
			server.Serve("patch/Notice.txt", "{\"notice\":{\"msgs\":[" + Notice(3, true, "2000-01-01 00:00:00", "expired") + ","
				+ Notice(4, false, "2999-01-01 00:00:00", "seen") + "," + Notice(1, true, "2999-01-01 00:00:00", "always") + ","
				+ Notice(5, false, "2999-01-01 00:00:00", "new") + "]}}");
			GalrarexHub.setNoticeStr(null);
			PlayerPrefs.SetInt("Notice_ID", 4);

			StartToVillage(server, () =>
			{
				NoticeCallbacks notice = null;
				Assert.True(Until(() => (notice = (NoticeCallbacks)UnityEngine.Object.FindObjectOfType(typeof(NoticeCallbacks))) != null, 60));
				Host.Step();
				Assert.Equal("always\nnew\n", notice.noticeText.Text);
				Press(notice, "CloseBtn");
				Host.Step();
				Assert.True(notice == null);
			});

			Assert.Equal("always\nnew\n", GalrarexHub.noticeStr);
			Assert.Equal(5, PlayerPrefs.GetInt("Notice_ID"));
		}
	}

	[Fact]
	public void ABrokenNoticeListIsSkippedAndTheLoginGoesOn()
	{
		using (StandInServer server = new StandInServer())
		{
			// A body that is not JSON leaves noticeStr null while the login still reaches the
			// village.
			server.Serve("patch/Notice.txt", "<html><body>Internal Server Error</body></html>");
			GalrarexHub.setNoticeStr(null);
			StartToVillage(server);
			Assert.Null(GalrarexHub.noticeStr);
		}
	}

	[Fact]
	public void AlertFromThePatcherStopsTheLoginAndItsButtonOpensTheAlertsAddress()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Serve("dratadex/notice.html", "{\"alertnoti\":{\"msg\":\"Maintenance\",\"level\":1,\"type\":0,\"url\":\"http://notice.example/maint\"}}");
			// Clears any dialogs left open before the program starts.
			while (Device.MainActivity.PressDialogButton(false)) { }
			Host.Start();

			Assert.True(Until(() => Patcher.AlertReceived, 20));
			Assert.True(Until(() => Device.MainActivity.PressDialogButton(false), 20));
			Frames(30);

			Assert.Equal("Maintenance", Patcher.AlertNoti.msg);
			Assert.Equal("http://notice.example/maint", Device.MainActivity.lastUrl_);
			// The alert stops the program before any login request or connection.
			Assert.Empty(server.Requests("ReqLoginNew"));
			Assert.False(NetworkHandler.instance.Connected);
		}
	}

	[Fact]
	public void NewTermsOpenTheAgreementUntilItIsClosed()
	{
		using (StandInServer server = new StandInServer())
		{
			// The patch table lists GlobalTerms at version 2; closing the agreement stores 2, so
			// it is no longer required.
			server.Serve("patch/PatchTable", "{\"$type\":\"DatabaseHolder\",\"content\":[\"ID\\tFileName\\tversion\",\"1\\tGlobalTerms\\t2\"]}");
			server.Serve("patch/GlobalTerms", "terms bundle");
			new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
			new GameObject("Login").AddComponent<LoginHandler>();

			Assert.True(Until(() => GameObject.Find("UserAgreement(Clone)") != null, 20));
			UserAgreementLoader.instance.CloseAgreement();

			Assert.Equal(2, PlayerPrefs.GetInt("OldAgreement"));
			Assert.False(UserAgreementLoader.instance.CheckUserAgreement());
		}
	}
}
