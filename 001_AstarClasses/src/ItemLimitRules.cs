/*
 * Static rules that decide whether an item is locked, what unlocking costs, whether it can be
 * bought, and which actions inventory and market items allow. Lock checks first ask BagsInventory
 * whether the iid is flagged as locked. Only flagged items compare the account's Level and
 * Neighbors with the row's LimitLevel and Neighbors cells. The unlock cost is the remaining level
 * gap plus the remaining neighbor gap, paid in Star. GeneralItem purchase checks first map the
 * item to its MarketItem through MarketDataInterface.GetItem by iid.
 */
using UnityEngine;

public static class ItemLimitRules
{
	/// <summary>
	/// The ref outputs are written only for flagged items; for example, LimitLevel 10 and account
	/// Level 7 give limitLevel 3. Zero or a negative value means that requirement is already met.
	/// </summary>
	public static bool IsLocked(AccountDataField account, MarketItem item, ref int limitLevel, ref int limitNeighbors)
	{
		if (BagsInventory.instance.IsLockedItem(item.iid) == false) return false;

		// Missing cells read as "0", so a missing requirement is always met.
		int level = int.Parse(item.database("LimitLevel"));
		int neighbor = int.Parse(item.database("Neighbors"));

		limitLevel = level - account.Level;
		limitNeighbors = neighbor - account.Neighbors;

		// Falling short on either requirement is enough to keep the item locked.
		if (account.Level < level) return true;
		if (account.Neighbors < neighbor) return true;
		return false;
	}
	
	public static bool IsLocked(AccountDataField account, GeneralItem item, ref int limitLevel, ref int limitNeighbors)
	{	
		// Magic seeds are locked only by price: the global account's Star is compared with the
		// market row's paybudget, and the ref outputs are left untouched.
		if (item.type == MainType.MagicSeed) {
			MarketItem citem = MarketDataInterface.GetItem(item.iid);
			return AccountDataStore.accountData.Star < citem.paybudget;
		}
		else if (item.type == MainType.MagicMaterial) {
			return true;
		}
		
		if (BagsInventory.instance.IsLockedItem(item.iid) == false) return false;

		int level = int.Parse(item.database("LimitLevel"));
		int neighbor = int.Parse(item.database("Neighbors"));
		
		limitLevel = level - account.Level;
		limitNeighbors = neighbor - account.Neighbors;
		
		if (account.Level < level) return true;
		if (account.Neighbors < neighbor) return true;
		return false;
	}
	
	public static bool IsLocked(AccountDataField account, MagicClothItem item, ref int limitLevel, ref int limitNeighbors)
	{
		if (item.type == MainType.MagicSeed) {
			MarketItem citem = MarketDataInterface.GetItem(item.iid);
			return AccountDataStore.accountData.Star < citem.paybudget;
		}
		
		if (BagsInventory.instance.IsLockedItem(item.iid) == false) return false;
		
		int level = int.Parse(item.database("LimitLevel"));
		int neighbor = int.Parse(item.database("Neighbors"));
		
		limitLevel = level - account.Level;
		limitNeighbors = neighbor - account.Neighbors;
		
		if (account.Level < level) return true;
		if (account.Neighbors < neighbor) return true;
		return false;
	}
	
	
	public static bool IsLocked(AccountDataField account, MarketItem item) 
	{ 
		if (BagsInventory.instance.IsLockedItem(item.iid) == false) return false;
		
		int level = int.Parse(item.database("LimitLevel"));
		int neighbor = int.Parse(item.database("Neighbors"));
		
		int limitLevel;
		int limitNeighbors;
		limitLevel = level - account.Level;
		limitNeighbors = neighbor - account.Neighbors;
		
		if (account.Level < level) return true;
		if (account.Neighbors < neighbor) return true;
		return false;
	}
	
	public static bool IsLocked(AccountDataField account, GeneralItem item)
	{
		// Magic trees held in the Magic space are never reported as locked.
		if (item.space == InvSpace.Magic && item.type == MainType.MagicTree) return false;
		
		if (BagsInventory.instance.IsLockedItem(item.iid) == false) return false;
		
		int level = int.Parse(item.database("LimitLevel"));
		int neighbor = int.Parse(item.database("Neighbors"));
		
		int limitLevel;
		int limitNeighbors;
		limitLevel = level - account.Level;
		limitNeighbors = neighbor - account.Neighbors;
		
		if (account.Level < level) return true;
		if (account.Neighbors < neighbor) return true;
		return false;
	}
	
	public static bool IsLocked(AccountDataField account, MagicClothItem item)
	{
		if (BagsInventory.instance.IsLockedItem(item.iid) == false) return false;
		
		int level = int.Parse(item.database("LimitLevel"));
		int neighbor = int.Parse(item.database("Neighbors"));
		
		int limitLevel;
		int limitNeighbors;
		limitLevel = level - account.Level;
		limitNeighbors = neighbor - account.Neighbors;
		
		if (account.Level < level) return true;
		if (account.Neighbors < neighbor) return true;
		return false;
	}
	
	public static bool IsUnlockable(AccountDataField account, MarketItem item, ref int needstar)
	{
		// For a seed, the cost is its paybudget and the account's level and neighbors are not
		// considered.
		if (item.type == MainType.MagicSeed) { 
			if (AccountDataStore.accountData.Star >= item.paybudget) { 
				needstar = item.paybudget; 
				return true; 
			}
			else { 
				needstar = item.paybudget; 
				return true; 
			}
		}
		
		int limitLevel = int.Parse(item.database("LimitLevel"));
		int currentLevel = account.Level;
		int limitNeighbors = int.Parse(item.database("Neighbors"));
		int currentNeighbors = account.Neighbors;

        // Worked example: LimitLevel 10 with Level 7, and Neighbors 5 with 8 neighbors, gives 3 +
        // 0 = 3 stars; unlockable when Star is at least 3.
        needstar = Mathf.Max(limitLevel - currentLevel, 0) + Mathf.Max(limitNeighbors - currentNeighbors, 0);
		return account.Star >= needstar;
	}
	
	public static bool IsUnlockable(AccountDataField account, GeneralItem item, ref int needstar)
	{
		if (item.type == MainType.MagicSeed) { 
			MarketItem citem = MarketDataInterface.GetItem(item.iid);
			if (AccountDataStore.accountData.Star >= citem.paybudget) { 
				needstar = citem.paybudget; 
				return true; 
			}
			else { 
				needstar = citem.paybudget; 
				return true; 
			}
		}
		
		if (item.type == MainType.MagicMaterial) {
			// A material's cost comes from its UnlimitedStarDustPrice cell, not from the level and
			// neighbor gaps.
			needstar = int.Parse(item.database("UnlimitedStarDustPrice"));
			return (account.Star >= needstar);
		}
		
		int limitLevel = int.Parse(item.database("LimitLevel"));
		int currentLevel = account.Level;
		int limitNeighbors = int.Parse(item.database("Neighbors"));
		int currentNeighbors = account.Neighbors;

        needstar = Mathf.Max(limitLevel - currentLevel, 0) + Mathf.Max(limitNeighbors - currentNeighbors, 0);
		return account.Star >= needstar;
	}
	
	public static bool IsUnlockable(AccountDataField account, MagicClothItem item, ref int needstar)
	{

		int limitLevel = int.Parse(item.database("LimitLevel"));
		int currentLevel = account.Level;
		int limitNeighbors = int.Parse(item.database("Neighbors"));
		int currentNeighbors = account.Neighbors;

        needstar = Mathf.Max(limitLevel - currentLevel, 0) + Mathf.Max(limitNeighbors - currentNeighbors, 0);
		return account.Star >= needstar;
	}
	
	public static bool IsPurchasable(AccountDataField account, MarketItem item) 
	{ 
		int money = item.paybudget;
		Debug.Log(item.name + "LimitPay Money : " + money);
		// Gold prices are checked against Coin and StarDust prices against Star; any other
		// purchase type returns false.
		if (item.purchaseType == PurchaseType.Gold) {
			Debug.Log("Asset Coin : " + account.Coin);
			if (account.Coin >= money) return true;
		}
		else if (item.purchaseType == PurchaseType.StarDust) {
			Debug.Log("Asset Star : " + account.Star);
			if (account.Star >= money) return true;
		}
		
		return false;
	}
	
	public static bool IsPurchasable(AccountDataField account, GeneralItem item, ref MarketItem mitem) 
	{ 
		// The market row is returned through mitem so the caller can reuse its price and purchase
		// type.
		mitem = MarketDataInterface.GetItem(item.iid);
		return IsPurchasable(account, mitem);
	}
	
	public static bool IsPurchasable(AccountDataField account, GeneralItem item) 
	{ 
		MarketItem mitem = MarketDataInterface.GetItem(item.iid);
		return IsPurchasable(account, mitem);
	}
	
	/// <summary>
	/// Compares a caller-supplied balance with the price in either currency, for example a balance
	/// already reduced by earlier purchases.
	/// </summary>
	public static bool IsPurchasable(int modifiedMoney, MarketItem item)
	{
		int money = item.paybudget;
		
		if (item.purchaseType == PurchaseType.Gold) {
			if (modifiedMoney >= money) return true;
		}
		else if (item.purchaseType == PurchaseType.StarDust) {
			if (modifiedMoney >= money) return true;
		}
		
		return false;
	}
	
	public static bool IsWearable(AccountDataField account, MarketItem item) 
	{ 
		return true;
	}

	public static bool IsUpgradeBuilding(GeneralItem item)
	{
		int building_id = item.iid;
		// Only these five building iids count as upgrade buildings.
		if (building_id == 13000 || building_id == 13001 || building_id == 13002 || building_id == 13003 || building_id == 13012) return true;

		return false;
	}

	public static bool CanUpgrade(PlaceableObject mainHouse)
	{
		int building_id = mainHouse.Item.iid;
		
		return true;
	}
	
	public static bool IsWishEnable(GeneralItem item)
	{
		// Uses the global account rather than a parameter; locked items cannot be wished for,
		// whatever their space.
		bool locked = IsLocked(AccountDataStore.accountData, item);
		if (locked == true) return false;
		if (item.wishAvailable == WishAvailable.Disable) return false;
		if (item.space == InvSpace.Bag) return true;
		if (item.space == InvSpace.Costume) return true;
		if (item.space == InvSpace.Market) return true;
		return false;
	}
	
	public static bool IsGiftEnable(GeneralItem item)
	{
		bool locked = IsLocked(AccountDataStore.accountData, item);
		if (locked == true) return false;
		if (item.giftAvailable == GiftAvailable.Disable) return false;
		if (item.space == InvSpace.Bag) return true;
		if (item.space == InvSpace.Costume) {
			// Default-set costumes cannot be gifted, and neither can the last copy while the
			// selected avatar is wearing it.
			if (item.database("DefaultSet") == "1") return false;
			if (item.budget == 1 && AvatarDataStore.SelectedAvatar.IsEquiped(item) == true) return false;
			return true;
		}
		if (item.space == InvSpace.Market) return true;
		return false;
	}
	
	public static bool IsSellEnable(GeneralItem item)
	{
		// Bag items can always be sold; costumes follow the same default-set and
		// last-equipped-copy exclusions as gifting.
		if (item.space == InvSpace.Bag) return true;
		if (item.space == InvSpace.Costume) {
			if (item.database("DefaultSet") == "1") return false;
			if (item.budget == 1 && AvatarDataStore.SelectedAvatar.IsEquiped(item) == true) return false;
			return true;
		}
		return false;
	}
	
	public static bool IsLockEnable(GeneralItem item)
	{
		if (item.space == InvSpace.Bag) return false;
		if(item.space == InvSpace.Costume) return false;
		if(item.space == InvSpace.Market) {
			bool locked = IsLocked(AccountDataStore.accountData, item);
			if (item.type == MainType.Building) {                
				if (BagsInventory.instance.IsLockedItem(item.iid) == false)
					return false;
				// Buildings from 13004 upward, except 13012, use the plain lock result; 13000 to
				// 13003 and 13012 go through the main-house sequence below.
				if (item.iid != 13012 && item.iid >= 13004) {
					return locked;
				}
				int mainHouseId = BagsInventory.instance.CurrentMainHouse.Item.iid;
				int nextId = 0;
				// The sequence wraps: a main house of 13012 makes 13000 the next building, and
				// 13001 makes 13002 the next.
				if (mainHouseId == 13012) {
					nextId = 13000;
				}
				else { 
					nextId = mainHouseId + 1;
				}
				return nextId == item.iid && locked; 
				/*
				 * 상점에서 lock이 되는 아이템은 등급업그레이드 건물뿐.
				 * current mainhouse를 통해 다음 건물번호를 구해낸다
				*/
			}
			return locked;
		}
		return false;
	}
	
	public static bool IsPurchased(GeneralItem item)
	{
		if (item.space == InvSpace.Bag) return false;
		if(item.space == InvSpace.Costume) return false;
		if(item.space == InvSpace.Market) {


			// In the market, buildings, tools and iid 902 count as purchased only if BagsInventory
			// has recorded the purchase.
			if (item.type == MainType.Building || item.type == MainType.Tool || item.iid == 902) {
				bool puchased = BagsInventory.instance.IsPurchased(item.iid);
				return puchased;
			}

		}

		// Market magic trees reach this check only because the branch above returns just for
		// buildings, tools and iid 902.
		if(item.type == MainType.MagicTree && item.space == InvSpace.Market) {
			DatabaseHolder balanceDatabase = GlobalDataStore.instance.GetBalance();
			// The required count is read from the Constant cell of balance row 42; int.Parse
			// throws if that cell is not numeric.
			int necessaryMagicTreeCount = int.Parse(balanceDatabase.Column(42).Cell("Constant"));
			bool magicTreePurchased = VillageObjectManager.instance.ExistObject(item.iid, necessaryMagicTreeCount) ? true : false;
			// When the village objects do not meet the count, the stored amount is checked as a
			// fallback, provided the item has a stored entry.
			if (!magicTreePurchased && BagsInventory.instance.IsSavedStoreItem(item.iid)) {
				magicTreePurchased = (BagsInventory.instance.IsAmountStoredItem(item.iid) >= necessaryMagicTreeCount) ? true : false;
			}
			return magicTreePurchased;
		}
		
		return false;
	}
	
	public static bool IsReviewEnable(GeneralItem item) {
		// Magic, costume and collection items are excluded first; after that, only General-type
		// items and iid 902 qualify.
		if(item.space == InvSpace.Magic) return false;
		if(item.space == InvSpace.Costume) return false;
		if(item.space == InvSpace.Collection) return false;
		if(item.type == MainType.General || item.iid == 902) return true;
		return false;
	}
}
