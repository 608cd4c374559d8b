/*
 * Caches the sorted market item lists per category when the scene starts and serves them to the
 * shop. Start also marks each shop tab as having new (1) or sale (2) items and folds those marks
 * into one state for the market button. Clothing is split by gender so that the selected avatar's
 * gender is listed first. RefreshSpecialItemList reloads only the special category.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MarketDataList : MonoBehaviour {
	public enum MarketLayer { Default = 0, Parchase = (int)LayerType.EzLayer }

	static MarketDataList s_Instance = null;
	public static MarketDataList instance {
		// Null while a scene load is in progress.
		get { return (SceneLoadFunctions.LoadStarted) ? null : s_Instance; }
	}
	
	void OnApplicationQuit() {
		s_Instance = null;
	}
	
	MarketItem[] deco_;
	MarketItem[] deco_rural_;
	MarketItem[] deco_urban_;
	MarketItem[] deco_functional_;
	MarketItem[] deco_road_;
	
	MarketItem[] costume_acc1_male;
	MarketItem[] costume_acc2_male;
	MarketItem[] costume_body_male;
	MarketItem[] costume_hat_male;
	MarketItem[] costume_acc1_female;
	MarketItem[] costume_acc2_female;
	MarketItem[] costume_body_female;
	MarketItem[] costume_hat_female;
	
	MarketItem[] special_;
	MarketItem[] crop_;
	MarketItem[] tree_;
	MarketItem[] animal_;
	MarketItem[] building_;
	MarketItem[] food_;
	
	/// <summary>
	/// Start sets slots 2 to 9, where 0 means nothing, 1 new and 2 sale; slots 0 and 1 are never
	/// set here.
	/// </summary>
	private int[] tabNewSaleInfo_; // 마켓 카테고리별(상점) 새로운 상품, 세일 표시를 위한 int형 Array
	public int[] TanNewSaleInfo {
		get { return tabNewSaleInfo_;}
	}

	/// <summary>
	/// 0 means none, 1 only new tabs, 2 only sale tabs, and 3 a mix of both; the value is folded at
	/// the end of Start.
	/// </summary>
	private int marketBtnNewSaleInfo_; // 마켓 버튼의 새로운 상품, 세일 표시 상태
	public int MarketBtnNewSaleInfo {
		get { return marketBtnNewSaleInfo_;}
	}
	
	void Start () {
		// Ten slots, indexed 0 to 9.
		tabNewSaleInfo_ = new int[10];
		
		s_Instance = this;
		
		deco_ = MarketDataInterface.GetItems_sorted(MarketCategory.Decoration);
		// A New item sets the slot to 1 and stops the scan. A Sale item sets 2 but the scan goes
		// on, so a later New item still overrides it; for example, items [sale, new] give 2 and
		// then 1.
		foreach(MarketItem item in deco_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[7] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[7] = 2;
			}
		}
		// Subcategory lists are cached without new or sale checks; only the whole Decoration list
		// feeds slot 7.
		deco_rural_ = MarketDataInterface.GetItems_sorted(MarketCategory.Decoration, MarketSubCategory.Rural);
		deco_urban_ = MarketDataInterface.GetItems_sorted(MarketCategory.Decoration, MarketSubCategory.Urban);
		deco_functional_ = MarketDataInterface.GetItems_sorted(MarketCategory.Decoration, MarketSubCategory.Functional);
		deco_road_ = MarketDataInterface.GetItems_sorted(MarketCategory.Decoration, MarketSubCategory.Road);
		
		var costume = MarketDataInterface.GetItems_sorted(MarketCategory.Cloth);
		foreach(MarketItem item in costume)
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[8] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[8] = 2;
			}
		}
		
		var acc1 = MarketDataInterface.GetItems_sorted(MarketCategory.Cloth, MarketSubCategory.Acc1);
		var acc2 = MarketDataInterface.GetItems_sorted(MarketCategory.Cloth, MarketSubCategory.Acc2);
		var bodyCloth = MarketDataInterface.GetItems_sorted(MarketCategory.Cloth, MarketSubCategory.Cloth);
		var hat = MarketDataInterface.GetItems_sorted(MarketCategory.Cloth, MarketSubCategory.Hat);
		
		// Shared buffers, emptied after each subcategory so items don't carry into the next split.
		var buf1 = new List<MarketItem>();
		var buf2 = new List<MarketItem>();
		
		foreach(var item in acc1)
		{
			// Gender 1 goes to the male arrays and any other number to the female ones; int.Parse
			// throws if the field isn't numeric.
			if(int.Parse(item.database("Gender")) == 1)
				buf1.Add(item);
			else
				buf2.Add(item);
		}
		costume_acc1_male = buf1.ToArray();
		costume_acc1_female = buf2.ToArray();
		buf1.Clear();
		buf2.Clear();
		
		foreach(var item in acc2)
		{
			if(int.Parse(item.database("Gender")) == 1)
				buf1.Add(item);
			else
				buf2.Add(item);
		}
		costume_acc2_male = buf1.ToArray();
		costume_acc2_female = buf2.ToArray();		
		buf1.Clear();
		buf2.Clear();
		
		foreach(var item in bodyCloth)
		{
			if(int.Parse(item.database("Gender")) == 1)
				buf1.Add(item);
			else
				buf2.Add(item);
		}
		costume_body_male = buf1.ToArray();
		costume_body_female = buf2.ToArray();		
		buf1.Clear();
		buf2.Clear();
				
		foreach(var item in hat)
		{
			if(int.Parse(item.database("Gender")) == 1)
				buf1.Add(item);
			else
				buf2.Add(item);
		}
		costume_hat_male = buf1.ToArray();
		costume_hat_female = buf2.ToArray();
		buf1.Clear();
		buf2.Clear();

		special_ = MarketDataInterface.GetItems_sorted(MarketCategory.Special);
		foreach(MarketItem item in special_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[2] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[2] = 2;
			}
		}
		
		crop_ = MarketDataInterface.GetItems_sorted(MarketCategory.Crop);
		foreach(MarketItem item in crop_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[3] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[3] = 2;
			}
		}

		tree_ = MarketDataInterface.GetItems_sorted(MarketCategory.Tree);
		foreach(MarketItem item in tree_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[4] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[4] = 2;
			}
		}

		animal_ = MarketDataInterface.GetItems_sorted(MarketCategory.Animal);
		foreach(MarketItem item in animal_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[5] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[5] = 2;
			}
		}

		building_ = MarketDataInterface.GetItems_sorted(MarketCategory.Building);
		foreach(MarketItem item in building_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[6] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[6] = 2;
			}
		}
		
		food_ = MarketDataInterface.GetItems_sorted(MarketCategory.Food);
		foreach(MarketItem item in food_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[9] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[9] = 2;
			}
		}

		// 확인용
		for(int index=2; index<=9;index++){
			// Logs slots 2 to 9, labelling each by casting its index to MarketCategory.
			Debug.Log("Fuck new sale "+(MarketCategory)index+"  : "+tabNewSaleInfo_[index]);
		}
		
		
		
		// Folds the tab marks: the first nonzero slot fixes the state, zeros are skipped, and any
		// later nonzero slot of the other kind makes it 3. For example, [0,0,2,0,1,...] gives 2 at
		// slot 2 and then 3 at slot 4.
		marketBtnNewSaleInfo_ = 0;
		foreach(int index in tabNewSaleInfo_){
			if(marketBtnNewSaleInfo_ == 0){
				if(index == 1){
					marketBtnNewSaleInfo_ = 1;
				}
				if(index == 2){
					marketBtnNewSaleInfo_ = 2;
				}
			}else{
				if(index == 0) continue;
				if(index != marketBtnNewSaleInfo_){
					marketBtnNewSaleInfo_ = 3;
					break;
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Decoration and the single-list categories return the cached arrays themselves, so changes by
	/// the caller affect later calls, while Cloth builds a new array each time. Returns null for
	/// combinations not handled.
	/// </summary>
	public MarketItem[] GetMarketList(MarketCategory cat, MarketSubCategory subcat, int gender)
	{
		if(cat == MarketCategory.Decoration
			&& subcat == MarketSubCategory.None)
		{
			return deco_;
		}
		else if(cat == MarketCategory.Decoration
			&& subcat == MarketSubCategory.Rural)
		{
		
			return deco_rural_;
		}
		else if(cat == MarketCategory.Decoration
			&& subcat == MarketSubCategory.Urban)
		{
			return deco_urban_;
		}
		else if(cat == MarketCategory.Decoration
			&& subcat == MarketSubCategory.Functional)
		{
			return deco_functional_;
		}
		else if(cat == MarketCategory.Decoration
			&& subcat == MarketSubCategory.Road)
		{
			return deco_road_;
		}
		else if(cat == MarketCategory.Cloth)
		{
			// subcat must be Acc1, Acc2, Cloth or Hat; otherwise these stay null and AddRange
			// throws ArgumentNullException.
			MarketItem[] src_male = null;
			MarketItem[] src_female = null;
			
			if(subcat == MarketSubCategory.Acc1)
			{
				src_male = costume_acc1_male;
				src_female = costume_acc1_female;
			}
			if(subcat == MarketSubCategory.Acc2)
			{
				src_male = costume_acc2_male;
				src_female = costume_acc2_female;
			}
			if(subcat == MarketSubCategory.Cloth)
			{
				src_male = costume_body_male;
				src_female = costume_body_female;
			}
			if(subcat == MarketSubCategory.Hat)
			{
				src_male = costume_hat_male;
				src_female = costume_hat_female;
			}
			var tlist = new List<MarketItem>();
			// Gender 1 lists male items first and any other value lists female items first; both
			// halves are always included.
			if(gender == 1){
				tlist.AddRange(src_male);
				tlist.AddRange(src_female);
			}else{
				tlist.AddRange(src_female);
				tlist.AddRange(src_male);
			}
			return tlist.ToArray();
		}
		else if(cat == MarketCategory.Special)
		{
			return special_;
		}
		else if(cat == MarketCategory.Crop)
		{
			return crop_;
		}
		else if(cat == MarketCategory.Tree)
		{
			return tree_;
		}
		else if(cat == MarketCategory.Animal)
		{
			return animal_;
		}
		else if(cat == MarketCategory.Building)
		{
			return building_;
		}
		else if(cat == MarketCategory.Food)
		{
			return food_;
		}
		
		return null;
	}
	
	public MarketItem[] GetMarketList(MarketCategory cat, MarketSubCategory subcat)
	{
		// Uses the selected avatar's gender to order clothing.
		return GetMarketList(cat, subcat, (int)AvatarDataStore.SelectedAvatar.gender);
	}
	
	public void RefreshSpecialItemList()
	{
		Debug.Log("!!!!RefreshSpecialItemList()");
		// Removes the special category from MarketDataInterface before fetching it again.
		MarketDataInterface.RemoveCategory(MarketCategory.Special);
		special_ = MarketDataInterface.GetItems_sorted(MarketCategory.Special); // 리플레쉬 후에도 뉴, 세일 표시를 다시 체크함
		
		// Slot 2 is only raised here, not reset first, and MarketBtnNewSaleInfo is not recomputed.
		foreach(MarketItem item in special_ )
		{
			if(item.database("New") == "2")
			{
				tabNewSaleInfo_[2] = 1;
				break;
			}

			if(item.database("Sale") == "2")
			{
				tabNewSaleInfo_[2] = 2;
			}
		}		
	}
}
