using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The base scene's start: DontDestroyRoot and the login screen patching through Patcher from the stand-in server.</summary>
public class StartTests : EngineTestBase, IDisposable
{
	static string Table(params string[] lines)
	{
		return "{\"$type\":\"DatabaseHolder\",\"content\":[\"" + string.Join("\",\"", lines).Replace("\t", "\\t") + "\"]}";
	}

	static void FramesUntil(Func<bool> done, int limit = 600)
	{
		// Runs one frame and sleeps 2 ms per step until the condition holds. With the default
		// limit of 600 that is at least 1.2 seconds of sleep.
		for (int i = 0; i < limit && !done(); i++)
		{
			Frames(1);
			System.Threading.Thread.Sleep(2);
		}
	}

	readonly StandInServer server_ = new StandInServer();

	public StartTests()
	{
		PlayerPrefs.DeleteAll();
		if (Directory.Exists(AssetBundleManager.DocumentsPath)) Directory.Delete(AssetBundleManager.DocumentsPath, true);
		// Presses until PressDialogButton returns false, clearing every dialog that earlier tests
		// left.
		while (Device.MainActivity.PressDialogButton(false)) { }
	}

	public new void Dispose()
	{
		server_.Dispose();
		base.Dispose();
	}

	/// <summary>The base scene as the program holds it: the persistent root and the login screen, run until the login has handed on to the preloader.</summary>
	static void StartBaseScene()
	{
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		new GameObject("Login").AddComponent<LoginHandler>();
		FramesUntil(() => PreLoader.instance != null && PreLoader.instance.transform.Find("VillageScene_Prefab(Clone)") != null);
	}

	[Fact]
	public void LoginPatchesTheListedFilesRecordsTheirVersionsAndBringsUpTheDataManagers()
	{
		// Two files are listed, at versions 3 and 2, and both are served so the patch can
		// complete.
		server_.Serve("patch/PatchTable", Table("ID\tFileName\tversion", "1\tVersion/Items\t3", "2\tGlobalTerms\t2"));
		server_.Serve("patch/Version/Items", "items bundle");
		server_.Serve("patch/GlobalTerms", "terms bundle");

		StartBaseScene();

		Assert.True(DontDestroyRoot.ready);
		Assert.True(DontDestroyRoot.Exist);
		Assert.True(DontDestroyRoot.PatchCompleted);
		Assert.Equal(3, PlayerPrefs.GetInt("Version_Items"));
		Assert.Equal(2, PlayerPrefs.GetInt("GlobalTerms"));
		// The GlobalTerms version is stored both under its own name and as NewAgreement.
		Assert.Equal(2, PlayerPrefs.GetInt("NewAgreement"));
		// Version/Items is saved under Version_Items, both as a preference key and as a file name.
		Assert.True(File.Exists(Path.Combine(AssetBundleManager.DocumentsPath, "Version_Items")));
		Assert.NotNull(GlobalDataStore.instance.GetDatabaseHolder("Building"));

		// One frame lets the root's teardown run before Exist and PatchCompleted are read.
		DontDestroyRoot.Release();
		Frames(1);

		Assert.False(DontDestroyRoot.Exist);
		Assert.False(DontDestroyRoot.PatchCompleted);
	}

	[Fact]
	public void PatchServerWithoutItsTablesLeavesThePatchUnfinishedBehindANetworkNotice()
	{
		// Points the patcher at a path the server does not serve, so the table downloads fail.
		URLS.PATCHER_URL = URLS.GAMESERVER_URL + "nopatch/";
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		new GameObject("Login").AddComponent<LoginHandler>();

		bool noticed = false;
		// The assignment inside the condition keeps whether a dialog had been pressed when the
		// loop stopped.
		FramesUntil(() => noticed = Device.MainActivity.PressDialogButton(false));
		Frames(30);

		Assert.True(noticed);
		Assert.True(DontDestroyRoot.ready);
		Assert.False(DontDestroyRoot.PatchCompleted);
		Assert.False(DontDestroyRoot.Exist);
	}

	[Fact]
	public void BuildOlderThanThePatchEnabledVersionStopsAfterTheDownloadsAndPointsToTheMarket()
	{
		server_.Serve("patch/PatchTable", Table("ID\tFileName\tversion", "1\tVersion/Items\t3"));
		server_.Serve("patch/Version/Items", "items bundle");
		// The patch note's rows 100 and 101 hold a version number. With them served, the patch
		// stops after Version/Items is downloaded, and the dialog answered yes opens a store page.
		server_.Serve("patch/PatchNote", Table("ID\tFileName", "1\tNew build.", "100\t1.4.5", "101\t1.4.5"));
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		new GameObject("Login").AddComponent<LoginHandler>();

		bool noticed = false;
		FramesUntil(() => noticed = Device.MainActivity.PressDialogButton(true));
		Frames(30);

		Assert.True(noticed);
		Assert.False(DontDestroyRoot.PatchCompleted);
		Assert.False(DontDestroyRoot.Exist);
		Assert.Equal(3, PlayerPrefs.GetInt("Version_Items"));
		Assert.Equal("http://m.gamestore.example/r?c=3973", Device.MainActivity.lastUrl_);
	}
}
