/*
 * Loads the village with a given wish list, opens the collection page from the main UI, and checks
 * that wish and remove buttons update BagsInventory's five-entry WishList. ReqWishSet is sent only
 * when a slot really changes.
 */
using UnityEngine;
using Xunit;

/// <summary>The wish list as the collection page holds it (WishListManager over BagsInventory's five slots), sent to the stand-in game server.</summary>
public class WishListTests : EngineTestBase, IClassFixture<StandInServer>
{
	readonly StandInServer server_;

	public WishListTests(StandInServer server)
	{
		server_ = server;
		server_.ClearReplies();
		// Requests are cleared as well as replies, since the tests count ReqWishSet requests from
		// zero.
		server_.ClearRequests();
	}

	/// <summary>The village with the server's wish list, then the collection page opened by the main UI's button.</summary>
	CollectionUICallbacks CollectionPage(string wishes)
	{
		server_.Reply("ReqWishGet", "{\"wishlist\":{\"cid\":{ownercid},\"list\":[" + wishes + "]}}");
		StartToVillage(server_);
		Assert.True(GameObject.Find("CollectionBtn").GetComponent<UIButton>().Click());
		CollectionUICallbacks page = null;
		// Waits until the page exists and input is no longer blocked, then gives it three frames
		// to settle.
		Assert.True(Until(() => (page = (CollectionUICallbacks)Object.FindObjectOfType(typeof(CollectionUICallbacks))) != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Frames(3);
		return page;
	}

	static UIButton RemoveButton(CollectionUICallbacks page, int slot)
	{
		return page.wishListManager.transform.Find("ColWishDel" + slot).GetComponent<UIButton>();
	}

	[Fact]
	public void AWishTakesTheFirstFreeSlotAndItsRemoveButtonClearsIt()
	{
		CollectionUICallbacks page = CollectionPage("1001,0,0,0,0");
		WishListManager wishes = page.wishListManager;
		Assert.Equal(1001, wishes.slots[0].Item.iid);

		// Slot 0 is taken, so the second button's item goes to index 1, sent with sidx=2: slot
		// numbers in the request start at 1.
		Assert.True(page.wishBtns[1].Click());
		Assert.True(Until(() => server_.Requests("ReqWishSet", 0).Length == 1, 5));
		Assert.Contains("sidx=2 iid=16102", server_.Requests("ReqWishSet")[0]);
		Assert.Equal(new[] { 1001, 16102, 0, 0, 0 }, BagsInventory.instance.WishList);
		Assert.Equal(16102, wishes.slots[1].Item.iid);

		// The remove button for index 1 sends iid 0 for the same sidx and empties the slot.
		Assert.True(RemoveButton(page, 1).Click());
		Assert.True(Until(() => server_.Requests("ReqWishSet", 0).Length == 2, 5));
		Assert.Contains("sidx=2 iid=0", server_.Requests("ReqWishSet")[1]);
		Assert.Null(wishes.slots[1].Item);
		Assert.Equal(new[] { 1001, 0, 0, 0, 0 }, BagsInventory.instance.WishList);
	}

	[Fact]
	public void AnItemAlreadyWishedForIsNotSentAgainNorAnEmptySlotRemoved()
	{
		CollectionUICallbacks page = CollectionPage("16101,0,0,0,0");
		Assert.True(page.wishBtns[0].Click());
		Assert.True(RemoveButton(page, 3).Click());
		// The condition never holds, so this waits the full 0.3 s, giving any request time to
		// arrive before checking that none was sent.
		Until(() => false, 0.3);
		Assert.Empty(server_.Requests("ReqWishSet"));
		Assert.Equal(new[] { 16101, 0, 0, 0, 0 }, BagsInventory.instance.WishList);
	}
}
