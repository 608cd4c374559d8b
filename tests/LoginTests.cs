using System;
using UnityEngine;
using Xunit;

/// <summary>The Login scene's typed-account login: LoginHandler.Join through NetworkHandler.ConnectLogin to the next scene.</summary>
public class LoginTests : EngineTestBase, IDisposable
{
	// Scenes these tests load through frames alone: the host takes the loaded scene as built, so a later test's frames do not build it.
	public new void Dispose()
	{
		typeof(Host).GetField("level_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, Application.loadedLevel);
		base.Dispose();
	}

	// The Login scene as the host builds it, with the persistent root, run until the patch has handed on to the preloader; then the typed account is joined.
	static void JoinAs(string account)
	{
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		LoginHandler login = Host.Scene("Login", typeof(LoginHandler)).GetComponent<LoginHandler>();
		Assert.True(Until(() => PreLoader.instance != null && PreLoader.instance.transform.Find("VillageScene_Prefab(Clone)") != null, 20));
		login.idField.Text = account;
		login.Join();
	}

	[Fact]
	public void TypedAccountLogsInWithItsSessionAndGoesToTheVillage()
	{
		using (StandInServer server = new StandInServer())
		{
			JoinAs("mira");
			Assert.True(Until(() => NetworkHandler.instance.Connected, 20));
			Frames(2);

			Assert.Contains("account=mira", Assert.Single(server.Requests("ReqLogin")));
			Assert.True(NetworkHandler.instance.CID > 0);
			Assert.Equal("sid" + NetworkHandler.instance.CID, NetworkHandler.instance.MTSID);
			Assert.True(NetworkHandler.instance.AvatarCreated);
			Assert.Equal("PetusVillage", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AccountWithoutAnAvatarGoesToTheAvatarScreen()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqLogin", "{\"seed\":{\"mtsid\":\"sid9\",\"cid\":9},\"login\":{\"tick\":{tick}},\"avatar\":{\"sex\":0}}");
			JoinAs("newcomer");
			Assert.True(Until(() => NetworkHandler.instance.Connected, 20));
			Frames(2);

			Assert.False(NetworkHandler.instance.AvatarCreated);
			Assert.Equal("AvatarSelect", Application.loadedLevelName);
		}
	}
}
