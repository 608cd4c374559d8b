/*
 * Holds small inventory data types and a static facade that routes item operations by the item's
 * MainType. Magic seeds and trees go to MagicsInventory, collection items to CollectionsInventory,
 * and cloth to ClothesInventory; magic cloth also goes there when items are added or popped.
 * Everything else goes to BagsInventory. Each call first looks up the GeneralItem through
 * MarketDataInterface and branches on its type. MixResult and TradeResult wrap a ServerReply whose
 * packetBundle is filled later, so isValid must be checked before any reward value is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvItem
{
    public int	iid;
    public int	budget;
    /// <summary>
    /// Looked up again on every access rather than stored.
    /// </summary>
    public GeneralItem item { get { return MarketDataInterface.GetGeneralItem(iid); } }
};

public class InvItemExt : InvItem
{
    /// <summary>
    /// Defaults to 0 until set; GetMagicTreeListExt uses it as a dictionary key.
    /// </summary>
    int mMarketSorting = 0;
    public int MarketSorting {
        get {
            return mMarketSorting;
        }
        set {
            mMarketSorting = value;
        }
    }

    /// <summary>
    /// Defaults to true until set.
    /// </summary>
    bool isEnabled = true;
    public bool IsEnabled {
        get {
            return isEnabled;
        }
        set {
            isEnabled = value;
        }
    }
};
/// <summary>
/// One collection table: iid is its database key, collectid the collection id, and slotBudget the
/// count held for each of five slots; trophy and completed hold what was last set from the server.
/// </summary>
public class CollectTable
{
    public int      iid;
    public int      collectid;
    public int[]    slotBudget;
    public int      trophy;
    public bool     completed;

    /// <summary>
    /// True only when each of the first five slot counts is non-zero; slotBudget needs at least
    /// five entries.
    /// </summary>
    public bool IsMade()
    {
        for (int i = 0; i < 5; i++)
        {
            if (slotBudget[i] == 0)
                return false;
            Debug.Log("Fucking : " + i + " " + slotBudget[i]);
        }

        return true;
    }
};
public class MixResult
{
    private ServerReply	reply_;
    public ServerReply reply { set { reply_ = value; } }

    /// <summary>
    /// False until the server reply has been filled in; the reward getters read packetBundle and
    /// need it set.
    /// </summary>
    public bool isValid { get { return (reply_.packetBundle != null); } }
    /// <summary>
    /// Returns the first reward item, or 0 when rewards or its item list is absent.
    /// </summary>
    public	int	MixedItem { 
        get {
            if (reply_.packetBundle.rewards == null)
                return 0;
            if (reply_.packetBundle.rewards.items == null)
                return 0;
            return reply_.packetBundle.rewards.items[0];
        }
    }
};
public class TradeResult
{
    private ServerReply reply_;
    public ServerReply reply { set { reply_ = value; } }

    public bool isValid { get { return (reply_.packetBundle != null); } }
    /// <summary>
    /// exp and money expect rewards to be present; iid instead returns 0 when the item list is
    /// absent.
    /// </summary>
    public  int exp { get { return reply_.packetBundle.rewards.exp; } }
    public  int money { get { return reply_.packetBundle.rewards.money; } }
    public  int iid
    {
        get
        {
            if (reply_.packetBundle.rewards.items == null)
                return 0;
            return reply_.packetBundle.rewards.items[0];
        }
    }
};

public static class InvenInterface
{
    /// <summary>
    /// Clothes come first, then every bag item. A cloth is left out when its DefaultSet field is
    /// "1", or when the selected avatar wears it and only one copy is held, so a worn item appears
    /// only if a spare exists.
    /// </summary>
    public static InvItem[]   GetGiftAvailableList()
    {
        List<InvItem> list = new List<InvItem>();
        InvItem[] invitems_bag = BagsInventory.instance.GetBagList();
		InvItem[] invitems_store = BagsInventory.instance.GetStoreList();
		InvItem[] invitems_cloth = ClothesInventory.instance.GetList();

        foreach (var invit in invitems_cloth)
        {
            //안 입었고 기본세트는 보내지 않는다
            var item = invit.item;
            if (item.database("DefaultSet") == "1")
                continue;
            if (AvatarDataStore.SelectedAvatar.IsEquiped(item) && invit.budget == 1)
            {
                continue;
            }
            list.Add(invit);
        }

        list.AddRange(invitems_bag);

		return list.ToArray();
	}

    /// <summary>
    /// These shorter overloads fill in the defaults: indicator on, not a gift, count 1.
    /// </summary>
    public static void   InsertItem(int iid) { InsertItem(iid, true, false); }
    public static void   InsertItem(int iid, bool g_indicator) { InsertItem(iid, g_indicator, false); }

    public static void   InsertItemGift(int iid) { InsertItem(iid, true, true); }

    private static void   InsertItem(int iid, bool g_indicator, bool isgift) {
        InsertItem(iid, g_indicator, isgift , 1);
    }

    public static void   InsertItem(int iid, bool g_indicator, bool isgift ,int count)
    {
        GeneralItem sitem = MarketDataInterface.GetGeneralItem(iid);
        // Only seeds, not trees, get the new mark.
        if (sitem.type == MainType.MagicSeed || sitem.type == MainType.MagicTree)
        {
            MagicsInventory.instance.AddItem(sitem.iid, count);
            if (g_indicator && sitem.type == MainType.MagicSeed)
            {
                GeneralIndicatorHandler.instance.SetNew_Seed(sitem);
            }
        }
        else if (sitem.type == MainType.Collection)
        {
            // AddCollectItem adds one per call, so count is not used for collection items; the
            // table check is skipped while a friend help scenario plays or when the iid is not a
            // slot item.
            CollectTable table = CollectionsInventory.instance.AddCollectItem(sitem.iid);
            if (g_indicator && table != null && !FriendHelpScenarioHandler.instance.IsPlaying)
            {
                EventBroadCaster.instance.CheckCollectionTableMade(table, sitem.iid);
            }     
        }
        else if (sitem.type == MainType.Cloth || sitem.type == MainType.MagicCloth)
        {
            ClothesInventory.instance.AddItem(sitem.iid, count);
            if (g_indicator)
                GeneralIndicatorHandler.instance.SetNew_Costume(sitem);
        }
        else
        {
            BagsInventory.instance.AddBagItem(sitem.iid, count);
			// Tools, treasures and magic materials go into the bag without the new mark.
			if (g_indicator &&
				sitem.type != MainType.Tool && 
				sitem.type != MainType.Treasure && 
				sitem.type != MainType.MagicMaterial)
            {
                GeneralIndicatorHandler.instance.SetNew_Bag(sitem);
            }
        }

        if(!isgift)
        {
            TodoInventory.instance.CheckProgress(TodoCompleteType.GetItem, sitem);
            TodoInventory.instance.CheckProgress(TodoCompleteType.HaveItem, sitem);
        }

    }

    public static void   StoreItem(int iid)
    {
        BagsInventory.instance.AddStoreItem(iid,1);
    }

    /// <summary>
    /// Uses the same type routing as InsertItem; each store removes the item in its own way.
    /// </summary>
    public static void PopItem(int iid)
    {
        GeneralItem sitem = MarketDataInterface.GetGeneralItem(iid);
        if (sitem.type == MainType.MagicSeed || sitem.type == MainType.MagicTree)
        {
            MagicsInventory.instance.Pop(iid);
        }
        else if (sitem.type == MainType.Collection)
        {
            CollectionsInventory.instance.PopCollectItem(iid);
        }
        else if (sitem.type == MainType.Cloth || sitem.type == MainType.MagicCloth)
        {
            ClothesInventory.instance.Pop(iid);
        }
        else
        {
            BagsInventory.instance.Pop(iid);
        }
	}

	public static void PopStoreItem(int iid)
	{
		GeneralItem sitem = MarketDataInterface.GetGeneralItem(iid);
        BagsInventory.instance.TakeOff(iid);
	}
    /// <summary>
    /// Returns a count, or 1/0 for bag items. A magic tree that is not opened reports at least 1: a
    /// held count of 0 becomes 1.
    /// </summary>
    public static int    IsHaveItem(int iid)
    {
        GeneralItem sitem = MarketDataInterface.GetGeneralItem(iid);
        if (sitem == null)
        {
            return 0;
        }
            
        if (sitem.type == MainType.MagicSeed)
        {
            return MagicsInventory.instance.RefBudget(iid);
        }
        else if (sitem.type == MainType.MagicTree)
        {
            if (!MagicsInventory.instance.IsOpened(iid))
            {
                return MagicsInventory.instance.RefBudget(iid) == 0 ? 1 : MagicsInventory.instance.RefBudget(iid);
            }
            else
            {
                return MagicsInventory.instance.RefBudget(iid);
            }
        }
        else if (sitem.type == MainType.Collection)
        {
            return CollectionsInventory.instance.IsHaveCollectItem(iid);
        }
        else if (sitem.type == MainType.Cloth)
        {
            return ClothesInventory.instance.IsHaveItem(iid);
        }
        // Magic cloth and any other unlisted type land here and are checked as purchased rather
        // than counted.
        return BagsInventory.instance.IsPurchased(iid) ? 1 : 0;
    }

    /// <summary>
    /// Differs from IsHaveItem: there is no null check on the looked-up item, trees report their
    /// raw count whether opened or not, and bag items use IsHaveItem rather than IsPurchased.
    /// </summary>
    public static int    IsHaveItem_(int iid)
    {
        GeneralItem sitem = MarketDataInterface.GetGeneralItem(iid);

        if (sitem.type == MainType.MagicSeed || sitem.type == MainType.MagicTree)
        {
            return MagicsInventory.instance.RefBudget(iid);
        }
        else if (sitem.type == MainType.Collection)
        {
            return CollectionsInventory.instance.IsHaveCollectItem(iid);
        }
        else if (sitem.type == MainType.Cloth)
        {
            return ClothesInventory.instance.IsHaveItem(iid);
        }

        return BagsInventory.instance.IsHaveItem(iid) ? 1 : 0;
    }

    /// <summary>
    /// True only when all four component items are each held at least once.
    /// </summary>
    public static bool  IsHaveItem(MagicClothItem item)
    {
        if (ClothesInventory.instance.IsHaveItem(item.Component_Acc1) == 0)
            return false;
        if (ClothesInventory.instance.IsHaveItem(item.Component_Acc2) == 0)
            return false;
        if (ClothesInventory.instance.IsHaveItem(item.Component_Cloth) == 0)
            return false;
        if (ClothesInventory.instance.IsHaveItem(item.Component_Hat) == 0)
            return false;
        return true;
    }

    public static bool	IsHaveCompleteBuilding(int building_iid) {
		return BagsInventory.instance.IsUsableBuilding(building_iid);
	}

    //Magic
    public static void	Magic_RefreshSnapshot()
    {
        MagicsInventory.instance.RefreshSnapshot();
    }
    
    public static InvItem[]	GetMixList()
    {
        return MagicsInventory.instance.GetList(MainType.MagicSeed);
    }
    public static InvItem[]	GetMagictreeList()
    {
        return MagicsInventory.instance.GetList(MainType.MagicTree);
    }
    /// <summary>
    /// Keyed by MarketSorting; Dictionary.Add throws ArgumentException if two trees share a value,
    /// including the default 0.
    /// </summary>
    public static Dictionary<int, InvItemExt> GetMagicTreeListExt()
    {
        Dictionary<int, InvItemExt> dic = new Dictionary<int, InvItemExt>();
        InvItemExt[] array = MagicsInventory.instance.GetListExt(MainType.MagicTree);
        for (int i = 0; i < array.Length; i++)
        {
            dic.Add(
                array[i].MarketSorting, 
                array[i]
            );
        }

        return dic;
        
    }
    /// <summary>
    /// The reply is wrapped before the server answers, so check isValid before reading MixedItem.
    /// </summary>
    public static MixResult RunMix(int iid1, int iid2, int iid3)
    {
        ServerReply reply = MagicsInventory.instance.RunMix(iid1, iid2, iid3);
        MixResult result = new MixResult();
        result.reply = reply;
        return result;
    }

    //Collection
    public static int[] GetTotalCollectionList()
    {
        return CollectionsInventory.instance.GetCollectTableIIDs;
    }
    public static CollectTable[]    GetCollectList()
    {
        return CollectionsInventory.instance.GetList();
    }

    /// <summary>
    /// RunCollection returns null when no owned table has this collection id, and that null is what
    /// the result wraps.
    /// </summary>
    public static TradeResult	RunTrade(CollectTable table)
    {
        ServerReply reply = CollectionsInventory.instance.RunCollection(table.collectid);
        TradeResult result = new TradeResult();
        result.reply = reply;
        return result;
    }

    /// <summary>
    /// Tools are left out of this list.
    /// </summary>
    public static InvItem[] GetBagsList()
    {
        return BagsInventory.instance.GetList_ExceptTool();
    }

	public	static	InvItem[]	GetStoreList()
	{
		return	BagsInventory.instance.GetStoreList();
	}
    public static ServerReply   SellBagItem(int iid, int count)
    {
        return BagsInventory.instance.Sell(iid, count);
    }

    public static InvItem[]     GetCostumeList()
    {
        return ClothesInventory.instance.GetList();
    }
    public static ServerReply   SellClothItem(int iid, int count)
    {
        return ClothesInventory.instance.Sell(iid, count);
    }
};
