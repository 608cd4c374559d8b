using System;
using System.Collections.Generic;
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
	static void StartRoot()
	{
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		Assert.True(Until(() => DontDestroyRoot.ready));
		DontDestroyRoot.StartPatch();
		Assert.True(Until(() => DontDestroyRoot.Exist));
	}

	static string CurTickReply(int exp)
	{
		return "{\"answer\":{\"val\":{tick},\"str\":\"\"},\"clinfo\":{\"lv\":1,\"ex\":" + exp + ",\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":10,\"sa\":0,\"srt\":300}}";
	}

	static void ReceiveExp()
	{
		ServerReply reply = RequestInterface.Req_RefreshCurrentTick();
		Assert.True(Until(() => reply.packetBundle != null));
	}

	[Fact]
	public void PatchBuildsEveryShippedTableWithEachItemNamedInEachPackAndTheAccountLevelFollowsTheExpTable()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqCurTick", CurTickReply(65));
			StartRoot();
			GlobalDataStore data = GlobalDataStore.instance;

			foreach (string sheet in ItemSheets)
				Assert.NotNull(data.GetDatabaseHolder(sheet));
			try
			{
				// Every item of the tables (FreeGift's and MagicClothRecipe's rows are not items) is named in each pack.
				for (LanguageType language = LanguageType.KO; language <= LanguageType.CHS; language++)
				{
					GlobalOptions.Select_Language(language);
					foreach (string sheet in new List<string>(ItemSheets) { "Animal", "Collection" })
						if (sheet != "FreeGift" && sheet != "MagicClothRecipe")
							foreach (int iid in data.GetDatabaseHolder(sheet)._database.Keys)
								Assert.False(string.IsNullOrEmpty(Lang.Item_Name(iid)), language + " " + iid);
				}
			}
			finally
			{
				GlobalOptions.Select_Language(LanguageType.KO);
			}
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
	public void ALevelUpCountsTheTodosLevelStepAndReportsItToTheServer()
	{
		using (StandInServer server = new StandInServer())
		{
			server.Reply("ReqTodoList", "{\"tdlist\":{\"todos\":[{\"tid\":\"t3\",\"todoid\":3,\"seq1\":1,\"seq2\":1,\"seq3\":1}]}}");
			server.Reply("ReqCurTick", CurTickReply(75));
			StartRoot();
			AccountDataStore.accountData.Exp = 0;
			TodoInventory todos = TodoInventory.instance;
			todos.Connect(false);
			Assert.True(Until(() => todos.Connected));
			TodoInvenItem todo = Assert.Single(todos.DoingList);
			// Todo 3 asks for level 3, then one decoration.
			Assert.Equal(0, todo.info.tv1);

			ReceiveExp();
			EventSequenceManager.instance.OnLevelUp();
			Assert.True(Until(() => !todos.IsProcessingTodoid(3, 1)));

			Assert.Equal(3, todo.info.tv1);
			Assert.True(todo.IsCheckTypeCompleted(1));
			Assert.False(todo.IsComplete);
			Assert.True(todo.CompleteReported);
			Assert.False(RequestInterface.todoSeqCheckList.ContainsKey("t3"));
		}
	}
}
