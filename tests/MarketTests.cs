/*
 * Drives the market, bag, storage, wardrobe, salons, collection and treasure pages through the
 * running village, with one StandInServer shared by every test of the class. The constructor
 * records how many requests of each checked protocol the server already holds. Sent skips those,
 * so a test sees only the request lines it caused. Helpers script the replies a page reads as it
 * opens (inventory, account info, village data with a shop), start the village, open a page from
 * its main-UI button, and wait until input is unblocked. Tests then click rows and confirm
 * dialogs, and check the request lines plus the inventories and account values the replies leave.
 */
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

	/// <summary>
	/// Per-protocol request counts taken at construction. Sent indexes this dictionary, so a
	/// protocol not listed in the constructor throws KeyNotFoundException.
	/// </summary>
	readonly System.Collections.Generic.Dictionary<string, int> before_ = new System.Collections.Generic.Dictionary<string, int>();

	public MarketTests(StandInServer server)
	{
		server_ = server;
		// Replies are cleared but recorded requests are kept. The counts in before_ separate
		// earlier tests' requests from this test's.
		server_.ClearReplies();
		// Every protocol later passed to Sent must appear in this list.
		foreach (string protocol in new[] { "ReqBuyItemBag", "ReqBuyItemSpecial", "ReqProcPurchaseAndroid", "ReqUnlockMarketItem", "ReqSellItemBag", "ReqItemFoodUse",
			"ReqItemBoxUse", "ReqInventoryBuySlot", "ReqObjCreate", "ReqSetAvatar", "ReqAvatarChangeHair", "ReqAvatarChangeFace", "ReqRunCollection", "ReqTreasureTrade" })
			before_[protocol] = server_.Requests(protocol, 0).Length;
	}

	/// <summary>The requests of a protocol this test sent (the server is shared by the class's tests).</summary>
	string[] Sent(string protocol) { return server_.Requests(protocol).Skip(before_[protocol]).ToArray(); }

	/// <summary>A page left open pauses the village's objects (a static list); the next test starts unpaused, as a new village does.</summary>
	void IDisposable.Dispose()
	{
		// The paused list is static, so it is emptied before cleanup. The unqualified Dispose call
		// cannot reach this explicit implementation, so it runs the inherited Dispose.
		PlaceableObject.ClearAllPausedList();
		Dispose();
	}

	/// <summary>
	/// Looked up anew on every use rather than kept in a field.
	/// </summary>
	static VillageMainUICallbacks MainUI { get { return (VillageMainUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(VillageMainUICallbacks)); } }

	void Village()
	{
		StartToVillage(server_);
		// Adds a TutorScenarioManager scene object only when none exists, so one is never doubled.
		if (TutorScenarioManager.instance == null) Host.Scene("TutorScenarioManager", typeof(TutorScenarioManager));
	}

	/// <summary>The village with a finished shop building of this item beside the main house, tapped.</summary>
	void TapShop(int iid)
	{
		// Appends shop object 7 at x 4, z 6 to the stored village reply by replacing "}]}".
		// Replace changes every occurrence, so this needs that text to appear only where the
		// object list closes.
		server_.Reply("ReqVillageDataList", System.IO.File.ReadAllText(StandInServer.RepoFile("host/replies/ReqVillageDataList.json"))
			.Replace("}]}", "},{\"objid\":\"7\",\"vid\":{cid},\"iid\":" + iid + ",\"x\":4,\"z\":6,\"r\":0,\"cur_st\":3,\"ctick\":{tick},\"rtick\":0,\"rgw\":0,\"rhv\":0}]}"));
		Village();
		// Tapping the shop's placeable object opens its page, just as a player's tap would.
		VillageJobsTests.Tap(VillageObjectManager.instance.FindObject("7").po);
	}

	/// <summary>The player's own inventory as the server holds it: bag items and stored items as "{id},{count}" pairs.</summary>
	void Inventory(string bags, string store = "", int slots = 3, string clothes = "")
	{
		// Scripts only ReqMyAllInventory. slots sets the storage size (3 unless given), and the
		// store tab's row count follows it in these tests.
		server_.Reply("ReqMyAllInventory", "{\"bags\":{\"items\":[" + Items(bags) + "]},\"clothes\":{\"items\":[" + Items(clothes) + "]},\"magics\":{\"items\":[]},"
			+ "\"collects\":{\"cols\":[]},\"inventory\":{\"slot\":" + slots + ",\"items\":[" + Items(store) + "]}}");
	}

	static string Items(string pairs)
	{
		// Splits "id,count" pairs on ';' and drops empty parts, so "" gives an empty item list.
		// "15001,2;12010,1" gives {"id":15001,"ct":2},{"id":12010,"ct":1}. A pair without a comma
		// throws IndexOutOfRangeException.
		return string.Join(",", pairs.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => "{\"id\":" + p.Split(',')[0] + ",\"ct\":" + p.Split(',')[1] + "}"));
	}

	BagPanelCallbacks OpenBag()
	{
		Village();
		Assert.True(GameObject.Find("BagBtn").GetComponent<UIButton>().Click());
		// The bag page is found by type once it exists. The extra frames let its rows fill before
		// a test reads them.
		Assert.True(Until(() => Bag != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Frames(3);
		return Bag;
	}

	MarketUICallbacks OpenMarket()
	{
		Village();
		Assert.True(GameObject.Find("MarketBtn").GetComponent<UIButton>().Click());
		// Ten frames let the market page load and list its first tab before its loaded page is
		// read.
		Frames(10);
		return MainUI.Market_loader.loadedPage.GetComponent<MarketUICallbacks>();
	}

	/// <summary>The item the spinning roulette (made away from the page, at x 2000) stops on in its middle slot.</summary>
	static int Reeled()
	{
		// Single throws unless exactly one reel sits at x 2000. Once it stops, its label must name
		// the middle slot's item, and that iid is returned. With 5 slots the middle index is 5 / 2
		// = 2.
		RulletMachine reel = UnityEngine.Object.FindObjectsOfType(typeof(RulletMachine)).Cast<RulletMachine>().Single(r => r.transform.position.x == 2000f);
		Assert.True(Until(() => reel.IsComplete, 5));
		Assert.Equal(reel.slots[reel.slots.Length / 2].Item.name, reel.resultName.Text);
		return reel.slots[reel.slots.Length / 2].Item.iid;
	}

	/// <summary>A touch on a control of a page, by its path in the page.</summary>
	static CaseController Row(UIScrollList list, int i) { return list.GetItem(i).gameObject.GetComponent<CaseController>(); }

	/// <summary>
	/// Returns the first linker of type T found on the row or anywhere beneath it.
	/// </summary>
	static T Linker<T>(CaseController row) where T : ItemLinkerBase { return row.GetComponentInChildren<T>(); }

	[Fact]
	public void MarketTabsListTheirItemsInOrderWithPricesBadgesAndLocks()
	{
		MarketUICallbacks market = OpenMarket();
		// Each tab change rebuilds the list, so three frames pass before rows are read.
		Press(market, "CategoryTabs/CropTabBtn");
		Frames(3);

		CaseController carrot = Row(market.mainScrollList, 0), pumpkin = Row(market.mainScrollList, 1);
		Assert.Equal(1001, carrot.Item.iid);
		Assert.Equal(1002, pumpkin.Item.iid);
		Assert.Equal("10", Linker<PaymentLinker>(carrot).budgetText.Text);
		Assert.Equal("40", Linker<PaymentLinker>(pumpkin).budgetText.Text);
		Assert.Equal((int)LayerType.EzLayer, Linker<PaymentLinker>(carrot).coinLabel.gameObject.layer);
		Assert.Equal((int)LayerType.EzLayer, Linker<SaleNewLinker>(pumpkin).newImg.layer);
		Assert.Equal(0, Linker<SaleNewLinker>(carrot).newImg.layer);
		// The first crop row is open, so its buy button shows and its lock is off. The second row
		// is locked, which reverses both layers.
		Assert.Equal(8, carrot.buyBtn.gameObject.layer);
		Assert.Equal(0, carrot.lockMark.layer);
		Assert.Equal(8, pumpkin.lockMark.layer);
		Assert.Equal(0, pumpkin.buyBtn.gameObject.layer);

		Press(market, "CategoryTabs/AnimalTabBtn");
		Frames(3);
		// The animal and cloth tabs put their disable overlays on layer 8 with this test's default
		// inventory.
		Assert.Equal(8, market.animal_disable.layer);
		Press(market, "CategoryTabs/ClothTabBtn");
		Frames(3);
		Assert.Equal(8, market.body_disable.layer);

		Press(market, "CategoryTabs/DecoTabBtn");
		Frames(3);
		// func_tab is a sub-tab of the deco tab, and its first row is item 4101.
		Assert.True(market.func_tab.Click());
		Frames(3);
		Assert.Equal(4101, Row(market.mainScrollList, 0).Item.iid);
		Assert.False(InputDataManagerReal.instance.IsBlocked);
		// Browsing tabs sends no purchase and leaves input unblocked.
		Assert.Empty(Sent("ReqBuyItemBag"));

		Close(market);
		Assert.True(GameObject.Find("BagBtn").GetComponent<UIButton>().Click());
		// After the market closes, the bag button can open the bag, and somethingOpened then
		// points to its loader.
		Assert.Same(MainUI.Bag_loader, MainUI.somethingOpened);
	}

	/// <summary>The placement and its ReqObjCreate (from=0) from here on are the village's placing job (VillageJobsTests).</summary>
	[Fact]
	public void ACropBoughtInTheMarketIsHandedToTheVillageForPlacingAndTheMarketCloses()
	{
		MarketUICallbacks market = OpenMarket();
		// The crop template is set before the row is clicked, because the click builds the crop
		// object at once.
		PlaceableObjectFactory.instance.CropTemplate = (GameObject)Resources.Load("Village/Templates/Crop");
		Press(market, "CategoryTabs/CropTabBtn");
		Frames(3);

		// A crop row sends nothing by itself. It starts a crop in Create mode with its item from
		// the Market space, and the market closes while Coin stays at 1000.
		Row(market.mainScrollList, 0).mainBtn.Click();
		PlaceableObject crop = PlaceableObject.ObjectInCreating;
		Assert.Equal(1001, crop.Item.iid);
		Assert.Equal(InvSpace.Market, crop.Item.space);
		Assert.Equal(PlaceableObject.Mode.Create, crop.mode);
		Assert.True(Until(() => MainUI.somethingOpened == null, 5));
		Assert.Equal(1000, AccountDataStore.accountData.Coin);
	}

	[Fact]
	public void TooLittleCoinOrStarOpensTheMatchingNotEnoughDialog()
	{
		// An account with 5 coin and 0 star. gd and cs carry the same values, since later replies
		// show gd setting Coin and cs setting Star.
		server_.Reply("ReqMyAccountInfo2", "{\"account_info\":{\"cid\":{cid},\"avatarName\":\"poor\",\"exp\":0,\"lev\":1,\"coin\":5,\"star\":0,\"stamina\":30,\"neighbors\":0,\"lastfgtick\":0},"
			+ "\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":5,\"cs\":0,\"sa\":0,\"srt\":300}}");
		MarketUICallbacks market = OpenMarket();
		Press(market, "CategoryTabs/CropTabBtn");
		Frames(3);
		Row(market.mainScrollList, 0).mainBtn.Click();
		Assert.NotNull(GameObject.Find("Confirm_NotEnoughCoin"));
		// The refused purchase creates no crop.
		Assert.Null(PlaceableObject.ObjectInCreating);

		Press(market, "CategoryTabs/SpecialTabBtn");
		Frames(3);
		// The third row of the special tab (17006) costs stars, so the zero-star account gets
		// Confirm_NotEnoughStar.
		Row(market.mainScrollList, 2).mainBtn.Click();
		Assert.Equal(17006, Row(market.mainScrollList, 2).Item.iid);
		Assert.NotNull(GameObject.Find("Confirm_NotEnoughStar"));
	}

	/// <summary>
	/// gd 950 and cs 10 in a reply leave Coin at 950 and Star at 10, as the tool test checks after
	/// its first purchase.
	/// </summary>
	const string Clinfo950 = "\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":950,\"cs\":10,\"sa\":0,\"srt\":300}";

	static ConfirmController Dialog(string name) { return Shown<ConfirmController>(name); }

	[Fact]
	public void ToolsBoughtOneAfterTheOtherGoIntoTheBagWithTheCoinTheServerLeaves()
	{
		// One reply answers both purchases in this test.
		server_.Reply("ReqBuyItemBag", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[],\"stamina\":0,\"star\":0}," + Clinfo950 + "}");
		MarketUICallbacks market = OpenMarket();
		// The market opens on a tab whose rows run 902, 17000, 17006, 12010, which other tests
		// rely on by index.
		CaseController axe = Row(market.mainScrollList, 1);
		Assert.Equal(17000, axe.Item.iid);

		axe.mainBtn.Click();
		Dialog("Confirm_Buy").yesBtn.Click();
		Assert.True(Until(() => BagsInventory.instance.IsPurchased(17000), 5));
		// Bag items bought here are sent with mcategory=2 and clinfo=1. The clothing purchase at
		// the end of the file sends mcategory=8 and clinfo=3.
		Assert.Contains(" mcategory=2 itemid=17000 count=1 clinfo=1", Sent("ReqBuyItemBag").Single());
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(17000));
		Assert.Equal(950, AccountDataStore.accountData.Coin);
		Assert.Equal(8, axe.purchasedMark.layer);
		Assert.False(ConfirmWidgetManager.instance.IsShowing);

		// The second purchase reuses the same reply, and the request check below takes index 1 of
		// this test's ReqBuyItemBag lines.
		Row(market.mainScrollList, 2).mainBtn.Click();
		Dialog("Confirm_Buy").yesBtn.Click();
		Assert.True(Until(() => BagsInventory.instance.IsPurchased(17006) && !ConfirmWidgetManager.instance.IsShowing, 5));
		Assert.Contains(" itemid=17006 ", Sent("ReqBuyItemBag")[1]);
	}

	[Fact]
	public void ABoxBoughtSpinsTheRouletteAndItsFirstRewardGoesIntoTheBag()
	{
		server_.Reply("ReqBuyItemBag", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[1002],\"stamina\":0,\"star\":0}," + Clinfo950 + "}");
		MarketUICallbacks market = OpenMarket();
		CaseController box = Row(market.mainScrollList, 3);
		Assert.Equal(12010, box.Item.iid);
		// Prices are recorded before the box is bought so the check after the roulette can show no
		// row's price changed.
		string[] prices = Enumerable.Range(0, market.mainScrollList.Count).Select(i => Linker<PaymentLinker>(Row(market.mainScrollList, i)).budgetText.Text).ToArray();

		box.mainBtn.Click();
		Dialog("Confirm_Buy").yesBtn.Click();
		Assert.True(Until(() => market.RouletteSpinning, 5));
		// While the roulette spins, the reward is not in the bag yet. It arrives only after the
		// reel stops, and the box itself is not kept.
		Assert.Equal(0, BagsInventory.instance.IsAmountItem(1002));
		Assert.Equal(1002, Reeled());
		Assert.True(Until(() => !market.RouletteSpinning, 5));
		Assert.Equal(prices, Enumerable.Range(0, market.mainScrollList.Count).Select(i => Linker<PaymentLinker>(Row(market.mainScrollList, i)).budgetText.Text));
		Assert.Contains(" mcategory=2 itemid=12010 count=1 clinfo=1", Sent("ReqBuyItemBag").Single());
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(1002));
		Assert.Equal(0, BagsInventory.instance.IsAmountItem(12010));
	}

	/// <summary>The start of the purchase data a ReqProcPurchaseAndroid line carries (base64 JSON, cut in the server's log).</summary>
	static string PurchaseData(string line)
	{
		// Takes the data= field, drops "...", and cuts the text to a multiple of 4 characters so
		// the cut base64 still decodes (10 characters become 8). First throws if the line has no
		// data= field.
		string data = line.Split(' ').First(f => f.StartsWith("data=")).Substring(5).Replace("...", "");
		return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data.Substring(0, data.Length / 4 * 4)));
	}

	[Fact]
	public void AStarPackIsPaidOnlyByTheBillingAnswerAndThenBoughtOnTheServer()
	{
		// The first answer only hands out tid T77. Payment comes later from the billing answer.
		server_.Reply("ReqProcPurchaseAndroid", "{\"purchaseandroid\":{\"tid\":\"T77\",\"val\":1}}");
		MarketUICallbacks market = OpenMarket();
		CaseController pack = Row(market.mainScrollList, 0);
		Assert.Equal(902, pack.Item.iid);

		// Console.Error is redirected around the purchase so a NullReferenceException written
		// there can fail the test. The old writer is restored before that text is checked.
		System.IO.TextWriter stderr = Console.Error;
		System.IO.StringWriter errors = new System.IO.StringWriter();
		Console.SetError(errors);
		pack.mainBtn.Click();
		Dialog("Confirm_Buy").yesBtn.Click();
		Assert.True(Until(() => PlayerPrefs.GetString("InAppTid") == "T77", 5));
		Frames(5);
		Console.SetError(stderr);
		Assert.DoesNotContain("NullReferenceException", errors.ToString());
		Assert.Contains("\"type\":\"gettid\"", PurchaseData(Sent("ReqProcPurchaseAndroid").Single()));
		// Nothing is paid yet: Star is still 10, and only the tid and the item's iid are saved in
		// PlayerPrefs.
		Assert.Equal(10, AccountDataStore.accountData.Star);
		Assert.Equal(902, PlayerPrefs.GetInt("InAppIid"));

		// The second answer, sent after payment, carries cs 15, which is what raises Star to 15.
		server_.Reply("ReqProcPurchaseAndroid", "{\"purchaseandroid\":{\"tid\":\"T77\",\"val\":1},"
			+ "\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":15,\"sa\":0,\"srt\":300}}");
		// Plays back a successful billing answer for tid T77. It leads to a request of type buy
		// and then removes InAppTid from PlayerPrefs.
		Device.InAppUnityPlugin.SendPaidAnswer("AndroidCallback", "stardust_pack5", 1, DRATADEXHubAndroid.currentUser.uid, "T77",
			"{\"orderId\":\"G1\",\"packageName\":\"p\",\"productId\":\"stardust_pack5\",\"purchaseTime\":1,\"purchaseState\":0,\"purchaseToken\":\"t\"}", "sig");
		Assert.True(Until(() => AccountDataStore.accountData.Star == 15, 5));
		Frames(2);
		Assert.Contains("\"type\":\"buy\"", PurchaseData(Sent("ReqProcPurchaseAndroid").Last()));
		Assert.False(PlayerPrefs.HasKey("InAppTid"));
	}

	static BagPanelCallbacks Bag { get { return (BagPanelCallbacks)UnityEngine.Object.FindObjectOfType(typeof(BagPanelCallbacks)); } }

	[Fact]
	public void TheReviewRewardGivesItsItemsAndOpensTheBagOnThem()
	{
		MarketUICallbacks market = OpenMarket();
		CaseController pack = Row(market.mainScrollList, 0);
		// The pack row shows reviewBtn on layer 8. Clicking it sends ReqBuyItemSpecial, adds 15001
		// to the bag, and opens the bag on that single row.
		Assert.Equal(8, pack.reviewBtn.gameObject.layer);

		pack.reviewBtn.Click();
		Assert.True(Until(() => MainUI.somethingOpened == MainUI.Bag_loader, 5));
		Frames(5);
		Assert.Contains(" spid=1 opt=0", Sent("ReqBuyItemSpecial").Single());
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(15001));
		Assert.Equal(15001, Row(Bag.ScrollList_Bag, 0).Item.iid);
		Assert.Equal(1, Bag.ScrollList_Bag.Count);
	}

	/// <summary>
	/// Coin and gd stay at 1000. star fills both star and cs, and exp fills both exp and ex.
	/// TreasurePage passes (10, 300).
	/// </summary>
	static string AccountWithStar(int star, int exp = 0)
	{
		return "{\"account_info\":{\"cid\":{cid},\"avatarName\":\"p\",\"exp\":" + exp + ",\"lev\":1,\"coin\":1000,\"star\":" + star + ",\"stamina\":30,\"neighbors\":0,\"lastfgtick\":0},"
			+ "\"clinfo\":{\"lv\":1,\"ex\":" + exp + ",\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":" + star + ",\"sa\":0,\"srt\":300}}";
	}

	[Fact]
	public void ALockedItemIsUnlockedForTheStarsItLacksAndTheRowOffersItForSale()
	{
		// cs 9 in the reply takes Star from 10 to 9, matching the star=1 the request sends for the
		// pumpkin.
		server_.Reply("ReqUnlockMarketItem", "{\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":1000,\"cs\":9,\"sa\":0,\"srt\":300}}");
		MarketUICallbacks market = OpenMarket();
		Press(market, "CategoryTabs/CropTabBtn");
		Frames(3);
		CaseController pumpkin = Row(market.mainScrollList, 1);

		pumpkin.unlockBtn.Click();
		Dialog("Confirm_Unlock").yesBtn.Click();
		Assert.True(Until(() => pumpkin.lockMark.layer == 0, 5));
		Assert.Contains(" itemid=1002 star=1 ", Sent("ReqUnlockMarketItem").Single());
		Assert.Equal(8, pumpkin.buyBtn.gameObject.layer);
		Assert.Equal(9, AccountDataStore.accountData.Star);
		Assert.False(InputDataManagerReal.instance.IsBlocked);
	}

	[Fact]
	public void WithoutTheStarsTheUnlockWarningLeadsToTheSpecialTabAndNothingIsSent()
	{
		// With 0 stars the unlock shows Confirm_UnlockWarning instead of Confirm_Unlock. Its yes
		// switches to the special tab, whose first row is 902.
		server_.Reply("ReqMyAccountInfo2", AccountWithStar(0));
		MarketUICallbacks market = OpenMarket();
		Press(market, "CategoryTabs/CropTabBtn");
		Frames(3);

		Row(market.mainScrollList, 1).unlockBtn.Click();
		Assert.Null(GameObject.Find("Confirm_Unlock"));
		Dialog("Confirm_UnlockWarning").yesBtn.Click();
		Frames(3);
		Assert.Equal(902, Row(market.mainScrollList, 0).Item.iid);
		Assert.Empty(Sent("ReqUnlockMarketItem"));
	}

	[Fact]
	public void StarsSpentBeforeTheUnlockIsConfirmedSendNothingAndLeaveInputFree()
	{
		MarketUICallbacks market = OpenMarket();
		Press(market, "CategoryTabs/CropTabBtn");
		Frames(3);
		CaseController pumpkin = Row(market.mainScrollList, 1);
		pumpkin.unlockBtn.Click();

		// Stars are dropped to 0 while the confirm is open, and the yes is checked again against
		// them. Nothing is sent and the lock stays.
		AccountDataStore.accountData.Star = 0;
		Dialog("Confirm_Unlock").yesBtn.Click();
		Frames(3);
		Assert.Empty(Sent("ReqUnlockMarketItem"));
		Assert.Equal(8, pumpkin.lockMark.layer);
		Assert.False(InputDataManagerReal.instance.IsBlocked);
	}

	[Fact]
	public void SellingFromTheBagTakesTheServersCountAndDropsTheRowAtZero()
	{
		Inventory("15001,3");
		BagPanelCallbacks bag = OpenBag();
		CaseController cookie = Row(bag.ScrollList_Bag, 0);
		Assert.Equal(15001, cookie.Item.iid);
		Assert.Equal(3, cookie.Item.budget);

		server_.Reply("ReqSellItemBag", "{\"item\":{\"id\":15001,\"ct\":1}}");
		cookie.sellBtn.Click();
		ConfirmController sell = Dialog("Confirm_Sell");
		// One plus click raises the count from 1 to 2, so the request says cnt=2. The reply's ct 1
		// then sets the row's budget (3 - 2 = 1).
		sell.GetComponentInChildren<BudgetCountLinker>().plusBtn.Click();
		sell.yesBtn.Click();
		Assert.True(Until(() => cookie.Item.budget == 1, 5));
		Assert.Contains(" itemid=15001 cnt=2 ", Sent("ReqSellItemBag").Single());
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(15001));

		// A reply count of 0 removes the row, and the empty-bag notice goes to layer 8.
		server_.Reply("ReqSellItemBag", "{\"item\":{\"id\":15001,\"ct\":0}}");
		cookie.sellBtn.Click();
		Frames(2);
		Dialog("Confirm_Sell").yesBtn.Click();
		Assert.True(Until(() => bag.ScrollList_Bag.Count == 0, 5));
		Assert.Equal(0, BagsInventory.instance.IsAmountItem(15001));
		Assert.Equal(8, bag.bagEmptyNoti.layer);
	}

	[Fact]
	public void FoodIsEatenForTheStaminaTheServerGivesAndABoxSpinsItsRewardIntoTheBag()
	{
		Inventory("15001,2;12010,1");
		BagPanelCallbacks bag = OpenBag();
		CaseController cookie = Row(bag.ScrollList_Bag, 0), box = Row(bag.ScrollList_Bag, 1);
		Assert.Equal(12010, box.Item.iid);

		// sc 40 in this reply is what sets Stamina to 40.
		server_.Reply("ReqItemFoodUse", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[],\"stamina\":10,\"star\":0},"
			+ "\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":40,\"sm\":50,\"st\":0,\"gd\":1000,\"cs\":10,\"sa\":0,\"srt\":300}}");
		cookie.mainBtn.Click();
		Dialog("Confirm_Ok").yesBtn.Click();
		Assert.True(Until(() => cookie.Item.budget == 1, 5));
		Assert.Contains(" itemid=15001 clinfo=1", Sent("ReqItemFoodUse").Single());
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(15001));
		Assert.Equal(40, AccountDataStore.accountData.Stamina);

		server_.Reply("ReqItemBoxUse", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[1002],\"stamina\":0,\"star\":0}}");
		box.mainBtn.Click();
		Frames(2);
		Dialog("Confirm_Ok").yesBtn.Click();
		Assert.True(Until(() => bag.RouletteSpinning, 5));
		Assert.Equal(1002, Reeled());
		Assert.True(Until(() => !bag.RouletteSpinning, 5));
		Frames(2);
		Assert.Contains(" itemid=12010 clinfo=1", Sent("ReqItemBoxUse").Single());
		Assert.Equal(0, BagsInventory.instance.IsAmountItem(12010));
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(1002));
		// After the box is used, the bag lists the remaining cookie first and the reward 1002
		// after it.
		Assert.Equal(new[] { 15001, 1002 }, Enumerable.Range(0, bag.ScrollList_Bag.Count).Select(i => Row(bag.ScrollList_Bag, i).Item.iid));

		Close(bag);
		Assert.True(GameObject.Find("BagBtn").GetComponent<UIButton>().Click());
		// Reopening the bag rebuilds it with the same two rows.
		Assert.True(Until(() => Bag != null && Bag.ScrollList_Bag.Count == 2 && !InputDataManagerReal.instance.IsBlocked, 5));
	}

	[Fact]
	public void AStorageSlotIsBoughtAndAStoredCropIsTakenOutForPlacing()
	{
		Inventory("", "1001,1");
		BagPanelCallbacks bag = OpenBag();
		PlaceableObjectFactory.instance.CropTemplate = (GameObject)Resources.Load("Village/Templates/Crop");
		Press(bag, "StoreTabBtn");
		// With slots 3, the store shows three rows even though only one item is stored.
		Assert.True(Until(() => bag.ScrollList_Store.Count == 3 && !InputDataManagerReal.instance.IsBlocked, 5));

		Press(bag, "BagPanels/StorePanel/BuySlotBtn");
		Dialog("Confirm_GeneralPopup").yesBtn.Click();
		Assert.True(Until(() => bag.ScrollList_Store.Count == 4, 5));
		Assert.Single(Sent("ReqInventoryBuySlot"));
		Assert.Equal(4, BagsInventory.instance.Slot_Max_Count);
		// The label reads stored items over slots, 1 of the new total 4.
		Assert.Equal("1/4", bag.refresh_.label.Text);

		CaseController carrot = Row(bag.ScrollList_Store, 0);
		// Taking a stored crop out starts it in Create mode with its item from the Store space.
		carrot.placeBtn.Click();
		PlaceableObject crop = PlaceableObject.ObjectInCreating;
		Assert.Equal(1001, crop.Item.iid);
		Assert.Equal(InvSpace.Store, crop.Item.space);
		Assert.Equal(PlaceableObject.Mode.Create, crop.mode);
	}

	[Fact]
	public void TheStoreIsSortedByKindFromItsCategoryMenu()
	{
		Inventory("", "1001,1;4001,1");
		BagPanelCallbacks bag = OpenBag();
		Press(bag, "StoreTabBtn");
		Assert.True(Until(() => bag.ScrollList_Store.Count == 3 && !InputDataManagerReal.instance.IsBlocked, 5));

		Press(bag, "BagPanels/StorePanel/CategoryBtn");
		Assert.Equal(8, bag.caterogy_obj.layer);
		Press(bag, "BagPanels/StorePanel/SortMenu/SortDecorationBtn");
		// Sorting by decoration leaves only 4001 of the two stored items and closes the category
		// menu.
		Assert.True(Until(() => bag.ScrollList_Store.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Equal(4001, Row(bag.ScrollList_Store, 0).Item.iid);
		Assert.Equal(0, bag.caterogy_obj.layer);

		Press(bag, "BagTabBtn");
		// The bag tab switches the panel manager back to the bag panel.
		Assert.Same(bag.bag_panel, bag.panelManager.CurrentPanel);
	}

	[Fact]
	public void ARefusedSlotPurchaseAddsNoSlot()
	{
		// A negative val refuses the slot purchase, which leaves 3 slots and 3 rows.
		server_.Reply("ReqInventoryBuySlot", "{\"answer\":{\"val\":-1,\"str\":\"\"}}");
		BagPanelCallbacks bag = OpenBag();
		Press(bag, "StoreTabBtn");
		Assert.True(Until(() => bag.ScrollList_Store.Count == 3 && !InputDataManagerReal.instance.IsBlocked, 5));

		Press(bag, "BagPanels/StorePanel/BuySlotBtn");
		Dialog("Confirm_GeneralPopup").yesBtn.Click();
		Assert.True(Until(() => Sent("ReqInventoryBuySlot").Length == 1, 5));
		Frames(5);
		// The refusal reuses Confirm_GeneralPopup, whose text then becomes Msg(218).
		Assert.Equal(Msg(218), Dialog("Confirm_GeneralPopup").msg_.Text);
		Assert.Equal(3, BagsInventory.instance.Slot_Max_Count);
		Assert.Equal(3, bag.ScrollList_Store.Count);
	}

	/// <summary>The treasure page the Moota's widget opens, with one treasure note in the bag.</summary>
	TreasureHuntUICallbacks TreasurePage()
	{
		// One treasure note 19001 in the bag and an account with 10 stars and 300 exp before the
		// village starts. The page is opened from StateMootaWidget.
		Inventory("19001,1");
		server_.Reply("ReqMyAccountInfo2", AccountWithStar(10, 300));
		Village();
		Assert.True(GameObject.Find("StateMootaWidget").GetComponent<UIButton>().Click());
		TreasureHuntUICallbacks page = null;
		Assert.True(Until(() => (page = (TreasureHuntUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(TreasureHuntUICallbacks))) != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Frames(3);
		return page;
	}

	[Fact]
	public void TreasureNotesAreTradedForAPlainRewardThatStaysInTheBag()
	{
		TreasureHuntUICallbacks page = TreasurePage();
		Assert.Equal(1002, ((GeneralItem)page.RewardItemBtn[2].Data).iid);
		// Reward 2's cover starts on layer 8 and drops to 0 after the trade. Reward 0's cover
		// stays on 0.
		Assert.Equal(8, page.RewardItemCover[2].gameObject.layer);
		Assert.Equal(0, page.RewardItemCover[0].gameObject.layer);

		server_.Reply("ReqTreasureTrade", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[1002],\"stamina\":0,\"star\":0}}");
		page.RewardItemBtn[2].Click();
		// The confirm message is Msg(139), with its placeholder replaced by the reward's item
		// name.
		Assert.Equal(Msg(139, "[Reward Item Name]", MarketDataInterface.GetGeneralItem(1002).name), Dialog("Confirm_MootaShow").msg_.Text);
		Assert.Equal(MarketDataInterface.GetGeneralItem(1002).name, Dialog("Confirm_MootaShow").title_.Text);
		Dialog("Confirm_MootaShow").yesBtn.Click();
		Assert.True(Until(() => page.RewardItemCover[2].gameObject.layer == 0, 5));
		Assert.Contains(" traderef=9", Sent("ReqTreasureTrade").Single());
		Assert.Equal(0, BagsInventory.instance.IsAmountItem(19001));
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(1002));
		// A plain item reward is only stored, so no box-use or food-use request follows the trade.
		Assert.Empty(Sent("ReqItemBoxUse"));
		Assert.Empty(Sent("ReqItemFoodUse"));
		Close(page);
	}

	[Fact]
	public void TreasureNotesTradedForFoodEatItAndNameItInThePopup()
	{
		TreasureHuntUICallbacks page = TreasurePage();
		// A food reward is eaten as soon as it is traded. ReqItemFoodUse goes out, the bag keeps
		// none of it, and Confirm_Information names the food.
		server_.Reply("ReqTreasureTrade", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[15001],\"stamina\":0,\"star\":0}}");
		page.RewardItemBtn[2].Click();
		Dialog("Confirm_MootaShow").yesBtn.Click();
		ConfirmController popup = Dialog("Confirm_Information");
		Assert.Equal("쿠키", popup.title_.Text);
		Assert.Equal(Msg(142, "[Food Name]", "쿠키"), popup.msg_.Text);
		Assert.Contains(" itemid=15001 ", Sent("ReqItemFoodUse").Single());
		Assert.Equal(0, BagsInventory.instance.IsAmountItem(15001));
	}

	/// <summary>The call a harvest's RewardProcessing makes with the reply's rewards.</summary>
	[Fact]
	public void AHarvestRewardPopsUpItsExpMoneyAndItemsAndStoresTheItems()
	{
		Village();
		VillageRewardHandler.instance.rewardFrame = ((GameObject)Resources.Load("Village/RewardBundle")).GetComponent<RewardBundle>();

		// The two item ids give two Item buttons next to one Money and one Exp button, and the
		// items reach the bag at once.
		VillageRewardHandler.instance.CreateReward(new Vector3(3f, 0f, 4f), 2, 4, 0, new[] { 15001, 15001 });
		Frames(1);
		Assert.Equal(2, BagsInventory.instance.IsAmountItem(15001));
		// Only buttons under a parent named Mover are counted. Types are sorted before comparing,
		// since FindObjectsOfType does not promise an order.
		RewardBtn[] rewards = UnityEngine.Object.FindObjectsOfType(typeof(RewardBtn)).Cast<RewardBtn>().Where(r => r.transform.parent != null && r.transform.parent.name.StartsWith("Mover")).ToArray();
		Assert.Equal(new[] { RewardBtn.RewardType.Item, RewardBtn.RewardType.Item, RewardBtn.RewardType.Money, RewardBtn.RewardType.Exp }, rewards.Select(r => r.Type).OrderBy(t => t));
		// The buttons' grandparent is placed at the position passed to CreateReward.
		Assert.Equal(new Vector3(3f, 0f, 4f), rewards[0].transform.parent.parent.position);
	}

	[Fact]
	public void AHairStyleAndColourPreviewedInTheSalonAreAppliedAndSent()
	{
		// 13004 is the shop that opens the hair salon.
		TapShop(13004);
		HairSalonCallbacks salon = null;
		Assert.True(Until(() => (salon = (HairSalonCallbacks)UnityEngine.Object.FindObjectOfType(typeof(HairSalonCallbacks))) != null && !salon.avatarLoader.IsLoading, 5));
		Frames(5);

		salon.MaleRoot.transform.Find("7002").GetComponent<UIRadioBtn>().Click();
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		salon.ColorRoot.transform.Find("2").GetComponent<UIRadioBtn>().Click();
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		// Style 7002 in colour 2 shows a price of 50, and the preview avatar's config picks up
		// M_hair_b_2.
		Assert.Equal("50", salon.currentPayment.Text);
		Assert.Contains("M_hair_b_2", salon.avatarObject.GetConfig());

		salon.transform.Find("ApplyBtn").GetComponent<UIButton>().Click();
		Dialog("Confirm_Buy").yesBtn.Click();
		Assert.True(Until(() => MainUI.somethingOpened == null, 5));
		// Applying sends the style and colour as hair and hair_opt, and SelectedAvatar takes both.
		Assert.Contains(" hair=7002 hair_opt=2 clinfo=1", Sent("ReqAvatarChangeHair").Single());
		Assert.Equal(7002, AvatarDataStore.SelectedAvatar.hair);
		Assert.Equal(2, AvatarDataStore.SelectedAvatar.hairOpt);

		// Tapping the shop again reopens the salon, which is then closed so no page is left open.
		VillageJobsTests.Tap(VillageObjectManager.instance.FindObject("7").po);
		Assert.True(Until(() => (salon = (HairSalonCallbacks)UnityEngine.Object.FindObjectOfType(typeof(HairSalonCallbacks))) != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Close(salon);
	}

	[Fact]
	public void AFacePreviewedInTheBeautySalonIsAppliedAndSent()
	{
		// 13005 is the shop that opens the beauty salon.
		TapShop(13005);
		BeautySalonCallbacks salon = null;
		Assert.True(Until(() => (salon = (BeautySalonCallbacks)UnityEngine.Object.FindObjectOfType(typeof(BeautySalonCallbacks))) != null && !salon.avatarLoader.IsLoading && !InputDataManagerReal.instance.IsBlocked, 5));
		Frames(5);

		salon.MaleRoot.transform.Find("7018").GetComponent<UIRadioBtn>().Click();
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("M_face_b", salon.avatarObject.GetConfig());

		salon.transform.Find("ApplyBtn").GetComponent<UIButton>().Click();
		Dialog("Confirm_Buy").yesBtn.Click();
		Assert.True(Until(() => MainUI.somethingOpened == null, 5));
		// Applying face 7018 sends face_opt=1, and SelectedAvatar takes the new face.
		Assert.Contains(" face=7018 face_opt=1 clinfo=1", Sent("ReqAvatarChangeFace").Single());
		Assert.Equal(7018, AvatarDataStore.SelectedAvatar.face);

		VillageJobsTests.Tap(VillageObjectManager.instance.FindObject("7").po);
		Assert.True(Until(() => (salon = (BeautySalonCallbacks)UnityEngine.Object.FindObjectOfType(typeof(BeautySalonCallbacks))) != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Close(salon);
	}

	/// <summary>
	/// Opening the wardrobe waits for its page and free input, then five more frames for its list
	/// and preview avatar.
	/// </summary>
	CostumeInvenCallbacks OpenWardrobe()
	{
		Village();
		Assert.True(GameObject.Find("CostumeBtn").GetComponent<UIButton>().Click());
		CostumeInvenCallbacks wardrobe = null;
		Assert.True(Until(() => (wardrobe = (CostumeInvenCallbacks)UnityEngine.Object.FindObjectOfType(typeof(CostumeInvenCallbacks))) != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Frames(5);
		return wardrobe;
	}

	[Fact]
	public void ClothesWornInTheWardrobeAreSavedAsTheLookOnClose()
	{
		// The wardrobe holds shirt 7050 and hat 7070, and neither is worn at the start.
		Inventory("", clothes: "7050,1;7070,1");
		CostumeInvenCallbacks wardrobe = OpenWardrobe();
		Assert.True(wardrobe.avatar.previewAvatar.AvatarGameObject.animation.IsPlaying("Stand"));
		CaseController shirt = Row(wardrobe.mainScrollList, 0);
		Assert.Equal(7050, shirt.Item.iid);

		shirt.mainBtn.Click();
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Equal(7050, wardrobe.BodyEquip.Item.iid);
		Assert.Contains("male_body-2", wardrobe.avatar.previewAvatar.GetConfig());

		Press(wardrobe, "hat_tab");
		// The hat tab lists only the one hat. Wearing it and taking it off again changes the
		// preview config from male_hat-2 to male_hat-0.
		Assert.True(Until(() => wardrobe.mainScrollList.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Row(wardrobe.mainScrollList, 0).mainBtn.Click();
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Equal(7070, wardrobe.HatEquip.Item.iid);
		Assert.Contains("male_hat-2", wardrobe.avatar.previewAvatar.GetConfig());
		Press(wardrobe, "HatUnEquipBtn");
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Null(wardrobe.HatEquip.Item);
		Assert.Contains("male_hat-0", wardrobe.avatar.previewAvatar.GetConfig());

		// Closing is what saves the look. ReqSetAvatar carries body 7050, and hat is 0 because the
		// hat came off before closing.
		Close(wardrobe);
		Assert.Contains(" body=7050 ", Sent("ReqSetAvatar").Single());
		Assert.Equal(7050, AvatarDataStore.SelectedAvatar.body);
		Assert.Equal(0, AvatarDataStore.SelectedAvatar.hat);

		Assert.True(GameObject.Find("CostumeBtn").GetComponent<UIButton>().Click());
		// The reopened wardrobe lists the one shirt, and its sell dialog shows 0 in its count.
		Assert.True(Until(() => (wardrobe = (CostumeInvenCallbacks)UnityEngine.Object.FindObjectOfType(typeof(CostumeInvenCallbacks))) != null && wardrobe.mainScrollList.Count == 1 && !InputDataManagerReal.instance.IsBlocked, 5));
		Row(wardrobe.mainScrollList, 0).sellBtn.Click();
		Assert.Equal("0", Dialog("Confirm_Sell").GetComponentInChildren<BudgetCountLinker>().budgetText.Text);
	}

	[Fact]
	public void AWardrobeClosedUnchangedSendsNoLook()
	{
		Inventory("", clothes: "7050,1");
		CostumeInvenCallbacks wardrobe = OpenWardrobe();
		Close(wardrobe);
		// With nothing changed, closing sends no ReqSetAvatar.
		Assert.Empty(Sent("ReqSetAvatar"));
	}

	[Fact]
	public void ACollectionIsTradedForItsRewardAndTheTableShowsTheServersCounts()
	{
		// Collection 1 holds counts [1,2,1,1,1], so slot 1 shows x2 and the trade button is on
		// layer 8.
		server_.Reply("ReqMyAllInventory", "{\"bags\":{\"items\":[]},\"clothes\":{\"items\":[]},\"magics\":{\"items\":[]},"
			+ "\"collects\":{\"cols\":[{\"id\":1,\"col\":[1,2,1,1,1],\"tp\":0}]},\"inventory\":{\"slot\":3,\"items\":[]}}");
		Village();
		Assert.True(GameObject.Find("CollectionBtn").GetComponent<UIButton>().Click());
		CollectionUICallbacks page = null;
		Assert.True(Until(() => (page = (CollectionUICallbacks)UnityEngine.Object.FindObjectOfType(typeof(CollectionUICallbacks))) != null && !InputDataManagerReal.instance.IsBlocked, 5));
		Frames(3);
		Assert.Equal("x2", page.budgets[1].Text);
		Assert.Equal(8, page.tradeButton.layer);

		// The reply's counts [0,1,0,0,0] and tp 1 replace the table's values. Slot 1 then reads
		// x1, the emptied slot 0 and the trade button drop to layer 0, and the reward 15001 goes
		// to the bag.
		server_.Reply("ReqRunCollection", "{\"collect\":{\"id\":1,\"col\":[0,1,0,0,0],\"tp\":1},\"rewards\":{\"exp\":10,\"money\":100,\"items\":[15001],\"stamina\":0,\"star\":0}}");
		page.transform.Find("TradeBtn").GetComponent<UIButton>().Click();
		ConfirmController trade = Dialog("Trade_CompletePopup");
		Assert.Contains(" collectionid=1 clinfo=1", Sent("ReqRunCollection").Single());
		CollectTable table = InvenInterface.GetCollectList().Single();
		// The completion popup lists the collection's own item first and the reward 15001 after
		// it.
		Assert.Equal(new[] { table.iid, 15001 }, trade.groups.Select(g => g.GetComponentInChildren<UILabelItemLinker>().Item.iid));
		Assert.Equal(new[] { 0, 1, 0, 0, 0 }, table.slotBudget);
		Assert.Equal(1, table.trophy);
		Assert.Equal(1, BagsInventory.instance.IsAmountItem(15001));
		Assert.Equal("x1", page.budgets[1].Text);
		Assert.Equal(0, page.budgets[0].gameObject.layer);
		Assert.Equal(0, page.tradeButton.layer);
		Close(page);
	}

	[Fact]
	public void ClothesSoldFromTheWardrobeLeaveItsListAtTheServersZero()
	{
		Inventory("", clothes: "7050,2");
		CostumeInvenCallbacks wardrobe = OpenWardrobe();
		CaseController shirt = Row(wardrobe.mainScrollList, 0);

		// Two shirts are held and one is sold (cnt=1), but the reply's ct 0 is what counts. The
		// row goes and GetItem returns null instead of showing one left.
		server_.Reply("ReqSellItemBag", "{\"item\":{\"id\":7050,\"ct\":0}}");
		shirt.sellBtn.Click();
		Assert.True(Until(() => GameObject.Find("Confirm_Sell") != null, 5));
		Dialog("Confirm_Sell").yesBtn.Click();
		Assert.True(Until(() => wardrobe.mainScrollList.Count == 0, 5));
		Assert.Contains(" itemid=7050 cnt=1 ", Sent("ReqSellItemBag").Single());
		Assert.Null(ClothesInventory.instance.GetItem(7050));
	}

	[Fact]
	public void ADefaultBodyIsTriedOnTheHatTabListsItsHatAndClothesBoughtInTheCostumeShopGoIntoTheWardrobe()
	{
		Inventory("", "13006,1");
		// gd 920 in this reply sets Coin to 920 after the clothing purchase.
		server_.Reply("ReqBuyItemBag", "{\"rewards\":{\"exp\":0,\"money\":0,\"items\":[],\"stamina\":0,\"star\":0},"
			+ "\"clinfo\":{\"lv\":1,\"ex\":0,\"sc\":30,\"sm\":30,\"st\":0,\"gd\":920,\"cs\":10,\"sa\":0,\"srt\":300}}");
		MarketUICallbacks market = OpenMarket();
		Press(market, "CategoryTabs/ClothTabBtn");
		Frames(3);
		// With this inventory the cloth tab's body overlay stays at layer 0, unlike in the first
		// market test.
		Assert.Equal(0, market.body_disable.layer);
		// Clicking row 7049 only tries it on: the preview config shows body male_body-1 and
		// nothing is sent.
		Assert.True(ClothRow(market, 7049).mainBtn.Click());
		Assert.True(Until(() => !InputDataManagerReal.instance.IsBlocked, 5));
		Assert.Contains("body|male_body-1", market.clothAvatarPreview.previewAvatar.GetConfig());
		Assert.True(market.hat_tab.Click());
		Frames(3);
		// The hat sub-tab lists hat 7070 first. Switching back to the body tab brings up the shirt
		// row 7050 for buying.
		Assert.Equal(7070, Row(market.clothScrollList, 0).Item.iid);
		Assert.True(market.body_tab.Click());
		Frames(3);
		CaseController shirt = ClothRow(market, 7050);

		shirt.buyBtn.Click();
		Dialog("Confirm_Buy").yesBtn.Click();
		Assert.True(Until(() => ClothesInventory.instance.GetItem(7050) != null, 5));
		Assert.Contains(" mcategory=8 itemid=7050 count=1 clinfo=3", Sent("ReqBuyItemBag").Single());
		Assert.Equal(920, AccountDataStore.accountData.Coin);
	}

	static CaseController ClothRow(MarketUICallbacks market, int iid)
	{
		// Finds a clothing row by iid and skips rows with no Item. First throws if no row holds
		// that iid.
		return Enumerable.Range(0, market.clothScrollList.Count).Select(i => Row(market.clothScrollList, i)).First(r => r.Item != null && r.Item.iid == iid);
	}
}
