using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The options page opened from the village's main UI: music, sound and push switches, the account reset with the
/// retyped name (ReqAccountReset, then the logout back to the base scene). The language applied on close is DataTests'.
/// </summary>
public class OptionsTests : EngineTestBase, IDisposable
{
	readonly StandInServer server_ = new StandInServer();

	public new void Dispose()
	{
		server_.Dispose();
		AccountDataStore.accountData.Refresh_DK();
		base.Dispose();
	}

	// The village, then the main UI's option button; the page's loader under its panel and each of the page's controls its own, as the scenes hold them.
	OptionPanelCallbacks OpenOptions()
	{
		StartToVillage(server_);
		VillageMainUICallbacks main = (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks));
		main.Option_loader = new GameObject("Option_loader").AddComponent<EzPageLoader>();
		main.Option_loader.prefabName = "Option_page";
		main.Option_loader.transform.parent = main.Option_panel.transform;
		main.OnClick_Option();
		Frames(3);
		OptionPanelCallbacks options = main.Option_loader.loadedPage.GetComponent<OptionPanelCallbacks>();
		foreach (System.Reflection.FieldInfo f in typeof(OptionPanelCallbacks).GetFields())
			if (f.FieldType.Assembly == typeof(UIButton).Assembly && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(UIPanelManager))
			{
				GameObject control = new GameObject(f.Name);
				control.transform.parent = options.transform;
				f.SetValue(options, control.AddComponent(f.FieldType));
			}
		return options;
	}

	static void Click(AutoSpriteControlBase control, MonoBehaviour page, string method)
	{
		control.scriptWithMethodToInvoke = page;
		control.methodToInvoke = method;
		control.Click();
	}

	static int JavaCalls(string call)
	{
		lock (AndroidJavaObject.calls_) return AndroidJavaObject.calls_.Count(c => c.EndsWith(call));
	}

	[Fact]
	public void MusicSoundAndPushSwitchedOffAreStoredAndReachTheirPlayers()
	{
		OptionPanelCallbacks options = OpenOptions();
		int pushOff = JavaCalls(".setPush(2)");

		Click(options.music_off, options, "OnClick_MusicOff");
		Click(options.sounds_off, options, "OnClick_SoundsOff");
		Click(options.push_off, options, "OnClick_PushOff");

		Assert.False(GlobalOptions.MusicOption);
		Assert.False(GlobalOptions.SoundsOption);
		Assert.False(GlobalOptions.PushOption);
		Assert.False(UIManager.instance.fuckingEzSOundOnOff);
		Assert.Equal(pushOff + 1, JavaCalls(".setPush(2)"));
	}

	// The reset: the warning's yes, then the name retyped in the native field.
	static void RetypeForReset(OptionPanelCallbacks options, string typed)
	{
		options.OnClick_Reset();
		Frames(3);
		ConfirmController warning = GameObject.Find("Confirm_Ok").GetComponent<ConfirmController>();
		Assert.True(warning.yesBtn.Click());
		options.ResetText_changed(typed);
	}

	[Fact]
	public void AccountResetWithTheRetypedNameIsSentAndLogsOutToTheBaseScene()
	{
		OptionPanelCallbacks options = OpenOptions();
		string name = AccountDataStore.accountData.Name;
		RetypeForReset(options, name);
		Assert.Equal(8, options.reset_run.gameObject.layer);

		Click(options.reset_run, options, "OnClick_ResetCompleted");
		Assert.True(Until(() => Application.loadedLevelName == "Scene_Base" && !SceneLoadFunctions.LoadStarted, 10));

		Assert.Contains("=" + name, Assert.Single(server_.Requests("ReqAccountReset")));
		Assert.False(PlayerPrefs.HasKey("Last_Login"));
		Assert.Null(AvatarDataStore.SelectedAvatar);
	}

	[Fact]
	public void WrongNameKeepsTheResetButtonOffAndARefusedResetKeepsTheAccount()
	{
		OptionPanelCallbacks options = OpenOptions();
		RetypeForReset(options, "not the name");
		Assert.Equal(0, options.reset_run.gameObject.layer);

		server_.Reply("ReqAccountReset", "{\"answer\":{\"val\":0,\"str\":\"\"}}");
		options.ResetText_changed(AccountDataStore.accountData.Name);
		Click(options.reset_run, options, "OnClick_ResetCompleted");
		Assert.True(Until(() => GameObject.Find("Confirm_Information") != null, 10));
		Frames(10);

		Assert.Single(server_.Requests("ReqAccountReset"));
		Assert.Equal(LanguagePack.Lang.MsgString(163), GameObject.Find("Confirm_Information").GetComponent<ConfirmController>().msg_.Text);
		Assert.Equal("PetusVillage", Application.loadedLevelName);
	}
}

