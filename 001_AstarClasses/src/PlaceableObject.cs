/*
 * Keeps placed village objects on a grid and runs their create, move, rotate, sell, store and
 * friend-task replay flows. Static state is shared by every instance: a map from grid-cell key to
 * object, the list of objects moved during redesign, crop and tree counters with level-based caps,
 * and a list of pause keys. Redesign runs in a fixed order. OnRedesign waits for Scheduled mode
 * and enters Redesign, OnRedesignApply records the moved object, RedesignComplete sends all
 * recorded moves, and FlushRedesignedCompleted clears the record once the server reply arrives.
 * Per-type behaviour sits in virtual members that derived placeables override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PlaceableObject : MonoBehaviour
{
	/// <summary>
	/// Key this object last registered under in gridCheckMap. "_" can never equal a key built by
	/// GridPosString, which always has digits on both sides, so it marks the object as not
	/// registered.
	/// </summary>
	private string lastCheckGrid = "_";
	private bool disturbed_;
	/// <summary>
	/// Replaced as a whole by each InitColliderChecker call. CollisionDetected returns the first
	/// hit in array order, while RayDetected needs every entry to report a ray hit.
	/// </summary>
	public CollisionDetecter[] colDetecters;
	/// <summary>
	/// Set by ReservePowder and cleared by ReserveHelp and CancelHelpPowder.
	/// </summary>
	private bool powderReserved_;
	/// <summary>
	/// Template only. SetColliderDetecter clones it into gridCollisionDetecterInstance when
	/// detection is switched on and destroys the clone when it is switched off.
	/// </summary>
	[NonSerialized]
	public GridCollisionDetecter gridCollisionDetecter;
	[NonSerialized]
	public GridCollisionDetecter gridCollisionDetecterInstance;
	public Mode mode;
	public PlaceableDisplay placeableDisplay;
	public WidgetControllerBase placeableWidgetController;
	public GridBoxController gridController;
	public VilObject vilObject;
	protected GeneralItem item;
	/// <summary>
	/// Committed quarter-turn rotation. It comes from the server in OnLoad and changes only after a
	/// successful rotation placement, and RedesignComplete sends it with each move.
	/// </summary>
	protected int rotateNum;
	protected MarketItem mitem;
	protected GameObject reserveEffect;
	/// <summary>
	/// Balance left after paying for this object, set in OnCreate and chained by OneMore. With 100
	/// coins and a price of 30 it is 70, and the next copy OneMore creates gets 70 - 30 = 40.
	/// </summary>
	protected int remainPayBudgetForOneMore;
	/// <summary>
	/// Objects moved while in redesign mode, each held at most once. RedesignComplete serializes
	/// them, FlushRedesignedCompleted clears them, and selling or storing an object removes it.
	/// </summary>
	protected static List<PlaceableObject> redesignedList = new List<PlaceableObject>();
	/// <summary>
	/// When this is null, CheckDisturbArea and CheckDisturbed skip the disturbance check.
	/// </summary>
	public static PlaceableObjectMonster fuckingMonster = null;
	/// <summary>
	/// Queue of friend action lists; friendActList exposes only the first entry.
	/// </summary>
	private List<FriendActList> frActList_ = new List<FriendActList>();
	/// <summary>
	/// Maps an "x_y" cell key to the object registered there. A key that is already taken is not
	/// overwritten, so each key holds one object.
	/// </summary>
	public static Dictionary<string, PlaceableObject> gridCheckMap = new Dictionary<string, PlaceableObject>();
	public static bool IsRedesignMode = false;
	/// <summary>
	/// -100 is the value CancelHelpPowder writes back after a reservation is dropped.
	/// </summary>
	public static int lastPowderRemain = -100;
	public static int lastHelpRemain = -100;
	[NonSerialized]
	public GameObject defaultTag;
	[NonSerialized]
	public GameObject defaultAvatarPosition;
	/// <summary>
	/// The totals are counted up and down by the Increase and Decrease methods and by selling and
	/// replay. Each cap is the base value from the balance table plus the account level plus the
	/// add bonus.
	/// </summary>
	private static int totalcrop = 0;
	private static int totaltree = 0;
	private static int mincrop = 0;
	private static int mintree = 0;
	public static int addcrop = 0;
	public static int addtree = 0;
	/// <summary>
	/// Reply to the batched move request. FlushRedesignedCompleted polls it until its packet bundle
	/// is filled.
	/// </summary>
	private static ServerReply redesignCompleteReply = null;
	protected static PlaceableObject inRedesignObject = null;
	/// <summary>
	/// Set by OnCreate and OnResizing and cleared in OnDestroy. ObjectInCreating reports it only
	/// while it is still in Create mode.
	/// </summary>
	private static PlaceableObject lastCreatingObject = null;
	/// <summary>
	/// Pause keys; Paused is true while any key is held.
	/// </summary>
	private static List<object> pausedList = new List<object>();
	private static int paused_seq = 0;
	public virtual void InstantGrowHelp()
	{
	}
	public virtual void InstantGrow(int starPrice)
	{
	}
	public void SetWidgetSticky(bool b)
	{
		placeableWidgetController.SetSticky(b);
	}
	protected virtual bool IsRemovedState()
	{
		return false;
	}
	/// <summary>
	/// Only objects registered in gridCheckMap are reset. Setting Disturbed to false goes through
	/// its setter, which re-enables the widget and refreshes state. The touch manager is then told
	/// that input happened.
	/// </summary>
	public static void ClearAllDisturbedArea()
	{
		foreach (PlaceableObject placeable in gridCheckMap.Values)
		{
			if (placeable.Disturbed)
			{
				placeable.Disturbed = false;
			}
		}
		PlaceableTouchManager.instance.InputOccured();
	}
	public static void CheckDisturbArea()
	{
		if (!(fuckingMonster == null))
		{
			fuckingMonster.CheckDisturbedObjs();
			PlaceableTouchManager.instance.InputOccured();
		}
	}
	/// <summary>
	/// Grid coordinates are cast to int, which truncates toward zero. A grid position of (3.7,
	/// -2.2) gives the key "3_-2".
	/// </summary>
	public string GridPosString
	{
		get
		{
			Vector2 gridPos = DragConstants.Real2Grid(base.transform.position.x, base.transform.position.z);
			return string.Empty + (int)gridPos.x + "_" + (int)gridPos.y;
		}
	}
	public Vector2 GridPos
	{
		get
		{
			return DragConstants.Real2Grid(base.transform.position.x, base.transform.position.z);
		}
	}
	/// <summary>
	/// Re-registers the current cell before the monster check so the map matches the present
	/// position. This method can only set Disturbed to true; clearing it is left to
	/// ClearAllDisturbedArea.
	/// </summary>
	public void CheckDisturbed()
	{
		RefreshGrid();
		if (fuckingMonster == null)
		{
			return;
		}
		if (fuckingMonster.IsDisturbed(this))
		{
			Disturbed = true;
		}
	}
	public bool Disturbed
	{
		get
		{
			return disturbed_;
		}
		// Monster items ignore the setter. True disables the widget and returns at once. False
		// re-enables it, shows friend-help acceptance again if a friend action is queued, and
		// refreshes state.
		set
		{
			if (Item.type == MainType.Monster)
			{
				return;
			}
			disturbed_ = value;
			if (disturbed_)
			{
				Debug.Log("SetDisable !!! : " + base.gameObject.name);
				placeableWidgetController.SetDisable();
				return;
			}
			placeableWidgetController.SetEnable();
			if (friendActList != null)
			{
				placeableWidgetController.OnMode_FriendHelpAccept(true);
			}
			RefreshState();
		}
	}
	/// <summary>
	/// Rebuilds the map from empty. Monsters are left out of it. An object without an item is
	/// raised by 0.4 units and gets an empty marker child instead of being registered, and this
	/// happens again on every call.
	/// </summary>
	public static void RefreshGridAll()
	{
		gridCheckMap.Clear();
		foreach (PlaceableObject placeableObject in ObjList)
		{
			if (placeableObject.item != null)
			{
				if (placeableObject.item.type != MainType.Monster)
				{
					placeableObject.RefreshGrid();
				}
			}
			else
			{
				placeableObject.gameObject.transform.position = placeableObject.gameObject.transform.position + new Vector3(0f, 0.4f, 0f);
				GameObject marker = new GameObject("HaFuck");
				marker.transform.parent = placeableObject.gameObject.transform;
			}
		}
	}
	/// <summary>
	/// Drops the old key before computing the new one, so an object that moved does not keep both
	/// cells. If another object already holds the new key, this one stays out of the map.
	/// </summary>
	public void RefreshGrid()
	{
		if (gridCheckMap.ContainsKey(lastCheckGrid))
		{
			gridCheckMap.Remove(lastCheckGrid);
		}
		lastCheckGrid = GridPosString;
		if (!gridCheckMap.ContainsKey(lastCheckGrid))
		{
			gridCheckMap.Add(lastCheckGrid, this);
		}
	}
	public FriendActList friendActList
	{
		get
		{
			if (frActList_.Count == 0)
			{
				return null;
			}
			return frActList_[0];
		}
	}
	public static int TotalPlaceableObjectTree
	{
		get
		{
			return totaltree;
		}
	}
	public static int TotalPlaceableObjectCrop
	{
		get
		{
			return totalcrop;
		}
	}
	/// <summary>
	/// With a base of 5, level 10 and an addtree of 2, the cap is 17 trees.
	/// </summary>
	public static int MaximumPlaceableObjectTree
	{
		get
		{
			return mintree + AccountDataStore.accountData.Level + addtree;
		}
	}
	public static int MaximumPlaceableObjectCrop
	{
		get
		{
			return mincrop + AccountDataStore.accountData.Level + addcrop;
		}
	}
	public static void ClearPlaceableObjectCount()
	{
		totaltree = 0;
		totalcrop = 0;
	}
	public static void IncreasePlaceableObjectTree()
	{
		totaltree++;
	}
	public static void IncreasePlaceableObjectCrop()
	{
		totalcrop++;
	}
	public static void DecreasePlaceableObjectTree()
	{
		totaltree--;
	}
	public static void DecreasePlaceableObjectCrop()
	{
		totalcrop--;
	}
	/// <summary>
	/// Fills the base values used by the caps; until it runs they are 0. int.Parse throws if a cell
	/// is not a plain integer.
	/// </summary>
	public static void SetPlaceableObjectCount()
	{
		DatabaseHolder balance = GlobalDataStore.instance.GetBalance();
		mincrop = int.Parse(balance.Column(26).Cell("Constant"));
		mintree = int.Parse(balance.Column(27).Cell("Constant"));
	}
	/// <summary>
	/// True once the total reaches or passes the cap; uses the same formula as
	/// MaximumPlaceableObjectCrop.
	/// </summary>
	public static bool IsMaximumPlaceableObjectCrop()
	{
		return (totalcrop >= mincrop + AccountDataStore.accountData.Level + addcrop) ? true : false;
	}
	public static bool IsMaximumPlaceableObjectTree()
	{
		return (totaltree >= mintree + AccountDataStore.accountData.Level + addtree) ? true : false;
	}
	public bool PowderReserved
	{
		get
		{
			return false;
		}
	}
	/// <summary>
	/// The getter always reads the account store, while the setter only writes lastPowderRemain.
	/// With an account value of 5, RemainPowder-- stores 4 in lastPowderRemain and leaves the
	/// account value at 5, which the log line in ReservePowder prints side by side.
	/// </summary>
	public int RemainPowder
	{
		get
		{
			return AccountDataStore.accountData.RemainPowder;
		}
		set
		{
			lastPowderRemain = value;
		}
	}
	public int RemainHelp
	{
		get
		{
			return AccountDataStore.accountData.RemainHelp;
		}
		set
		{
			lastHelpRemain = value;
		}
	}
	/// <summary>
	/// Turns every collision detecter on or off and shows or hides the grid. The last argument to
	/// SetVisualize is true for items whose file name contains "Road", "Load" or "Tile". When
	/// gridController is set, item must not be null.
	/// </summary>
	public void SetColliderDetecter(bool b)
	{
		foreach (CollisionDetecter collisionDetecter in colDetecters)
		{
			collisionDetecter.gameObject.SetActiveRecursively(b);
		}
		if (gridController != null)
		{
			gridController.SetVisualize(b, true, item.FileName.Contains("Road") || item.FileName.Contains("Load") || item.FileName.Contains("Tile"));
		}
		if (gridCollisionDetecter == null)
		{
			return;
		}
		// On the first enable the template is cloned as a child at the local origin, and every
		// enable runs OnCheck. Disabling hides the clone, destroys it and clears the reference, so
		// the next enable clones it again.
		if (b)
		{
			if (gridCollisionDetecterInstance == null)
			{
				GameObject detecterObject = UnityEngine.Object.Instantiate(gridCollisionDetecter.gameObject) as GameObject;
				gridCollisionDetecterInstance = detecterObject.GetComponent<GridCollisionDetecter>();
				detecterObject.transform.parent = base.gameObject.transform;
				detecterObject.transform.localPosition = Vector3.zero;
			}
			gridCollisionDetecterInstance.OnCheck();
		}
		else if (gridCollisionDetecterInstance != null)
		{
			gridCollisionDetecterInstance.OnHide();
			UnityEngine.Object.Destroy(gridCollisionDetecterInstance.gameObject);
			gridCollisionDetecterInstance = null;
		}
	}
	public void SetGridVisualize(bool b)
	{
		if (gridController != null)
		{
			gridController.SetVisualize(b, true, false);
		}
	}
	public void ReservePowder()
	{
		RemainPowder--;
		Debug.LogWarning("PowderRemain " + RemainPowder + "    accountDataStore value : " + AccountDataStore.accountData.RemainPowder);
		powderReserved_ = true;
	}
	public void ReserveHelp()
	{
		RemainHelp--;
		Debug.LogWarning("HelpRemain " + RemainHelp + "    accountDataStore value : " + AccountDataStore.accountData.RemainHelp);
		powderReserved_ = false;
	}
	public void CancelHelpPowder()
	{
		powderReserved_ = false;
		lastPowderRemain = -100;
		lastHelpRemain = -100;
	}
	/// <summary>
	/// Returns null for a null prefab. It needs placeableDisplay to be set, because the BoxCollider
	/// is fetched or added on the display object.
	/// </summary>
	public GameObject MakeTouchCollider(GameObject sourcePrefab)
	{
		if (sourcePrefab == null)
		{
			return null;
		}
		Transform touchChild = GameobjectPlaceUtil.FindChildRecursively(sourcePrefab.transform, "touchcollider");
		BoxCollider boxCollider = placeableDisplayObject.GetComponent<BoxCollider>();
		if (boxCollider == null)
		{
			boxCollider = placeableDisplayObject.AddComponent<BoxCollider>();
		}
		// With no "touchcollider" child, a fixed 0.45 x 0.1 x 0.45 box at the centre is used.
		// Otherwise the child's box is copied, with its centre shifted by the child's local
		// position, and the grid controller is moved there as well.
		if (touchChild == null)
		{
			boxCollider.center = Vector3.zero;
			boxCollider.size = new Vector3(0.45f, 0.1f, 0.45f);
			if (gridController != null)
			{
				gridController.SetSize(boxCollider.size);
			}
			return InitColliderChecker(boxCollider, placeableDisplayObject.transform, Vector3.zero);
		}
		BoxCollider childCollider = touchChild.gameObject.GetComponent<BoxCollider>();
		boxCollider.center = childCollider.center + touchChild.localPosition;
		boxCollider.size = childCollider.size;
		if (gridController != null)
		{
			gridController.transform.localPosition = touchChild.localPosition;
			gridController.SetSize(childCollider.size);
		}
		return InitColliderChecker(boxCollider, placeableDisplayObject.transform, Vector3.zero);
	}
	/// <summary>
	/// Looks for "areacollider" in this object's own hierarchy, not in a prefab, and does nothing
	/// if it is missing.
	/// </summary>
	public void MakeGridCheckerOnly()
	{
		Transform areaChild = GameobjectPlaceUtil.FindChildRecursively(base.gameObject.transform, "areacollider");
		if (areaChild == null)
		{
			return;
		}
		BoxCollider boxCollider = placeableDisplayObject.GetComponent<BoxCollider>();
		if (boxCollider == null)
		{
			boxCollider = placeableDisplayObject.AddComponent<BoxCollider>();
		}
		BoxCollider childCollider = areaChild.gameObject.GetComponent<BoxCollider>();
		boxCollider.center = childCollider.center + areaChild.localPosition;
		// The whole size is clamped once its x exceeds 0.7. A 2 x 1 x 2 area gives a 0.7 x 0.1 x
		// 0.7 collider, while the grid controller below still receives the full 2 x 1 x 2.
		boxCollider.size = ((!(childCollider.size.x > 0.7f)) ? childCollider.size : new Vector3(0.7f, 0.1f, 0.7f));
		if (gridController != null)
		{
			gridController.transform.localPosition = areaChild.localPosition;
			gridController.SetSize(childCollider.size);
		}
		InitColliderChecker(boxCollider, placeableDisplayObject.transform, Vector3.zero);
	}
	public GameObject placeableDisplayObject
	{
		get
		{
			if (placeableDisplay == null)
			{
				return null;
			}
			return placeableDisplay.gameObject;
		}
	}
	/// <summary>
	/// Clears the widget and falls back to Scheduled so the object is usable again after a failed
	/// request.
	/// </summary>
	protected void ErrorReportedProcess()
	{
		placeableWidgetController.OnWidget_Clear();
		mode = Mode.Scheduled;
		RefreshState();
	}
	/// <summary>
	/// The object still being edited is applied first so it joins redesignedList. Then every placed
	/// object leaves redesign mode. Returns false and sends nothing when no object was moved.
	/// </summary>
	public static bool RedesignComplete()
	{
		bool hasBuilding = false;
		if (inRedesignObject != null)
		{
			Debug.LogError("InRedesignObject : " + inRedesignObject.name);
			if (inRedesignObject.Item.type == MainType.Building)
			{
				hasBuilding = true;
			}
			inRedesignObject.OnRedesignApply();
		}
		foreach (PlaceableObject placeableObject in ObjList)
		{
			placeableObject.OnRedesignComplete();
			// hasBuilding becomes true when any placed object is a building, moved or not, and
			// that triggers a path rescan.
			if (placeableObject.Item.type == MainType.Building)
			{
				hasBuilding = true;
			}
		}
		IsRedesignMode = false;
		if (redesignedList.Count == 0)
		{
			return false;
		}
		string moves = string.Empty;
		bool isFirst = true;
		// Each move is "objid,x,y,rotation", joined by "|". Two objects give e.g.
		// "12,3,4,1|15,0,7,0". Entries without server data are skipped, but the count sent is the
		// full list count.
		foreach (PlaceableObject redesigned in redesignedList)
		{
			if (redesigned.vilObject == null || redesigned.vilObject.obj_stat == null)
			{
				continue;
			}
			Vector2 gridPos = DragConstants.Real2Grid(redesigned.gameObject.transform.position.x, redesigned.gameObject.transform.position.z);
			if (!isFirst)
			{
				moves += "|";
			}
			isFirst = false;
			moves = moves + redesigned.vilObject.obj_stat.objid + "," + (int)gridPos.x + "," + (int)gridPos.y + "," + redesigned.rotateNum;
		}
		redesignCompleteReply = RequestInterface.Req_ObjMoves(redesignedList.Count, moves);
		if (hasBuilding)
		{
			VillageSceneHandler.instance.PathScan();
		}
		return true;
	}
	/// <summary>
	/// The getter has a side effect: once the reply carries a packet bundle it clears
	/// redesignedList and returns true. Callers poll it until then.
	/// </summary>
	public static bool FlushRedesignedCompleted
	{
		get
		{
			if (redesignCompleteReply == null)
			{
				return false;
			}
			if (redesignCompleteReply.packetBundle == null)
			{
				return false;
			}
			redesignedList.Clear();
			return true;
		}
	}
	public GeneralItem Item
	{
		get
		{
			return item;
		}
	}
	/// <summary>
	/// Always 0 while visiting another village; otherwise parsed from the item's "Fatigue" database
	/// entry.
	/// </summary>
	public virtual int Fatigue
	{
		get
		{
			if (!VillageObjectManager.instance.IsMyVillage)
			{
				return 0;
			}
			return int.Parse(item.database("Fatigue"));
		}
	}
	public int RotateNum
	{
		get
		{
			return rotateNum;
		}
	}
	public virtual GameObject CollisionDetected
	{
		get
		{
			foreach (CollisionDetecter collisionDetecter in colDetecters)
			{
				if (collisionDetecter.Detected != null)
				{
					return collisionDetecter.Detected;
				}
			}
			return null;
		}
	}
	/// <summary>
	/// An empty detecter array counts as detected, because no entry can fail the check.
	/// </summary>
	public virtual bool RayDetected
	{
		get
		{
			foreach (CollisionDetecter collisionDetecter in colDetecters)
			{
				if (!collisionDetecter.RayDetected)
				{
					return false;
				}
			}
			return true;
		}
	}
	/// <summary>
	/// Builds one detecter per renderer. Each is a child of this object raised 5 units, and the new
	/// array replaces the previous one; an empty input leaves an empty array.
	/// </summary>
	public void InitColliderChecker(Renderer[] rens)
	{
		List<CollisionDetecter> list = new List<CollisionDetecter>();
		foreach (Renderer source_renderer in rens)
		{
			GameObject detecterObject = new GameObject("collisionDetecter");
			detecterObject.transform.parent = base.transform;
			detecterObject.transform.localPosition = Vector3.up * 5f;
			detecterObject.transform.rotation = Quaternion.identity;
			detecterObject.transform.localScale = Vector3.one;
			CollisionDetecter collisionDetecter = detecterObject.AddComponent<CollisionDetecter>();
			collisionDetecter.MakeCollider(source_renderer, this);
			list.Add(collisionDetecter);
		}
		colDetecters = list.ToArray();
	}
	/// <summary>
	/// Builds a single detecter under root at offset plus 5 units up, replaces colDetecters with
	/// it, and returns its GameObject.
	/// </summary>
	public GameObject InitColliderChecker(BoxCollider source_col, Transform root, Vector3 offset)
	{
		List<CollisionDetecter> list = new List<CollisionDetecter>();
		GameObject detecterObject = new GameObject("collisionDetecter");
		detecterObject.transform.parent = root;
		detecterObject.transform.localPosition = offset + Vector3.up * 5f;
		detecterObject.transform.rotation = Quaternion.identity;
		detecterObject.transform.localScale = Vector3.one;
		CollisionDetecter collisionDetecter = detecterObject.AddComponent<CollisionDetecter>();
		collisionDetecter.MakeCollider(source_col, this);
		list.Add(collisionDetecter);
		colDetecters = list.ToArray();
		return detecterObject;
	}
	public static PlaceableObject RedesignObject
	{
		get
		{
			return inRedesignObject;
		}
	}
	public virtual bool CanReserve
	{
		get
		{
			return false;
		}
	}
	public virtual GameObject TopCenter
	{
		get
		{
			return defaultTag;
		}
	}
	public virtual GameObject AvatarPosition
	{
		get
		{
			return defaultAvatarPosition;
		}
	}
	/// <summary>
	/// Maps a hit object to its owner: the parent of a "_Display" child, the grandparent of an
	/// "areacollider", or otherwise the object itself. A null argument throws.
	/// </summary>
	public static PlaceableObject RefScript(GameObject go)
	{
		if (go.name == "_Display")
		{
			return go.transform.parent.gameObject.GetComponent("PlaceableObject") as PlaceableObject;
		}
		if (go.name == "areacollider")
		{
			return go.transform.parent.parent.gameObject.GetComponent("PlaceableObject") as PlaceableObject;
		}
		return go.transform.GetComponent("PlaceableObject") as PlaceableObject;
	}
	/// <summary>
	/// Types 1, 2 and 3 select plain, building and animal tags; any other value returns null.
	/// </summary>
	public static GameObject[] ObjListByType(int type)
	{
		GameObject[] found = null;
		if (type == 1)
		{
			found = GameObject.FindGameObjectsWithTag("PlaceableObject");
		}
		else if (type == 2)
		{
			found = GameObject.FindGameObjectsWithTag("PlaceableObjectBuilding");
		}
		else if (type == 3)
		{
			found = GameObject.FindGameObjectsWithTag("PlaceableObjectAnimal");
		}
		return found;
	}
	/// <summary>
	/// Runs three tag searches on every access and returns plain objects, then buildings, then
	/// animals. FindGameObjectsWithTag finds only active objects, so inactive placeables are not
	/// listed.
	/// </summary>
	public static PlaceableObject[] ObjList
	{
		get
		{
			GameObject[] placeables = GameObject.FindGameObjectsWithTag("PlaceableObject");
			GameObject[] buildings = GameObject.FindGameObjectsWithTag("PlaceableObjectBuilding");
			GameObject[] animals = GameObject.FindGameObjectsWithTag("PlaceableObjectAnimal");
			List<PlaceableObject> list = new List<PlaceableObject>();
			foreach (GameObject tagged in placeables)
			{
				PlaceableObject script = tagged.GetComponent("PlaceableObject") as PlaceableObject;
				if (script != null)
				{
					list.Add(script);
				}
			}
			foreach (GameObject tagged in buildings)
			{
				PlaceableObject script = tagged.GetComponent("PlaceableObject") as PlaceableObject;
				if (script != null)
				{
					list.Add(script);
				}
			}
			foreach (GameObject tagged in animals)
			{
				PlaceableObject script = tagged.GetComponent("PlaceableObject") as PlaceableObject;
				if (script != null)
				{
					list.Add(script);
				}
			}
			return list.ToArray();
		}
	}
	public static void DestroyAllCreatingObjects()
	{
		foreach (PlaceableObject placeableObject in ObjList)
		{
			if (placeableObject != null && placeableObject.mode == Mode.Create)
			{
				placeableObject.OnCreateCancel();
				Debug.LogWarning("Object Create canceld : " + placeableObject.name);
			}
		}
	}
	/// <summary>
	/// Every new object starts in Create mode until OnLoad switches it to Scheduled.
	/// </summary>
	private void Awake()
	{
		mode = Mode.Create;
		vilObject = null;
		rotateNum = 0;
		mitem = null;
	}
	private void OnDestroy()
	{
		if (lastCreatingObject == this)
		{
			lastCreatingObject = null;
		}
		// Removes the first entry that points at this object. The break ends the loop right after
		// removal, because changing a Dictionary while iterating it throws on the next step.
		foreach (KeyValuePair<string, PlaceableObject> entry in gridCheckMap)
		{
			if (entry.Value.gameObject == base.gameObject)
			{
				gridCheckMap.Remove(entry.Key);
				break;
			}
		}
	}
	protected void OnFriendAction(FriendAction_Type type)
	{
		OnFriendAction((int)type);
	}
	public virtual void OnFriendAction(int actionType)
	{
		if (gridController != null)
		{
			gridController.SetVisualize(true, false);
		}
	}
	/// <summary>
	/// Sets up an object that already exists on the server. The item is looked up from obj_stat.iid
	/// and the stored rotation is applied. Detecters are switched off because the object is not
	/// being dragged.
	/// </summary>
	public virtual void OnLoad(VilObject _vilObject, GeneralItem item_)
	{
		mode = Mode.Scheduled;
		vilObject = _vilObject;
		vilObject.po = this;
		item = MarketDataInterface.GetGeneralItem(_vilObject.obj_stat.iid);
		rotateNum = _vilObject.obj_stat.r;
		placeableDisplay.Initialize(item);
		placeableDisplay.ApplyRotation(rotateNum);
		SetColliderDetecter(false);
	}
	public static PlaceableObject ObjectInCreating
	{
		get
		{
			if (lastCreatingObject == null)
			{
				return null;
			}
			if (lastCreatingObject.mode == Mode.Create)
			{
				return lastCreatingObject;
			}
			return null;
		}
	}
	/// <summary>
	/// Starts placing a new purchase. The budget is the balance in the item's currency minus its
	/// price: 500 coins and a price of 120 give 380. Cash and unmatched purchase types count the
	/// balance as 0, so the budget is the negative price.
	/// </summary>
	public virtual void OnCreate(GeneralItem _item)
	{
		mode = Mode.Create;
		placeableWidgetController.OnMode_Create();
		vilObject = null;
		item = _item;
		mitem = MarketDataInterface.GetItem(_item.iid);
		int num = 0;
		if (mitem.purchaseType == PurchaseType.StarDust)
		{
			num = AccountDataStore.accountData.Star;
		}
		else if (mitem.purchaseType == PurchaseType.Gold)
		{
			num = AccountDataStore.accountData.Coin;
		}
		else if (mitem.purchaseType == PurchaseType.Cash)
		{
			num = 0;
		}
		remainPayBudgetForOneMore = num - mitem.paybudget;
		placeableDisplay.Initialize(item);
		SetColliderDetecter(true);
		lastCreatingObject = this;
		EventBroadCaster.instance.mainui_handler.LimitedCreateObjectCount(item.type, true);
	}
	/// <summary>
	/// Like OnCreate but for a resized replacement. No budget is computed and the create-count
	/// limit is not signalled.
	/// </summary>
	public virtual void OnResizing(GeneralItem cur_item, GeneralItem resize_item, string objid)
	{
		mode = Mode.Create;
		placeableWidgetController.OnMode_Resizing();
		vilObject = null;
		item = resize_item;
		placeableDisplay.Initialize(item);
		SetColliderDetecter(true);
		lastCreatingObject = this;
	}
	public virtual void OnSwap(GeneralItem item)
	{
	}
	public virtual void OnCreateApply()
	{
		PlaceableDragHandler.instance.DragEnd();
	}
	/// <summary>
	/// Destroys the object and resets the create-count limit with MainType.None.
	/// </summary>
	public virtual void OnCreateCancel()
	{
		SetColliderDetecter(false);
		UnityEngine.Object.Destroy(base.gameObject);
		EventBroadCaster.instance.mainui_handler.LimitedCreateObjectCount(MainType.None, false);
	}
	public virtual void OnResizingApply()
	{
		PlaceableDragHandler.instance.DragEnd();
	}
	public virtual void ResizeExpand()
	{
	}
	public virtual void ResizeContract()
	{
	}
	public virtual void SetPause(bool b)
	{
	}
	/// <summary>
	/// Stopping first keeps a single waiter running. The string form of StopCoroutine only stops
	/// coroutines that were started by name, as this one is.
	/// </summary>
	public virtual void OnRedesign()
	{
		StopCoroutine("OnRedesignWait");
		StartCoroutine("OnRedesignWait");
	}
	/// <summary>
	/// Waits until the object is idle in Scheduled mode, plus one more frame if it had to wait. It
	/// abandons the switch if redesign mode ended meanwhile.
	/// </summary>
	private IEnumerator OnRedesignWait()
	{
		bool waited = false;
		while (mode != Mode.Scheduled)
		{
			waited = true;
			yield return 0;
		}
		if (waited)
		{
			yield return 0;
		}
		if (!IsRedesignMode)
		{
			yield break;
		}
		SetPause(true);
		mode = Mode.Redesign;
		placeableWidgetController.OnMode_RedesignWait();
	}
	public virtual void OnRedesignCancel()
	{
	}
	/// <summary>
	/// Re-registers the new cell and records the object once for the batched move request.
	/// </summary>
	public virtual void OnRedesignApply()
	{
		SetColliderDetecter(false);
		inRedesignObject = null;
		placeableWidgetController.OnWidget_Clear();
		placeableDisplay.SetCombine(true);
		RefreshGrid();
		if (!redesignedList.Contains(this))
		{
			redesignedList.Add(this);
		}
	}
	/// <summary>
	/// Only objects actually in Redesign mode are unpaused and restored to Scheduled; disturbance
	/// is rechecked for all of them.
	/// </summary>
	public virtual void OnRedesignComplete()
	{
		CheckDisturbed();
		if (mode == Mode.Redesign)
		{
			mode = Mode.Scheduled;
			SetPause(false);
			if (friendActList != null)
			{
				placeableWidgetController.OnMode_FriendHelpAccept(true);
			}
		}
	}
	public virtual void OnRedesignSell()
	{
		ConfirmController confirmController = ConfirmWidgetManager.instance.ShowConfirm("Confirm_RedesignSell");
		confirmController.SetItem(Item);
		confirmController.SetDelegate_yes(SellConfirmClicked);
	}
	/// <summary>
	/// The item comes from the clicked button's Data. The sell request is not awaited. The crop or
	/// tree counter is lowered before the object is removed from the village manager and destroyed.
	/// </summary>
	private void SellConfirmClicked(IUIObject obj)
	{
		GeneralItem generalItem = (GeneralItem)((UIButton)obj).Data;
		SetColliderDetecter(false);
		ServerReply serverReply = RequestInterface.Req_SellItemField(vilObject);
		SoundPoolManager.instance.SoundOneShot("Village_SellObject");
		if (redesignedList.Contains(this))
		{
			redesignedList.Remove(this);
		}
		if (generalItem.type == MainType.Crop)
		{
			totalcrop--;
		}
		if (generalItem.type == MainType.Tree)
		{
			totaltree--;
		}
		Debug.LogError("Total Crop = " + totalcrop + " Total Tree = " + totaltree);
		VillageObjectManager.instance.RemoveObject(vilObject);
		UnityEngine.Object.Destroy(base.gameObject);
	}
	public virtual void OnTaskReplay(AvatarController ac, int lastState)
	{
		StartCoroutine_Auto(OnTaskReplay_(ac, lastState));
	}
	/// <summary>
	/// The lastState argument is replaced at once by GetTaskState(), so the replay follows the
	/// object's current state. When the friend-help scenario is skipped, animations and waits are
	/// left out but rewards are still processed.
	/// </summary>
	private IEnumerator OnTaskReplay_(AvatarController ac, int lastState)
	{
		lastState = GetTaskState();
		if (reserveEffect != null)
		{
			UnityEngine.Object.Destroy(reserveEffect);
			reserveEffect = null;
		}
		mode = Mode.Replay;
		TaskHelper.State lastStateType = (TaskHelper.State)lastState;
		Debug.Log("FriendReplay lastState : " + lastState + "   iid : " + Item.iid);
		if (Item.type == MainType.Obstacle)
		{
			if (!FriendHelpScenarioHandler.instance.Skipped)
			{
				ac.RemoveObstacle_ByReplay(item, vilObject.obj_stat.UpgradedToolUsed);
				yield return new WaitForSeconds(TaskSyncTime);
				ac.ReturnIdle();
			}
			RewardProcessing();
			mode = Mode.Scheduled;
			yield return 0;
			// An obstacle is destroyed only when its remaining harvest value has reached 0.
			if (vilObject.obj_stat.rhv == 0)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				EffectBucket.Effect_TreeCutDeath(base.transform.position);
			}
			RefreshState();
		}
		else if (Item.type == MainType.Monster)
		{
			Debug.Log("Remove Monster remainHP : " + vilObject.obj_stat.rhv);
			// The pre-hit HP is restored while the hit animation plays and the new value is
			// written back afterwards. With lastRemainHarvest 3 and a new value of 2, the monster
			// shows 3 until the motion ends.
			int newHP = vilObject.obj_stat.rhv;
			vilObject.obj_stat.rhv = vilObject.lastRemainHarvest;
			bool upgraded = vilObject.lastRemainHarvest - newHP > 1;
			MonsterWidgetController mc = (MonsterWidgetController)placeableWidgetController;
			MonsterDisplay md = placeableDisplay.GetComponent<MonsterDisplay>();
			if (!FriendHelpScenarioHandler.instance.Skipped)
			{
				mc.OnSync_Monster();
				ac.avatarDataAccess.actionCallbackCaster.AddReceiver(md.Monster);
				md.LookAt(ac.avatarDataAccess);
			}
			if (newHP <= 0)
			{
				md.MonsterScriptRef.toDie = true;
				Debug.LogError("ToDie");
			}
			else
			{
				md.MonsterScriptRef.toDie = false;
				Debug.LogError("NoToDie");
			}
			if (!FriendHelpScenarioHandler.instance.Skipped)
			{
				ac.RemoveObstacle_ByReplay(item, vilObject.obj_stat.UpgradedToolUsed);
				while (ac.IsTaskingMotion)
				{
					yield return 0;
				}
			}
			vilObject.obj_stat.rhv = newHP;
			if (!FriendHelpScenarioHandler.instance.Skipped)
			{
				ac.ReturnIdle();
				placeableWidgetController.SendMessageCurrentWidget("OnHit");
				yield return new WaitForSeconds(1f);
				ac.avatarDataAccess.actionCallbackCaster.DelReceiver(md.Monster);
			}
			RewardProcessing();
			// A killed monster also clears every disturbed area, because it no longer blocks
			// anything.
			if (newHP <= 0)
			{
				mode = Mode.Scheduled;
				yield return 0;
				placeableWidgetController.ClearAll();
				ClearAllDisturbedArea();
				UnityEngine.Object.Destroy(base.gameObject);
				EffectBucket.Effect_TreeCutDeath(base.transform.position);
			}
			else
			{
				mode = Mode.Scheduled;
				yield return 0;
				mc.OnState_Monster();
				RefreshState();
			}
		}
		else if (Item.type == MainType.FunctionalityDeco)
		{
			if (!FriendHelpScenarioHandler.instance.Skipped)
			{
				placeableDisplayObject.SendMessage("StartUse", ac);
				yield return new WaitForSeconds(TaskSyncTime);
				placeableDisplayObject.SendMessage("StopUse", ac);
				ac.ReturnIdle();
			}
			RewardProcessing();
			mode = Mode.Scheduled;
			yield return 0;
			RefreshState();
		}
		else
		{
			// Growing, Ready, Harvesting and Rot only choose an animation and then fall through to
			// the shared wait and refresh below. Crop fruition and Removable destroy the object
			// and exit early.
			if (lastStateType == TaskHelper.State.Growing)
			{
				if (!FriendHelpScenarioHandler.instance.Skipped)
				{
					ac.Powder();
				}
			}
			else if (lastStateType == TaskHelper.State.Ready)
			{
				if (!FriendHelpScenarioHandler.instance.Skipped)
				{
					if (Item.type == MainType.Tree || Item.type == MainType.MagicTree)
					{
						ac.WaterTree();
						SoundPoolManager.instance.SoundOneShot("Village_Tree_Water");
					}
					if (Item.type == MainType.Animal)
					{
						ac.FeedAnimal();
					}
				}
			}
			else if (lastStateType == TaskHelper.State.Fruition)
			{
				if (Item.type == MainType.Crop)
				{
					if (!FriendHelpScenarioHandler.instance.Skipped)
					{
						ac.HarvestCrop();
						yield return new WaitForSeconds(TaskSyncTime);
						ac.ReturnIdle();
					}
					totalcrop--;
					Debug.LogError("@@@@@@@@@    PlaceableObject.totalcrop--; Count = " + totalcrop);
					RewardProcessing();
					mode = Mode.Scheduled;
					yield return 0;
					UnityEngine.Object.Destroy(base.gameObject);
					EffectBucket.Effect_TreeCutDeath(base.transform.position);
					yield break;
				}
				if (!FriendHelpScenarioHandler.instance.Skipped)
				{
					if (Item.type == MainType.Tree || Item.type == MainType.MagicTree)
					{
						ac.HarvestTree();
					}
					if (Item.type == MainType.Animal)
					{
						ac.GatherAnimal();
					}
				}
			}
			else if (lastStateType == TaskHelper.State.Harvesting)
			{
				if (!FriendHelpScenarioHandler.instance.Skipped)
				{
					ac.Powder();
				}
			}
			else if (lastStateType == TaskHelper.State.Rot)
			{
				if (!FriendHelpScenarioHandler.instance.Skipped)
				{
					ac.Revive();
				}
			}
			else if (lastStateType == TaskHelper.State.Removable)
			{
				if (!FriendHelpScenarioHandler.instance.Skipped)
				{
					ac.CutTree();
					yield return new WaitForSeconds(TaskSyncTime);
					ac.ReturnIdle();
				}
				if (item.type == MainType.Tree)
				{
					totaltree--;
				}
				RewardProcessing();
				mode = Mode.Scheduled;
				yield return 0;
				UnityEngine.Object.Destroy(base.gameObject);
				EffectBucket.Effect_TreeCutDeath(base.transform.position);
				yield break;
			}
			if (!FriendHelpScenarioHandler.instance.Skipped)
			{
				yield return new WaitForSeconds(TaskSyncTime);
				ac.ReturnIdle();
			}
			RewardProcessing();
			mode = Mode.Scheduled;
			yield return 0;
			RefreshState();
		}
	}
	/// <summary>
	/// Seconds a replay animation runs before the avatar returns to idle; subclasses may override
	/// it.
	/// </summary>
	public virtual float TaskSyncTime
	{
		get
		{
			return 3f;
		}
	}
	public virtual void RefreshState()
	{
	}
	public virtual int GetTaskState()
	{
		return 0;
	}
	public virtual bool OnTask(AvatarController ac)
	{
		return false;
	}
	public virtual void OnTouch(AvatarController ac)
	{
	}
	public virtual void OnReserve()
	{
	}
	public virtual void OnReserveCancel()
	{
	}
	public virtual bool FindObjectAndMoving(string objid, bool b)
	{
		return false;
	}
	public virtual bool FindObjectAndDestory(string objid)
	{
		return false;
	}
	/// <summary>
	/// Places another copy of the same item next to this one. Non-market items with zero budget end
	/// the chain. Animals stop when exactly six placed, non-creating animals exist. Market items
	/// stop when the remaining budget cannot pay.
	/// </summary>
	protected void OneMore()
	{
		if (Item.space != InvSpace.Market && Item.budget == 0)
		{
			EventBroadCaster.instance.mainui_handler.LimitedCreateObjectCount(MainType.None, false);
			return;
		}
		if (Item.type == MainType.Animal)
		{
			GameObject[] animals = GameObject.FindGameObjectsWithTag("PlaceableObjectAnimal");
			int animalCount = 0;
			foreach (GameObject animalObject in animals)
			{
				PlaceableObjectAnimal placeableObjectAnimal = animalObject.GetComponent<PlaceableObjectAnimal>();
				if (placeableObjectAnimal != null && placeableObjectAnimal.mode != Mode.Create)
				{
					animalCount++;
				}
			}
			if (animalCount == 6)
			{
				return;
			}
		}
		Debug.LogError("OneMore_1");
		if (mitem == null)
		{
			return;
		}
		Debug.LogError("OneMore_2");
		int num2 = remainPayBudgetForOneMore;
		if (Item.space == InvSpace.Market && !ItemLimitRules.IsPurchasable(remainPayBudgetForOneMore, mitem))
		{
			EventBroadCaster.instance.mainui_handler.LimitedCreateObjectCount(MainType.None, false);
			return;
		}
		GameObject newObject = PlaceableObjectFactory.instance.GetObject(item);
		if (newObject == null)
		{
			return;
		}
		PlaceableObject placeableObject = RefScript(newObject);
		placeableObject.OnCreate(item);
		// The copy's budget continues the chain: with 70 left and a price of 30, the copy gets 40.
		placeableObject.remainPayBudgetForOneMore = num2 - mitem.paybudget;
		VillageSceneHandler.instance.AutoSetPlace(DragConstants.Real2Grid(base.gameObject.transform.position.x, base.gameObject.transform.position.z), placeableObject);
	}
	/// <summary>
	/// Rotation wraps in quarter turns: 3 becomes 0.
	/// </summary>
	public void OnRotate()
	{
		int r = (placeableDisplay.Rotation + 1) % 4;
		ApplyRotation(r);
	}
	public void OnRotate(int r)
	{
		ApplyRotation(r);
	}
	public void OnPreserve()
	{
		StartCoroutine("OnPreserve_");
	}
	/// <summary>
	/// Input stays blocked until the server answers. Destroy takes effect at the end of the frame,
	/// so the popup and the unblock below still run after it on success.
	/// </summary>
	private IEnumerator OnPreserve_()
	{
		int key = InputDataManagerReal.instance.BlockInput();
		ServerReply reply = RequestInterface.Req_ObjToInventory(vilObject.obj_stat.objid);
		while (reply.packetBundle == null)
		{
			yield return 0;
		}
		// An answer value of 1 moves the item into the inventory and removes the object; any other
		// value only shows a message.
		if (reply.packetBundle.answer.val == 1)
		{
			InvenInterface.StoreItem(vilObject.obj_stat.iid);
			if (redesignedList.Contains(this))
			{
				redesignedList.Remove(this);
			}
			VillageObjectManager.instance.RemoveObject(vilObject);
			SetColliderDetecter(false);
			UnityEngine.Object.Destroy(base.gameObject);
			string msg = LanguagePack.Lang.MsgString(206);
			msg = msg.Replace("[Item Name]", Item.name);
			ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			confirm.SetInformationPopup_AloneOk();
			confirm.SetMsg(LanguagePack.Lang.MsgString(49), msg);
		}
		else
		{
			string msg = LanguagePack.Lang.MsgString(218);
			ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			confirm.SetInformationPopup_AloneOk();
			confirm.SetMsg(LanguagePack.Lang.MsgString(49), msg);
		}
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	private void ApplyRotation(int r)
	{
		StartCoroutine_Auto(ApplyRotation_(r));
	}
	/// <summary>
	/// The cell registration is dropped first so auto-placement does not collide with the object's
	/// own entry, and "_" marks it as unregistered. On failure the old position and display
	/// rotation are restored; on success the display rotation is committed.
	/// </summary>
	private IEnumerator ApplyRotation_(int r)
	{
		if (gridCheckMap.ContainsKey(lastCheckGrid))
		{
			gridCheckMap.Remove(lastCheckGrid);
		}
		lastCheckGrid = "_";
		Debug.LogError(">>>ApplyRotation_ : " + rotateNum);
		Debug.LogError("ApplyRotation_ : " + r);
		int touchKey = InputDataManagerReal.instance.BlockInput();
		Vector3 lastPos = base.gameObject.transform.position;
		VillageSceneHandler.instance.AutoSetPlaceForRotation(GridPos, this, r);
		while (VillageSceneHandler.instance.IsAutoPlacing)
		{
			yield return 0;
		}
		if (!VillageSceneHandler.instance.AutoPlacingSucceed)
		{
			base.transform.position = lastPos;
			placeableDisplay.ApplyRotation(rotateNum);
		}
		else
		{
			rotateNum = placeableDisplay.Rotation;
		}
		Debug.LogError("<<<ApplyRotation_ : " + rotateNum);
		EzTagWidgetPool.instance.LateUpdate_();
		InputDataManagerReal.instance.UnBlockInput(touchKey);
	}
	/// <summary>
	/// Each call adds a list to the queue; only the first is exposed through friendActList.
	/// </summary>
	public void OnFriendActionQueue(FriendActList falist)
	{
		Debug.Log("--------------------------------------------------OnFriendActionQueue " + falist.StartOid);
		placeableWidgetController.OnMode_FriendHelpAccept(true);
		frActList_.Add(falist);
	}
	public void OnFriendActionQueueRemove()
	{
		if (frActList_.Count == 0)
		{
			return;
		}
		frActList_.Clear();
	}
	public static bool Paused
	{
		get
		{
			return pausedList.Count > 0;
		}
	}
	public static void ClearAllPausedList()
	{
		pausedList.Clear();
	}
	/// <summary>
	/// Keys are compared with Equals. A duplicate is logged and not added, and removing a key that
	/// is not held does nothing.
	/// </summary>
	public static void EnablePause(object key)
	{
		if (pausedList.Contains(key))
		{
			Debug.LogError("Pause key is duplicated" + key);
		}
		else
		{
			pausedList.Add(key);
		}
	}
	public static void DisablePause(object key)
	{
		pausedList.Remove(key);
	}
	/// <summary>
	/// Refreshes account data first. It returns early while loading, in which case reply and
	/// rewards stay set for a later call.
	/// </summary>
	protected void RewardProcessing()
	{
		AccountDataStore.accountData.Refresh();
		if (GalrarexHub.BlockBecauseNowLoading)
		{
			return;
		}
		Debug.LogWarning("RewardProcessing call");
		if (vilObject.rewards != null)
		{
			if (vilObject.rewards.items != null)
			{
				foreach (int iid in vilObject.rewards.items)
				{
					Debug.LogWarning("reward contains item iid : " + iid);
				}
				VillageRewardHandler.instance.CreateReward(base.gameObject.transform.position, vilObject.rewards.exp, vilObject.rewards.money, 0, vilObject.rewards.items);
			}
			else
			{
				Debug.LogWarning("reward contains NO item just exp, money: " + vilObject.rewards.exp + "   " + vilObject.rewards.money);
				// Magic trees whose "Payment" entry is not "1" pass the money amount in the fourth
				// reward slot instead of the third.
				if (Item.type == MainType.MagicTree && !Item.database("Payment").Equals("1"))
				{
					VillageRewardHandler.instance.CreateReward(base.gameObject.transform.position, vilObject.rewards.exp, 0, vilObject.rewards.money, null);
				}
				else
				{
					VillageRewardHandler.instance.CreateReward(base.gameObject.transform.position, vilObject.rewards.exp, vilObject.rewards.money, 0, null);
				}
			}
		}
		// A monster spawn in the reply stops the player's avatar and queues a monster event.
		if (vilObject.reply != null && vilObject.reply.packetBundle.ms != null)
		{
			AvatarController avatarController = CharacterMoveHandler.instance.avatarController;
			avatarController.ClearAllProcessing();
			avatarController.enabled = false;
			Debug.Log("Monster Creation Event");
			EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.Monster, vilObject.reply.packetBundle.ms);
		}
		if (vilObject.tdinfo != null)
		{
			TodoInventory.instance.ProgressDone(vilObject.tdinfo, vilObject.todoCheckIndex);
			vilObject.todoCheckIndex = -1;
			vilObject.tdinfo = null;
		}
		EventBroadCaster.instance.CheckLevelUp();
		// Visit bonuses apply only in other villages, and only the first bonus item is added to
		// the inventory.
		if (!VillageObjectManager.instance.IsMyVillage && vilObject.reply != null && vilObject.reply.packetBundle.bonusrewards != null)
		{
			GeneralRewardConfirmController generalRewardConfirmController = ConfirmWidgetManager.instance.ShowConfirmGeneralReward("Confirm_VisitBonus");
			generalRewardConfirmController.SetReward(vilObject.reply.packetBundle.bonusrewards);
			if (vilObject.reply.packetBundle.bonusrewards.items != null && vilObject.reply.packetBundle.bonusrewards.items.Length > 0)
			{
				InvenInterface.InsertItem(vilObject.reply.packetBundle.bonusrewards.items[0], false);
			}
		}
		ConfirmWidgetManager.instance.RefreshCurrentConfirmDisplay();
		// Clearing the reply and rewards keeps a later call from granting them twice.
		vilObject.reply = null;
		vilObject.rewards = null;
	}
	public enum HelpableType { Disable = 1, Enable = 2 }
	/// <summary>
	/// Awake starts every object in Create. Scheduled is the idle state that redesign and replay
	/// wait for or return to.
	/// </summary>
	public enum Mode
	{
		Tasking = 0,
		Pending = 1,
		Create = 2,
		Redesign = 3,
		Scheduled = 4,
		Replay = 5
	}
}
