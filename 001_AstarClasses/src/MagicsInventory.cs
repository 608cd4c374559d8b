using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MagicsInventory : MonoBehaviour
{
    /// <summary>
    /// Set true only at the end of Connect_ or RefreshSnapshot_, and cleared by a reconnect or at
    /// the start of a refresh.
    /// </summary>
    bool connected_ = false;
    /// <summary>
    /// Connect refuses to start or reconnect while this is set.
    /// </summary>
    bool connecting_ = false;

    /// <summary>
    /// Catalog arrays stay null until Connect_ fills them; RefreshSnapshot_ checks the tree array
    /// for null before using it.
    /// </summary>
    GeneralItem[] allMagicTrees_ = null;
    GeneralItem[] allMagicSeeds_ = null;
    GeneralItem[] allFreegiftBoxType_1_Items_ = null;
    GeneralItem[] allFreegiftBoxType_2_Items_ = null;
    GeneralItem[] allFreegiftBoxType_3_Items_ = null;

    /// <summary>
    /// Maps item id to owned count. Trees may sit here with count 0, while other items are removed
    /// when their last unit is popped.
    /// </summary>
    Dictionary<int, int> inven_;
    /// <summary>
    /// Keyed by product id. Only a non-reconnect Connect fills it; reconnects and refreshes keep
    /// it.
    /// </summary>
    Dictionary<int, MagicRecipe> recipeMap;


    /// <summary>
    /// Assigned in Start and cleared on quit, so instance is null before this component's Start has
    /// run.
    /// </summary>
    static MagicsInventory s_Instance = null;
    public static MagicsInventory instance
    {
        get
        {
            return s_Instance;
        }
    }

    /// <summary>
    /// inven_ and recipeMap are created here, so Connect and every query must run after Start.
    /// </summary>
    void Start()
    {
        s_Instance = this;

        connected_ = false;

        DontDestroyOnLoad(this);

        inven_ = new Dictionary<int, int>();
        recipeMap = new Dictionary<int, MagicRecipe>();
    }
    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    /// <summary>
    /// Ids the server has reported or AddItem has added; IsOpened and IsLocked read it, and
    /// reconnects and refreshes clear it.
    /// </summary>
    List<int> unlockedList = new List<int>();



    public bool Connected { get { return connected_; } }
    public GeneralItem[] AllMagicTrees { get { return allMagicTrees_; } }
    public GeneralItem[] AllMagicSeeds { get { return allMagicSeeds_; } }

    public GeneralItem[] AllFreegiftBoxType_1_Items { get { return allFreegiftBoxType_1_Items_; } }
    public GeneralItem[] AllFreegiftBoxType_2_Items { get { return allFreegiftBoxType_2_Items_; } }
    public GeneralItem[] AllFreegiftBoxType_3_Items { get { return allFreegiftBoxType_3_Items_; } }

    /// <summary>
    /// True from RunMix until RunMix_post has handled the reply.
    /// </summary>
    public bool Blocked { get { return blocked; } }


    /// <summary>
    /// Refuses to run while the network handler is not connected. A reconnect only resets counts; a
    /// first connect rebuilds the recipes. Either way the load starts only when not already
    /// connected.
    /// </summary>
    public void Connect( bool reconnect )
    {
        if (NetworkHandler.instance.Connected == false)
        {
            Debug.LogError("Can not Connect MagicsInventory, NetworkHandler is not connected");
            return;
        }


        // A reconnect is allowed only while connected and not connecting. It clears counts and
        // unlocks but keeps recipes and catalog arrays; because connected_ is then false, it falls
        // through to start Connect_.
        if (reconnect)
        {
            Debug.Log("Try Reconnect MagicsInventory");
            if (connected_ == false)
            {
                Debug.LogWarning("MagicsInventory Not connected. can not reconnect!");
                return;
            }

            if(connecting_)
            {
                Debug.LogWarning("MagicsInventory Is connecting. can not reconnect!");
                return;
            }

            connected_ = false;
            connecting_ = false;        // 어차피 에러나면 Connect all에 빠질듯 하니까;;

            // 일단 유지 하면서 리커넥팅 해보자
            inven_.Clear();
            unlockedList.Clear();
        }
        else
        {
            // Each database row gives one recipe. int.Parse throws on a non-numeric id, and Add
            // throws if two rows share a ProductID.
            recipeMap.Clear();
            DatabaseHolder recipeHolder = GlobalDataStore.instance.GetRecipeHolder();

            foreach (var it in recipeHolder._database)
            {
                MagicRecipe recipe = new MagicRecipe();
                GeneralItem s1 = MarketDataInterface.GetGeneralItem(int.Parse(it.Value["SeedID1"]));
                GeneralItem s2 = MarketDataInterface.GetGeneralItem(int.Parse(it.Value["SeedID2"]));
                GeneralItem s3 = MarketDataInterface.GetGeneralItem(int.Parse(it.Value["SeedID3"]));

                recipe.productId = int.Parse(it.Value["ProductID"]);
                recipe.seed1 = s1;
                recipe.seed2 = s2;
                recipe.seed3 = s3;
                recipeMap.Add(int.Parse(it.Value["ProductID"]), recipe);
            }
        }


        // On a plain Connect while already connected, the recipes are rebuilt but the counts are
        // not reloaded.
        if (connected_) return;
        if (connecting_) return;

        // Connect_ has no yield before its end, so Unity runs it to completion inside this call.
        StartCoroutine_Auto(Connect_());
    }
    IEnumerator Connect_()
    {
        allMagicTrees_= MarketDataInterface.GetGeneralItems("MagicTree");
        // Every tree starts at 0 so tree lists show unowned trees; packet counts below overwrite
        // these.
        foreach (GeneralItem gitem in allMagicTrees_)
        {
            SetItem(gitem.iid, 0);
        }

        allMagicSeeds_ = MarketDataInterface.GetGeneralItems("MagicSeed");

        allFreegiftBoxType_1_Items_ = MarketDataInterface.GetFreegiftBoxType_1_Items();
        allFreegiftBoxType_2_Items_ = MarketDataInterface.GetFreegiftBoxType_2_Items();
        allFreegiftBoxType_3_Items_ = MarketDataInterface.GetFreegiftBoxType_3_Items();

        


        // Uses the inventory reply cached in StackedPackets instead of sending a request, and
        // assumes its packetBundle is present.
        ServerReply reply = StackedPackets.instance.AllInventory;
        if (reply.packetBundle.magics != null)
        {
            foreach (PacketBundle.item_ it in reply.packetBundle.magics.items)
            {
                SetItem(it.id, it.ct);
                unlockedList.Add(it.id);
            }
        }
        Debug.LogWarning("Magics Inventory Connect [Item total:no stacked number] : " + inven_.Count);




        connected_ = true;

        Debug.Log("MagicsInventory Connected");

        yield break;
    }

    /// <summary>
    /// Returns null when no recipe makes this product id.
    /// </summary>
    public MagicRecipe FindRecipe(int iid)
    {
        if (!recipeMap.ContainsKey(iid)) return null;
        return recipeMap[iid];
    }

    bool blocked = false;

    /// <summary>
    /// Overwrites the count, unlike AddItem, which adds to it, and does not touch the unlock list.
    /// </summary>
    void SetItem(int iid, int budget)
    {
        if (!inven_.ContainsKey(iid))
            inven_.Add(iid, 0);

        inven_[iid] = budget;
    }

    /// <summary>
    /// Adds to the existing count, with a new entry starting at 0, and records the id as unlocked
    /// once. Example: count 2, AddItem(id, 3) leaves 5.
    /// </summary>
    public void AddItem(int iid, int budget)
    {
        if (!inven_.ContainsKey(iid))
            inven_.Add(iid, 0);

            inven_[iid] = inven_[iid] + budget;

        if (!unlockedList.Contains(iid))
            unlockedList.Add(iid);

        Debug.LogWarning("Magics Inventory [Add Item] : " + iid);
    }

    /// <summary>
    /// Removes one unit; an absent id is ignored. At count 1 a tree stays at 0 so it remains
    /// listed, while any other item is removed from the dictionary.
    /// </summary>
    public void Pop(int iid)
    {
        if (inven_.ContainsKey(iid))
        {
            if (inven_[iid] == 1)
            {
                GeneralItem item = MarketDataInterface.GetGeneralItem(iid);

                if(item.type == MainType.MagicTree)
                {
                    inven_[iid] = 0;
                }
                else
                {
                    inven_.Remove(iid);
                }
            }
            else
                inven_[iid]--;
        }

    }



    /// <summary>
    /// Returns 0 for an id with no entry.
    /// </summary>
    public int RefBudget(int iid)
    {
        if (inven_.ContainsKey(iid))
            return inven_[iid];

        return 0;
    }

    /// <summary>
    /// Always returns a new object, never null; an absent id gives budget 0.
    /// </summary>
    public InvItem GetInvItem(int iid)
    {
        InvItem invItem = new InvItem();
        invItem.iid = iid;
        if (inven_.ContainsKey(iid))
            invItem.budget = inven_[iid];
        else
            invItem.budget = 0;

        return invItem;
    }
    
    /// <summary>
    /// Seeds compare by their Grade column and other items by UIGrade, giving ascending grade
    /// order; int.Parse throws if the column is not numeric.
    /// </summary>
    int ZSort(InvItem A, InvItem B)
    {
        int a = A.item.type == MainType.MagicSeed ? int.Parse(A.item.database("Grade")) : int.Parse(A.item.database("UIGrade"));
        int b = B.item.type == MainType.MagicSeed ? int.Parse(B.item.database("Grade")) : int.Parse(B.item.database("UIGrade"));
        // Returns -2 for a lower grade, 2 for a higher grade and 0 for equal grades.
        if (a < b)
            return -2;
        else if (a > b)
            return 2;
        else return 0;
    }
    /// <summary>
    /// Skips entries whose catalog item is missing or of another type, and logs every key it
    /// visits. Only seed and tree lists are sorted; other types keep dictionary enumeration order.
    /// </summary>
    public InvItem[] GetList(MainType type)
    {
        List<InvItem> list = new List<InvItem>();
        foreach (var it in inven_)
        {
            Debug.LogWarning("IID : " + it.Key);
            if (MarketDataInterface.GetGeneralItem(it.Key) == null || MarketDataInterface.GetGeneralItem(it.Key).type != type)
                continue;

            InvItem invItem = new InvItem();
            invItem.iid = it.Key;
            invItem.budget = it.Value;
            list.Add(invItem);
        }
        if (type == MainType.MagicSeed || type == MainType.MagicTree)
        {
            list.Sort(ZSort);
        }
        return list.ToArray();
    }
    /// <summary>
    /// Not sorted here; MarketSorting is carried on each entry so callers can order by it.
    /// </summary>
    public InvItemExt[] GetListExt(MainType type)
    {
        List<InvItemExt> list = new List<InvItemExt>();
        foreach (var it in inven_)
        {
            var tempItem = MarketDataInterface.GetGeneralItem(it.Key);

            if (tempItem == null)
                continue;

            if (tempItem.type != type)
                continue;

            if(type == MainType.MagicTree)
            {
                // 안파는 마법 나무는 리스팅 하지 않는다
                if(tempItem.database("Payment") == "0") continue;
            }

            InvItemExt invItem = new InvItemExt();
            invItem.iid = it.Key;
            invItem.budget = it.Value;
            invItem.MarketSorting = int.Parse(invItem.item.database("MarketSorting"));
            // IsEnabled is false exactly when the Usable column is "1".
            invItem.IsEnabled = invItem.item.database("Usable").Equals("1") ? false : true;
            list.Add(invItem);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Recipes are left as they are; only counts and unlocks are reloaded.
    /// </summary>
    public void RefreshSnapshot()
    {
        StartCoroutine_Auto(RefreshSnapshot_());
    }
    IEnumerator RefreshSnapshot_()
    {
        // Connected reads false while the fresh snapshot is pending. Counts are cleared before the
        // request, so readers see only zero-count trees until the reply lands.
        connected_ = false;

        inven_.Clear();
        unlockedList.Clear();
        // Trees get zero entries only if Connect_ has already loaded the tree catalog.
        if (allMagicTrees_ != null)
        {
            foreach (GeneralItem gitem in allMagicTrees_)
                SetItem(gitem.iid, 0);
        }

        ServerReply reply = RequestInterface.Req_MyMagics();

        // Polls once per frame with no timeout, so Connected stays false for as long as no reply
        // arrives.
        while (reply.packetBundle == null)
            yield return 0;

        if (reply.packetBundle.magics != null)
        {
            foreach (PacketBundle.item_ it in reply.packetBundle.magics.items)
            {
                SetItem(it.id, it.ct);
                unlockedList.Add(it.id);
            }
        }

        connected_ = true;

        yield break;
    }

    public void Disconnect()
    {
        // 연결 종료. 서버에 자동으로 세이브하므로, 클라이언트쪽 정리만함.
    }

    /// <summary>
    /// Blocks before sending and returns the same reply, so the caller can wait on it too;
    /// RunMix_post updates the inventory and clears the block.
    /// </summary>
    public ServerReply RunMix(int iid1, int iid2, int iid3)
    {
        blocked = true;
        ServerReply reply = RequestInterface.Req_RunMix(iid1, iid2, iid3);

        StartCoroutine_Auto(RunMix_post(iid1, iid2, iid3, reply));

        return reply;
    }

    /// <summary>
    /// Order after the reply: insert the reward, pop each ingredient, report Mix progress, then
    /// unblock. The pops happen even when the reply has no rewards.
    /// </summary>
    IEnumerator RunMix_post(int iid1, int iid2, int iid3, ServerReply reply)
    {
        while (reply.packetBundle == null) yield return 0;

        if (reply.packetBundle.rewards != null)
        {
            if (reply.packetBundle.rewards.items != null && reply.packetBundle.rewards.items.Length > 0)
            {
                // Only the first reward item is inserted.
                Debug.LogWarning("Mix result " + reply.packetBundle.rewards.items[0]);
                InvenInterface.InsertItem(reply.packetBundle.rewards.items[0]);
            }
        }


        // Each argument is popped once, so an id passed twice loses two units.
        Pop(iid1);
        Pop(iid2);
        Pop(iid3);
        TodoInventory.instance.CheckProgress(TodoCompleteType.Mix);

        blocked = false;
    }

    /// <summary>
    /// Checks whether the inventory holds enough seeds for the recipe of this product. A seed id of
    /// 0 is an empty slot. Example: seeds A, A, B need A:2 and B:1; holding A=1 gives remain -1 and
    /// returns false.
    /// </summary>
    public bool IsExistRecipe(int magcitree_iid)
    {
        MagicRecipe recipe = FindRecipe(magcitree_iid);

        if (recipe == null) return false;

        Dictionary<int, int> needed_item_list = new Dictionary<int, int>();
        if (recipe.seed1.iid != 0)
        {

            if (needed_item_list.ContainsKey(recipe.seed1.iid))
                needed_item_list[recipe.seed1.iid] = needed_item_list[recipe.seed1.iid] + 1;
            else
                needed_item_list.Add(recipe.seed1.iid, 1);
        }
        if (recipe.seed2.iid != 0)
        {

            if (needed_item_list.ContainsKey(recipe.seed2.iid))
                needed_item_list[recipe.seed2.iid] = needed_item_list[recipe.seed2.iid] + 1;
            else
                needed_item_list.Add(recipe.seed2.iid, 1);
        }
        if (recipe.seed3.iid != 0)
        {

            if (needed_item_list.ContainsKey(recipe.seed3.iid))
                needed_item_list[recipe.seed3.iid] = needed_item_list[recipe.seed3.iid] + 1;
            else
                needed_item_list.Add(recipe.seed3.iid, 1);
        }

        // Any needed seed that is absent or short makes the recipe unavailable.
        foreach (var it in needed_item_list)
        {
            if (!inven_.ContainsKey(it.Key)) return false;
            int remain = inven_[it.Key] - it.Value;

            if (remain < 0) return false;
        }

        return true;
    }

    /// <summary>
    /// Items that some recipe produces are never locked; any other item is locked until the unlock
    /// list holds it.
    /// </summary>
    bool IsLocked(int iid)
    {
        MagicRecipe recipe = FindRecipe(iid);

        if (recipe == null) return !unlockedList.Contains(iid);

        return false;
    }

    /// <summary>
    /// Reads only the unlock list; recipes play no part.
    /// </summary>
    public bool IsOpened(int iid)
    {
        return unlockedList.Contains(iid);
    }

    public GeneralItem[] GetSpecialBoxItems(int box_iid)
    {
        GeneralItem[] items = MarketDataInterface.GetSpecialBoxItems(box_iid);

        return items;
    }

    /// <summary>
    /// Same lookup as RefBudget: the count, or 0 when absent.
    /// </summary>
    public int IsAmountItem(int iid)
    {
        if (inven_.ContainsKey(iid)) return inven_[iid];
        
        return 0;
    }

    /// <summary>
    /// Builds a new MagicRecipe per entry, so setting fields on the result leaves recipeMap as it
    /// is. The seed GeneralItem objects are shared, and the order follows dictionary enumeration.
    /// </summary>
    public MagicRecipe[] GetRecipeTable()
    {
        List<MagicRecipe> recipies = new List<MagicRecipe>();
        foreach (KeyValuePair<int, MagicRecipe> it in recipeMap)
        {
            MagicRecipe recipe = new MagicRecipe();
            recipe.productId = it.Value.productId;
            recipe.seed1 = it.Value.seed1;
            recipe.seed2 = it.Value.seed2;
            recipe.seed3 = it.Value.seed3;

            recipies.Add(recipe);
        }

        return recipies.ToArray();
    }
}



/// <summary>
/// Progress of one to-do instance: item is its definition, and info__ holds its three progress
/// slots, indexed 1 to 3.
/// </summary>
public class TodoInvenItem
{
    public TodoItem item;
    public int todoid;
    public string tid; //todoinstance id

    /// <summary>
    /// Set by the info setter only when an incoming record advanced some slot; every assignment to
    /// info resets it first.
    /// </summary>
    bool refreshed_ = false;

    PacketBundle.tdinfo_ info__;

    /// <summary>
    /// Both constructors set it true; CheckProgress_collectionid does nothing while it is false.
    /// </summary>
    public bool CompleteReported = false;

    public TodoInvenItem()
    {
        info__ = new PacketBundle.tdinfo_();
        CompleteReported = true;
    }
    /// <summary>
    /// Calls RefreshHaveItems right away, so HaveItem and building slots reflect current holdings
    /// before any event arrives.
    /// </summary>
    public TodoInvenItem(PacketBundle.tdinfo_ info_, int iid)
    {
        info__ = new PacketBundle.tdinfo_();
        info__ = info_;
        tid = info_.tid;
        todoid = iid;
        item = TodoDataInterface.GetItem(iid);
        RefreshHaveItems();
        CompleteReported = true;
    }

    public bool Refreshed { get { return refreshed_; } }

    /// <summary>
    /// Unlike the info setter, this replaces the record as given, with no clamping, and leaves
    /// Refreshed unchanged.
    /// </summary>
    public void InfoReplace(PacketBundle.tdinfo_ info)
    {
        info__ = info;
    }

    public void RefreshSeqValue(int seq1_)
    {
        info__.seq1 = seq1_;
    }

    public PacketBundle.tdinfo_ info
    {
        get
        {
            return info__;
        }
        // Accepts a server record only if some slot advanced; a null value just clears Refreshed.
        set
        {
            refreshed_ = false;

            if (value == null)
                return;

            Debug.LogWarning("old Value : " + info__.tv1 + " " + info__.tv2 + " " + info__.tv3);
            Debug.LogWarning("new Value : " + value.tv1 + " " + value.tv2 + " " + value.tv3);


            // Each value is capped at its slot's target; Mathf.Min keeps -1, so the done marker
            // passes through.
            int tambu1 = Mathf.Min(value.tv1, item.CompleteNum(1));
            int tambu2 = Mathf.Min(value.tv2, item.CompleteNum(2));
            int tambu3 = Mathf.Min(value.tv3, item.CompleteNum(3));


            bool tambu1_is_same = true;
            bool tambu2_is_same = true;
            bool tambu3_is_same = true;

            // A slot counts as unchanged unless its capped value rose; a new -1 over a non -1
            // value always counts as a change.
            tambu1_is_same = (tambu1 <= info__.tv1);
            if (tambu1 == -1 && info__.tv1 != -1) tambu1_is_same = false;

            tambu2_is_same = (tambu2 <= info__.tv2);
            if (tambu2 == -1 && info__.tv2 != -1) tambu2_is_same = false;

            tambu3_is_same = (tambu3 <= info__.tv3);
            if (tambu3 == -1 && info__.tv3 != -1) tambu3_is_same = false;



            // When no slot changed, the stored record stays as it is and Refreshed stays false.
            if (tambu1_is_same && tambu2_is_same && tambu3_is_same) return;

            // Once any slot advanced, all three values and sequences are written, so a slot whose
            // value went down takes the lower value too. Example: old 3/2, new 1/5 with targets
            // 5/5 stores 1/5.
            info__.seq1 = value.seq1;
            info__.seq2 = value.seq2;
            info__.seq3 = value.seq3;
            info__.tv1 = tambu1; info__.tv2 = tambu2; info__.tv3 = tambu3;
            refreshed_ = true;
        }
    }

    /// <summary>
    /// Slots already done are skipped. HaveItem slots take the owned count, capped at the target.
    /// </summary>
    public void RefreshHaveItems()
    {
        for (int i = 1; i < 4; i++)
        {
            if (IsCheckTypeCompleted(i)) continue;

            if (item.CompleteType(i) == TodoCompleteType.HaveItem)
            {
                info__.set_tv(i, Mathf.Min(item.CompleteNum(i), InvenInterface.IsHaveItem(item.CheckItem(i))));
            }
            // Building slots are checked only in the player's own village. They are set to 1 if
            // the parent, medium or small variant of the building is complete, and are left as
            // they are otherwise.
            if (VillageObjectManager.instance.IsMyVillage)
            {
                if (item.CompleteType(i) == TodoCompleteType.HaveBuildingComplete)
                {
                    Debug.LogError("Building id : " + item.CheckItem(i));
                    GeneralItem gitem = MarketDataInterface.GetGeneralItem(item.CheckItem(i));
                    

                    if (InvenInterface.IsHaveCompleteBuilding(int.Parse(gitem.database("BuildingParentID"))))
                    {
                        Debug.LogError("Building id : " + item.CheckItem(i) + "   checked");
                        info__.set_tv(i, 1);
                    }
                    else if (InvenInterface.IsHaveCompleteBuilding(int.Parse(gitem.database("BuildingMediumSizeID"))))
                    {
                        Debug.LogError("Building id : " + item.CheckItem(i) + "   checked");
                        info__.set_tv(i, 1);
                    }
                    else if (InvenInterface.IsHaveCompleteBuilding(int.Parse(gitem.database("BuildingSmallSizeID"))))
                    {
                        Debug.LogError("Building id : " + item.CheckItem(i) + "   checked");
                        info__.set_tv(i, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances at most one slot: the first incomplete slot of this type that the event matches.
    /// Returns its index, or -1 when no slot matches.
    /// </summary>
    public int CheckProgress(TodoCompleteType type, GeneralItem gitem)
    {
        for (int i = 1; i < 4; i++)
        {
            if (item.CompleteType(i) == TodoCompleteType.None)
                continue;

            if (item.CompleteType(i) == type && !IsCheckTypeCompleted(i))
            {
                if (item.CompleteType(i) == TodoCompleteType.DestroyObstacle || item.CompleteType(i) == TodoCompleteType.DestroyObstacle_FV)
                {
                    // For obstacle slots, the destroyed object matches through its ToolRef or
                    // ToolRef2 column.
                    if (item.CheckItem(i) == int.Parse(gitem.database("ToolRef")) || item.CheckItem(i) == int.Parse(gitem.database("ToolRef2")))
                    {
                        info__.add_tv(i, 1);
                        return i;
                    }
                }
                else
                {
                    if (gitem != null && item.CompleteType(i) == TodoCompleteType.HaveBuildingComplete && item.CheckItem(i) == gitem.iid)
                    {
                        info__.set_tv(i, 1);
                        return i;
                    }
                    // A HaveItem slot is set to the owned amount, capped at the target, and only
                    // when the owned amount is above 0.
                    if (gitem != null && item.CompleteType(i) == TodoCompleteType.HaveItem && item.CheckItem(i) == gitem.iid)
                    {
                        int haveamount = InvenInterface.IsHaveItem(gitem.iid);
                        if (haveamount > 0)
                        {
                            info__.set_tv(i, Mathf.Min(haveamount, item.CompleteNum(i)));
                            return i;
                        }

                    }
                    else if (item.CheckType(i) != MainType.None)
                    {
                        if (gitem != null && item.CheckType(i) == gitem.type)
                        {
                            info__.add_tv(i, 1);
                            return i;
                        }
                    }
                    else
                    {
                        // A check item of 0 lets any event of this type count, even with a null
                        // gitem.
                        if (item.CheckItem(i) == 0)
                        {
                            info__.add_tv(i, 1);
                            return i;
                        }

                        if (gitem != null && item.CheckItem(i) == gitem.iid)
                        {
                            info__.add_tv(i, 1);
                            return i;
                        }
                    }
                }
            }
        }
        return -1;
    }


    /// <summary>
    /// Same matching as CheckProgress, but it changes nothing; it only returns the slot that would
    /// advance, or -1.
    /// </summary>
    public int CheckProgress_Sequenced(TodoCompleteType type, GeneralItem gitem)
    {
        for (int i = 1; i < 4; i++)
        {
            Debug.Log("info : " + info__.tv(i) + "  completeType : " + item.CompleteType(i) + "   completeChecked " + IsCheckTypeCompleted(i));
            if (item.CompleteType(i) == TodoCompleteType.None)
                continue;

            if (item.CompleteType(i) == type && !IsCheckTypeCompleted(i))
            {
                if (item.CompleteType(i) == TodoCompleteType.DestroyObstacle || item.CompleteType(i) == TodoCompleteType.DestroyObstacle_FV)
                {
                    if (item.CheckItem(i) == int.Parse(gitem.database("ToolRef")) || item.CheckItem(i) == int.Parse(gitem.database("ToolRef2")))
                    {
                        return i;
                    }
                }
                else
                {
                    if (gitem != null && item.CompleteType(i) == TodoCompleteType.HaveBuildingComplete && item.CheckItem(i) == gitem.iid)
                    {
                        return i;
                    }
                    if (gitem != null && item.CompleteType(i) == TodoCompleteType.HaveItem && item.CheckItem(i) == gitem.iid)
                    {
                        int haveamount = InvenInterface.IsHaveItem(gitem.iid);
                        if (haveamount > 0)
                        {
                            return i;
                        }

                    }
                    else if (item.CheckType(i) != MainType.None)
                    {
                        if (gitem != null && item.CheckType(i) == gitem.type)
                        {
                            return i;
                        }
                    }
                    else
                    {
                        if (item.CheckItem(i) == 0)
                        {
                            return i;
                        }

                        if (gitem != null && item.CheckItem(i) == gitem.iid)
                        {
                            return i;
                        }
                    }
                }
            }
        }
        return -1;
    }



    /// <summary>
    /// Only CollectionTrade slots below their target and not marked -1 can advance, by one per
    /// call, and only the first matching slot does.
    /// </summary>
    public int CheckProgress_collectionid(int collectionid)
    {
        if (CompleteReported == false)
            return -1;
        for (int i = 1; i < 4; i++)
        {
            if (item.CompleteType(i) == TodoCompleteType.CollectionTrade)
            {
                if (info__.tv(i) < item.CompleteNum(i))
                {
                    if (info__.tv(i) == -1) continue;
                    if (item.CheckItem(i) == collectionid)
                    {
                        info__.add_tv(i, 1);
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// A slot with no complete type is never done; otherwise it is done when its value reaches the
    /// target or is -1.
    /// </summary>
    public bool IsCheckTypeCompleted(int i)
    {
        if (item.CompleteType(i) != TodoCompleteType.None)
        {
            if (item.CompleteNum(i) <= info__.tv(i)
                || info__.tv(i) == -1)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Slots with no complete type are ignored, so a definition with none is complete at once.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            for (int i = 1; i < 4; i++)
            {
                if (item.CompleteType(i) != TodoCompleteType.None)
                {
                    if (item.CompleteNum(i) > info__.tv(i)
                        && info__.tv(i) != -1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Counts used slots whose value equals the target exactly or is -1.
    /// </summary>
    public int CompletedNum
    {
        get
        {
            int count=0;
            for (int i = 1; i < 4; i++)
            {
                if (item.CompleteType(i) != TodoCompleteType.None)
                {
                    if (item.CompleteNum(i) == info__.tv(i)
                        || info__.tv(i) == -1)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }


    /// <summary>
    /// If the definition has a level-up slot whose target level is at or below the account level,
    /// fills that slot to its target and returns its index; otherwise returns -1.
    /// </summary>
    public int CheckLevelup()
    {
        int levelup_index = item.HasLevelupCompleteType();

        if (levelup_index == -1) return -1;
        if (item.CompleteNum(levelup_index) <= AccountDataStore.accountData.Level)
        {
            info__.set_tv(levelup_index, item.CompleteNum(levelup_index));
            return levelup_index;
        }

        return -1;
    }

    /// <summary>
    /// Price per missing unit is read from the UnlockPrice column for this slot. Example: target 5,
    /// value 2, price 10 gives 30.
    /// </summary>
    public int UnlockPrice(int index)
    {
        int ret = (item.CompleteNum(index) - info__.tv(index)) * int.Parse(item.database("UnlockPrice"+index));
        Debug.Log(item.CompleteNum(index) +"   "+ info__.tv(index) + "   " + int.Parse(item.database("UnlockPrice" + index)));
        return ret;
    }
}
