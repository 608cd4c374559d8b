using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty engine stand-in and runs frames as the engine would.</summary>
public abstract class EngineTestBase : IDisposable
{
	protected EngineTestBase()
	{
		Runtime.Reset();
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		Runtime.Reset();
		PlaceableObject.ClearAllPausedList();
	}

	/// <summary>What Debug writes while the test runs.</summary>
	protected sealed class ConsoleLog : IDisposable
	{
		readonly System.IO.TextWriter out_ = Console.Out, error_ = Console.Error;
		readonly System.IO.StringWriter text_ = new System.IO.StringWriter();
		public ConsoleLog() { Console.SetOut(text_); Console.SetError(text_); }
		public string Text { get { return text_.ToString(); } }
		public void Dispose() { Console.SetOut(out_); Console.SetError(error_); }
	}

	protected static void Frames(int count, float deltaTime = 1f / 30f)
	{
		for (int i = 0; i < count; i++) Runtime.Frame(deltaTime);
	}

	protected static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds * 30f) + 1); }

	/// <summary>The program's start as the host runs it, up to a loaded village of the player's own (the server's reply files first; onTitle once the host has started).</summary>
	protected static void StartToVillage(StandInServer server, Action onTitle = null)
	{
		if (!System.IO.File.Exists(System.IO.Path.Combine(server.RepliesDir, "ReqVillageDataList.json")))
			server.Serve("ReqVillageDataList.json", System.IO.File.ReadAllText(StandInServer.RepoFile("host/replies/ReqVillageDataList.json")));
		Host.Start();
		if (onTitle != null) onTitle();
		Xunit.Assert.True(Until(() => NetworkHandler.instance != null && NetworkHandler.instance.Connected, 60));
		TodaysBonusSeen();
		Xunit.Assert.True(Until(() => VillageInitializer.instance != null && VillageInitializer.instance.Complete, 60));
	}

	/// <summary>The logged-in player has had today's bonus already: the village start's DailyBonusHandler finds today marked for the account.</summary>
	protected static void TodaysBonusSeen()
	{
		string[] day = GalrarexHub.GetDeviceDailyData().Split('_');
		PlayerPrefs.SetString("LastCheckedDailyBonus" + NetworkHandler.instance.CID, day[0] + "_" + day[1] + "_" + day[2]);
	}

	/// <summary>A press on the named control under a page or widget.</summary>
	protected static void Press(Component parent, string control)
	{
		Xunit.Assert.True(parent.transform.Find(control).GetComponent<AutoSpriteControlBase>().Click());
	}

	/// <summary>A press on a page's close control once input is free: the main UI's village panel is back, no page is open and the page is gone (the market's is kept for the next open).</summary>
	protected static void Close(Component page)
	{
		VillageMainUICallbacks ui = EventBroadCaster.instance.RefMainUI;
		Xunit.Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		Press(page, "CloseBtn");
		Xunit.Assert.True(Until(() => ui.somethingOpened == null && ui.mainPanelManager.CurrentPanel == ui.MyVillage_panel && (page == null || page is MarketUICallbacks), 5));
	}

	/// <summary>The named dialog once the confirm manager has brought it in as the one shown (its controller, whose buttons a test presses).</summary>
	protected static T Shown<T>(string name) where T : ConfirmControllerBase
	{
		Xunit.Assert.True(Until(() => ConfirmWidgetManager.instance != null && ConfirmWidgetManager.instance.IsShowing && ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == name, 5));
		return ConfirmWidgetManager.instance.panelManager.CurrentPanel.GetComponent<T>();
	}

	/// <summary>Message id of the selected language pack as a dialog shows it: never blank, each placeholder in it and replaced by the value after it.</summary>
	protected static string Msg(int id, params string[] placeholderThenValue)
	{
		string text = LanguagePack.Lang.MsgString(id);
		Xunit.Assert.NotEmpty(text);
		for (int i = 0; i + 1 < placeholderThenValue.Length; i += 2)
		{
			Xunit.Assert.Contains(placeholderThenValue[i], text);
			text = text.Replace(placeholderThenValue[i], placeholderThenValue[i + 1]);
		}
		return text;
	}

	/// <summary>Runs frames as the host does (scenes the code loads get their root scripts) until done, or until the limit has passed both on the wall clock and in game time (a busy machine runs fewer frames).</summary>
	protected static bool Until(Func<bool> done, double wallSeconds = 30)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frames = 0; !done(); frames++)
		{
			if (clock.Elapsed.TotalSeconds > wallSeconds && frames > wallSeconds * 30) return false;
			Host.Step();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}
}
