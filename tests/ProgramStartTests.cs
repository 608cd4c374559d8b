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
			server.Reply("ReqLoginNew", "{\"notibundle\":{\"noti\":[{\"errlv\":1,\"num\":7,\"msg\":\"refused\"}]}}");
			Host.Start();
			Assert.True(Until(() => GameObject.Find("Confirm_GeneralError") != null, 30));
			Frames(30);
			ConfirmController dialog = GameObject.Find("Confirm_GeneralError").GetComponent<ConfirmController>();
			Assert.Contains("(Err.[1] Id.[7])", dialog.msg_.Text);
			Assert.False(NetworkHandler.instance.Connected);
			Assert.Equal("Scene_Base", Application.loadedLevelName);
		}
	}
}
