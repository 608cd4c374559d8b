/*
 * Keeps a persistent singleton copy of the player's item data: bag counts in inven_ and stored
 * counts in store_, both keyed by item id, plus wish slots, unlocked market ids, bought resize ids
 * and registered buildings. Connect starts a coroutine that loads the cached all-inventory reply
 * and then sends three server requests in turn, yielding each frame until a reply's packetBundle
 * is set. Connected turns true only when that whole sequence has ended. Sell, Use,
 * UnlockMarketItem and BuyBuildingResizeItem return the pending reply at once and apply the local
 * change in a coroutine after the reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  scene시작까지 어떻게든 기다린다..
/// </summary>
public class BagsInventory : MonoBehaviour {		// 보료상점
	/// <summary>
	/// connecting_ stops a second Connect_ coroutine from starting while one runs; connected_ turns
	/// true only at the end of Connect_.
	/// </summary>
	private bool								connected_ = false;
	private bool								connecting_ = false;

	/// <summary>
	/// Bag contents as item id to count; SetBagItem and Pop remove an entry once its count reaches
	/// zero, so ContainsKey means the item is held.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, int>	inven_;
	/// <summary>
	/// Stored items, with the same layout and removal rule as inven_; Slot_Count is its number of
	/// entries.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, int>	store_;

	/// <summary>
	/// Set in Start and cleared on quit, so instance is null until Start has run.
	/// </summary>
	private static BagsInventory	s_Instance = null;
	public static BagsInventory		instance
	{
		get
		{
			return s_Instance;
		}
	}
	/// <summary>
	/// Allocates every collection that Connect and the queries use, so Connect must come after
	/// Start. DontDestroyOnLoad keeps this object and its data across scene loads.
	/// </summary>
	void Start()
	{
		s_Instance = this;

		inven_ = new System.Collections.Generic.Dictionary<int, int>();
		store_ = new System.Collections.Generic.Dictionary<int, int>();
		wishList = new int[5];
		purchasedBuildings = new System.Collections.Generic.Dictionary<int, GeneralItem>();
		unlocklist_ = new List<int>();
		bld_resize_list_ = new List<int>();
		///////////////////////////////////
		connecting_ = false;
		connected_ = false;

		DontDestroyOnLoad(this);
	}
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	public bool Connected
	{
		get
		{
			return connected_;
		}
	}
	/// <summary>
	/// Comparison for List.Sort that puts Food first, then Box, then everything else. Only the sign
	/// matters, so -2 and -1 act the same. Example: Food against Box gives -2, Box against Tool
	/// gives -1, and two Tools give 0. List.Sort is not stable, so other types keep no set order
	/// among themselves.
	/// </summary>
	static int ZSort(InvItem A, InvItem B)
	{
		if(A.item.type == B.item.type)
			return 0;

		if(A.item.type == MainType.Food && B.item.type != MainType.Food)
			return -2;
		if(A.item.type != MainType.Food && B.item.type == MainType.Food)
			return 2;

		if(A.item.type == MainType.Box && B.item.type != MainType.Box)
			return -1;
		if(A.item.type != MainType.Box && B.item.type == MainType.Box)
			return 1;

		return 0;
	}

	/// <summary>
	/// Needs the network handler to be connected. With reconnect, only a finished connection can be
	/// reset: the flags and every list except wishList are cleared, and Connect_ overwrites
	/// wishList's five entries. Without reconnect, a call made while connected or connecting does
	/// nothing.
	/// </summary>
	public void	Connect(bool reconnect)
	{
		if(NetworkHandler.instance.Connected == false)
		{	Debug.LogError("Can not Connect BasgInventory, NetworkHandler is not connected");	return;	}

		if(reconnect)
		{
			Debug.Log("Try Reconnect BasgInventory");

			if(connected_ == false)	{Debug.LogWarning("BasgInventory Not connected. can not reconnect!");	return;}
			if(connecting_ == true)	{Debug.LogWarning("BasgInventory Is connecting. can not reconnect!");	return;}

			connected_ = false;
			connecting_ = false;

			inven_.Clear();
			store_.Clear();
			unlocklist_.Clear();
			bld_resize_list_.Clear();
			purchasedBuildings.Clear();
		}

		if(connected_ == true) return;
		if(connecting_ == true) return;

		StartCoroutine_Auto(Connect_());
	}


	IEnumerator Connect_()
	{
		// Set first, so any Connect call made during the waits below returns early.
		connecting_ = true;

		////////////////////////////////////////////////////////////////////
		ServerReply reply = StackedPackets.instance.AllInventory;

		// Loads bag counts through SetBagItem, so entries with a zero count are never added.
		if(reply.packetBundle.bags != null)
		{
			foreach(PacketBundle.item_ e in reply.packetBundle.bags.items)
			{
				SetBagItem(e.id, e.ct);
			}
		}

		if(reply.packetBundle.inventory != null && reply.packetBundle.inventory.items != null)
		{
			foreach(PacketBundle.item_ e in reply.packetBundle.inventory.items)
			{
				SetStoreItem(e.id, e.ct);
			}
		}

		// Server-side slot capacity; IncreaseSlotCount changes it locally afterwards.
		if(reply.packetBundle.inventory != null)
			inventory_slot_count_ = reply.packetBundle.inventory.slot;

		


		Debug.LogWarning("Bags Inventory Connect [Item total:no stacked number] : " + inven_.Count);
		///////////////////////////////////////////////////////////////////////
		reply = RequestInterface.Req_WishGet();
		while(reply.packetBundle == null)	yield return 0;
		// Copies exactly five entries; 0 marks an empty wish slot, which is how SetWish and
		// DelWish read it.
		for(int i=0; i<5; i++)
		{
			wishList[i] = reply.packetBundle.wishlist.list[i];
		}

		reply = RequestInterface.Req_UnlockMarketList();
		while(reply.packetBundle == null)	yield return 0;
		if(reply.packetBundle.unlocklist != null)
		{
			for(int i=0; i<reply.packetBundle.unlocklist.itemids.Length; i++)
			{
				unlocklist_.Add(reply.packetBundle.unlocklist.itemids[i]);
			}
		}

		reply = RequestInterface.Req_BldResizeList();
		while(reply.packetBundle == null)	yield return 0;
		if(reply.packetBundle.bld_resize_list != null)
		{
			for(int i=0; i<reply.packetBundle.bld_resize_list.itemids.Length; i++)
			{
				bld_resize_list_.Add(reply.packetBundle.bld_resize_list.itemids[i]);
			}
		}

		// When the server list lacks 13004, the fixed ids below are added locally; when it already
		// holds 13004, nothing is added.
		if(bld_resize_list_.Contains(13004) == false)
		{
			bld_resize_list_.Add(13004);		// 헤어샵 - 보너스 업데이트 포인트
			bld_resize_list_.Add(13005);		// 분장실 미장센
			bld_resize_list_.Add(13006);		// 의상샵 - 유료
			bld_resize_list_.Add(13007);		// 보석샵 - 유료
			bld_resize_list_.Add(13008);		// 두더지 하우스 - 유료
			bld_resize_list_.Add(13013);		// 미장센_튜닝
			bld_resize_list_.Add(13014);		// 미장센_망원경
		}

    	// These flags change only after every step is done, so Connected stays false until all the
    	// data is in.
    	connecting_ = false;
		connected_ = true;

		Debug.Log("BagsInventory Connected");
	}

	/// <summary>
	/// Five wish slots holding item ids, with 0 for empty; allocated in Start and filled by
	/// Connect_.
	/// </summary>
	int[]						wishList;	

	public int[]				WishList
	{	get {	return wishList;	} }

	/// <summary>
	/// Counts distinct stored ids, not total quantity: three of one id take one slot.
	/// </summary>
	public int Slot_Count
	{
		get { return store_.Count; }
	}

	private int inventory_slot_count_;
	public int	Slot_Max_Count
	{
		get { return inventory_slot_count_; }
	}


	////////////////////////////////////////////////////////////////////////////////////
	public void	SetBagItem(int iid, int budget)
	{
		// Overwrites the count. A zero count deletes the id, so IsHaveItem and the list builders
		// stop seeing it.
		if(budget == 0)
		{
			if(inven_.ContainsKey(iid))
				inven_.Remove(iid);
		}
		else
		{
			if(inven_.ContainsKey(iid) == false)
				inven_.Add(iid, 0);
			inven_[iid] = budget;
		}
	}
	/// <summary>
	/// Same overwrite-or-remove rule as SetBagItem, applied to store_.
	/// </summary>
	public void	SetStoreItem(int iid, int budget)
	{
		if(budget == 0)
		{
			if(store_.ContainsKey(iid))
				store_.Remove(iid);
		}
		else
		{
			if(store_.ContainsKey(iid) == false)
				store_.Add(iid, 0);
			store_[iid] = budget;
		}
	}
	/// <summary>
	/// Adds to the current count and creates the entry at zero first. The entry is kept even if the
	/// sum comes to zero.
	/// </summary>
	public void	AddBagItem(int iid, int budget)
	{
		if(inven_.ContainsKey(iid) == false)
			inven_.Add(iid, 0);
		inven_[iid] += budget;
	}
	/// <summary>
	/// Same additive rule as AddBagItem, applied to store_.
	/// </summary>
	public void	AddStoreItem(int iid, int budget)
	{
		if(store_.ContainsKey(iid) == false)
			store_.Add(iid, 0);
		store_[iid] += budget;
	}
	/// <summary>
	/// Takes one unit. Ids that are missing or already at zero are ignored, and the entry is
	/// removed when its count reaches zero.
	/// </summary>
	public void	Pop(int iid)
	{
		if(inven_.ContainsKey(iid))
		{
			if(inven_[iid] > 0)
			{
				inven_[iid] -= 1;
				if(inven_[iid] == 0)
				{
					inven_.Remove(iid);
				}
			}
		}
	}

	/// <summary>
	/// All or nothing: removes num units only when at least num are held. Example: with a count of
	/// 3, num 3 leaves 0 and deletes the id, while num 4 changes nothing.
	/// </summary>
	public void Pop(int iid, int num)
	{
		if(inven_.ContainsKey(iid))
		{
			if(inven_[iid] >= num)
			{
				inven_[iid] -= num;
				if(inven_[iid] == 0)
					inven_.Remove(iid);
			}
		}
	}

	/// <summary>
	/// Takes one unit from store_ and returns the count that remains; returns 0 when the last unit
	/// was taken and the entry removed.
	/// </summary>
	public int	TakeOff(int iid)
	{
		if(store_.ContainsKey(iid))
		{
			if(store_[iid] > 0)
			{
				store_[iid] -= 1;
				if(store_[iid] == 0)
				{
					store_.Remove(iid);
					return 0;
				}
			}
		}
		return store_[iid];
	}
	/// <summary>
	/// Builds new InvItem objects from inven_, so changing the array leaves the counts as they
	/// were.
	/// </summary>
	public InvItem[]		GetBagList()
	{
		List<InvItem> item_list = new List<InvItem>();
		foreach(KeyValuePair<int, int> node in inven_)
		{
			InvItem invItem = new InvItem();
			invItem.iid = node.Key;
			invItem.budget = node.Value;
			item_list.Add(invItem);
		}

		return item_list.ToArray();
	}

	public InvItem[]		GetStoreList()
	{
		List<InvItem> item_list = new List<InvItem>();
		foreach(KeyValuePair<int, int> node in store_)
		{
			InvItem invItem = new InvItem();
			invItem.iid = node.Key;
			invItem.budget = node.Value;
			item_list.Add(invItem);
		}

		return item_list.ToArray();
	}

	/**********************************************************************
	 *  보물쪽지 보유 리스트
	**********************************************************************/
	public InvItem[]		GetTreasureNote()
	{
		// Looks up each bag id's market type and keeps only Treasure entries.
		List<InvItem> item_list = new List<InvItem>();
		foreach(KeyValuePair<int, int> node in inven_)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem(node.Key);
			if(item.type != MainType.Treasure)
				continue;

			InvItem invItem = new InvItem();
			invItem.iid = node.Key;
			invItem.budget = node.Value;
			item_list.Add(invItem);
		}

		return item_list.ToArray();
	}

	/**********************************************************************
	 * tool 아이템만 제외하고 전부 리스트를 만들어둔다. 인벤토리에서 사용.
	**********************************************************************/
	public InvItem[]		GetList_ExceptTool()
	{
		List<InvItem> item_list = new List<InvItem>();
		foreach(KeyValuePair<int, int> node in inven_)
		{// 툴아이템은 젭외.
			// Ids from 17000 to 17999 are skipped by id range, not by their looked-up type.
			if(node.Key >= 17000 && node.Key < 18000)
				continue;

			InvItem invItem = new InvItem();
			invItem.iid = node.Key;
			invItem.budget = node.Value;
			item_list.Add(invItem);
		}

		// Sorted with ZSort, so Food entries come first and Box entries next.
		item_list.Sort(ZSort);

		return item_list.ToArray();
	}

	/// <summary>
	/// Returns a new InvItem copy, or null when the id is not in the bag.
	/// </summary>
	public InvItem		GetBagItem(int iid)
	{
		if(inven_.ContainsKey(iid))
			return (new InvItem(){iid = iid, budget = inven_[iid]});
		
		return null;
	}

	/// <summary>
	/// Returns null without sending a request when the id is not in the bag. All objects being
	/// created are destroyed when the one in creation comes from the bag with this same id.
	/// </summary>
	public ServerReply	Sell(int iid, int count)
	{
		if(inven_.ContainsKey(iid) == false)
			return null;
		if(PlaceableObject.ObjectInCreating != null && PlaceableObject.ObjectInCreating.Item.space == InvSpace.Bag && PlaceableObject.ObjectInCreating.Item.iid == iid)
			PlaceableObject.DestroyAllCreatingObjects();
		/////////////////////////
		ServerReply reply = RequestInterface.Req_SellItemBag(iid, count);
		// The local count is not lowered here; Sell_post sets it from the server's reply.
		StartCoroutine_Auto(Sell_post(iid, reply));
		return reply;
	}
	/// <summary>
	/// Waits for the reply, then overwrites the bag count with the id and count the server reports;
	/// a reported 0 removes the entry.
	/// </summary>
	IEnumerator Sell_post(int iid, ServerReply reply)
	{
		if(reply == null)	yield break;
		while(reply.packetBundle == null)	yield return 0;
		SetBagItem(reply.packetBundle.item.id, reply.packetBundle.item.ct);
	}

	/// <summary>
	/// Only Box and Food items send a request. For any other type reply stays null, Use_post exits
	/// at once and nothing changes.
	/// </summary>
	public ServerReply	Use(int iid)
	{
		if(inven_.ContainsKey(iid) == false)
			return null;
		/////////////////
		GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
		///////////////////
		ServerReply reply = null;
		if(item.type == MainType.Box)
			reply = RequestInterface.Req_ItemBoxUse(iid);

		if(item.type == MainType.Food)
			reply = RequestInterface.Req_ItemFoodUse(iid);
		
		StartCoroutine_Auto(Use_post(item, reply));
		return reply;
	}

	IEnumerator Use_post(GeneralItem item, ServerReply reply)
	{
		if(reply == null)	yield break;
		while(reply.packetBundle == null)	yield return 0;

		Pop(item.iid);

		if(item.type == MainType.Box)
			InvenInterface.InsertItem(reply.packetBundle.rewards.items[0]);

		TodoInventory.instance.CheckProgress(TodoCompleteType.Use_Bag_Item, item, null);
	}

	//////////////////////////////////////////
	public bool		ContainsWish(int iid)
	{
		// Linear scan of the five slots.
		for(int i=0; i<5; i++)
		{
			if(wishList[i] == iid)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns -1 when the id is already wished or all five slots are full; otherwise returns the
	/// zero-based slot it filled. The server gets the one-based number i+1. Example: with slots
	/// [7,0,0,0,0] and iid 9, slot 1 is filled and slot 2 is sent.
	/// </summary>
	public int	SetWish(int iid)
	{
		for(int i=0; i<5; i++)
		{
			if(wishList[i] == iid)
				return -1;		// 이미 존재한다 설정못함
		}
		for(int i=0; i<5; i++)
		{
			if(wishList[i] == 0)
			{
				wishList[i] = iid;
				/////////////////////
				RequestInterface.Req_WishSet(i+1, iid);
				////////////////////
				return i;
			}
		}
		return -1;		// 더이상 설정할 슬롯이 없다.
	}

	/// <summary>
	/// slotnum is zero-based, as SetWish returns it; returns false when the slot is already empty.
	/// The local slot is cleared before the request and does not wait for a reply.
	/// </summary>
	public bool DelWish(int slotnum)
	{
		if(wishList[slotnum] == 0)	return false;
		wishList[slotnum] = 0;
		/////////////////////
		RequestInterface.Req_WishSet((slotnum+1), 0);
		/////////////////////
		return true;
	}

	public PlaceableObjectHouse			CurrentMainHouse
	{
		// Comes from the map loader's scene, not from currentMainHouse_ that InsertMainHouses
		// keeps.
		get { return MapLoader.instance.sceneMainHouse; }
	}


	/// <summary>
	/// Buildings registered through InsertMainHouses, keyed by item id; the first registration of
	/// an id wins.
	/// </summary>
	Dictionary<int, GeneralItem>						purchasedBuildings;		
	PlaceableObjectHouse								currentMainHouse_;
	/// <summary>
	/// Ignores duplicate ids. For ids 13000 to 13003 and for 13012, the item's placeable object
	/// also becomes currentMainHouse_, which IsHaveCompleteBuilding reads; a later matching id
	/// replaces the earlier one.
	/// </summary>
	public void InsertMainHouses(GeneralItem gitem)
	{
		if(purchasedBuildings.ContainsKey(gitem.iid) == true)
			return;

		purchasedBuildings.Add(gitem.iid, gitem);

		if(gitem.iid == 13012 || (gitem.iid >= 13000 && gitem.iid <= 13003))
		{
			currentMainHouse_ = (PlaceableObjectHouse)(gitem.placeableObject);
			if(currentMainHouse_ == null)
				Debug.LogError("Fucking No PlaceableHouse!!!!");
		}
	}

	/// <summary>
	/// Returns false for every type other than Building and Tool. For ids 13000 to 13003, owning
	/// the same id or any higher one in that range counts: asking for 13001 returns true if 13002
	/// is registered. A building also counts when its medium or small size id is registered or
	/// stored. Otherwise the answer is whether any of the three tables holds the id.
	/// </summary>
	public bool			IsPurchased(int iid)
	{
		GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
		if(item.type != MainType.Building && item.type != MainType.Tool)
			return false;

		/////////////////
		if(iid < 13004 && iid >= 13000)
		{
			for(int i=13003; i>=iid; --i)
			{
				if(purchasedBuildings.ContainsKey(i) && i >= iid)
					return true;
			}

			return false;
		}
		///////////////////////////
		if(item.type == MainType.Building)
		{
			// These database fields must parse as integers, or int.Parse throws.
			int iid_m = int.Parse(item.database("BuildingMediumSizeID"));
			int iid_s = int.Parse(item.database("BuildingSmallSizeID"));
			//공사중에도 이 빌딩이 설치되어 있으면 true로 반환하는 문제
			if(purchasedBuildings.ContainsKey(iid_m) || store_.ContainsKey(iid_m))
				return true;
			if(purchasedBuildings.ContainsKey(iid_s) || store_.ContainsKey(iid_s))
				return true;
		}
		/////////////////////////////
		return inven_.ContainsKey(iid) || purchasedBuildings.ContainsKey(iid) || store_.ContainsKey(iid);
	}

	/// <summary>
	/// Returns false outside the player's own village. A stored copy is enough; otherwise the
	/// building must be registered and its placeable house completed.
	/// </summary>
	public bool			IsUsableBuilding(int iid)
	{
		if(VillageObjectManager.instance.IsMyVillage == false)
			return false;
		////////////
		if(store_.ContainsKey(iid))		return true;

		if(purchasedBuildings.ContainsKey(iid) == false)
			return false;

		PlaceableObjectHouse build = (PlaceableObjectHouse)(purchasedBuildings[iid].placeableObject);

		return build.IsCompleted;
	}

	/// <summary>
	/// Compares the current main house's id with the required id. An exact match returns true, a
	/// house of 13012 matches only itself, and otherwise any higher id is enough. Example: house
	/// 13002 meets 13001 but not 13003. InsertMainHouses must have set currentMainHouse_ first.
	/// </summary>
	public bool			IsHaveCompleteBuilding(int iid)
	{// 요구되는 이상의 메인하우스를 가지고 있는가?
		if(currentMainHouse_.Item.iid == iid)
			return true;
		if(currentMainHouse_.Item.iid == 13012)
		{
			return false;
		}
		if(currentMainHouse_.Item.iid > iid)
			return true;
		/////////////////////
		return false;
	}

	/////////////////////////////////////////////////////
	List<int>									unlocklist_;
	/// <summary>
	/// Returns the pending reply. The id is added to unlocklist_ once any reply arrives, and the
	/// reply's content is not checked.
	/// </summary>
	public ServerReply		UnlockMarketItem(int iid,  int needstar)
	{
		ServerReply reply = RequestInterface.Req_UnlockMarketItem(iid, needstar);
		StartCoroutine_Auto(UnlockMarketItem_(iid, reply));
		return reply;
	}
	IEnumerator		UnlockMarketItem_(int iid, ServerReply reply)
	{
		while(reply.packetBundle == null)	yield return 0;

		unlocklist_.Add(iid);
	}

	/// <summary>
	/// Ids of bought building-resize items; IsPurchasedBuildingResizingItem reads it.
	/// </summary>
	List<int>									bld_resize_list_;
	/// <summary>
	/// The resize id is added locally only when the reply's answer value is 1.
	/// </summary>
	public ServerReply		BuyBuildingResizeItem(int itemid, int resizeid)
	{
		ServerReply reply = RequestInterface.Req_BldResizeBuy(itemid, resizeid);
		StartCoroutine_Auto(BuyBuildingResizeItem_(resizeid, reply));
		return reply;
	}
	IEnumerator		BuyBuildingResizeItem_(int resizeid, ServerReply reply)
	{
		while(reply.packetBundle == null)	yield return 0;
		///////////////////
		if(reply.packetBundle.answer.val == 1)
			bld_resize_list_.Add(resizeid);
	}


	/// <summary>
	/// Takes each required count from the bag through the all-or-nothing Pop; an item held in fewer
	/// units than required is left as it is.
	/// </summary>
	public void BuildingComplete(List<BuildNeedItem> itemlist)
	{
		// 있는지 체크해보자.
		foreach(BuildNeedItem bi in itemlist)
		{
			Pop(bi.item.iid, bi.needNum);
		}
	}


	/// <summary>
	/// An id counts as locked unless Connect_ or UnlockMarketItem added it to unlocklist_, so every
	/// id reads as locked before Connect finishes.
	/// </summary>
	public bool		IsLockedItem(int iid)
	{
		return unlocklist_.Contains(iid) == false;
	}
	public bool		IsPurchasedBuildingResizingItem(int iid)
	{
		return bld_resize_list_.Contains(iid);
	}

	/*************************************************************************
	 *  상점및 제작소의 기능을 익힘여부를 알아낸다..
	*************************************************************************/
	public bool IsEnable_CostumeShop()
	{
		// Each of these shop checks is true when any of its listed building ids passes
		// IsUsableBuilding.
		return IsUsableBuilding(13006) || IsUsableBuilding(13021) || IsUsableBuilding(13022);
	}
	public bool IsEnable_JewelryShop()
	{
		return IsUsableBuilding(13007) || IsUsableBuilding(13023) || IsUsableBuilding(13024);
	}	 

	public bool IsEnable_BeautyShop()
	{
		return IsUsableBuilding(13005);
	}	
	public bool IsEnable_HairShop()
	{
		return IsUsableBuilding(13004);
	}
	public bool IsEnable_Farm()
	{
		return IsUsableBuilding(13008) || IsUsableBuilding(13025) || IsUsableBuilding(13026);
	}


	/// <summary>
	/// Returns 2 when the bag holds the second tool or the selected avatar's second skill is
	/// ToolMaster, 1 when it holds the first tool, and 0 otherwise. Obstacles read the first tool
	/// from ToolRef and monsters from ToolRef1; for any other type both tool ids stay 0.
	/// </summary>
	public int	IsEnable_Remove(GeneralItem item)
	{
		int tool_1 = 0;
		int tool_2 = 0;
		if(item.type == MainType.Obstacle)
		{
			tool_1 = int.Parse(item.database("ToolRef"));
			tool_2 = int.Parse(item.database("ToolRef2"));
		}
		else if(item.type == MainType.Monster)
		{
			tool_1 = int.Parse(item.database("ToolRef1"));
			tool_2 = int.Parse(item.database("ToolRef2"));
		}
		////////////////////////////////
		Debug.Log("IsEnable_Remove iid : " + item.iid);

		Debug.Log("Tool_1 ; " + tool_1 + "       Tool_2 : " + tool_2);
		/////////////////////////////////

		if(inven_.ContainsKey(tool_2) || (AvatarDataStore.SelectedAvatar != null && AvatarDataStore.SelectedAvatar.skill2 == SkillType.ToolMaster))
			return 2;
		if(inven_.ContainsKey(tool_1))
			return 1;

		return 0;
	}
	/// <summary>
	/// Makes the same decision as the other overload and also reports the chosen tool id through
	/// usingTool. With the ToolMaster skill and no second tool held, usingTool still gets tool_2's
	/// id.
	/// </summary>
	public int	IsEnable_Remove(GeneralItem item, ref int usingTool)
	{
		int tool_1 = 0;
		int tool_2 = 0;
		if(item.type == MainType.Obstacle)
		{
			tool_1 = int.Parse(item.database("ToolRef"));
			tool_2 = int.Parse(item.database("ToolRef2"));
		}
		else if(item.type == MainType.Monster)
		{
			tool_1 = int.Parse(item.database("ToolRef1"));
			tool_2 = int.Parse(item.database("ToolRef2"));
		}
		////////////////////////////////
		if(inven_.ContainsKey(tool_2) || (AvatarDataStore.SelectedAvatar != null && AvatarDataStore.SelectedAvatar.skill2 == SkillType.ToolMaster))
		{
			usingTool = tool_2;
			return 2;
		}
		if(inven_.ContainsKey(tool_1))
		{
			usingTool = tool_1;
			return 1;
		}
		usingTool = 0;
		return 0;
	}

	public bool	IsHaveItem(int iid)
	{
		if(inven_.ContainsKey(iid))
			return true;
		return false;
	}

	public bool	IsSavedStoreItem(int iid)
	{
		if(store_.ContainsKey(iid))
			return true;
		return false;
	}
	/// <summary>
	/// Returns the count held, or 0 when the id is absent.
	/// </summary>
	public int IsAmountItem(int iid)
	{
		if(inven_.ContainsKey(iid))
			return inven_[iid];
		return 0;
	}

	public int IsAmountStoredItem(int iid)
	{
		if(store_.ContainsKey(iid))
			return store_[iid];
		return 0;
	}




	/// <summary>
	/// Raises the local capacity by one with no server call; a later Connect_ resets it from the
	/// reply.
	/// </summary>
	public void	IncreaseSlotCount()
	{
		inventory_slot_count_++;
	}
}
