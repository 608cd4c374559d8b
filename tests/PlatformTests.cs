/*
 * Builds the start scene and drives the hub's login through the callback object it sets up, then
 * checks what each answer leaves behind. Each test sends a user with HubLSendUserData, calls
 * HubStartLogin and runs frames so the answer arrives. It then reads back the hub's login state,
 * the current user or BaseLoginHandlerWithHub.isLockedUser, a static flag the tests reset before
 * use. The last test skips the hub and sends the callback message itself.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The sign-in hub's answers from the phone's Java side, handled by the callback object
/// that StartSceneLoader puts under "0_NeverDestroyRoot".
/// </summary>
public class PlatformTests : EngineTestBase
{
	// The start scene: its root that outlives scene loads, and the loader, run until the callback object is up.
	static void StartScene()
	{
		new GameObject("0_NeverDestroyRoot").AddComponent<JustDontDestroy>();
		new GameObject("StartSceneLoader").AddComponent<StartSceneLoader>();
		Frames(3);
	}

	[Fact]
	public void HubLoginFillsTheCurrentUserFromTheHubsPlayerInfo()
	{
		StartScene();
		GalrarexHub.HubLSendUserData("mira", "secret");
		GalrarexHub.HubStartLogin();
		// Checked before any frame has run: the handler answers false here and true only after the
		// frames below, so the hub's answer comes in over frames and not within the call.
		Assert.False(GalrarexHub.HubCallbackHandler());

		Frames(4);

		Assert.True(GalrarexHub.HubCallbackHandler());
		Assert.True(GalrarexHub.HubIsLogin());
		Assert.Equal("mira", DRATADEXHubAndroid.currentUser.user_name);
		Assert.True(GalrarexHub.HubGetUniqueUserID() > 0);
	}

	[Fact]
	public void GenderSetOnTheHubIsReadBackAfterTheNextLogin()
	{
		StartScene();
		GalrarexHub.HubLSendUserData("kai", "secret");
		GalrarexHub.HubStartLogin();
		Frames(4);

		// Sets the gender flag for kai, then logs in again; the flag true is expected back as
		// gender type 1 only after that second login.
		GalrarexHub.HubSetUserAccountInfo(true, "kai");
		Frames(2);
		GalrarexHub.HubLSendUserData("kai", "secret");
		GalrarexHub.HubStartLogin();
		Frames(4);

		Assert.Equal(1, GalrarexHub.HubGetUserGenderType());
	}

	[Fact]
	public void RefusedHubLoginEndsTheRequestWithoutSigningInOrLockingTheUser()
	{
		StartScene();
		// Logging out first means the false HubIsLogin below can only come from this refused
		// login.
		GalrarexHub.HubLogout();
		Frames(2);
		BaseLoginHandlerWithHub.isLockedUser = false;
		using (ConsoleLog log = new ConsoleLog())
		{
			// An empty user name is the refused input; the log must show the hub's invalid-input
			// message and no exception.
			GalrarexHub.HubLSendUserData(string.Empty, "secret");
			GalrarexHub.HubStartLogin();
			Frames(3);

			Assert.True(GalrarexHub.HubCallbackHandler());
			Assert.False(GalrarexHub.HubIsLogin());
			Assert.False(BaseLoginHandlerWithHub.isLockedUser);
			Assert.Contains("Login failed : Hub Invalid Input Param Error", log.Text);
			Assert.DoesNotContain("Exception", log.Text);
		}
	}

	[Fact]
	public void HubAnswerThatStartsWithTheLockMessageMarksTheUserLocked()
	{
		StartScene();
		BaseLoginHandlerWithHub.isLockedUser = false;
		string locked = LanguagePack.Lang.MsgString(192);

		// Sends a failed answer straight to the callback object's OnHubLoginCB with language
		// message 192 as its text; the flag is set with no frame run, and is put back after.
		Device.UnityPlayer.UnitySendMessage("AndroidCallback", "OnHubLoginCB", "{\"message\":\"" + locked + "\",\"result\":\"failed\"}");

		Assert.True(BaseLoginHandlerWithHub.isLockedUser);
		BaseLoginHandlerWithHub.isLockedUser = false;
	}
}
