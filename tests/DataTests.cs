using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LanguagePack;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's data as the program builds it: the base scene's DontDestroyRoot patches from the stand-in
/// server, then GlobalDataStore builds the shipped tables; the account, the string tables and the todo
/// missions work on them.
/// </summary>
public class DataTests : EngineTestBase, IDisposable
{
	static readonly string[] ItemSheets = { "Building", "Cloth", "Crop", "Decoration", "FreeGift", "General", "MagicClothRecipe", "MagicSeed", "MagicTree", "Obstacle", "Set", "Tree" };

	/// <summary>The account record is static: cleared as a logout clears it, for the tests after these.</summary>
	void IDisposable.Dispose()
	{
		AccountDataStore.accountData.Refresh_DK();
		Dispose();
	}

	/// <summary>The base scene's root, patched until every manager is up.</summary>
	static void StartRoot(GameServerProcess server)
	{
		URLS.GAMESERVER_URL = server.Url;
		URLS.PATCHER_URL = server.Url + "patch/";
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		Until(() => DontDestroyRoot.ready);
		DontDestroyRoot.StartPatch();
		Until(() => DontDestroyRoot.Exist);
	}

	/// <summary>Runs frames until the condition holds; the server answers on its own threads.</summary>
	static void Until(Func<bool> condition)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
			Frames(1);
			Thread.Sleep(2);
		}
	}

	static string CurTickReply(int exp)
	{
		return "{\"answer\":{\"val\":{tick},\"str\":\"\"},\"clinfo\":{\"lv\":1,\"ex\":" + exp + ",\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":10,\"sa\":0,\"srt\":300}}";
	}

	static void ReceiveExp()
	{
		ServerReply reply = RequestInterface.Req_RefreshCurrentTick();
		Until(() => reply.packetBundle != null);
	}

	[Fact]
	public void PatchBuildsEveryShippedTableAndTheAccountLevelFollowsTheExpTable()
	{
		using (GameServerProcess server = GameServerProcess.Start(new Dictionary<string, string> { { "ReqCurTick.json", CurTickReply(65) } }))
		{
			StartRoot(server);
			GlobalDataStore data = GlobalDataStore.instance;

			foreach (string sheet in ItemSheets)
				Assert.NotNull(data.GetDatabaseHolder(sheet));
			Assert.Equal(MainType.Crop, MarketDataInterface.GetGeneralItem(1001).type);
			Assert.Equal(2, MarketDataInterface.GetGeneralItems("Obstacle").Length);
			Assert.Equal(7049, MarketDataInterface.GetMagicClothItem(7500).Component_Cloth);
			// The EXP sheet is kept by name but stays out of the item table.
			Assert.Equal("110", data.GetDatabaseHolder("EXP").Column(4).Cell("UserExp"));
			Assert.False(data.GetDatabaseHolder()._database.ContainsKey(4));
			Assert.Equal("5", data.GetBalance().Column(27).Cell("Constant"));

			ReceiveExp();

			// EXP rows end levels at 20, 40, 70: 65 exp is level 3 (level 4 on the rapport grid, built next
			// from the same reused list, whose rows end levels at 10, 30, 60).
			Assert.Equal(65, AccountDataStore.accountData.Exp);
			Assert.Equal(3, AccountDataStore.accountData.Level);
			Assert.Equal(3, AccountDataStore.accountData.CalcSocialLevel(30));
		}
	}

	[Fact]
	public void TheLanguagePickedInTheOptionsNamesTheItemsOnceTheOptionsClose()
	{
		GlobalOptions.Select_Language(LanguageType.KO);
		try
		{
			using (GameServerProcess server = GameServerProcess.Start(null))
			{
				StartRoot(server);
				OptionPanelCallbacks options = new GameObject("Option_page").AddComponent<OptionPanelCallbacks>();
				EzPageLoader loader = new GameObject("OptionLoader").AddComponent<EzPageLoader>();
				loader.prefabName = "Option_page";
				options.EzLoaderOpen(loader);
				UIRadioBtn french = new GameObject("lang_fr").AddComponent<UIRadioBtn>();
				french.scriptWithMethodToInvoke = options;
				french.methodToInvoke = "OnClick_LangFr";
				UIButton close = new GameObject("close").AddComponent<UIButton>();
				close.scriptWithMethodToInvoke = options;
				close.methodToInvoke = "OnClick_Close";
				Frames(1);

				french.Click();
				Assert.Equal("당근", MarketDataInterface.GetGeneralItem(1001).name);
				close.Click();

				Assert.Equal(LanguageType.FR, GlobalOptions.SelectedLanguage);
				Assert.Equal("Carotte", MarketDataInterface.GetGeneralItem(1001).name);
				Assert.Equal("Pas assez de pièces.", Lang.MsgString(37));
			}
		}
		finally
		{
			GlobalOptions.Select_Language(LanguageType.KO);
		}
	}

	[Fact]
	public void ALevelUpCountsTheTodosLevelStepAndReportsItToTheServer()
	{
		Dictionary<string, string> replies = new Dictionary<string, string>
		{
			{ "ReqTodoList.json", "{\"tdlist\":{\"todos\":[{\"tid\":\"t3\",\"todoid\":3,\"seq1\":1,\"seq2\":1,\"seq3\":1}]}}" },
			{ "ReqCurTick.json", CurTickReply(75) },
		};
		using (GameServerProcess server = GameServerProcess.Start(replies))
		{
			StartRoot(server);
			AccountDataStore.accountData.Exp = 0;
			TodoInventory todos = TodoInventory.instance;
			todos.Connect(false);
			Until(() => todos.Connected);
			TodoInvenItem todo = Assert.Single(todos.DoingList);
			// Todo 3 asks for level 3, then one decoration.
			Assert.Equal(0, todo.info.tv1);

			ReceiveExp();
			EventSequenceManager.instance.OnLevelUp();
			Until(() => !todos.IsProcessingTodoid(3, 1));

			Assert.Equal(3, todo.info.tv1);
			Assert.True(todo.IsCheckTypeCompleted(1));
			Assert.False(todo.IsComplete);
			Assert.True(todo.CompleteReported);
			Assert.False(RequestInterface.todoSeqCheckList.ContainsKey("t3"));
		}
	}

	/// <summary>The stand-in game server (stubs/GameServer), built once, run on a free port with its own reply files.</summary>
	sealed class GameServerProcess : IDisposable
	{
		static string dll_;
		Process process_;
		string replies_;
		public string Url;

		public static GameServerProcess Start(Dictionary<string, string> replyFiles)
		{
			if (dll_ == null)
			{
				string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
				string output = Path.Combine(AppContext.BaseDirectory, "GameServer");
				Process build = Process.Start(new ProcessStartInfo("dotnet", "build \"" + Path.Combine(root, "stubs/GameServer/GameServer.csproj") + "\" -o \"" + output + "\" -nologo") { UseShellExecute = false, RedirectStandardOutput = true });
				string log = build.StandardOutput.ReadToEnd();
				build.WaitForExit();
				Assert.True(build.ExitCode == 0, log);
				dll_ = Path.Combine(output, "GameServer.dll");
			}
			GameServerProcess server = new GameServerProcess();
			server.replies_ = Path.Combine(Path.GetTempPath(), "GameServerReplies-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(server.replies_);
			if (replyFiles != null)
				foreach (KeyValuePair<string, string> file in replyFiles)
					File.WriteAllText(Path.Combine(server.replies_, file.Key), file.Value);
			server.process_ = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll_ + "\" --port 0 --replies \"" + server.replies_ + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
			string line = server.process_.StandardOutput.ReadLine();
			if (line == null || line.IndexOf("http", StringComparison.Ordinal) < 0)
			{
				server.Dispose();
				Assert.Fail("the game server did not start: " + line);
			}
			server.Url = line.Substring(line.IndexOf("http", StringComparison.Ordinal));
			Process process = server.process_;
			new Thread(() => { while (process.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
			return server;
		}

		public void Dispose()
		{
			process_.Kill();
			process_.WaitForExit();
			Directory.Delete(replies_, true);
		}
	}
}
