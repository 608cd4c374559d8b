/*
 * Builds the village scene in stages. These stages are the map prefab plus a table of walkable
 * grid cells, the obstacles including one monster, and the regular village objects. Each Load call
 * clears Completed and starts a coroutine that sets it at its end, so callers poll Completed
 * between stages. Every stage also shares that one flag if loads overlap. The Visualize methods
 * refresh the objects the loaders collected. GetNearest uses the grid table built by LoadMap_. The
 * static instance reads as null during a scene load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapLoader : MonoBehaviour {

	GameObject loadedMapObject;

	/// <summary>
	/// Holds object ids already inserted. It persists across LoadObstacles calls until
	/// ClearLoadedObstacles empties it, so reloading adds only new obstacles.
	/// </summary>
	List<string> loadedObstacleids;

	bool completed_ = false;

	public bool dontLoadMapPrefab = false;

	public PlaceableObjectHouse sceneMainHouse;

	static MapLoader s_Instance = null;
	public static MapLoader instance {
		get {
			if( SceneLoadFunctions.LoadStarted )
				return null;
			return s_Instance;
		}
	}

	public bool Completed {
		get {
			return completed_;
		}
	}

	// Use this for initialization
	void Start () {
		loadedObstacleids = new List<string>();
		s_Instance = this;
	}

	public void LoadMap() {
		completed_ = false;
		StartCoroutine_Auto(LoadMap_(false));
	}

	public void UpgradeMap() {
		StackedPackets.instance.ResetVillageObjects();
		completed_ = false;
		StartCoroutine_Auto(LoadMap_(true));
	}


	public void LoadObstacles() {
		completed_ = false;
		StartCoroutine_Auto(LoadObstacles_());
	}

	public void ClearLoadedObstacles() {
		loadedObstacleids.Clear();
	}

	PlaceableObject loadedMonster_ = null;

	List<PlaceableObject> obstacleObjects = new List<PlaceableObject>();

	/// <summary>
	/// Item ids 21000 to 29999 count as monsters. They are inserted with false as the second
	/// argument, and the last one inserted becomes loadedMonster_. Item 18006 is skipped outside
	/// the player's own village. The loop yields one frame after each inserted obstacle.
	/// </summary>
	IEnumerator LoadObstacles_() {

		loadedMonster_ = null;
		obstacleObjects.Clear();

		VilObject[] objs = VillageObjectManager.instance.VillageObstacles;

		Debug.LogWarning("LoadObstacles_ Village objs Loaded num : " + objs.Length);

		foreach( VilObject o in objs ) {
			if( loadedObstacleids.Contains( o.obj_stat.objid ) ) {
				continue;
			}

			PlaceableObject po = null;
			if( o.obj_stat.iid >= 21000 && o.obj_stat.iid < 30000 ) {
				po = VillageSceneHandler.instance.InsertPlaceableObject( o.obj_stat, false );
			} else {
				if( o.obj_stat.iid == 18006 && !VillageObjectManager.instance.IsMyVillage )
					continue;

				po = VillageSceneHandler.instance.InsertPlaceableObject( o.obj_stat );
			}

			if( po == null ) {
				continue;
			}

			loadedObstacleids.Add( o.obj_stat.objid );
			obstacleObjects.Add( po );
			
			GeneralItem item = MarketDataInterface.GetGeneralItem( o.obj_stat.iid );
			po.OnLoad( o , item );

			if( o.obj_stat.iid >= 21000 && o.obj_stat.iid < 30000 ) {
				loadedMonster_ = po;
			}

			yield return 0;
		}

		Debug.LogError("obs : " + loadedObstacleids.Count);

		completed_ = true;
	}

	public void VisualizeObstacles() {
		foreach( PlaceableObject po in obstacleObjects ) {
			po.RefreshState();
		}
	}


	bool monsterPlacing_ = false;

	public bool MonsterPlacing {
		get {
			return monsterPlacing_;
		}
	}

	/// <summary>
	/// monsterPlacing_ stays true only while the relocation coroutine runs. With no monster, a
	/// foreign village, or no first-of-day flag, the method returns at once. In the last case the
	/// monster is only refreshed where it stands.
	/// </summary>
	public void VisualizeMonster() {
		monsterPlacing_ = true;
		if( loadedMonster_ == null ) {
			monsterPlacing_ = false;
			return;
		}

		if( !VillageObjectManager.instance.IsMyVillage ) {
			monsterPlacing_ = false;
			return;
		}

		if( !DailyBonusHandler.instance.DayFirstTimeFlag ) {
			loadedMonster_.RefreshState();
			monsterPlacing_ = false;
			return;
		}

		StartCoroutine_Auto(VisualizeMonster_());
	}

	/// <summary>
	/// Moves the monster onto a random object of type 1, preferring ones that are not obstacles. It
	/// then tells the server the new grid position and a rotation. Random.Range(0,4) gives 0 to 3.
	/// </summary>
	IEnumerator VisualizeMonster_() {
		yield return 0;

		GameObject[] gos = PlaceableObject.ObjListByType( 1 );

		Vector2 pos = loadedMonster_.GridPos;
		int rot = Random.Range( 0, 4 );

		if( gos.Length == 0 ) {
			monsterPlacing_ = false;
			loadedMonster_.RefreshState();
			yield break;
		}

		List<PlaceableObject> randObjs = new List<PlaceableObject>();
		for( int i=0; i<gos.Length; ++i ) {
			PlaceableObject po_ = gos[i].GetComponent<PlaceableObject>();
			if( po_.Item.type != MainType.Obstacle )
				randObjs.Add( po_ );
		}

		PlaceableObject _po = null;

		if( randObjs.Count > 0 ) {
			// obstacle 제외
			int r = Random.Range( 0, randObjs.Count );
			_po = randObjs[r];
		} else {
			// 몬스터가 리젠될 좋은 장소가 없어... 예외처리....
			int r = Random.Range( 0, gos.Length );
			_po = (PlaceableObject)gos[r].GetComponent("PlaceableObject");
		}

		pos = _po.GridPos;
		loadedMonster_.transform.position = _po.transform.position;
		loadedMonster_.RefreshState();

		ServerReply reply = RequestInterface.Req_MonsterMove( loadedMonster_.vilObject, pos, rot );

		monsterPlacing_ = false;

		yield break;
	}

	/// <summary>
	/// Orders cells nearer to findStartPos first. For example, from (0,0), A=(3,4) at distance 5
	/// and B=(1,0) at distance 1 returns 1, which places B before A. At equal distance it returns 1
	/// only when B.x &lt; A.x.
	/// </summary>
	private int SortNear(Vector2 A, Vector2 B){
		if((B-findStartPos).magnitude < (A-findStartPos).magnitude){
			return 1;
		}else if((B-findStartPos).magnitude > (A-findStartPos).magnitude){
			return -1;
		}else{
			if(B.x < A.x){
				return 1;
			}else{
				return 0;
			}

		}
	}

	private Vector2 findStartPos = Vector2.zero;

	private List<string> totalGrid = new List<string>();
	/// <summary>
	/// Returns the recorded walkable cells that have no key in PlaceableObject.gridCheckMap. The
	/// "x_y" keys are parsed back to vectors and sorted by distance from createPos.
	/// </summary>
	public List<Vector2> GetNearest(Vector2 createPos){
		List<Vector2> retGrid = new List<Vector2>();
		foreach(string gridPos in totalGrid){
			if(!PlaceableObject.gridCheckMap.ContainsKey(gridPos)){
				string[] splitGrid = gridPos.Split('_');
				int x = int.Parse(splitGrid[0]);
				int y = int.Parse(splitGrid[1]);
				retGrid.Add(new Vector2(x,y));
			}
		}
		findStartPos = createPos;
		retGrid.Sort(SortNear);
		return retGrid;
	}

	IEnumerator LoadMap_(bool upgrade) {

		// The first ground's type selects the map prefab. For example, type 2 loads "map_green_2".
		int villageLevel = VillageObjectManager.instance.VillageGrounds[0].type;

		if( upgrade ) {
			VillageObjectManager.instance.LoadObstacleUpgrade();
		} else {
			VillageObjectManager.instance.LoadObstacles();
		}

		// Waits for the village object manager to report Connected after the obstacle request.
		while( !VillageObjectManager.instance.Connected ) {
			yield return 0;
		}

		string mapPrefabName = "map_green_" + villageLevel.ToString();
		
		Debug.Log("MapLoader loadmap : " + mapPrefabName);

		if( !dontLoadMapPrefab ) {
			if( loadedMapObject != null ) {
				// The old map is destroyed immediately so the raycasts below cannot hit its
				// colliders.
				DestroyImmediate( loadedMapObject );
			}

			loadedMapObject = GameObject.Instantiate( ResourcesBundle.Load("Village/Maps/" + mapPrefabName, typeof(GameObject)), Vector3.zero, Quaternion.identity ) as GameObject;
		}
		yield return 0;
		
		totalGrid.Clear();
		
		// Casts 101×101 = 10201 rays straight down from height 10, each covering layers 28 and 19.
		// A cell is recorded as "i_j" only when the first hit is on layer 19, so a layer-28
		// collider above it excludes the cell.
		for(int i = -50 ; i <= 50 ; i++){
			for(int j = -50 ; j <=50 ; j++){
				Vector2 realPos = DragConstants.Grid2Real(i,j);
				float clamp_x = realPos.x;
				float clamp_z = realPos.y;
				Vector3 top = new Vector3( clamp_x, 10, clamp_z );
				Ray ray = new Ray( top, Vector3.down );
				int mask = ( 1 << 28 ) | ( 1 << 19 );
				RaycastHit hit;
				if( Physics.Raycast( ray, out hit, 10000, mask ) ) {
					if( hit.collider.gameObject.layer == 19 ) {
						totalGrid.Add(string.Empty+i+"_"+j);
					}
				}
			}
		}

		completed_ = true;
		
		
	}

	public void LoadVillageObjects() {
		completed_ = false;
		StartCoroutine_Auto(LoadVillageObjects_());
	}

	List<PlaceableObject> villageObjects = new List<PlaceableObject>();

	/// <summary>
	/// Runs without yielding inside the loop, so all objects are inserted in one frame. Objects
	/// whose item is unknown are skipped.
	/// </summary>
	IEnumerator LoadVillageObjects_() {
		Debug.Log("Maploader - LoadVillageObjects waiting start : " + Time.realtimeSinceStartup);

		villageObjects.Clear();

		VilObject[] objs = VillageObjectManager.instance.VillageObjects;

		Debug.LogWarning("Village objs Loaded num : " + objs.Length);
		
		foreach( VilObject o in objs ) {
			GeneralItem item = MarketDataInterface.GetGeneralItem( o.obj_stat.iid );
			
			if( item != null && item.iid == 15009 ) {
				Debug.LogError("15005");
			}
			
			if( item != null) {
				if( item.iid == 15009 ) {
					Debug.LogError("IN");
				}

				PlaceableObject po = VillageSceneHandler.instance.InsertPlaceableObject( o.obj_stat );

				if( item.iid == 15009 && po == null ) {
					Debug.LogError("OUT");
				}

				if( po == null ){
					continue;
				}

				villageObjects.Add(po);

				po.OnLoad( o, item );

				GeneralItem gitem = MarketDataInterface.GetGeneralItem( o.obj_stat.iid );
				// Buildings are registered as main houses only in the player's own village. Items
				// 13012 and 13000 to 13003 become sceneMainHouse and must be PlaceableObjectHouse,
				// or the cast throws.
				if( gitem.type == MainType.Building ) {
					if( VillageObjectManager.instance.IsMyVillage ){
						gitem.placeableObject = po;
						BagsInventory.instance.InsertMainHouses( gitem );
					}
					
					if( gitem.iid == 13012 || ( gitem.iid >= 13000 && gitem.iid <= 13003 ) ) {
						sceneMainHouse = (PlaceableObjectHouse)po;
					}
				}
			}
		}

		Debug.Log("Maploader - LoadVillageObjects waiting end : " + Time.realtimeSinceStartup);
		Debug.LogError("Total Crop = " + PlaceableObject.TotalPlaceableObjectCrop + " Total Tree = " + PlaceableObject.TotalPlaceableObjectTree);

		completed_ = true;

		yield break;
	}

	public void VisualizeVillageObjects() {
		foreach( PlaceableObject po in villageObjects ) {
			po.RefreshState();
		}
	}


}
