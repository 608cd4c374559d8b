/*
 * Builds lookup tables for collection tables from the item database and keeps the player's count
 * for each slot of every owned table. Connect must run first. It lazily calls Initialize to fill
 * the id maps and the ordered table list, then a coroutine loads owned tables from the stacked
 * inventory packet. After that, AddCollectItem, PopCollectItem and IsHaveCollectItem map a
 * collection item iid to its table and slot, then change or read that slot's count. RunCollection
 * sends a trade request, and a follow-up coroutine copies the server's counts back into the table
 * once the reply is filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CollectionsInventory : MonoBehaviour
{
    /// <summary>
    /// Maps each collection item iid to the table it belongs to and its zero-based slot; filled
    /// once in Initialize from the five Collection fields, and the first mapping wins when an iid
    /// repeats.
    /// </summary>
    private Dictionary<int,	collectItemIndex>	colitemMap;
    /// <summary>
    /// Table iids in display order: four iid bands are sorted separately and appended one after
    /// another, so entries outside those bands are in the maps but not in this list.
    /// </summary>
    private List<int>		collecttableIIDList_;
    /// <summary>
    /// connecting_ is true only while Connect_ runs; together with connected_ it keeps Connect from
    /// starting a second load.
    /// </summary>
    private bool			connected_;
    private bool			connecting_;
    private bool			initialized_;
    /// <summary>
    /// Collection id to the value of its Trophy field; GetTrophyIID returns 0 for ids not in it.
    /// </summary>
    private Dictionary<int, int>    trophyidMap;
    /// <summary>
    /// Collection id to the iid of the database entry that defines the table; Connect_ also uses it
    /// to decide which server collections to keep.
    /// </summary>
    private Dictionary<int, int>    collectidMap;
    /// <summary>
    /// Owned tables only; a table appears once the server sends it or once AddCollectItem first
    /// receives an item for it.
    /// </summary>
    private List<CollectTable>		inven_;
    private DatabaseHolder			holder_;
    
    private static CollectionsInventory	s_Instance = null;
    public static CollectionsInventory	instance { get { return s_Instance; } }
    /// <summary>
    /// Returns a new array on each call; the list is created in Initialize, so Connect must have
    /// run first.
    /// </summary>
    public int[] GetCollectTableIIDs { get { return collecttableIIDList_.ToArray(); } }
    public bool Connected { get { return connected_; } }

    public int GetTrophyIID(int collectionId)
    {
        if (!trophyidMap.ContainsKey(collectionId))
            return 0;

        return trophyidMap[collectionId];
    }

    public CollectTable[]	GetList()
    {
        return inven_.ToArray();
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this component and its loaded tables alive across scene loads, so
    /// the static instance stays valid.
    /// </summary>
    private void Start()
    {
        s_Instance = this;
        connected_ = false;
        connecting_ = false;
        initialized_ = false;
        DontDestroyOnLoad(this);
    }	
    /// <summary>
    /// Needs the network connection. With reconnect, only a connected, idle inventory is reset:
    /// flags cleared and owned tables dropped, then the load below runs again. Without reconnect, a
    /// connected or loading inventory returns at once.
    /// </summary>
    public void	Connect(bool reconnect)
    {
        if (!NetworkHandler.instance.Connected)
        {
            Debug.LogError("Can not Connect CollectionsInventory, NetworkHandler is not connected");
            return ;
        }
        if (reconnect)
        {
            Debug.Log("Try Reconnect CollectionsInventory");
            if (!connected_)
            {
                Debug.LogWarning("CollectionsInventory Not connected. can not reconnect!");
                return ;
            }
            if (connecting_)
            {
                Debug.LogWarning("CollectionsInventory Is connecting. can not reconnect!");
                return ;
            }
            connected_ = false;
            connecting_ = false;
            inven_.Clear();
        }
        if (connected_) return ;
        if (connecting_) return ;
        // The database maps are built only on the first connect; a reconnect keeps them.
        if (!initialized_) Initialize();
        StartCoroutine(Connect_());
    }
    private void	Initialize()
    {
        trophyidMap = new Dictionary<int, int>();
        collectidMap = new Dictionary<int, int>();
        inven_ = new List<CollectTable>();
        colitemMap = new Dictionary<int, collectItemIndex>();
        holder_ = GlobalDataStore.instance.GetDatabaseHolder();

        var list_g = new List<int>();
        var list_bl = new List<int>();
        var list_so = new List<int>();
        var list_w = new List<int>();
        collecttableIIDList_ = new List<int>();

        foreach (var pair in holder_._database)
        {
            if (!pair.Value.ContainsKey("CollectionID"))
                continue;

            //renewal에서 쓰지 않는다
            if (pair.Value["CollectionID"] == "0")
                continue;

            //renewal에서 사용하지 않음.
            if (pair.Key == 4025 || pair.Key == 4026)
                continue;

            //특수용도로 사용하는 재료는 빼준다
            if (pair.Value["Usable"].Equals("1"))
                continue;

            //중복 방지!
            if (collectidMap.ContainsKey(int.Parse(pair.Value["CollectionID"])))
            {
                Debug.LogError("pair.Value[CollectionID]) : " + pair.Value["CollectionID"]);
                continue;
            }

            // The first entry with a given collection id owns it; later entries with that id are
            // logged and skipped before any of their slot items are mapped.
            collectidMap.Add(int.Parse(pair.Value["CollectionID"]), pair.Key);
            var collectid = int.Parse(pair.Value["CollectionID"]);

            // Fields Collection1 to Collection5 become slotindex 0 to 4, matching the five entries
            // of slotBudget; an item iid already used by another slot is logged and left mapped to
            // its first slot.
            for (var slotindex = 1; slotindex < 6; slotindex++)
            {
                var field_name_ = "Collection" + slotindex;
                var index = new collectItemIndex();
                index.iid = pair.Key;
                index.collectid = int.Parse(pair.Value["CollectionID"]);
                index.slotindex = slotindex - 1;
                var iid = int.Parse(pair.Value[field_name_]);

                if (colitemMap.ContainsKey(iid))
                {
                    Debug.LogError("fieldName : " + field_name_ + "    iid" + iid);
                    continue;
                }

                colitemMap.Add(iid, index);
            }
            var iid_tempp = pair.Key;
            // Each band is checked separately; the lists are appended later in the order 5000s,
            // 2000s, 6000s, 4000s.
            if(5000 <= iid_tempp && iid_tempp < 6000)
            {
                list_g.Add(iid_tempp);
            }
            if(2000 <= iid_tempp && iid_tempp < 3000)
            {
                list_bl.Add(iid_tempp);
            }
            if (6000 <= iid_tempp && iid_tempp < 7000)
            {
                list_so.Add(iid_tempp);
            }
            if (4000 <= iid_tempp && iid_tempp < 5000)
            {
                list_w.Add(iid_tempp);
            }
            
            if (!trophyidMap.ContainsKey(collectid))
                trophyidMap.Add(collectid, int.Parse(pair.Value["Trophy"]));

        }
        list_g.Sort(ItemSort);
        list_bl.Sort(ItemSort);
        list_so.Sort(ItemSort);
        list_w.Sort(ItemSort2);
        collecttableIIDList_.AddRange(list_g);
        collecttableIIDList_.AddRange(list_bl);
        collecttableIIDList_.AddRange(list_so);
        collecttableIIDList_.AddRange(list_w);
        initialized_ = true;
    }
    /// <summary>
    /// Sorts ascending by the item's MarketSorting parsed as an integer, returning -1, 0 or 1 as
    /// List.Sort expects.
    /// </summary>
    int ItemSort(int iid_A, int iid_B)
    {
        GeneralItem A = MarketDataInterface.GetGeneralItem(iid_A);
        GeneralItem B = MarketDataInterface.GetGeneralItem(iid_B);
        int A_sort = int.Parse(A.database("MarketSorting"));
        int B_sort = int.Parse(B.database("MarketSorting"));
        if (B_sort < A_sort) return 1;
        else if (B_sort > A_sort) return -1;
        else return 0;
    }
    /// <summary>
    /// Sorts by the last digit of MarketSorting first, then by the remaining digits. For example,
    /// 123 becomes 3*1000+12 = 3012 and 45 becomes 5*1000+4 = 5004, so 123 sorts before 45.
    /// </summary>
    int ItemSort2(int iid_A, int iid_B)
    {
        GeneralItem A = MarketDataInterface.GetGeneralItem(iid_A);
        GeneralItem B = MarketDataInterface.GetGeneralItem(iid_B);
        int A_sort = int.Parse(A.database("MarketSorting"));
        int B_sort = int.Parse(B.database("MarketSorting"));
        A_sort = (A_sort % 10) * 1000 + (A_sort / 10);
        B_sort = (B_sort % 10) * 1000 + (B_sort / 10);
        if (B_sort < A_sort) return 1;
        else if (B_sort > A_sort) return -1;
        else return 0;
    }

    private void OnApplicationQuit()
    {
        s_Instance = null;
        return ;
    }

    /// <summary>
    /// Waits one frame, then builds a table for each collection in the stacked inventory packet
    /// whose id is in collectidMap; unknown ids are dropped.
    /// </summary>
    private IEnumerator Connect_()
    {
        connecting_ = true;
        yield return 0;

        ServerReply	reply = StackedPackets.instance.AllInventory;
        if (reply.packetBundle.collects != null)
        {
            foreach (var collect in reply.packetBundle.collects.cols)
            {
                if (!collectidMap.ContainsKey(collect.id))
                    continue;
                
                var	table = new CollectTable();
                table.collectid = collect.id;
                table.slotBudget = collect.col;
                table.trophy = collect.tp;
                table.iid = collectidMap[collect.id];
                inven_.Add(table);
            }
        }
		Debug.LogWarning("Collection Inventory Connect [CollecTable total] : " + inven_.Count);

        connecting_ = false;
        connected_ = true;
        Debug.Log("CollectionsInventory Connected");
    }

    public void	Disconnect()
    {
    }

    /// <summary>
    /// Works only for a table that is already owned. Returns the request's reply before it is
    /// filled and lets the coroutine update the table later; returns null when no owned table has
    /// this id.
    /// </summary>
    public ServerReply RunCollection(int collectid)
    {
        foreach (var table in inven_)
        {
            if (table.collectid == collectid)
            {
                ServerReply reply = RequestInterface.Req_RunTrade(collectid);
                StartCoroutine(RunCollection_post(table, reply));
                return reply;
            }
        }

        return null;
    }

    /// <summary>
    /// Checks each frame until packetBundle is set, then takes slot counts and trophy from it.
    /// completed is true only when no slot count is 0: {1,2,1,1,3} is complete, {1,0,1,1,3} is not.
    /// </summary>
    IEnumerator RunCollection_post(CollectTable table, ServerReply reply)
    {
        while (reply.packetBundle == null)
            yield return 0;

        table.slotBudget = reply.packetBundle.collect.col;
        table.trophy = reply.packetBundle.collect.tp;
        bool completed = true;
        foreach (var col in reply.packetBundle.collect.col)
        {
            if (col == 0)
            {
                completed = false;
                break;
            }
        }
        table.completed = completed;

        TodoInventory.instance.CheckProgress_CollectionTrade(table.collectid);
    }

    /// <summary>
    /// Returns null for iids that are not slot items. Otherwise adds one to the item's slot in its
    /// table, creating the table with five zero counts if it is not owned yet; an item in slot
    /// index 2 of a new table gives {0,0,1,0,0}.
    /// </summary>
    public CollectTable	AddCollectItem(int iid)
    {
        if (!colitemMap.ContainsKey(iid))
        {
            return null;
        }
        Debug.LogWarning("Collection Inventory [Add Collection Item] : " + iid);
        var	index = colitemMap[iid];
        foreach (var table in inven_)
        {
            if (table.collectid == index.collectid)
            {
                table.slotBudget[index.slotindex] += 1;
                return table;
            }
        }

        var	newTable = new CollectTable();
        newTable.collectid = index.collectid;
        newTable.slotBudget = new int[5];
        newTable.trophy = 0;
        newTable.iid = collectidMap[index.collectid];
        inven_.Add(newTable);
        newTable.slotBudget[index.slotindex] = 1;
        return newTable;
    }

    public CollectTable	GetTableByIID(int iid)
    {
        if (!colitemMap.ContainsKey(iid))
            return null;

        var index = colitemMap[iid];
        foreach (var table in inven_)
        {
            if (table.collectid == index.collectid)
                return table;
        }
        return null;
    }

    /// <summary>
    /// Returns the count in the item's slot, or 0 when the iid is not a slot item or its table is
    /// not owned.
    /// </summary>
    public int	IsHaveCollectItem(int iid)
    {
        if (!colitemMap.ContainsKey(iid))
            return 0;
        var index = colitemMap[iid];
        foreach (var table in inven_)
        {
            if (table.collectid == index.collectid)
                return table.slotBudget[index.slotindex];
        }
        return 0;
    }

    /// <summary>
    /// Takes one from the item's slot but never goes below 0; unknown iids and unowned tables are
    /// ignored.
    /// </summary>
    public void	PopCollectItem(int iid)
    {
        if (!colitemMap.ContainsKey(iid))
            return ;
        var index = colitemMap[iid];
        foreach (var table in inven_)
        {
            if (table.collectid == index.collectid)
            {
                if (table.slotBudget[index.slotindex] > 0)
                    table.slotBudget[index.slotindex] -= 1;
                return ;
            }
        }
    }

    /// <summary>
    /// Where a collection item belongs: iid is the table's database key, collectid the collection
    /// id, and slotindex the zero-based position in slotBudget.
    /// </summary>
    public class	collectItemIndex
    {
        public int	iid;
        public int	collectid;
        public int	slotindex;
    }

}
