/*
 * Runs the login scene's patch against files served by a StandInServer. The constructor deletes
 * the downloaded bundle folder, so each test starts with nothing on disk. Table builds the JSON of
 * a DatabaseHolder whose content rows are tab-separated, with the first row holding the column
 * names. LoginScene creates the DontDestroyRoot and LoginHandler objects that run the patch. One
 * test serves a dynamic table with its bundle; the other lists a file the server lacks and follows
 * the failure.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The login screen's patch through DontDestroyRoot and Patcher where StartTests does not reach: a failed download and the resource patch.</summary>
public class PatchTests : EngineTestBase, IDisposable
{
	readonly StandInServer server_ = new StandInServer();

	public PatchTests()
	{
		if (Directory.Exists(AssetBundleManager.DocumentsPath)) Directory.Delete(AssetBundleManager.DocumentsPath, true);
	}

	public new void Dispose()
	{
		server_.Dispose();
		base.Dispose();
	}

	static string Table(params string[] lines)
	{
		// Rows are joined as separate JSON strings and their tabs are written as the \t escape, so
		// two rows become a content array of two strings.
		return "{\"$type\":\"DatabaseHolder\",\"content\":[\"" + string.Join("\",\"", lines).Replace("\t", "\\t") + "\"]}";
	}

	static void LoginScene()
	{
		new GameObject("DontDestroyRoot").AddComponent<DontDestroyRoot>();
		new GameObject("Login").AddComponent<LoginHandler>();
	}

	[Fact]
	public void ResourcePatchFetchesTheDynamicTablesNewBundleAndRecordsItsVersion()
	{
		// Only House is served a bundle; Tree, at version 0, is expected only as a key in the
		// dynamic bundle map.
		server_.Serve("patch/DynamicPatchTable", Table("ID\tPath\tBundleName\tVersion\tBundleOption", "1\tVillage/\tHouse\t144_20130101_1\t0", "2\tVillage/\tTree\t0\t0"));
		server_.Serve("patch/Village/House", "house bundle");
		LoginScene();

		Assert.True(Until(() => PreLoader.instance != null && PreLoader.instance.transform.Find("VillageScene_Prefab(Clone)") != null, 20));

		Assert.True(DontDestroyRoot.PatchCompleted);
		Assert.True(Patcher.HasNewVersion);
		Assert.Equal("144_20130101_1", PlayerPrefs.GetString("Village/House"));
		Assert.True(AssetBundleManager.instance.IsHasFile("Village/House"));
		Assert.Contains("Village/Tree", AssetBundleManager.instance.dynamic_assetbundle_map.Keys);
	}

	[Fact]
	public void ListedFileTheServerDoesNotHaveMarksItsVersionBadAndOpensTheUpdateFailedMessage()
	{
		server_.Serve("patch/PatchTable", Table("ID\tFileName\tversion", "1\tVersion/Items\t3"));
		LoginScene();

		Assert.True(Until(() => GameObject.Find("Confirm_GeneralError") != null, 20));
		Frames(30);

		// After the failed download the file's stored version is -1, and the patch is left
		// unfinished.
		Assert.Equal(-1, PlayerPrefs.GetInt("Version_Items"));
		Assert.False(DontDestroyRoot.PatchCompleted);
		Assert.Equal(LanguagePack.Lang.MsgString(39), GameObject.Find("Confirm_GeneralError").GetComponent<ConfirmController>().msg_.Text);
	}
}
