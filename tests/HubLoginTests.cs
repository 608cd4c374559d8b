using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Hub logins from the title screen (BaseLoginHandlerWithHub: the typed member login, a refused one, the guest account
/// resumed at start) and the two other hub login screens, TouchLoginHandler and LoginHandler_hub.
/// The guest tap to the village is ProgramStartTests' path.
/// </summary>
public class HubLoginTests : EngineTestBase, IDisposable
{
	// Scenes these tests load through frames alone: the host takes the loaded scene as built, so a later test's frames do not build it.
	public new void Dispose()
	{
		typeof(Host).GetField("level_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, Application.loadedLevel);
		base.Dispose();
	}

	// The program's start up to the title screen, the host's guest tap withheld so the test's own taps decide.
	static BaseLoginHandlerWithHub TitleScreen()
	{
		Host.Start();
		Assert.True(Until(() => BaseLoginHandlerWithHub.instance != null, 20));
		typeof(Host).GetField("guest_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return BaseLoginHandlerWithHub.instance;
	}

	static bool On(BaseLoginHandlerWithHub login, UIPanel panel) { return login.mainPanelManager.CurrentPanel == panel; }

	[Fact]
	public void TypedMemberLoginConnectsAsAMemberAndIsRememberedForTheNextStart()
	{
		using (StandInServer server = new StandInServer())
		{
			BaseLoginHandlerWithHub login = TitleScreen();
			Assert.True(Until(() => On(login, login.touchTheScreenPanel), 20));

			login.PressId();
			Device.MainActivity.TypeText(0, "mira");
			Device.MainActivity.TypeText(1, "secret");
			login.ConnectHub();
			Assert.True(Until(() => NetworkHandler.instance.Connected, 20));

			string request = Assert.Single(server.Requests("ReqLoginNew"));
			Assert.Contains("uid=" + GalrarexHub.HubGetUniqueUserID(), request);
			Assert.Contains("type=1", request);
			Assert.Equal("mira", DRATADEXHubAndroid.currentUser.user_name);
			Assert.Equal(1, PlayerPrefs.GetInt("Last_Login"));
			Assert.True(On(login, login.gameStartPanel));
		}
	}

	[Fact]
	public void MemberLoginWithoutFieldsOrRefusedByTheHubShowsItsErrorAndSendsNothing()
	{
		using (StandInServer server = new StandInServer())
		{
			BaseLoginHandlerWithHub login = TitleScreen();
			Assert.True(Until(() => On(login, login.touchTheScreenPanel), 20));

			login.ConnectHub();
			Assert.True(On(login, login.errPopUp_Invalid));
			Assert.Equal(LanguagePack.Lang.MsgString(41), login.messageErr.Text);
			Assert.NotEmpty(login.messageErr.Text);

			login.PressId();
			Device.MainActivity.TypeText(0, string.Empty);
			Device.MainActivity.TypeText(1, "secret");
			login.ConnectHub();
			Assert.True(Until(() => On(login, login.errPopUp_Invalid) && login.messageErr.Text == LanguagePack.Lang.MsgString(42), 20));
			Assert.NotEmpty(login.messageErr.Text);
			Frames(10);

			Assert.Empty(server.Requests("ReqLoginNew"));
			Assert.False(PlayerPrefs.HasKey("Last_Login"));
			Assert.False(NetworkHandler.instance.Connected);
		}
	}

	[Fact]
	public void GuestAccountOfTheLastStartIsLoggedInAgainWithoutATap()
	{
		using (StandInServer server = new StandInServer())
		{
			DRATADEXHubAndroid.isHubLogedined = false;
			PlayerPrefs.SetInt("Last_Login", 0);
			BaseLoginHandlerWithHub login = TitleScreen();
			Assert.True(Until(() => On(login, login.gameStartPanel) && NetworkHandler.instance.Connected, 20));

			Assert.Contains("type=0", Assert.Single(server.Requests("ReqLoginNew")));
			Assert.True(On(login, login.gameStartPanel));
			Assert.Equal(0, PlayerPrefs.GetInt("Last_Login"));
		}
	}

	// Frames alone: no scene the code loads gets the host's root scripts.
	static bool FramesUntil(Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); i++)
		{
			Frames(1);
			System.Threading.Thread.Sleep(2);
		}
		return done();
	}

	// The persistent root after its patch, with the hub signed in as a user (the hub's callback object up), as a login scene finds them.
	static void PatchedRootAndHubUser(string user)
	{
		new GameObject("0_NeverDestroyRoot").AddComponent<JustDontDestroy>();
		new GameObject("StartSceneLoader").AddComponent<StartSceneLoader>();
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		Frames(3);
		DontDestroyRoot.StartPatch();
		Assert.True(FramesUntil(() => DontDestroyRoot.Exist && MagicsInventory.instance != null));
		GalrarexHub.HubLogout();
		Frames(2);
		if (user == null) return;
		GalrarexHub.HubLSendUserData(user, "secret");
		GalrarexHub.HubStartLogin();
		Assert.True(FramesUntil(() => GalrarexHub.HubIsLogin()));
	}

	[Fact]
	public void TouchLoginJoinsTheGameWithTheHubsSignedInUser()
	{
		using (StandInServer server = new StandInServer())
		{
			PatchedRootAndHubUser("kai");
			new GameObject("Login").AddComponent<TouchLoginHandler>();
			Assert.True(FramesUntil(() => Application.loadedLevelName == "AvatarSelect" || Application.loadedLevelName == "PetusWorld"));

			Assert.Contains("uid=" + GalrarexHub.HubGetUniqueUserID(), Assert.Single(server.Requests("ReqLoginNew")));
			Assert.True(NetworkHandler.instance.Connected);
			Assert.True(MagicsInventory.instance.Connected);
		}
	}

	[Fact]
	public void HubLoginScreenJoinsWithTheTypedAccount()
	{
		using (StandInServer server = new StandInServer())
		{
			PatchedRootAndHubUser(null);
			LoginHandler_hub login = Host.Scene("Login", typeof(LoginHandler_hub)).GetComponent<LoginHandler_hub>();
			Frames(2);
			login.idField.Text = "lune";
			login.pwField.Text = "secret";
			login.Join();
			Assert.True(FramesUntil(() => NetworkHandler.instance.Connected));

			Assert.Equal("lune", DRATADEXHubAndroid.currentUser.user_name);
			Assert.Contains("type=1", Assert.Single(server.Requests("ReqLoginNew")));
		}
	}
}
