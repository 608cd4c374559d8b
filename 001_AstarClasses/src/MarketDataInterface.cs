/*
 * Builds typed item objects from the game's string-keyed database rows and hands them to callers
 * as arrays, mostly sorted by each row's MarketSorting column. Market items are read from the main
 * database holder, filtered per category and cached in marketTab, and the subcategory and costume
 * queries all start from that cached list. Other methods read separate sheets (named sheets, boxed
 * items, treasure hunt, national strings, the "Set" sheet) on each call and build GeneralItem or
 * MagicClothItem objects without caching. Single-item lookups build a fresh object from the row
 * and return null when the id is absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public static class MarketDataInterface
{
	/// <summary>
	/// Per-category cache of built market items. It is filled the first time
	/// GetItems_sorted(category) sees a category and kept until RemoveCategory drops it, so
	/// database changes show up only after that eviction.
	/// </summary>
	static Dictionary<MarketCategory, List<MarketItem>> marketTab = new Dictionary<MarketCategory, List<MarketItem>> ();
	/// <summary>
	/// Fetched from GlobalDataStore on every access rather than stored, so each use reads whatever
	/// holder the store currently returns.
	/// </summary>
	static DatabaseHolder databaseHolder_ {
		get {
			DatabaseHolder ret = GlobalDataStore.instance.GetDatabaseHolder ();
			return ret;
		}
	}

	/// <summary>
	/// With MarketSubCategory.None the whole cached category is returned. Otherwise an item is kept
	/// only when its Subtype column, parsed as an int, equals the enum's integer value.
	/// </summary>
	public static MarketItem[] GetItems_sorted (MarketCategory category, MarketSubCategory subcat)
	{
		List<MarketItem> temp = new List<MarketItem> ();
		foreach (MarketItem item in (GetItems_sorted (category))) { 
			if (subcat == MarketSubCategory.None) {
				temp.Add (item);
			} else if (int.Parse (item.database ("Subtype")) == (int)subcat) {
				temp.Add (item);
			}
		}
		return temp.ToArray ();
	}

	/// <summary>
	/// Keeps items whose Subtype matches subcat and whose Gender column is "1" when male is true or
	/// "2" when it is false. Unlike the other overload, None gets no pass-all case here and is
	/// compared to Subtype like any other value.
	/// </summary>
	public static MarketItem[] GetItems_Costume_sorted (MarketCategory category, MarketSubCategory subcat, bool male)
	{
		List<MarketItem> temp = new List<MarketItem> ();
		foreach (MarketItem item in (GetItems_sorted (category))) {
			if (int.Parse (item.database ("Subtype")) == (int)subcat) {
				if (male && item.database ("Gender") == "1"){
					temp.Add (item);
				}
				if(!male && item.database("Gender") == "2"){
					temp.Add(item);
				}
			}
		}
		return temp.ToArray ();
	}

	/// <summary>
	/// Orders by the integer MarketSorting column, ascending. For example, A=3 and B=5 gives -1, so
	/// A comes first, and equal values give 0. The three overloads are identical, and List.Sort
	/// picks the one matching the list's element type.
	/// </summary>
	private static int ItemSort (MarketItem A, MarketItem B)
	{
		int A_sort = int.Parse (A.database ("MarketSorting"));
		int B_sort = int.Parse (B.database ("MarketSorting"));
		if (B_sort < A_sort) {
			return 1;
		} else if (B_sort > A_sort) {
			return -1;
		} 
		return 0;
	}

	private static int ItemSort (GeneralItem A, GeneralItem B)
	{
		int A_sort = int.Parse (A.database ("MarketSorting"));
		int B_sort = int.Parse (B.database ("MarketSorting"));
		if (B_sort < A_sort) {
			return 1;
		} else if (B_sort > A_sort) {
			return -1;
		} 
		return 0;
	}

	private static int ItemSort (MagicClothItem A, MagicClothItem B)
        {
            int A_sort = int.Parse (A.database ("MarketSorting"));
            int B_sort = int.Parse (B.database ("MarketSorting"));
            if (B_sort < A_sort) {
                    return 1;
            } else if (B_sort > A_sort) {
                    return -1;
            }
            return 0;
    }

	/// <summary>
	/// Evicting the category forces the next GetItems_sorted call to rebuild it from the database.
	/// Removing a category that was never cached does nothing.
	/// </summary>
	public static void RemoveCategory (MarketCategory category)
	{
		if (marketTab.ContainsKey (category)) {
			marketTab.Remove (category);
		}
	}

	/// <summary>
	/// On a cache miss the list is created first and then filled by scanning every database row.
	/// Later calls skip the scan and return a new array over the same cached MarketItem objects.
	/// </summary>
	public static MarketItem[] GetItems_sorted (MarketCategory category)
	{
		if (!marketTab.ContainsKey (category)) {
			marketTab.Add (category, new List<MarketItem> ());
			foreach (KeyValuePair<int, Dictionary<string, string>> val in databaseHolder_._database) {
				// Rows without a MarketCategory column are not market items. Rows that have an
				// AppID are kept only if it contains MARKET_NAME, while rows with no AppID pass.
				if (!val.Value.ContainsKey ("MarketCategory"))
					continue;
				if (val.Value.ContainsKey ("AppID") && !val.Value ["AppID"].Contains (DRATADEXHubAndroid.MARKET_NAME))
					continue;
				// Depending on the payment type reported by InAppUnityScript, rows with Payment 5
				// (type 1) or Payment 4 (type 2) are left out of the category. This filter runs
				// before the category test, so skipped rows are logged even for other categories.
				if (InAppUnityScript.GetPaymentType () == 1 && int.Parse (val.Value ["Payment"]) == 5) {
					Debug.Log ("!!!!SKIP");
					continue;
				}
				if (InAppUnityScript.GetPaymentType () == 2 && int.Parse (val.Value ["Payment"]) == 4) {
					Debug.Log ("!!!!SKIP");
					continue;
				}
				if (int.Parse (val.Value ["MarketCategory"]) == (int)category) {
					MarketItem item = new MarketItem ();
					item.iid = val.Key;
					item.name = LanguagePack.Lang.Item_Name (val.Key);
					string path = val.Value.ContainsKey ("FileName") ? val.Value ["FileName"] : string.Empty;
					// With no FileName the path is the bare folder prefix, whereas MakeMarketItem
					// leaves ResourcePath unset in that case.
					item.ResourcePath = "Village/PetusItems/" + path;
					item.database_ = val.Value;
					// A missing GiftAvailable or WishAvailable column defaults to Yes (Enable).
					item.giftAvailable = val.Value.ContainsKey ("GiftAvailable") ? (GiftAvailable)int.Parse (val.Value ["GiftAvailable"]) : GiftAvailable.Yes;
					item.wishAvailable = val.Value.ContainsKey ("WishAvailable") ? (WishAvailable)int.Parse (val.Value ["WishAvailable"]) : WishAvailable.Enable;

					int payment = int.Parse (val.Value ["Payment"]);
					item.purchaseType = (PurchaseType)payment;
					// Price selection: Sale "2" overrides everything with SalePrice. Otherwise
					// Gold uses PayMoney, StarDust uses UnlimitedStarDustPrice when StarDustTime
					// is "0" and LimitedStarDustPrice otherwise, and Cash or Lebi fill
					// paybudget_double instead of paybudget. Any other purchase type leaves both
					// prices unset.
					if (item.database("Sale") == "2") {
						item.paybudget = int.Parse(item.database("SalePrice"));
					} else if (item.purchaseType == PurchaseType.Gold){
						item.paybudget = int.Parse (val.Value ["PayMoney"]);
					} else if (item.purchaseType == PurchaseType.StarDust) {
						if (item.database("StarDustTime") == "0") {
							item.paybudget = int.Parse (item.database ("UnlimitedStarDustPrice"));
						} else {
							item.paybudget = int.Parse (item.database ("LimitedStarDustPrice"));
						}
					} else if(item.purchaseType == PurchaseType.Cash || item.purchaseType == PurchaseType.Lebi) {
						// The cash price is parsed with the invariant culture, so "1.99" reads
						// the same whatever the device's decimal separator.
						item.paybudget_double = double.Parse(item.database("UnlimitedCashPrice"), CultureInfo.InvariantCulture);
					}
					item.type = ((MainType)(int.Parse (val.Value ["MainType"])));
					marketTab [category].Add (item);
				}
			}
			// Sorting happens once at build time, so the cached order by MarketSorting is what
			// every later call returns.
			marketTab [category].Sort (ItemSort);
		}
		return marketTab [category].ToArray ();
	}
	
	static MarketItem MakeMarketItem (KeyValuePair<int, Dictionary<string, string>> val)
	{
		return MakeMarketItem (val.Key, val.Value);
	}
	/// <summary>
	/// Builds the same item as the loop in GetItems_sorted, but applies none of its AppID or
	/// payment-type filters.
	/// </summary>
	static MarketItem MakeMarketItem (int iid, Dictionary<string, string> fields)
	{
		MarketItem item = new MarketItem ();
		item.iid = iid;
		item.name = LanguagePack.Lang.Item_Name (iid);
		
		if (fields.ContainsKey ("FileName")) {
			string path = fields ["FileName"];
			item.ResourcePath = "Village/PetusItems/" + path;
		}
		
		item.database_ = fields;
		item.giftAvailable = fields.ContainsKey ("GiftAvailable") ? (GiftAvailable)int.Parse (fields ["GiftAvailable"]) : GiftAvailable.Yes;
		item.wishAvailable = fields.ContainsKey ("WishAvailable") ? (WishAvailable)int.Parse (fields ["WishAvailable"]) : WishAvailable.Enable;
		
		int payment = int.Parse (fields ["Payment"]);
		item.purchaseType = (PurchaseType)payment;
		if (item.database("Sale") == "2") {
			item.paybudget = int.Parse(item.database("SalePrice"));
		} else if (item.purchaseType == PurchaseType.Gold){
			item.paybudget = int.Parse (fields ["PayMoney"]);
		} else if (item.purchaseType == PurchaseType.StarDust) {
			if (item.database("StarDustTime") == "0") {
				item.paybudget = int.Parse (item.database ("UnlimitedStarDustPrice"));
			} else {
				item.paybudget = int.Parse (item.database ("LimitedStarDustPrice"));
			}
		} else if(item.purchaseType == PurchaseType.Cash || item.purchaseType == PurchaseType.Lebi) {
			item.paybudget_double = double.Parse(item.database("UnlimitedCashPrice"), CultureInfo.InvariantCulture);
		}
		item.type = ((MainType)(int.Parse (fields ["MainType"])));
		return item;
	}

	/// <summary>
	/// Looks the id up directly in the main database, bypassing the category cache. Each call
	/// therefore returns a new object, and null if the id is absent.
	/// </summary>
	public static MarketItem GetItem (int refid)
	{
		if (databaseHolder_._database.ContainsKey (refid)) {
			return MakeMarketItem (refid, databaseHolder_._database [refid]);
		} 
		return null;
	}

	/// <summary>
	/// Category values above 9 are looked up as Cloth. The search is linear over the cached
	/// category and returns null when no item has this iid.
	/// </summary>
	public static MarketItem GetItem(MarketCategory category, int refid)
	{
		if ((int)category > 9) {
			category = MarketCategory.Cloth;
		}
		foreach (MarketItem item in (GetItems_sorted (category))) {
			if (item.iid == refid) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a GeneralItem from the main database row, or returns null if the id is absent. The
	/// other general-item builders here depend on this null result.
	/// </summary>
	public static GeneralItem GetGeneralItem (int iid)
	{
		if (databaseHolder_._database.ContainsKey (iid)) {
			Dictionary<string, string> fields = databaseHolder_._database [iid];
			GeneralItem generalItem = new GeneralItem {
				iid = iid,
				name = LanguagePack.Lang.Item_Name (iid),
				type = (MainType)(int.Parse (fields ["MainType"])),
				FileName = fields.ContainsKey ("FileName") ? fields ["FileName"] : string.Empty,
				giftAvailable = fields.ContainsKey ("GiftAvailable") ? (GiftAvailable)int.Parse (fields ["GiftAvailable"]) : GiftAvailable.Yes,
				wishAvailable = fields.ContainsKey ("WishAvailable") ? (WishAvailable)int.Parse (fields ["WishAvailable"]) : WishAvailable.Enable,
				database_ = fields		
			};
			return generalItem;
		}
		return null;
	}
	
	/// <summary>
	/// Reads every row of the named sheet. For the "MagicTree" sheet only rows whose Payment is
	/// exactly "1" are kept. The result is sorted by MarketSorting.
	/// </summary>
	public static GeneralItem[] GetGeneralItems (string sheetname)
	{
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetDatabaseHolder (sheetname);
		List<GeneralItem> items = new List<GeneralItem>();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			if (sheetname == "MagicTree" && !val.Value["Payment"].Equals("1")) {
				continue;
			}
			GeneralItem generalItem = new GeneralItem {
				iid = val.Key,
				name = LanguagePack.Lang.Item_Name (val.Key),
				type = (MainType)(int.Parse (val.Value ["MainType"])),
				FileName = val.Value.ContainsKey ("FileName") ? val.Value ["FileName"] : string.Empty,
				giftAvailable = val.Value.ContainsKey ("GiftAvailable") ? (GiftAvailable)int.Parse (val.Value ["GiftAvailable"]) : GiftAvailable.Yes,
				wishAvailable = val.Value.ContainsKey ("WishAvailable") ? (WishAvailable)int.Parse (val.Value ["WishAvailable"]) : WishAvailable.Enable,
				database_ = val.Value		
			};
			items.Add (generalItem);
		}
		items.Sort (ItemSort);
		return items.ToArray ();
	}

	/// <summary>
	/// Only iid and the raw row are filled, with no name, type or file name. The items stay in the
	/// sheet's enumeration order, unsorted.
	/// </summary>
	public static GeneralItem[] GetFreeGiftItems ()
	{
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetDatabaseHolder ("FreeGift");
		List<GeneralItem> items = new List<GeneralItem>();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			GeneralItem generalItem = new GeneralItem {
				iid = val.Key,
				database_ = val.Value,
			};
			items.Add (generalItem);
		}
		return items.ToArray ();
	}
	
	/// <summary>
	/// Scans the boxed-item sheet for rows whose BoxItemRef equals boxiid and resolves each row's
	/// BoxedItemRef through GetGeneralItem. A BoxedItemRef of 0 is skipped, and an id absent from
	/// the main database adds a null entry.
	/// </summary>
	public static GeneralItem[] GetSpecialBoxItems (int boxiid)
	{
		List<GeneralItem> items = new List<GeneralItem>();
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetBoxedItem ();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			if( int.Parse( dbHolder.Column(val.Key).Cell("BoxItemRef"))  !=
				boxiid)
				continue;
			int thisitem = int.Parse (dbHolder.Column (val.Key).Cell ("BoxedItemRef"));
			if (thisitem == 0) {
				continue;
			}else{
				GeneralItem thegeneralitem = GetGeneralItem(thisitem);
				items.Add (thegeneralitem);
			}
		}
		return items.ToArray ();
	}
	
	/// <summary>
	/// Same scan as GetSpecialBoxItems with the box id fixed at 12007. The two methods that follow
	/// use 12008 and 12009.
	/// </summary>
	public static GeneralItem[] GetFreegiftBoxType_1_Items()
	{
		List<GeneralItem>  allitems = new List<GeneralItem>();
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetBoxedItem ();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			if( int.Parse( dbHolder.Column(val.Key).Cell("BoxItemRef"))  != 12007)
				continue;
			int thisitem = int.Parse (dbHolder.Column (val.Key).Cell ("BoxedItemRef"));
			if (thisitem == 0) {
				continue;
			}else{
				GeneralItem thegeneralitem = GetGeneralItem(thisitem);
				allitems.Add (thegeneralitem);
			}
		}
		return allitems.ToArray ();
	}
	
	public static GeneralItem[] GetFreegiftBoxType_2_Items()
	{
		List<GeneralItem>  allitems = new List<GeneralItem>();
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetBoxedItem ();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			if( int.Parse( dbHolder.Column(val.Key).Cell("BoxItemRef"))  != 12008)
				continue;
			int thisitem = int.Parse (dbHolder.Column (val.Key).Cell ("BoxedItemRef"));
			if (thisitem == 0) {
				continue;
			}else{
				GeneralItem thegeneralitem = GetGeneralItem(thisitem);
				allitems.Add (thegeneralitem);
			}
		}
		return allitems.ToArray ();
	}
	
	public static GeneralItem[] GetFreegiftBoxType_3_Items()
	{
		List<GeneralItem>  allitems = new List<GeneralItem>();
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetBoxedItem ();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			if( int.Parse( dbHolder.Column(val.Key).Cell("BoxItemRef"))  != 12009)
				continue;
			int thisitem = int.Parse (dbHolder.Column (val.Key).Cell ("BoxedItemRef"));
			if (thisitem == 0) {
				continue;
			}else{
				GeneralItem thegeneralitem = GetGeneralItem(thisitem);
				allitems.Add (thegeneralitem);
			}
		}
		return allitems.ToArray ();
	}

	/// <summary>
	/// Each reward id is kept once, at its first occurrence, and inserted at the front, so the
	/// result runs in reverse of the sheet order. For example, rewards 5, 7, 5 give [7, 5].
	/// </summary>
	public static GeneralItem[] GetTreasureHuntRewardItems()
	{
		List<GeneralItem>  allitems = new List<GeneralItem>();
		List<int> check_dup = new List<int>();
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetTreasureHunt ();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			int thisitem = int.Parse (dbHolder.Column (val.Key).Cell ("RewardItemRef"));
			GeneralItem thegeneralitem = GetGeneralItem(thisitem);
			if (check_dup.Contains(thegeneralitem.iid))
				continue;
			check_dup.Add(thegeneralitem.iid);
			allitems.Insert(0,thegeneralitem);
		}
		return allitems.ToArray ();
	}

	/// <summary>
	/// Reads columns TreasureNoteRef1 through TreasureNoteRef9 of row id and skips any that hold 0.
	/// </summary>
	public static GeneralItem[] GetTreasureHuntNotes(int id)
	{
		List<GeneralItem> allitems = new List<GeneralItem>();
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetTreasureHunt ();
		for (int i=1;i<10;i++) {
			int thisitem = int.Parse (dbHolder.Column (id).Cell ("TreasureNoteRef"+i));
			if (thisitem == 0) {
				continue;
			}else{
				GeneralItem thegeneralitem = GetGeneralItem(thisitem);
				allitems.Add (thegeneralitem);
			}
		}
		return allitems.ToArray ();
	}
	
	/// <summary>
	/// Appends every row of the sheet to the caller's list, then sorts the whole list, including
	/// earlier entries. It returns that same list, not a copy.
	/// </summary>
	static List<GeneralItem> AddGenetalItems (List<GeneralItem> list, string sheetname)
	{
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetDatabaseHolder (sheetname);
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
			GeneralItem generalItem = new GeneralItem {
				iid = val.Key,
				name = LanguagePack.Lang.Item_Name (val.Key),
				type = (MainType)(int.Parse (val.Value ["MainType"])),
				FileName = val.Value.ContainsKey ("FileName") ? val.Value ["FileName"] : string.Empty,
				giftAvailable = val.Value.ContainsKey ("GiftAvailable") ? (GiftAvailable)int.Parse (val.Value ["GiftAvailable"]) : GiftAvailable.Yes,
				wishAvailable = val.Value.ContainsKey ("WishAvailable") ? (WishAvailable)int.Parse (val.Value ["WishAvailable"]) : WishAvailable.Enable,
				database_ = val.Value		
			};
			list.Add (generalItem);
		}
		list.Sort (ItemSort);
		return list;
	}

	/// <summary>
	/// Returns the row's "string" column, or an empty string when the id has no row.
	/// </summary>
	public static string GetNationalString (int id)
	{
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetNational ();
		if (dbHolder._database.ContainsKey (id)) {
			return  dbHolder._database [id] ["string"];
		} 
		return string.Empty;
	}
	
	/// <summary>
	/// Reads from the "Set" sheet rather than the main database. It returns null for an unknown id.
	/// </summary>
	public static MagicClothItem GetMagicClothItem (int iid)
	{
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetDatabaseHolder ("Set");
		if (dbHolder._database.ContainsKey (iid)) {
			Dictionary<string, string> fields = dbHolder._database [iid];
			MagicClothItem magicItem = new MagicClothItem {
				iid = iid,
				name = LanguagePack.Lang.Item_Name (iid),
				grade = (Grade)(int.Parse (fields ["Grade"])),
				gender = (Gender)(int.Parse (fields ["Gender"])),
				type = (MainType)(int.Parse (fields ["MainType"])),
				Component_Hat = int.Parse (fields ["Component_Hat"]),
				Component_Cloth = int.Parse (fields ["Component_Cloth"]),
				Component_Acc1 = int.Parse (fields ["Component_Acc1"]),
				Component_Acc2 = int.Parse (fields ["Component_Acc2"]),
				effect1 = (SkillType)(int.Parse (fields ["Effect1"])),
				valuetype1 = (ValueType)(int.Parse (fields ["ValueType1"])),
				effectvalue1 = int.Parse (fields ["EffectValue1"]),
				effect2 = (SkillType)(int.Parse (fields ["Effect2"])),
				valuetype2 = (ValueType)(int.Parse (fields ["ValueType2"])),
				effectvalue2 = int.Parse (fields ["EffectValue2"]),
				database_ = fields
							
			};			
			return magicItem;
		}
		return null;
	}
	
	/// <summary>
	/// Keeps only rows whose Gender column matches, builds a set item from each, then sorts the
	/// rows by MarketSorting.
	/// </summary>
	public static MagicClothItem[] GetMagicClothItems (Gender gender, string sheetname)
	{
		DatabaseHolder dbHolder = GlobalDataStore.instance.GetDatabaseHolder (sheetname);
		List<MagicClothItem> values = new List<MagicClothItem>();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in dbHolder._database) {
				if ((Gender)(int.Parse (val.Value ["Gender"])) != gender)
					continue;
				MagicClothItem magicItem = new MagicClothItem {
					iid = val.Key,
					name = LanguagePack.Lang.Item_Name (val.Key),
					grade = (Grade)(int.Parse (val.Value ["Grade"])),
					gender = (Gender)(int.Parse (val.Value ["Gender"])),
					type = (MainType)(int.Parse (val.Value ["MainType"])),
					Component_Hat = int.Parse (val.Value ["Component_Hat"]),
					Component_Cloth = int.Parse (val.Value ["Component_Cloth"]),
					Component_Acc1 = int.Parse (val.Value ["Component_Acc1"]),
					Component_Acc2 = int.Parse (val.Value ["Component_Acc2"]),
					effect1 = (SkillType)(int.Parse (val.Value ["Effect1"])),
					valuetype1 = (ValueType)(int.Parse (val.Value ["ValueType1"])),
					effectvalue1 = int.Parse (val.Value ["EffectValue1"]),
					effect2 = (SkillType)(int.Parse (val.Value ["Effect2"])),
					valuetype2 = (ValueType)(int.Parse (val.Value ["ValueType2"])),
					effectvalue2 = int.Parse (val.Value ["EffectValue2"]),
					database_ = val.Value				
				};
				values.Add (magicItem);
		}
		values.Sort (ItemSort);
		return values.ToArray ();
	} 
}
