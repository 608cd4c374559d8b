/*
 * Drives the options page through clicks on a village started against a StandInServer. It then
 * checks the stored GlobalOptions, the music's audio source, the native calls logged by
 * AndroidJavaObject, the requests the server recorded and the loaded scene. Every test opens the
 * page with OpenOptions, and the reset tests also go through RetypeForReset, which answers the
 * warning and types into the native field. Native call counts are taken before an action and
 * compared after it, because the shared call log keeps growing from test to test.
 */
using System;
using System.Linq;
using LanguagePack;
using UnityEngine;
using Xunit;

/// <summary>
/// The options page opened from the village's main UI: music, sound and push switches, the language applied on close, the help tab (support address, help page, terms),
/// the account reset with the retyped name (ReqAccountReset, then the logout back to the base scene).
/// </summary>
public class OptionsTests : EngineTestBase, IDisposable
{
	/// <summary>
	/// xUnit makes a new class instance for each test, so every Fact gets its own server, which
	/// Dispose stops.
	/// </summary>
	readonly StandInServer server_ = new StandInServer();

	/// <summary>
	/// The class lists IDisposable itself, so xUnit calls this method, which hides the base one
	/// with new. It must stop the server and refresh the stored account data before calling
	/// base.Dispose.
	/// </summary>
	public new void Dispose()
	{
		server_.Dispose();
		AccountDataStore.accountData.Refresh_DK();
		base.Dispose();
	}

	// The village, then the main UI's option button.
	OptionPanelCallbacks OpenOptions()
	{
		StartToVillage(server_);
		Assert.True(GameObject.Find("OptionBtn").GetComponent<UIButton>().Click());
		// The page is read only after three frames, so the loader has run its load before
		// loadedPage is used.
		Frames(3);
		return EventBroadCaster.instance.RefMainUI.Option_loader.loadedPage.GetComponent<OptionPanelCallbacks>();
	}

	/// <summary>
	/// Counts the logged native calls whose text ends with the given call and arguments, such as
	/// ".setPush(2)". The list is read under its own lock.
	/// </summary>
	static int JavaCalls(string call)
	{
		lock (AndroidJavaObject.calls_) return AndroidJavaObject.calls_.Count(c => c.EndsWith(call));
	}

	[Fact]
	public void MusicSoundAndPushSwitchedOffAreStoredAndReachTheirPlayers()
	{
		OptionPanelCallbacks options = OpenOptions();
		// The count is taken before the clicks, so the check below expects exactly one new
		// setPush(2) call, whatever earlier tests left in the log.
		int pushOff = JavaCalls(".setPush(2)");
		// Music must be playing first, or the later check that it stopped would prove nothing.
		Assert.True(SoundTests.Bgm().isPlaying);

		Assert.True(options.music_off.Click());
		Assert.True(options.sounds_off.Click());
		Assert.True(options.push_off.Click());

		Assert.False(SoundTests.Bgm().isPlaying);
		Assert.False(GlobalOptions.MusicOption);
		Assert.False(GlobalOptions.SoundsOption);
		Assert.False(GlobalOptions.PushOption);
		Assert.False(UIManager.instance.fuckingEzSOundOnOff);
		Assert.Equal(pushOff + 1, JavaCalls(".setPush(2)"));
	}

	// The reset: the warning's yes, then (unless null) the name retyped in the native field (slot 5), its watcher's answer delivered.
	static void RetypeForReset(OptionPanelCallbacks options, string typed)
	{
		Assert.True(options.reset_button.Click());
		Frames(3);
		ConfirmController warning = GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>();
		Assert.Equal(Msg(138), warning.msg_.Text);
		Assert.True(warning.yesBtn.Click());
		Assert.Equal(Msg(137), options.reset_description.Text);
		// A null name stops after the warning and leaves the field open, so the caller can type a
		// wrong name itself.
		if (typed == null) return;
		Assert.True(Device.MainActivity.TypeText(5, typed));
		Frames(2);
	}

	[Fact]
	public void TheLanguagePickedInTheOptionsNamesTheItemsOnceTheOptionsClose()
	{
		// Korean is set as the starting language so the item name check begins from a known state,
		// and the finally block puts it back for later tests.
		GlobalOptions.Select_Language(LanguageType.KO);
		// The common-config reply is set before OpenOptions, because that call is what starts the
		// village.
		server_.Reply("ReqGetCommonConf", "{\"config\":{\"idx\":3,\"data\":\"on\"}}");
		try
		{
			OptionPanelCallbacks options = OpenOptions();
			Assert.True(options.lang_tab.Click());
			Assert.True(options.lang_fr.Click());
			// Picking French changes nothing yet: item 1001 keeps its Korean name until the page's
			// close button is pressed.
			Assert.Equal("당근", MarketDataInterface.GetGeneralItem(1001).name);
			Assert.True(options.transform.Find("option_panelmanager/option_gameoption/CloseBtn").GetComponent<UIButton>().Click());

			Assert.Equal(LanguageType.FR, GlobalOptions.SelectedLanguage);
			Assert.Equal("Carotte", MarketDataInterface.GetGeneralItem(1001).name);
			Assert.Equal("Pas assez de pièces.", Lang.MsgString(37));
			// The page is opened again and its reset warning checked, which shows that a newly
			// loaded page also uses the French text.
			Assert.True(GameObject.Find("OptionBtn").GetComponent<UIButton>().Click());
			Frames(3);
			Assert.True(EventBroadCaster.instance.RefMainUI.Option_loader.loadedPage.GetComponent<OptionPanelCallbacks>().reset_button.Click());
			Frames(3);
			Assert.StartsWith("La réinitialisation supprime", GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>().msg_.Text);
		}
		finally
		{
			// Restores Korean even when an assertion above fails.
			GlobalOptions.Select_Language(LanguageType.KO);
		}
	}

	[Fact]
	public void TheHelpTabShowsTheSupportAddressAndOpensTheHelpPageAndTheTerms()
	{
		OptionPanelCallbacks options = OpenOptions();
		// The terms call is counted before the presses, so the check below expects exactly one new
		// call.
		int terms = JavaCalls(".showUserAgreeTerms()");
		Press(options, "option_panelmanager/option_gameoption/help_tab");
		Assert.Equal("CS : support@help.example", options.CS_MailText.Text);
		Press(options, "option_panelmanager/option_gameoption/help_button");
		Assert.Equal("http://help.example/r?c=3278", Device.MainActivity.lastUrl_);
		Press(options, "option_panelmanager/option_gameoption/terms_button");
		Assert.Equal(terms + 1, JavaCalls(".showUserAgreeTerms()"));
	}

	[Fact]
	public void AccountResetWithTheRetypedNameIsSentAndLogsOutToTheBaseScene()
	{
		OptionPanelCallbacks options = OpenOptions();
		string name = AccountDataStore.accountData.Name;
		RetypeForReset(options, name);
		// A matching name puts reset_run on layer 8, while a wrong or missing name leaves it on
		// layer 0, as the next test checks.
		Assert.Equal(8, options.reset_run.gameObject.layer);

		Assert.True(options.reset_run.Click());
		// Waits, within a limit of 10, for the base scene with no scene load still in progress.
		Assert.True(Until(() => Application.loadedLevelName == "Scene_Base" && !SceneLoadFunctions.LoadStarted, 10));

		// Exactly one reset request was sent, and it carries the retyped name after an equals
		// sign.
		Assert.Contains("=" + name, Assert.Single(server_.Requests("ReqAccountReset")));
		Assert.False(PlayerPrefs.HasKey("Last_Login"));
		Assert.Null(AvatarDataStore.SelectedAvatar);
	}

	[Fact]
	public void AWrongNameKeepsResetOffItsCancelClosesTheFieldAndARefusedResetKeepsTheAccount()
	{
		OptionPanelCallbacks options = OpenOptions();
		RetypeForReset(options, AccountDataStore.accountData.Name);
		// Cancels after a correct name. Opening again without typing must then show layer 0, so
		// the earlier match does not carry over.
		Press(options, "option_panelmanager/reset_panel/reset_cancel");
		RetypeForReset(options, null);
		Assert.Equal(0, options.reset_run.gameObject.layer);
		Assert.True(Device.MainActivity.TypeText(5, "not the name"));
		Frames(2);
		Assert.Equal(0, options.reset_run.gameObject.layer);
		// After cancel the panel manager is back on the game options panel, and the native field
		// in slot 5 no longer takes text.
		Press(options, "option_panelmanager/reset_panel/reset_cancel");
		Assert.Same(options.option_gameoption, options.option_panelmanager.CurrentPanel);
		Assert.False(Device.MainActivity.TypeText(5, AccountDataStore.accountData.Name));

		// A val of 0 in the reset answer is a refusal: the test then expects an information dialog
		// and the village still loaded.
		server_.Reply("ReqAccountReset", "{\"answer\":{\"val\":0,\"str\":\"\"}}");
		RetypeForReset(options, AccountDataStore.accountData.Name);
		Assert.True(options.reset_run.Click());
		Assert.True(Until(() => GameObject.Find("Confirm_Information") != null, 10));
		Frames(10);

		// Only the refused request was sent; a refusal does not trigger a second attempt.
		Assert.Single(server_.Requests("ReqAccountReset"));
		Assert.Equal(LanguagePack.Lang.MsgString(163), GameObject.Find("Confirm_Information").GetComponent<ConfirmController>().msg_.Text);
		Assert.Equal("PetusVillage", Application.loadedLevelName);
	}
}

