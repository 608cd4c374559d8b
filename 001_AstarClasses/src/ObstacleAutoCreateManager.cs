/*
 * Places obstacles in a ring around the village origin according to how long the player was away.
 * Initialize reads the balance table and item list once, building the pool of obstacle ids and the
 * grid cells allowed for placement. CheckAutoCreation works out the elapsed time. CheckLevel then
 * randomly pairs ids with cells that pass VillageSceneHandler's position check, and the MakeAll
 * coroutine sends those pairs to the server and inserts the objects it returns. IsChecking stays
 * true from the start of a check until MakeAll finishes or an early return clears it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ObstacleAutoCreateManager : MonoBehaviour {

    //Instance of manager
    private static ObstacleAutoCreateManager s_Instance = null;
    /// <summary>
    /// Returns null while SceneLoadFunctions.LoadStarted is set.
    /// </summary>
    public static ObstacleAutoCreateManager instance
    {
        get {
            if (SceneLoadFunctions.LoadStarted)
                return null;
            return s_Instance;
        }
    }

    #region private_definition
    
    bool initFlag = false;

    public int noneObsArea;

    public int budget_limit;

    public int[] level1_iids;
    public int level1_area;
    public int level1_tick;
    public int level1_budget;

    public int[] level2_iids;
    public int level2_area;
    public int level2_tick;
    public int level2_budget;

    public int[] level3_iids;
    public int level3_area;
    public int level3_tick;
    public int level3_budget;

    #endregion

    /// <summary>
    /// possiblePos_level1 is filled once by Initialize. Each check copies it into possiblePos,
    /// because CheckLevel removes entries as it consumes them.
    /// </summary>
    List<Vector2> possiblePos_level1 = new List<Vector2>();
    List<Vector2> possiblePos_level2 = new List<Vector2>();
    List<Vector2> possiblePos_level3 = new List<Vector2>();

    private int createBudget;
    private List<CreateOsInfo> createInfos = new List<CreateOsInfo>();
    private List<int> iidsForCreate = new List<int>();
    private List<Vector2> possiblePos = new List<Vector2>();
    
    private struct CreateOsInfo
    {
        public int iid;
        public Vector2 pos;
    }

    bool isChecking_ = false;

    void Start() {
        Debug.Log("ObstacleAutoCreateManager Created");
        s_Instance = this;
        // The manager survives scene changes, so the static instance stays valid across loads
        // until the application quits.
        DontDestroyOnLoad(this);
    }

    public void Initialize() {
        // Later calls return at once, which keeps the id and position lists from being appended to
        // twice.
        if (initFlag) return;
    
        DatabaseHolder balance = GlobalDataStore.instance.GetBalance();
        noneObsArea = int.Parse(balance.Column(22).Cell("Constant"));

        level1_area = 20;
        // The configured value is multiplied by 3600. CheckLevel divides elapsed ticks by this
        // value.
        level1_tick = int.Parse(balance.Column(23).Cell("Constant")) * 3600;
        level1_budget = int.Parse(balance.Column(24).Cell("Constant"));


        budget_limit = int.Parse(balance.Column(25).Cell("Constant"));

        List<int> can_create_ids = new List<int>();
        GeneralItem[] generalArray = MarketDataInterface.GetGeneralItems("Obstacle");
        foreach (GeneralItem item in generalArray) {

            // Only items for which IsEnable_Remove returns non-zero enter the pool.
            if (BagsInventory.instance.IsEnable_Remove(item) != 0) {
                can_create_ids.Add(item.iid);

                //debug 에 먼지 겁나게 나오기
                if (item.iid == 18001 || item.iid == 18002) {
                    // These two ids end up in the list four times each. A uniform random index
                    // therefore picks each of them four times as often as any other id.
                    can_create_ids.Add(item.iid);
                    can_create_ids.Add(item.iid);
                    can_create_ids.Add(item.iid);
                }
            }
        }

        level1_iids = can_create_ids.ToArray();

        Debug.LogError("ObstacleAutoCreateManager Initialize");
        Debug.LogError("ObstacleAutoCreateManager tick : " + level1_tick);
        Debug.LogError("ObstacleAutoCreateManager budget : " + level1_budget);

        for(int x = -20; x <= 20; x++) {
            for(int y = -20; y <= 20; y++) {
                Vector2 ppp = new Vector2(x, y);

                // Keeps integer cells farther than noneObsArea from the origin and no farther than
                // level1_area. With noneObsArea 5, (3,4) at distance 5 is skipped, (6,0) is kept,
                // and (20,1) at about 20.02 is dropped.
                if(ppp.magnitude <= noneObsArea) {
                    continue;
                }
                
                if (ppp.magnitude <= level1_area) {
                    possiblePos_level1.Add(ppp);
                }
            }
        }
        



        initFlag = true;
    }

    void OnApplicationQuit() {
        s_Instance = null;
    }

    /// <summary>
    /// Scans the 100×100 block from -50 to 49 and puts a 0.5-scale cube on every cell the position
    /// check accepts.
    /// </summary>
    public void CheckAutoCreation_TEST(int lastLoginTick) {

        GeneralItem generalItem = MarketDataInterface.GetGeneralItem(18002);
        for (int x = -50; x < 50; x++) {
            for (int z = -50; z < 50; z++) {
                bool isNotCollision = VillageSceneHandler.instance.AutoObstacleCheckPosition(x, z, 0);
                if (isNotCollision) {
                    GameObject obstableObj = GameObject.CreatePrimitive(PrimitiveType.Cube);

                    obstableObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                    VillageSceneHandler.instance.InsertPlaceableObject(obstableObj, x, z, 0);
                }
            }
        }
    }

    public void CheckAutoCreation(int lastLoginTick) {
        // A zero lastLoginTick means no earlier login to measure from, so nothing is created.
        if(lastLoginTick == 0) {
            isChecking_ = false;
            return;
        }

        isChecking_ = true;
        createInfos.Clear();
        
        int elapsedTime = NetworkHandler.instance.Tick - lastLoginTick;

        int[] can_create_ids = null;
        int oneTick = 0;

        can_create_ids = level1_iids;
        oneTick = level1_tick;

        possiblePos.Clear();
        possiblePos.InsertRange(0, possiblePos_level1);
        createBudget = level1_budget;

        // With an empty id pool there is nothing to place, so the flag is cleared and no request
        // is sent.
        if(can_create_ids.Length == 0 ) {
            isChecking_ = false;
            return;
        }
    
        CheckLevel(can_create_ids, oneTick, elapsedTime); //배치 가능한 id 리스트보다 설치 가능한 포지션 일시 못설치가 됨
      
        StartCoroutine(MakeAll());
    }

    private int RandObstable(int[] iids) {
        // Range(int, int) excludes its upper bound, so every index from 0 to Length-1 is equally
        // likely.
        int index = UnityEngine.Random.Range(0, iids.Length);
        return iids[index];
    }

    public bool IsChecking {
        get {
            return isChecking_;
        }
    }

    private void CheckLevel(int[] iids, int tick, int elapsedTime) {
        // The integer division happens first, so only whole ticks count. For example, 10000
        // elapsed / 3600 gives 2, and with budget 3 and limit 5 that becomes 2 × 3 = 6 obstacles.
        // Anything under one tick gives 0.
        int avaliableCount = elapsedTime / tick * Mathf.Min(createBudget, budget_limit);

        Debug.LogError("CheckLevel : " + avaliableCount);
        Debug.LogError("iids length : " + iids.Length);
        if (avaliableCount == 0 ) {
            return;
        }

        iidsForCreate.Clear();
        // Ids are drawn with replacement, so the same id can appear several times.
        for (int i = 0; i < avaliableCount; i++) {
            int index = UnityEngine.Random.Range(0, iids.Length);
            int iid = iids[index];
            iidsForCreate.Add(iid);
        }

        int pickedIid = 0;

        while (possiblePos.Count > 0) {
            // pickedIid 0 means no id is waiting to be placed. The loop ends once the queue is
            // empty and none is waiting, or when the cells run out.
            if (iidsForCreate.Count == 0 && pickedIid == 0) {
                break;
            }

            if (pickedIid == 0) {
                pickedIid = iidsForCreate[0];
                iidsForCreate.RemoveAt(0);
            }
            int index = UnityEngine.Random.Range(0, possiblePos.Count);
            Vector2 vvv = possiblePos[index];
            possiblePos.RemoveAt(index);

            // Each cell is used at most once, because it was removed above. When the check returns
            // false, the same id stays picked and is tried on the next random cell.
            bool is_conflict = VillageSceneHandler.instance.AutoObstacleCheckPosition((int)vvv.x, (int)vvv.y, 0);
            if (is_conflict) {
                CreateOsInfo coInfo;
                coInfo = new CreateOsInfo();
                coInfo.iid = pickedIid;
                coInfo.pos = vvv;
                createInfos.Add(coInfo);

                Debug.LogWarning("createInfos add : ");

                pickedIid = 0;
            }
        }        
    }

    IEnumerator MakeAll() {
        if (createInfos.Count > 0) {

            string data = string.Empty;
            // Entries are joined with "|" and have the form "iid,x,z,0". For example, (18002,3,-7)
            // and (101,10,2) give "18002,3,-7,0|101,10,2,0".
            for (int i = 0; i < createInfos.Count; ++i) {
                CreateOsInfo info = createInfos[i];
                data += info.iid + "," + (int)info.pos.x + "," + (int)info.pos.y + "," + "0";
                if (i != (createInfos.Count - 1)) {
                    data += "|";
                }
            }

            Debug.LogError("AUtoCreated data : " + data);
            yield return 0;

            ServerReply reply = RequestInterface.Req_ObstacleAdd(createInfos.Count, data);

            // Waits one frame at a time until the reply's packetBundle is filled.
            while (reply.packetBundle == null) {
                yield return 0;
            }

            if(reply.packetBundle.obslist != null && reply.packetBundle.obslist.obs != null) {
                foreach(PacketBundle.obs_ netInfo in reply.packetBundle.obslist.obs) {
                    GeneralItem item = MarketDataInterface.GetGeneralItem(netInfo.iid);
                    if(item != null) {
                        VilObject vo = new VilObject();
                        vo.obj_stat = new PacketBundle.obj_stat_();
                        vo.obj_stat.iid = netInfo.iid;
                        vo.obj_stat.rhv = netInfo.rcnt;
                        vo.obj_stat.objid = netInfo.osid;
                        vo.obj_stat.x = netInfo.x;
                        vo.obj_stat.z = netInfo.z;
                        vo.obj_stat.r = netInfo.r;
                        vo.header = reply.packetBundle.seed;
                        // The server-returned id, coordinates and rotation are used, not the
                        // planned ones. Entries the scene refuses (null) are skipped.
                        PlaceableObject po = VillageSceneHandler.instance.InsertPlaceableObject(vo.obj_stat, false);
                        if (po == null) {
                            continue;
                        }
                        po.OnLoad(vo, item);
                        po.RefreshState();
                    }
                    else {
                        Debug.LogError("OOps Obstacle id : " + netInfo.iid);
                    }
                }
            }
        }

        // Cleared whether or not anything was sent, so IsChecking ends once creation is done.
        isChecking_ = false;
    }

    private void MakeOneArea(int oneArea) {
        // Adds the border cells of the square from -oneArea to oneArea, each once. For oneArea 2,
        // the loop over x from -1 to 1 adds 12 edge cells and the four corners follow, giving the
        // 16 border cells of a 5×5 square.
        for(int x = (oneArea * -1 + 1); x < oneArea; x++) {
            possiblePos.Add(new Vector2(x, oneArea * -1));
            possiblePos.Add(new Vector2(x, oneArea));

            possiblePos.Add(new Vector2(oneArea * -1, x));
            possiblePos.Add(new Vector2(oneArea, x));

         }
        possiblePos.Add(new Vector2(oneArea, oneArea));
        possiblePos.Add(new Vector2(oneArea, oneArea * -1));

        possiblePos.Add(new Vector2(oneArea * -1, oneArea));
        possiblePos.Add(new Vector2(oneArea * -1, oneArea * -1));
    }

    public void ObstacleAddTest() {
        
    }
    
}
