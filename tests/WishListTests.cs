using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The wish list as the pages hold it (WishListManager over BagsInventory's five slots), sent to the stand-in game server.</summary>
public class WishListTests : EngineTestBase, IClassFixture<StandInServer>
{
	readonly StandInServer server_;

	public WishListTests(StandInServer server)
	{
		server_ = server;
		server_.ClearReplies();
		server_.ClearRequests();
	}

	[Fact]
	public void AWishTakesTheFirstFreeSlotAndItsRemoveButtonClearsIt()
	{
		server_.Reply("ReqWishGet", "{\"wishlist\":{\"cid\":{ownercid},\"list\":[1001,0,0,0,0]}}");
		StartToVillage(server_);
		WishListManager wishes = WishList();
		wishes.Initialize(BagsInventory.instance.WishList);
		Assert.Equal(1001, wishes.slots[0].Item.iid);

		wishes.AddWish(MarketDataInterface.GetGeneralItem(5101));
		Assert.True(Until(() => server_.Requests("ReqWishSet", 0).Length == 1, 5));
		Assert.Contains("sidx=2 iid=5101", server_.Requests("ReqWishSet")[0]);
		Assert.Equal(new[] { 1001, 5101, 0, 0, 0 }, BagsInventory.instance.WishList);
		Assert.Equal(5101, wishes.slots[1].Item.iid);

		RemoveButton(wishes, 1).Click();
		Assert.True(Until(() => server_.Requests("ReqWishSet", 0).Length == 2, 5));
		Assert.Contains("sidx=2 iid=0", server_.Requests("ReqWishSet")[1]);
		Assert.Null(wishes.slots[1].Item);
		Assert.Equal(new[] { 1001, 0, 0, 0, 0 }, BagsInventory.instance.WishList);
	}

	[Fact]
	public void AnItemAlreadyWishedForIsNotSentAgainNorAnEmptySlotRemoved()
	{
		server_.Reply("ReqWishGet", "{\"wishlist\":{\"cid\":{ownercid},\"list\":[1001,0,0,0,0]}}");
		StartToVillage(server_);
		WishListManager wishes = WishList();
		wishes.Initialize(BagsInventory.instance.WishList);
		wishes.AddWish(MarketDataInterface.GetGeneralItem(1001));
		RemoveButton(wishes, 3).Click();
		Until(() => false, 0.3);
		Assert.Empty(server_.Requests("ReqWishSet"));
		Assert.Equal(new[] { 1001, 0, 0, 0, 0 }, BagsInventory.instance.WishList);
	}

	/// <summary>The wish list view a page holds: five slots.</summary>
	static WishListManager WishList()
	{
		WishListManager wishes = new GameObject("WishList").AddComponent<WishListManager>();
		wishes.slots = Enumerable.Range(0, 5).Select(i => new GameObject("slot" + i).AddComponent<UILabelItemLinker>()).ToArray();
		return wishes;
	}

	/// <summary>A slot's remove button, wired to the manager's remover as the page's inspector wires it.</summary>
	static UIButton RemoveButton(WishListManager wishes, int slot)
	{
		UIButton button = new GameObject("remove" + slot).AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = wishes;
		button.methodToInvoke = "remove" + slot;
		return button;
	}
}
