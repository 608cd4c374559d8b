/*
 * Keeps the client-side model of one village as a singleton that lasts across scenes, and sends
 * every change to that village to the server. Connect fetches the owner's village grounds.
 * LoadVillage then fills the object pool for one ground, and only after that do the per-object
 * actions run, each checking Loaded first. Each action starts a coroutine that sends a request
 * through RequestInterface and waits frame by frame until the reply's packetBundle is set. The
 * coroutine then copies the results onto the shared VilObject, whose reply field stays null while
 * the request is pending. Obstacles live in a separate pool that LoadObstacles and
 * LoadObstacleUpgrade rebuild, and friend-village action types gathered at load are stamped onto
 * objects of both pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class VillageObjectManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Start, not Awake, so instance returns null until this component's Start has run;
	/// OnApplicationQuit sets it back to null.
	/// </summary>
	private static VillageObjectManager s_Instance = null;
	public static VillageObjectManager instance{ 
		get {
			return s_Instance;
		}
	}
	/// <summary>
	/// connecting_ is true while a connect or obstacle-load coroutine runs, and connected_ becomes
	/// true when one finishes. Connect, LoadObstacles and LoadVillage read these flags to refuse
	/// overlapping or premature work.
	/// </summary>
	private bool connecting_;
	private bool connected_;
	
	/// <summary>
	/// Owner character id of the connected village. Connect_ writes it only after the avatar reply
	/// arrives, so it is 0 before the first connect and IsMyVillage then compares 0 with the
	/// player's CID.
	/// </summary>
	private int villageOwnerCid_;
	/// <summary>
	/// Server id of the ground whose objects are in vilobjectPool; 0 means nothing is loaded, which
	/// is exactly what Loaded tests.
	/// </summary>
	private int loadedVillageSid_;
	
	private List<VillageGround> villagePool;
	private List<VilObject> vilobjectPool;
	private List<VilObject> obstaclePool;
	/// <summary>
	/// Maps an object id to an action type read from the friend-village info in LoadVillage_; the
	/// loaders copy the value into friendAction of matching objects. Only Connect with reconnect
	/// clears it.
	/// </summary>
	private Dictionary<string, int> frActionMap;
	
	/// <summary>
	/// The pools are created here, so any call into the manager before Start has run meets null
	/// lists.
	/// </summary>
	private void Start()
	{
		Debug.Log("VillageObjectManager Created");
		connecting_ = false;
		connected_ = false;
		loadedVillageSid_ = 0;
		villagePool = new List<VillageGround>();
		vilobjectPool = new List<VilObject>();
		obstaclePool = new List<VilObject>();
		frActionMap = new Dictionary<string, int>();
		
		// Keeps this object, and with it the pools and connection state, alive across scene loads.
		DontDestroyOnLoad(this) ;
		s_Instance = this ;
	}
	
	public bool Connected {
		get {
			return connected_;
		}
	}
	public int VillageOwnerCid {
		get {
			return villageOwnerCid_;
		}
	}
	public int LoadedVillSid {
		get {
			return loadedVillageSid_;
		}
	}
	
	public bool Loaded {
		get {
			return (loadedVillageSid_ != 0);
		}
	}
	
	/// <summary>
	/// Many coroutines pick their own-village or friend-village branch from this, so its value
	/// depends on villageOwnerCid_ having been set by Connect_.
	/// </summary>
	public bool IsMyVillage {
		get {
			return (villageOwnerCid_ == NetworkHandler.instance.CID);
		}
	}
	
	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	
	/// <summary>
	/// Searches vilobjectPool first, then obstaclePool, and returns the first entry whose objid
	/// equals oid, or null. Placeholders without obj_stat are skipped in the first pool; the
	/// loaders always build obstacle entries with an obj_stat.
	/// </summary>
	public VilObject FindObject(string oid)
	{
		foreach (VilObject vo in vilobjectPool)
		{
			if (vo.obj_stat != null && vo.obj_stat.objid == oid)
			{
				return vo;
			}
		}
		foreach (VilObject vo2 in obstaclePool)
		{
			if (vo2.obj_stat.objid == oid)
			{
				return vo2;
			}
		}
		
		return null;
	}
	
	public bool ExistObject(int iid)
	{
		foreach (VilObject vo in vilobjectPool)
		{
			if (vo.obj_stat != null && vo.obj_stat.iid == iid)
			{
				return true;
			}
		}
		
		return false;
	}
	/// <summary>
	/// Counts every non-placeholder object with the iid and compares the total with count. For
	/// example, two objects of the iid with count 3 gives 2 &gt;= 3, which is false. A count of 0
	/// or less is always true.
	/// </summary>
	public bool ExistObject(int iid, int count)
	{
		int count_ = 0;
		foreach (VilObject vo in vilobjectPool)
		{
			if((vo.obj_stat != null) && (vo.obj_stat.iid == iid))
				count_++;
		}
		return count_ >= count ? true: false;
	}
	
	/// <summary>
	/// Non-building items return empty without logging. For buildings, the objid of the first
	/// matching placed object is returned, and a miss logs an error before returning empty.
	/// </summary>
	public string GetVillageBuildingObjectID (GeneralItem item)
	{
		if (item.type != MainType.Building)
		{
			return string.Empty;
		}
		
		foreach (VilObject v in vilobjectPool)
		{
			if((v.obj_stat != null) && (v.obj_stat.iid == item.iid))
			{	
				return v.obj_stat.objid;
			}
		}
		
		Debug.LogError("Not Found Building Object ID : " + item.iid);
		return string.Empty;
	}
	
	/// <summary>
	/// Drops the entry from vilobjectPool only; none of the per-object coroutines below, Remove_
	/// included, take an object out of the pool themselves.
	/// </summary>
	public void RemoveObject(VilObject obj)
	{
		if (vilobjectPool.Contains(obj))
		{
			vilobjectPool.Remove(obj);
		}
	}
	
	/// <summary>
	/// Owner cid passed to the latest Connect call, recorded before any check, so it holds even
	/// when Connect returns early. SetFakeMyCid overwrites it with the player's own CID without
	/// connecting.
	/// </summary>
	int connectingCid_;
	public int ConnectingCid {
		get {
			return connectingCid_;
		}
	}
	public void SetFakeMyCid()
	{
		connectingCid_ = NetworkHandler.instance.CID;
	}
	/// <summary>
	/// With reconnect, a finished connection is torn down first: every pool, the action map and the
	/// loaded sid are reset, so Loaded is false until LoadVillage runs again. Without reconnect the
	/// call does nothing while connected or connecting.
	/// </summary>
	public void Connect(int ownercid, bool reconnect)
	{
		connectingCid_ = ownercid;
		if (!NetworkHandler.instance.Connected)
		{
			Debug.LogError("Can not Connect VillageObjectManager, NetworkHandler is not connected");
			return;
		}
		if (reconnect)
		{
			Debug.Log("Try Reconnect VillageObjectManager");
			if (!connected_)
			{
				Debug.LogWarning("VillageObjectManager Not connected. can not reconnect!");
				return;
			}
			if (connecting_)
			{
				Debug.LogWarning("VillageObjectManager Is connecting. can not reconnect!");
				return;
			}
			
			connected_ = false;
			connecting_ = false;
			loadedVillageSid_ = 0;
			villagePool.Clear();
			vilobjectPool.Clear();
			obstaclePool.Clear();
			frActionMap.Clear();
		}
		
		if (connected_)
		{
			return;
		}
		
		if (connecting_)
		{
			return;
		}
		
		// Connect_ sets connecting_ itself on its first step, so a second Connect in the same
		// frame can still start another coroutine.
		StartCoroutine_Auto(Connect_(ownercid));
	}
	/// <summary>
	/// Marks the manager as connecting and not connected before starting LoadObstacles_. Until the
	/// obstacle pool is rebuilt, Connect returns early and LoadVillage refuses work.
	/// </summary>
	public void LoadObstacles()
	{
		Debug.Log("Try Reconnect VillageObjectManager");
		if (!connected_)
		{
			Debug.LogWarning("VillageObjectManager Not connected. can not reload obstacles!");
			return;
		}
		if (connecting_)
		{
			Debug.LogWarning("VillageObjectManager Is connecting. can not reload obstacles!");
			return;
		}
		
		connected_ = false;
		connecting_ = true;
		
		StartCoroutine_Auto(LoadObstacles_());
	}
	/// <summary>
	/// Same state flip as LoadObstacles, but without checking the current state first. The
	/// coroutine also fetches a fresh obstacle list from the server for the loaded ground instead
	/// of using the cached data lists.
	/// </summary>
	public void LoadObstacleUpgrade()
	{
		connected_ = false;
		connecting_ = true;
		
		StartCoroutine_Auto(LoadUpgradeObstacles_());
	}
	
	/// <summary>
	/// Ticks read from obstacle-list replies: ltick by both obstacle loaders, ltrstick by
	/// LoadVillage_.
	/// </summary>
	int lastAutoObstacle_tick;
	public int LastAutoObstacleTick {
		get {
			return lastAutoObstacle_tick;
		}
	}
	
	int lastAutoTreasure_tick;
	public int LastAutoTreasureTick {
		get {
			return lastAutoTreasure_tick;
		}
	}
	
	/// <summary>
	/// Rebuilds obstaclePool from a new obstacle-list request for loadedVillageSid_ and
	/// villageOwnerCid_. Each obstacle becomes a VilObject whose obj_stat is filled field by field,
	/// with rcnt going to rhv and osid to objid. Items the market data does not know are logged and
	/// left out.
	/// </summary>
	IEnumerator<int> LoadUpgradeObstacles_()
	{
		ServerReply reply = RequestInterface.Req_ObstacleList(loadedVillageSid_, villageOwnerCid_);
		
		// Polling packetBundle once per frame is the wait pattern every coroutine here uses; there
		// is no timeout, so a reply that never fills keeps the coroutine waiting.
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		lastAutoObstacle_tick = reply.packetBundle.obslist.ltick;
		
		if (reply.packetBundle.obslist != null && reply.packetBundle.obslist.obs != null)
			Debug.Log("Obstacle num : " + reply.packetBundle.obslist.obs.Length);
		
		yield return 0;
		
		// The pool is cleared only after the extra frame above, so readers keep seeing the old
		// obstacles until then.
		obstaclePool.Clear();
		
		if (reply.packetBundle.obslist.obs != null)
		{
			foreach (PacketBundle.obs_ obstacle in reply.packetBundle.obslist.obs)
			{
				GeneralItem item = MarketDataInterface.GetGeneralItem(obstacle.iid);
				if (item != null)
				{
					VilObject vo = new VilObject();
					vo.obj_stat = new PacketBundle.obj_stat_();
					vo.obj_stat.iid = obstacle.iid;
					vo.obj_stat.rhv = obstacle.rcnt;
					vo.obj_stat.objid = obstacle.osid;
					vo.obj_stat.x = obstacle.x;
					vo.obj_stat.z = obstacle.z;
					vo.obj_stat.r = obstacle.r;
					vo.header = reply.packetBundle.seed;
					
					// friendAction is set only for obstacles whose osid is in frActionMap; in the
					// own village LoadVillage_ adds nothing to the map.
					if (frActionMap.ContainsKey(obstacle.osid))
						vo.friendAction = frActionMap[obstacle.osid];
					
					obstaclePool.Add(vo);
				}
				else
				{
					Debug.LogError("OOps Obstacle id : " + obstacle.iid);
				}
			}
		}
		
		connected_ = true;
		connecting_ = false;
	}
	/// <summary>
	/// Same rebuild as LoadUpgradeObstacles_, but the obstacle list comes from the data list cached
	/// in StackedPackets. For the own village, a missing cache triggers a fetch through
	/// GetVillageDataList and a wait for its reply.
	/// </summary>
	IEnumerator<int> LoadObstacles_()
	{
		ServerReply reply = null;
		if (IsMyVillage)
		{
			reply = StackedPackets.instance.MyVillageDataList;
			if (reply == null)
			{
				reply = StackedPackets.instance.GetVillageDataList(villageOwnerCid_, loadedVillageSid_);
				while (reply.packetBundle == null) {
					yield return 0;
				}
			}
		}
		else
		{
			reply = StackedPackets.instance.FriendVillageDataList;
			if (reply == null)
			{
				reply = StackedPackets.instance.FriendVillageDataList;
			}
		}
		
		lastAutoObstacle_tick = reply.packetBundle.obslist.ltick;
		
		if (reply.packetBundle.obslist != null && reply.packetBundle.obslist.obs != null)
			Debug.Log("Obstacle num : " + reply.packetBundle.obslist.obs.Length);
		
		yield return 0;
		
		obstaclePool.Clear();
		

		if (reply.packetBundle.obslist.obs != null)
		{
			foreach (PacketBundle.obs_ obstacle in reply.packetBundle.obslist.obs)
			{
				GeneralItem item = MarketDataInterface.GetGeneralItem(obstacle.iid);
				if (item != null)
				{
					VilObject vo = new VilObject();
					vo.obj_stat = new PacketBundle.obj_stat_();
					vo.obj_stat.iid = obstacle.iid;
					vo.obj_stat.rhv = obstacle.rcnt;
					vo.obj_stat.objid = obstacle.osid;
					vo.obj_stat.x = obstacle.x;
					vo.obj_stat.z = obstacle.z;
					vo.obj_stat.r = obstacle.r;
					vo.header = reply.packetBundle.seed;
					
					if (frActionMap.ContainsKey(obstacle.osid))
						vo.friendAction = frActionMap[obstacle.osid];
					
					obstaclePool.Add(vo);
				}
				else
				{
					Debug.LogError("OOps Obstacle id : " + obstacle.iid);
				}
			}
		}
		
		connected_ = true;
		connecting_ = false;
	}
	
	
	/// <summary>
	/// The own village uses the avatar reply already cached in StackedPackets without waiting,
	/// while a friend's avatar is requested and awaited. Each village in the reply becomes a
	/// VillageGround appended to villagePool, which is why reconnect clears that pool before this
	/// runs again. Friend visits also wait for the friend data list before connected_ is set.
	/// </summary>
	IEnumerator<int> Connect_(int ownercid)
	{
		connecting_ = true;
		
		ServerReply reply;
		if (NetworkHandler.instance.CID == ownercid)
		{
			reply = StackedPackets.instance.MyVillageAvatar;
		}
		else
		{
			reply = StackedPackets.instance.GetVillageAvatar_friend(ownercid);
			
			while (reply.packetBundle == null) {
				yield return 0;
			}
		}
		
		#region LoadVillageObject
		
		PacketBundle pbundle = reply.packetBundle;
		
		foreach (PacketBundle.village_ pvil in pbundle.village_list.villages)
		{
			VillageGround vil = new VillageGround();
			vil.sid = pvil.sid;
			vil.type = pvil.type;
			
			villagePool.Add(vil);
		}
		
		#endregion
		
		// The owner is set only after the grounds are in, so IsMyVillage changes at this point and
		// not earlier.
		villageOwnerCid_ = ownercid;
		if (NetworkHandler.instance.CID != ownercid)
		{
			reply = StackedPackets.instance.GetVillageDataList_friend(ownercid, StackedPackets.instance.FriendVid);
			while (reply.packetBundle == null) {
				yield return 0;
			}
		}
		
		connected_ = true;
		connecting_ = false;
		
		Debug.Log("VillageObjectManager Connected");
	}
	
	/// <summary>
	/// Returns a new array on each read; LoadVillage reads it twice, once for the bound check and
	/// once for the element.
	/// </summary>
	public VillageGround[] VillageGrounds {
		get {
			return villagePool.ToArray();
		}
	}
	
	/// <summary>
	/// Orders by iid ascending; equal iids compare as 0, and List.Sort does not keep their relative
	/// order. A placeholder still waiting for its reply counts as iid 0.
	/// </summary>
	private int ItemSort(VilObject A, VilObject B)
	{
		int iidA = A.obj_stat != null ? A.obj_stat.iid : 0;
        int iidB = B.obj_stat != null ? B.obj_stat.iid : 0;
		
		if (iidB < iidA){
			return 1;
		}
		else if (iidB > iidA){
			return -1;
		}
		return 0;
	}
	
	public VilObject[] VillageObjects {
		get {
			// Sorts the pool itself in place by ascending iid, so the stored order changes each
			// time this property is read. Placeholders still waiting for their reply are left out.
			vilobjectPool.Sort(this.ItemSort);
			return vilobjectPool.FindAll(vo => vo.obj_stat != null).ToArray();
		}
	}
	
	public VilObject[] VillageObstacles {
		get {
			return obstaclePool.ToArray();
		}
	}
	
	
	/// <summary>
	/// index is rejected when it is not below the ground count; for example, with 3 grounds an
	/// index of 3 logs an error and returns.
	/// </summary>
	public void LoadVillage(int index)
	{
		if (!Connected)
		{
			Debug.LogError("VillageObjectManager is not connected yet, So U cannot load village objects");
			return;
		}
		
		if (index >= instance.VillageGrounds.Length)
		{
			Debug.LogError("LoadVillage index is worng " + index);
			return;
		}
		StartCoroutine_Auto(LoadVillage_(instance.VillageGrounds[index]));
	}
	
	/// <summary>
	/// The steps run in this order: zero the sid, then request the obstacle list only to read the
	/// treasure tick, and for friend villages fill frActionMap from the friend-village info. After
	/// that, vilobjectPool is rebuilt from the cached own or friend data list, and finally the
	/// ground's sid is published.
	/// </summary>
	IEnumerator<int> LoadVillage_(VillageGround vilGround)
	{
		Debug.Log("VillageObjectManager - LoadVillage_ waiting start : " + Time.realtimeSinceStartup);
		
		Debug.Log("LoadVillage " + vilGround.sid);
		// Zeroing the sid makes Loaded false for the whole load. Every action entry point then
		// refuses work until the new sid is set at the end.
		loadedVillageSid_ = 0;
		ServerReply reply = null;
		
		reply = RequestInterface.Req_ObstacleList(vilGround.sid, villageOwnerCid_);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		lastAutoTreasure_tick = reply.packetBundle.obslist.ltrstick;
		
		Debug.LogError("Last Treasure Tick = " + lastAutoTreasure_tick);
		
		#region FVAction
		if (!IsMyVillage)
		{
			reply = RequestInterface.Req_FrvInfo(villageOwnerCid_, vilGround.sid);
			
			while (reply.packetBundle == null) {
				yield return 0;
			}
			
			// Reads aqcnt entries from the parallel arrays aqoid and aqtype; an object id already
			// in the map keeps its first action type.
			int checkedLength = reply.packetBundle.frvinfo.aqcnt;
			for (int i = 0; i < checkedLength; i++)
			{
				if (!frActionMap.ContainsKey(reply.packetBundle.frvinfo.aqoid[i]))
					frActionMap.Add(reply.packetBundle.frvinfo.aqoid[i], reply.packetBundle.frvinfo.aqtype[i]);
			}
		}
		#endregion
		
		if (IsMyVillage)
		{
			reply = StackedPackets.instance.MyVillageDataList;
		}
		else
		{
			reply = StackedPackets.instance.FriendVillageDataList;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		// Clearing here also drops any placeholder still waiting for a create reply; its coroutine
		// keeps writing into the VilObject it holds.
		vilobjectPool.Clear();
		PlaceableObject.ClearPlaceableObjectCount();
		PlaceableObject.SetPlaceableObjectCount();
		
		Debug.Log("Load Village");
		if (pbundle.obj_list != null)
		{
			foreach (PacketBundle.obj_stat_ obj in pbundle.obj_list.objs)
			{
				if (obj.iid == 15009)
				{
					Debug.LogError("Objid " + obj.objid + ", iid<" + obj.iid + ", rtick<" + obj.rtick);
				}
				
				GeneralItem item = MarketDataInterface.GetGeneralItem(obj.iid);
				// For friend villages only, each known item's display prefab under
				// Village/PlaceableDisplays is test-loaded, and the reference is dropped right
				// after the check.
				if (item != null && IsMyVillage == false)
				{
					string resource_path = "Village/PlaceableDisplays/" + item.FileName;
					GameObject go = (GameObject)ResourcesBundle.Load(resource_path, typeof(GameObject));
					if (go == null)
					{
						Debug.LogError("Item name : " + item.FileName);
						
						ConfirmController mc = GlobalMessegeHandler.instance.OpenResourceLoadFailMsg();
						mc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(185));

						// On a missing prefab the coroutine stops with the pool partly filled and
						// loadedVillageSid_ still 0, so Loaded stays false.
						yield break;
					}
					go = null;
				}
				
				VilObject obj_ = new VilObject();
				obj_.obj_stat = obj;
				obj_.header = pbundle.seed;
				
				if (frActionMap.ContainsKey(obj.objid))
					obj_.friendAction = frActionMap[obj.objid];
				
				vilobjectPool.Add(obj_);
			}
		}
		
		loadedVillageSid_ = vilGround.sid;
		
		Debug.Log("VillageObjectManager - LoadVillage_ waiting end : " + Time.realtimeSinceStartup);
		
	}
	
	IEnumerator<int> CreateObject_(GeneralItem item, int x, int y, int r, VilObject obj_)
	{
		int type = item.iid;
		
		int todoIndex = 0;
		
		if (item.space == InvSpace.Bag)
		{
			BagsInventory.instance.Pop(item.iid);
		}
		else if (item.space == InvSpace.Magic)
			MagicsInventory.instance.Pop(item.iid);
		
		TodoInvenItem todoInvenItem = null;
		if (item.type == MainType.Decoration || item.type == MainType.FunctionalityDeco)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.CreateDecoration, item, ref todoIndex);
		}
		else if (item.type != MainType.Building) // ment : Obstacle or Monster or Treasure
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.CreateObject, item, ref todoIndex);
		}
		
		ServerReply reply = RequestInterface.Req_CreateObjIntoVillage(item, x, y, r, todoInvenItem, todoIndex);
	
		obj_.reply = null;
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		// A refused create registers nothing, and the item taken for it goes back.
		if (reply.errorReported)
		{
			if (item.space == InvSpace.Bag)
				BagsInventory.instance.AddBagItem(item.iid, 1);
			else if (item.space == InvSpace.Magic)
				MagicsInventory.instance.AddItem(item.iid, 1);
			obj_.reply = reply;
			yield break;
		}
		
		// A building is registered with InsertMainHouses only after the server accepts it.
		if (item.type == MainType.Building)
		{
			BagsInventory.instance.InsertMainHouses(item);
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		obj_.obj_stat = pbundle.obj_stat;
		obj_.header = pbundle.seed;
		obj_.rewards = pbundle.rewards;
		
		obj_.todoCheckIndex = todoIndex;
		
		obj_.tdinfo = pbundle.tdinfo;
		
		obj_.reply = reply;
	}
	
	/// <summary>
	/// Returns the pool entry at once. The caller watches its reply field, which CreateObject_ sets
	/// when the server answers, and reads obj_stat from it on success.
	/// </summary>
	public VilObject CreateObject(PlaceableObject po, GeneralItem item, Vector2 gridpos, int r)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return null;
		}
		
		VilObject vo = new VilObject();
		vo.po = po;
		
		// The placeholder goes into the pool before the server answers, so its obj_stat stays null
		// until the reply arrives. That is why FindObject, ExistObject, VillageObjects and
		// GetVillageBuildingObjectID skip entries whose obj_stat is null.
		vilobjectPool.Add(vo);
		
		StartCoroutine_Auto(CreateObject_(item, (int)gridpos.x, (int)gridpos.y, r, vo));
		
		return vo;
	}
	
	/// <summary>
	/// Works like CreateObject, adding a placeholder with po set; ResizingBuilding_ reads po.Item,
	/// so po must not be null here.
	/// </summary>
	public VilObject ResizingBuilding(PlaceableObject po, GeneralItem item, Vector2 gridpos, int r, string objid)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return null;
		}
		
		VilObject vo = new VilObject();
		vo.po = po;
		
		vilobjectPool.Add(vo);
		
		StartCoroutine_Auto(ResizingBuilding_(item, (int)gridpos.x, (int)gridpos.y, r, vo, objid));
		
		return vo;
	}
	
	/// <summary>
	/// Blocks touch input for the whole request and unblocks it with the same key on both the
	/// failure and success paths. type is the iid of the item already placed (po.Item), resizeid is
	/// the iid of the new size, and success needs answer.val equal to 1.
	/// </summary>
	IEnumerator<int> ResizingBuilding_(GeneralItem item, int x, int y, int r, VilObject obj_, string objid)
	{
		int type = obj_.po.Item.iid;
		int resizeid = item.iid;
		
		int todoIndex = 0;
		
		int key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		Debug.LogError("Objid : " + objid + " itemid : " + type + " resizeid : " + resizeid);
		ServerReply reply = RequestInterface.Req_BldResize(objid, resizeid, type, x, y, r);
	
		obj_.reply = null;
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		// A level-0 notice's empty bundle has no answer and is a refusal too.
		if (reply.errorReported || reply.packetBundle.answer.val != 1)
		{
			// A fresh ServerReply flagged as an error is stored in place of the server's, so both
			// refusal cases look the same to a caller checking errorReported.
			obj_.reply = new ServerReply();
			obj_.reply.errorReported = true;
			EventBroadCaster.instance.Completed_ResizeBuilding(false);
			
			InputDataManagerReal.instance.UnBlockInput(key);
			
			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk();
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(218));
			
			yield break;
		}
		
		TodoInvenItem todoInvenItem = null;
		
		// Unlike CreateObject_, the item is taken from the bag only after the server agrees, and
		// magic items are not taken at all.
		if (item.space == InvSpace.Bag)
		{
			BagsInventory.instance.Pop(item.iid);
		}
		
		if (item.type == MainType.Decoration || item.type == MainType.FunctionalityDeco)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.CreateDecoration, item, ref todoIndex);
		}
		else if (item.type != MainType.Building) // ment : Obstacle or Monster or Treasure
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.CreateObject, item, ref todoIndex);
		}
		
		// The resize answer carries no obj_stat, so one is built here. It gets the existing objid,
		// iid type (the placed item's iid, not resizeid), the finished state, and the grid
		// position with gridpos.y stored as z.
		reply.packetBundle.obj_stat = new PacketBundle.obj_stat_();
		reply.packetBundle.obj_stat.objid = objid;
		reply.packetBundle.obj_stat.iid = type;
		reply.packetBundle.obj_stat.cur_st = ObjectState.O_Fin;
		reply.packetBundle.obj_stat.x = x;
		reply.packetBundle.obj_stat.z = y;
		reply.packetBundle.obj_stat.r = r;
		reply.packetBundle.obj_stat.rgw = 0;
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		if (item.type == MainType.Building)
		{
			BagsInventory.instance.InsertMainHouses(item);
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		obj_.obj_stat = pbundle.obj_stat;
		obj_.header = pbundle.seed;
		obj_.rewards = pbundle.rewards;
		
		obj_.todoCheckIndex = todoIndex;
		
		obj_.tdinfo = pbundle.tdinfo;
		
		obj_.reply = reply;
	}
	
	IEnumerator<int> UpgradeBuilding_(GeneralItem item, int x, int y, int r, VilObject obj_)
	{
		int type = item.iid;;
		
		obj_.reply = null;
		
		int todoIndex = 0;
		
		TodoInvenItem todoInvenItem = null;
		if (IsMyVillage)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.HaveBuildingComplete, item, ref todoIndex);
		}
		
		ServerReply reply = RequestInterface.Req_CreateObjIntoVillage(item, x, y, r, todoInvenItem, todoIndex);
	
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			obj_.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		BagsInventory.instance.InsertMainHouses(item);
		
		int created_building_iid = pbundle.obj_stat.iid;
		// For created iids 13000 through 13003 the first ground's type becomes iid minus 12998;
		// for example, 13000 gives 2 and 13003 gives 5.
		if (created_building_iid <= 13003 && created_building_iid >= 13000)
		{
			int upgradedLevel = created_building_iid - 12998;
			VillageGrounds[0].type = upgradedLevel;
			Debug.Log("Building Upgraded to : " + created_building_iid + " level " + upgradedLevel);
		}
		
		obj_.obj_stat = pbundle.obj_stat;
		obj_.header = pbundle.seed;
		obj_.tdinfo = pbundle.tdinfo;
		
		obj_.todoCheckIndex = todoIndex;
		
		obj_.reply = reply;
		
		if (todoInvenItem != null)
			todoInvenItem.RefreshSeqValue(obj_.tdinfo.seq1);
		TodoInventory.instance.CheckProgress(TodoCompleteType.HaveBuildingComplete, item);
	}
	
	/// <summary>
	/// Adds a placeholder without po, unlike CreateObject and ResizingBuilding.
	/// </summary>
	public VilObject UpgradeBuilding(GeneralItem item, Vector2 gridpos, int r)
	{
		int type = item.iid;;
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return null;
		}
		
		VilObject vo = new VilObject();
		vilobjectPool.Add(vo);
		
		StartCoroutine_Auto(UpgradeBuilding_(item, (int)gridpos.x, (int)gridpos.y, r, vo));
		
		return vo;
	}
	
	
	/// <summary>
	/// On success only obj_stat is replaced; header and rewards keep their old values.
	/// </summary>
	IEnumerator<int> MoveObject_(VilObject obj_, Vector2 gridpos, int r)
	{
		obj_.reply = null;
		ServerReply reply = RequestInterface.Req_ObjMove(obj_, gridpos, r);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			obj_.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		obj_.obj_stat = pbundle.obj_stat;
		
		obj_.reply = reply;
	}

	/// <summary>
	/// Only Loaded is checked here; the object does not have to be in vilobjectPool.
	/// </summary>
	public void MoveObject(VilObject obj, Vector2 gridpos, int r)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot move Object");
			return;
		}
		
		StartCoroutine_Auto(MoveObject_(obj, gridpos, r));
	}
	
	IEnumerator<int> Harvest_(VilObject vo)
	{
		vo.reply = null;
		int iid = vo.obj_stat.iid;
		
		int todoIndex = 0;
		
		TodoInvenItem todoInvenItem = null;
		GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
		
		if (!IsMyVillage)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.Harvest_FV, item, ref todoIndex);
		}
		else
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.HarvestObject, item, ref todoIndex);
		}
		
		ServerReply reply = RequestInterface.Req_ObjHarvest(vo, todoInvenItem, todoIndex);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		vo.obj_stat = pbundle.obj_stat;
		vo.frvact = pbundle.frvact;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		
		vo.tdinfo = pbundle.tdinfo;
		vo.todoCheckIndex = todoIndex;
		
		vo.reply = reply;
	}
	
	/// <summary>
	/// Like the other actions below, a failed Loaded or membership check only logs a warning and
	/// leaves vo.reply as it was, so no answer arrives for a caller waiting on it.
	/// </summary>
	public void Harvest(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(Harvest_(vo));
	}
	
	IEnumerator<int> Grow_(VilObject vo)
	{
		vo.reply = null;
		int iid = vo.obj_stat.iid;
		
		int todoIndex = 0;
		
		TodoInvenItem todoInvenItem = null;
		GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
		
		if (!IsMyVillage)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.Grow_FV, item, ref todoIndex);
		}
		else
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.GrowObject, item, ref todoIndex);
		}
		
		ServerReply reply = RequestInterface.Req_ObjGrow(vo, todoInvenItem, todoIndex);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		// The reply may carry no obj_stat, and then the previous state is kept.
		if (pbundle.obj_stat != null)
		{
			vo.obj_stat = pbundle.obj_stat;
		}
		
		vo.frvact = pbundle.frvact;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		vo.todoCheckIndex = todoIndex;
		
		vo.tdinfo = pbundle.tdinfo;
		
		vo.reply = reply;
	}
	
	/// <summary>
	/// During tutorial step Step2_6 no request is sent: obj_stat and header are filled with fixed
	/// values and reply is set at once. This happens before the Loaded and membership checks, so
	/// vo.obj_stat must already exist.
	/// </summary>
	public void Grow(VilObject vo)
	{
		if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step2_6)
		{
			// fake grow
			vo.obj_stat.objid = "tree tuto";
			vo.obj_stat.rgw = 1;
			vo.obj_stat.rhv = 1;
			vo.obj_stat.rtick = 10;
			vo.obj_stat.vid = 18;
			vo.obj_stat.ctick = NetworkHandler.instance.Tick;
			vo.obj_stat.cur_st = ObjectState.O_Grw;
			
			vo.reply = new ServerReply(true);
			vo.header = new PacketBundle.seed_();
			vo.header.ctick = NetworkHandler.instance.Tick;
			return;
		}
		
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(Grow_(vo));
	}
	
	IEnumerator<int> Clean_(VilObject vo)
	{
		vo.reply = null;
		ServerReply reply = RequestInterface.Req_ObjClean(vo, null, -1);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		vo.obj_stat = pbundle.obj_stat;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		
		vo.reply = reply;
	}
	
	public void Clean(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(Clean_(vo));
	}
	
	IEnumerator<int> Remove_(VilObject vo)
	{
		vo.reply = null;
		ServerReply reply = RequestInterface.Req_ObjDestroy(vo, null, -1);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		vo.rewards = pbundle.rewards;
		
		vo.reply = reply;
	}
	
	public void Remove(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(Remove_(vo));
	}
	
	IEnumerator<int> Build_(VilObject vo)
	{
		vo.reply = null;
		
		ServerReply reply = RequestInterface.Req_BldWork(vo);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		vo.obj_stat = pbundle.obj_stat;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		
		vo.reply = reply;
	}
	
	public void Build(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(Build_(vo));
	}
	
	
	/// <summary>
	/// The own village records HaveBuildingComplete progress; friend villages send none.
	/// </summary>
	IEnumerator<int> Confirm_(VilObject vo)
	{
		vo.reply = null;
		
		int iid = vo.obj_stat.iid;
		int todoIndex = 0;
		TodoInvenItem todoInvenItem = null;
		GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
		
		if (IsMyVillage)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.HaveBuildingComplete, item, ref todoIndex);
		}
		
		ServerReply reply = RequestInterface.Req_BldComplete(vo, todoInvenItem, todoIndex);
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		vo.obj_stat = pbundle.obj_stat;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		
		vo.tdinfo = pbundle.tdinfo;
		vo.todoCheckIndex = todoIndex;
		
		vo.reply = reply;
	}
	
	public void Confirm(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(Confirm_(vo));
	}
	
	/// <summary>
	/// Same shape as Build_: the reply's state, header and rewards replace the object's on success.
	/// </summary>
	IEnumerator<int> UseDeco_(VilObject vo)
	{
		vo.reply = null;
		ServerReply reply = RequestInterface.Req_DecUse(vo);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		vo.obj_stat = pbundle.obj_stat;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		
		vo.reply = reply;
	}
	
	public void UseDeco(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(UseDeco_(vo));
	}
	
	/// <summary>
	/// Obstacles go through Req_ObstacleAct with DestroyObstacle or DestroyObstacle_FV progress.
	/// Any other kind goes through Req_MonsterAct, with Destroy_Monster progress only in the own
	/// village when monsterDie is true.
	/// </summary>
	IEnumerator<int> RemoveObs_(VilObject vo, bool monsterDie)
	{
		vo.reply = null;
		
		int todoIndex = 0;
		TodoInvenItem todoInvenItem = null;
		GeneralItem item = MarketDataInterface.GetGeneralItem(vo.obj_stat.iid);
		
		ServerReply reply = null;
		if (item.type == MainType.Obstacle)
		{
			if (!IsMyVillage)
			{
				todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.DestroyObstacle_FV, item, ref todoIndex);
			}
			else
			{
				todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.DestroyObstacle, item, ref todoIndex);
			}
			
			reply = RequestInterface.Req_ObstacleAct(vo, todoInvenItem, todoIndex);
		}
		else
		{
			if (IsMyVillage && monsterDie)
			{
				todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.Destroy_Monster, item, ref todoIndex);
			}
			
			reply = RequestInterface.Req_MonsterAct(vo, todoInvenItem, todoIndex);
		}
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		// When the reply carries os, a new obj_stat is built from its iid, osid and rcnt, so
		// position and the other fields fall back to defaults; without os the old state stays.
		if (pbundle.os != null)
		{
			vo.obj_stat = new PacketBundle.obj_stat_();
			vo.obj_stat.iid = pbundle.os.iid;
			vo.obj_stat.objid = pbundle.os.osid;
			vo.obj_stat.rhv = pbundle.os.rcnt;
		}
		vo.frvact = pbundle.frvact;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		
		vo.todoCheckIndex = todoIndex;
		
		vo.tdinfo = pbundle.tdinfo;
		
		vo.reply = reply;
	}
	
	/// <summary>
	/// There is no membership check, since obstacles are kept in obstaclePool rather than
	/// vilobjectPool. This behaves the same as the two-argument overload with monsterDie false.
	/// </summary>
	public void RemoveObs(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		StartCoroutine_Auto(RemoveObs_(vo, false));
	}
	
	public void RemoveObs(VilObject vo, bool monsterDie)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		StartCoroutine_Auto(RemoveObs_(vo, monsterDie));
	}
	
	/// <summary>
	/// Revive_FV progress is recorded only in friend villages; the own village sends none.
	/// </summary>
	IEnumerator<int> ReqObjRevive_(VilObject vo)
	{
		vo.reply = null;
		
		TodoInvenItem todoInvenItem = null;
		int todoIndex = 0;
		GeneralItem item = MarketDataInterface.GetGeneralItem(vo.obj_stat.iid);
		if (instance.IsMyVillage == false)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.Revive_FV, item, ref todoIndex);
		}
		
		ServerReply reply = RequestInterface.Req_ObjRevive(vo, todoInvenItem, todoIndex);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		
		vo.frvact = pbundle.frvact;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		vo.obj_stat = pbundle.obj_stat;
		
		vo.todoCheckIndex = todoIndex;
		vo.tdinfo = pbundle.tdinfo;
		
		vo.reply = reply;
	}
	
	
	public void ReqObjRevive(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(ReqObjRevive_(vo));
	}
	
	/// <summary>
	/// Boost_FV progress is recorded only in friend villages, and the copied rewards are logged
	/// before reply is set.
	/// </summary>
	IEnumerator<int> ReqObjHelp_(VilObject vo)
	{
		vo.reply = null;
		
		TodoInvenItem todoInvenItem = null;
		int todoIndex = 0;
		GeneralItem item = MarketDataInterface.GetGeneralItem(vo.obj_stat.iid);
		if (instance.IsMyVillage == false)
		{
			todoInvenItem = TodoInventory.instance.GetProgress(TodoCompleteType.Boost_FV, item, ref todoIndex);
		}
		
		ServerReply reply = RequestInterface.Req_ObjHelp(vo, todoInvenItem, todoIndex);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		
		vo.frvact = pbundle.frvact;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		vo.obj_stat = pbundle.obj_stat;
		Debug.LogError("ReqObjHelp_ : " + ((vo.rewards == null) ? "null" : " exp:" + vo.rewards.exp + " coin:" + vo.rewards.money + " star:" + vo.rewards.star));
		vo.todoCheckIndex = todoIndex;
		vo.tdinfo = pbundle.tdinfo;
		vo.reply = reply;
	}
	
	public void ReqObjHelp(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(ReqObjHelp_(vo));
	}
	
	/// <summary>
	/// starPrice is sent with the request; on success header, rewards and state come from the
	/// reply.
	/// </summary>
	IEnumerator<int> ReqObjInstantGrow_(VilObject vo, int starPrice)
	{
		vo.reply = null;
		ServerReply reply = RequestInterface.Req_ObjInstant(vo, starPrice);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		vo.obj_stat = pbundle.obj_stat;
		
		vo.reply = reply;
	}
	
	public void ReqObjInstantGrow(VilObject vo, int starPrice)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(ReqObjInstantGrow_(vo, starPrice));
	}
	
	/// <summary>
	/// After a successful reply in a friend village, MagicPowder_FV progress is checked with vo.po;
	/// obj_stat is never replaced by this action.
	/// </summary>
	IEnumerator<int> ReqObjPowder_(VilObject vo)
	{
		vo.reply = null;
		ServerReply reply = RequestInterface.Req_ObjPowder(vo);
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		if (reply.errorReported)
		{
			vo.reply = reply;
			
			yield break;
		}

		if (IsMyVillage == false)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem(vo.obj_stat.iid);
			TodoInventory.instance.CheckProgress(TodoCompleteType.MagicPowder_FV, null, vo.po);
		}
		
		PacketBundle pbundle = reply.packetBundle;
		
		
		vo.frvact = pbundle.frvact;
		vo.header = pbundle.seed;
		vo.rewards = pbundle.rewards;
		
		vo.reply = reply;
	}
	
	public void ReqObjPowder(VilObject vo)
	{
		if (!Loaded)
		{
			Debug.LogWarning("Village is not loaded! cannot create Object");
			return;
		}
		
		if (!vilobjectPool.Contains(vo))
		{
			Debug.LogWarning("VilObject is not contained");
			return;
		}
		
		StartCoroutine_Auto(ReqObjPowder_(vo));
	}
	
	/// <summary>
	/// Halves both grid coordinates and compares their squared distance from the origin with rings:
	/// below 16 gives 1, below 25 gives 2, below 36 gives 3, below 49 gives 4, below 56 gives 5,
	/// and anything else gives -1. For example, x 6 and z 8 become 3 and 4, giving 9 + 16 = 25,
	/// which is level 3.
	/// </summary>
	private int CalcObjectAreaLevel(VilObject vo)
	{
		float x = vo.obj_stat.x * 0.5f;
		float y = vo.obj_stat.z * 0.5f;
		
		float tilePos = x * x + y * y;

		if(tilePos < (4.0f * 4.0f))
		{
			return 1;
		}
		else if(tilePos < (5.0f * 5.0f))
		{
			return 2;
		}
		else if(tilePos < (6.0f * 6.0f))
		{
			return 3;
		}
		else if(tilePos < (7.0f * 7.0f))
		{
			return 4;
		}
		else if(tilePos < 56.0f)
		{
			return 5;
		}
		
		return -1;
	}
}
