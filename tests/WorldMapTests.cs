/*
 * Opens the world map over a loaded village with two friends. It walks the friend list through
 * search, add, delete and visit, checking each request sent and the lists shown. OpenWorld builds
 * the World scene and loads the page prefab. It links page and handler both ways before
 * InitScrolls fills the lists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world map: WorldHandler over CommunityManager and the world page's lists (WorldMainUICallbacks), sent to the stand-in game server.</summary>
public class WorldMapTests : EngineTestBase, IClassFixture<StandInServer>
{
	readonly StandInServer server_;
	WorldMainUICallbacks page_;
	WorldHandler world_;

	public WorldMapTests(StandInServer server)
	{
		server_ = server;
		server_.ClearReplies();
		server_.ClearRequests();
	}

	[Fact]
	public void TheMapListsFriendsFindsTheTypedNameAddsAndDeletesAndVisits()
	{
		OpenWorld();
		Assert.True(Until(() => page_.friends_list.Count == 2, 5));
		// Rows follow the order of the titles reply, so row 0 is Ann, cid 701.
		Assert.Equal("Ann", Label(page_.friends_list.GetItem(0), "ID"));

		page_.searchKey.Text = "Eve";
		page_.Search();
		Assert.True(Until(() => page_.search_list.Count == 1, 5));
		Assert.Contains("searchKey=Eve", server_.Requests("ReqFriSearch").Single());
		Assert.Equal("Eve", Label(page_.search_list.GetItem(0), "ID"));

		UIRadioBtn add = Child<UIRadioBtn>(page_.search_list.GetItem(0), "Follower_AddBtn");
		add.Click();
		// Adding Eve sends her cid 902 and empties the search list, and the friend list grows to
		// three.
		Assert.True(Until(() => server_.Requests("ReqFriAdd", 0).Length == 1 && page_.search_list.Count == 0, 5));
		Assert.Contains("friendid=902", server_.Requests("ReqFriAdd")[0]);
		Assert.Equal(3, page_.friends_list.Count);

		// The row's delete button is followed by Del_Confirm before the delete for Ann's 701 is
		// checked; the checks then show her gone from CommunityManager's title list.
		Child<UIButton>(page_.friends_list.GetItem(0), "Friends_Info_DelBtn").Click();
		page_.Del_Confirm();
		Assert.True(Until(() => server_.Requests("ReqFriDelete", 0).Length == 1, 5));
		Assert.Contains("friendid=701", server_.Requests("ReqFriDelete")[0]);
		Assert.Equal(2, page_.friends_list.Count);
		Assert.DoesNotContain(701, CommunityManager.instance.AccountTitleList.Select(t => t.cid));

		// With Ann gone, row 0 is Bob, so visiting loads FriendVillage connected to cid 702.
		Child<UIButton>(page_.friends_list.GetItem(0), "Friends_Info_Base").Click();
		Frames(1);
		Assert.Equal("FriendVillage", Application.loadedLevelName);
		Assert.Equal(702, VillageObjectManager.instance.ConnectingCid);
	}

	static T Child<T>(IUIObject row, string name) where T : Component
	{
		// Searches the whole row hierarchy, so the named part may sit at any depth.
		return GameobjectPlaceUtil.FindChildRecursively(row.gameObject.transform, name).GetComponent<T>();
	}

	static string Label(IUIObject row, string name) { return Child<SpriteText>(row, name).Text; }

	static string Account(int cid, string name)
	{
		return "{\"acc\":\"" + name + "\",\"cid\":" + cid + ",\"lv\":3,\"on\":1,\"bd\":1,\"rapexp\":0,\"follow\":0,\"req\":1,\"lastlogin\":0,\"extid\":\"0\"}";
	}

	/// <summary>The village with two friends, then the world scene's handler and its page, the page's handler pointing at it.</summary>
	void OpenWorld()
	{
		server_.Reply("ReqFriTitles", "{\"account_titles\":{\"accounts\":[" + Account(701, "Ann") + "," + Account(702, "Bob") + "]}}");
		server_.Reply("ReqFriSearch", "{\"account_titles\":{\"accounts\":[" + Account(902, "Eve") + "]}}");
		StartToVillage(server_);
		GameObject scene = Host.Scene("World", typeof(WorldInitializer), typeof(WorldHandler));
		world_ = scene.GetComponent<WorldHandler>();
		page_ = ((GameObject)Object.Instantiate(Resources.Load("_UIPrefabs/World_page"))).GetComponent<WorldMainUICallbacks>();
		// Both links are set before InitScrolls, which fills the page's lists.
		page_.handler = scene;
		world_.mainCallbacks = page_;
		world_.InitScrolls();
	}
}
