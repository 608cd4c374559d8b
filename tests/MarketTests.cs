using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The market, bag, costume, collection and treasure jobs run from the village's main UI as the program joins them,
/// the stand-in game server answering.
/// </summary>
public class MarketTests : EngineTestBase, IClassFixture<StandInServer>, IDisposable
{
	readonly StandInServer server_;

	public MarketTests(StandInServer server)
	{
		server_ = server;
		server_.ClearReplies();
	}

	/// <summary>A page left open pauses the village's objects (a static list); the next test starts unpaused, as a new village does.</summary>
	void IDisposable.Dispose()
	{
		PlaceableObject.ClearAllPausedList();
		Dispose();
	}

	static VillageMainUICallbacks MainUI { get { return (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks)); } }

	MarketUICallbacks OpenMarket()
	{
		StartToVillage(server_);
		MainUI.OnClick_Market();
		Frames(10);
		return MainUI.Market_loader.loadedPage.GetComponent<MarketUICallbacks>();
	}

	static CaseController Row(UIScrollList list, int i) { return list.GetItem(i).gameObject.GetComponent<CaseController>(); }

	static T Linker<T>(CaseController row) where T : ItemLinkerBase { return row.GetComponentInChildren<T>(); }

	[Fact]
	public void MarketTabsListTheirItemsInOrderWithPricesBadgesAndLocks()
	{
		MarketUICallbacks market = OpenMarket();
		market.CropTab();
		Frames(3);

		CaseController carrot = Row(market.mainScrollList, 0), pumpkin = Row(market.mainScrollList, 1);
		Assert.Equal(1001, carrot.Item.iid);
		Assert.Equal(1002, pumpkin.Item.iid);
		Assert.Equal("10", Linker<PaymentLinker>(carrot).budgetText.Text);
		Assert.Equal("40", Linker<PaymentLinker>(pumpkin).budgetText.Text);
		Assert.Equal((int)LayerType.EzLayer, Linker<PaymentLinker>(carrot).coinLabel.gameObject.layer);
		Assert.Equal((int)LayerType.EzLayer, Linker<SaleNewLinker>(pumpkin).newImg.layer);
		Assert.Equal(0, Linker<SaleNewLinker>(carrot).newImg.layer);
		Assert.Equal(8, carrot.buyBtn.gameObject.layer);
		Assert.Equal(0, carrot.lockMark.layer);
		Assert.Equal(8, pumpkin.lockMark.layer);
		Assert.Equal(0, pumpkin.buyBtn.gameObject.layer);

		market.AnimalTab();
		Frames(3);
		Assert.Equal(8, market.animal_disable.layer);
		market.ClothTab();
		Frames(3);
		Assert.Equal(8, market.body_disable.layer);
		Assert.Empty(server_.Requests("ReqBuyItemBag"));
	}
}
