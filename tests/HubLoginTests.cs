using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Hub logins from the title screen's controls (BaseLoginHandlerWithHub: the typed member login and the logout, a refused
/// one, the guest account resumed at start) and the two other hub login screens, TouchLoginHandler and LoginHandler_hub.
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

	// The program's start up to the title screen, the host's guest and start taps withheld so the test's own presses decide.
	static BaseLoginHandlerWithHub TitleScreen()
	{
		Host.Start();
		Assert.True(Until(() => BaseLoginHandlerWithHub.instance != null, 20));
		typeof(Host).GetField("guest_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Host).GetField("start_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return BaseLoginHandlerWithHub.instance;
	}

	/// <summary>The program's start through the title's member login: the ID login pressed, a hub ID and password typed into the phone's fields, the login pressed.</summary>
	static BaseLoginHandlerWithHub MemberLogin(string id)
	{
		BaseLoginHandlerWithHub login = TitleScreen();
		Assert.True(Until(() => On(login, login.touchTheScreenPanel), 20));
		Press(login.touchTheScreenPanel, "PressId");
		Assert.True(Device.MainActivity.TypeText(0, id));
		Assert.True(Device.MainActivity.TypeText(1, "secret"));
		Press(login.galrarexHubLoginPanel, "ConnectHub");
		return login;
	}

	/// <summary>The member login's start pressed once connected, up to the loaded village of that account.</summary>
	internal static void MemberToVillage(string id)
	{
		BaseLoginHandlerWithHub login = MemberLogin(id);
		Assert.True(Until(() => NetworkHandler.instance.Connected && !UIManager.InputLocked, 20));
		TodaysBonusSeen();
		Press(login.gameStartPanel, "Join");
		Assert.True(Until(() => VillageInitializer.instance != null && VillageInitializer.instance.Complete, 60));
	}

	static bool On(BaseLoginHandlerWithHub login, UIPanel panel) { return login.mainPanelManager.CurrentPanel == panel; }

	[Fact]
	public void TypedMemberLoginConnectsAsAMemberAndTheStartPanelsLogoutReturnsToTheAccessPanel()
	{
		using (StandInServer server = new StandInServer())
		{
			BaseLoginHandlerWithHub login = MemberLogin("mira");
			Assert.True(Until(() => NetworkHandler.instance.Connected, 20));

			string request = Assert.Single(server.Requests("ReqLoginNew"));
			Assert.Contains("uid=" + GalrarexHub.HubGetUniqueUserID(), request);
			Assert.Contains("type=1", request);
			Assert.Equal("mira", DRATADEXHubAndroid.currentUser.user_name);
			Assert.Equal(1, PlayerPrefs.GetInt("Last_Login"));
			Assert.True(On(login, login.gameStartPanel));

			Assert.True(Until(() => !UIManager.InputLocked, 20));
			Press(login.gameStartPanel, "UserLogout");
			Assert.True(Until(() => On(login, login.selectAccessPanel), 20));
			Assert.False(GalrarexHub.HubIsLogin());
		}
	}

	[Fact]
	public void ARefusedIdShowsItsMessageAndThePopupsOkBringsBackTheIdFields()
	{
		using (StandInServer server = new StandInServer())
		{
			BaseLoginHandlerWithHub login = MemberLogin(string.Empty);
			Assert.True(Until(() => On(login, login.errPopUp_Invalid) && login.messageErr.Text == LanguagePack.Lang.MsgString(42), 20));
			Assert.NotEmpty(login.messageErr.Text);
			Assert.False(Device.MainActivity.TypeText(0, "mira"));

			Press(login.errPopUp_Invalid, "PopUp_Err_Invalid_Btn");
			Assert.True(Until(() => On(login, login.galrarexHubLoginPanel) && Device.MainActivity.TypeText(0, "mira"), 20));
			Press(login.galrarexHubLoginPanel, "Closed_PressId");
			Assert.True(On(login, login.selectAccessPanel));
			Assert.False(Device.MainActivity.TypeText(0, "mira"));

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
