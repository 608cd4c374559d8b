/*
 * Village scene singleton that places PlaceableObjects on the ground and configures pathfinding.
 * Placement converts a grid cell to world space with DragConstants, casts a ray straight down, and
 * snaps the object to the hit point and normal. AutoSetPlace_ runs as a coroutine that blocks
 * input and tries the start cell and MapLoader's nearest cells at two rotations. It then either
 * focuses the placed object or reports failure. Initialize must run before the screen-centre spawn
 * search, because it sets the ray camera.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class VillageSceneHandler : MonoBehaviour
{
	private static VillageSceneHandler s_Instance = null;
	public static VillageSceneHandler instance
	{
		get
		{
            return SceneLoadFunctions.LoadStarted ? null : s_Instance;
		}
	}
    private void OnApplicationQuit()
    {
        s_Instance = null;
    }

	private Camera spawnRayCamera;
	
	public AstarPath astarPath;
	
	/// <summary>
	/// Eight neighbour offsets indexed by direction; FindCircleGrid wraps the index with % 8.
	/// </summary>
	Vector2[] octDirs = {
        new Vector2(1,0),new Vector2(1,-1),new Vector2(0,-1),new Vector2(-1,-1),new Vector2(-1,0)
        ,new Vector2(-1,-1),new Vector2(-1,1),new Vector2(0,1)
    };
	
		/// <summary>
		/// True while AutoSetPlace_ runs; AutoPlacingSucceed holds the last outcome and is not
		/// cleared when a new run starts.
		/// </summary>
		bool isAutoPlacing_ = false;
		bool autoPlacingSucceed_ = false;
		public bool IsAutoPlacing {get{return isAutoPlacing_;}}
		public bool AutoPlacingSucceed {get{return autoPlacingSucceed_;}}
	
	void Start()
	{
		s_Instance = this;
	}
	
	public void Initialize()
	{
		// Must be called before FindSpawnPoint, which casts from this camera.
		spawnRayCamera = GlobalCameraReference.instance.SpaceCamera;
	}
	
	/// <summary>
	/// Moves source onto dest's position and rotation step; dest is not moved.
	/// </summary>
	public void SwapPlaceableObject( PlaceableObject source, PlaceableObject dest )
	{
		source.transform.position = dest.transform.position;
		source.OnRotate( dest.RotateNum );
	}
	
	public void InsertPlaceableObject_AutoSet( GameObject po )
	{
		PlaceableObject po_script = PlaceableObject.RefScript(po);
		
		if( po == null ) return;
		
		// Start the search from the ground point under screen centre; with no hit, this falls back
		// to Vector3.zero.
		Vector3 vec = FindSpawnPoint();
			Vector2 grid2 = DragConstants.Real2Grid(vec.x, vec.z);
		
		AutoSetPlace( grid2, po_script );
	}
	
	public void InsertPlaceableObject_AutoSet_Resizing( GameObject po, Vector3 pos )
	{
		PlaceableObject po_script = PlaceableObject.RefScript(po);
		
		if( po == null ) return;
		
		Vector3 vec = pos;
			Vector2 grid2 = DragConstants.Real2Grid(vec.x, vec.z);
		
		AutoSetPlace( grid2, po_script );
	}
	
	/// <summary>
	/// Casts down from height 10 at the cell centre against layers 19 and 28. A first hit on 28
	/// rejects the cell; any other hit snaps po to the point and tilts it to the surface normal.
	/// </summary>
	public bool InsertPlaceableObject( GameObject po, int x, int z, int r )
	{
		Debug.LogWarning("InsertPlaceableObject grid : "+x+", "+z);
		Vector2 pos = DragConstants.Grid2Real(x,z);
		float startX = pos.x;
		float startZ = pos.y;
		Vector3 raycastPos = new Vector3( startX, 10f, startZ );
		RaycastHit   hit;
		Ray          ray = new Ray( raycastPos, Vector3.down );
		int layerMask = (int)((1<<19)
			| (1<<28));
		
		if( Physics.Raycast( ray, out hit, 10000f, layerMask ) )
		{
			if( hit.collider.gameObject.layer == 28 )
			{
				return false;
			}
			
			Quaternion _rot = Quaternion.FromToRotation(Vector3.up, hit.normal);
			po.transform.position = hit.point;
			po.transform.rotation = _rot;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True only when the first hit among layers 14, 19, 27 and 28 is layer 19, so any of the
	/// others lying above it blocks the cell.
	/// </summary>
	public bool AutoObstacleCheckPosition( int x, int z, int r )
	{
		Vector2 pos = DragConstants.Grid2Real(x,z);
		float startX = pos.x;
		float startZ = pos.y;
		Vector3 raycastPos = new Vector3( startX, 100f, startZ );
		RaycastHit   hit;
		Ray          ray = new Ray( raycastPos, Vector3.down );
		int layerMask = (int)( (1<<14)
			| (1<<19)
			| (1<<27)
			| (1<<28) );
		
		if( Physics.Raycast( ray, out hit, 10000f, layerMask ) )
		{
			if( hit.collider.gameObject.layer == 19 )
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same test with only layers 19 and 27 in the mask, so layers 14 and 28 cannot block.
	/// </summary>
	public bool AutoTreasureCheckPosition( int x, int z, int r )
	{
		Vector2 pos = DragConstants.Grid2Real(x,z);
		float startX = pos.x;
		float startZ = pos.y;
		Vector3 raycastPos = new Vector3( startX, 100f, startZ );
		RaycastHit   hit;
		Ray          ray = new Ray( raycastPos, Vector3.down );
		int layerMask = (int)( (1<<19)
			| (1<<27)
		);
		
		if( Physics.Raycast( ray, out hit, 10000f, layerMask ) )
		{
			if( hit.collider.gameObject.layer == 19 )
			{
				return true;
			}
		}
		return false;
	}
	
	public PlaceableObject InsertPlaceableObject( PacketBundle.obj_stat_ obj_stat )
	{
		return InsertPlaceableObject(obj_stat, true);
	}
	/// <summary>
	/// Item 18006 leaves layer 28 out, and otherwise checkCollider decides whether layer 27 is in
	/// the mask. Only a first hit on layer 19 builds the object; crop or tree counters are bumped
	/// before the factory call. Any other hit logs and returns null.
	/// </summary>
	public PlaceableObject InsertPlaceableObject( PacketBundle.obj_stat_ obj_stat, bool checkCollider )
	{
		Vector2 pos = DragConstants.Grid2Real(obj_stat.x, obj_stat.z);
		float startX = pos.x;
		float startZ = pos.y;
		Vector3 raycastPos = new Vector3( startX, 100f, startZ );
			if((int)obj_stat.iid == 15004 ||(int)obj_stat.iid == 15009 || (int)obj_stat.iid == 8005)
			{
				Debug.LogError(raycastPos);
			}
		RaycastHit   hit;
		Ray          ray = new Ray( raycastPos, Vector3.down );
		
		int layerMask = 0;
		if( obj_stat.iid == 18006 )
		{
			layerMask = (int)( (1<<19)
				| (1<<27));
		}
		else
		{
			if( checkCollider )
			{
				layerMask = (int)( (1<<19)
					| (1<<27)
					| (1<<28)
				);
			}
			else
			{
				layerMask = (int)((1<<19)
					| (1<<28));
			}
		}
		
		if( Physics.Raycast( ray, out hit, 10000f, layerMask ) )
		{
			if( hit.collider.gameObject.layer == 19 )
			{
				GeneralItem gi_item = MarketDataInterface.GetGeneralItem( obj_stat.iid );
				
				if( gi_item == null )
				{
					Debug.LogError("[InsertPlaceableObject] : item NULL");
					return null;
				}
				
				if( gi_item.type == MainType.Crop )
				{
					PlaceableObject.IncreasePlaceableObjectCrop();
					Debug.LogError("@@@@@ PlaceableObject.totalcrop++ Count = "+PlaceableObject.TotalPlaceableObjectCrop);
				}
				
				if( gi_item.type == MainType.Tree )
				{
					PlaceableObject.IncreasePlaceableObjectTree();
				}
				
				GameObject go = PlaceableObjectFactory.instance.GetObject(gi_item);
				
				if( go == null )
				{
					Debug.LogError("[InsertPlaceableObject] : vgo NULL");
					return null;
				}
				
				PlaceableObject ret = PlaceableObject.RefScript( go );
				
				Quaternion _rot = Quaternion.FromToRotation(Vector3.up, hit.normal);
				go.transform.position = hit.point;
				go.transform.rotation = _rot;
				return ret;
			}
			else
			{
				Debug.LogError("Don't know LayerType : "+hit.collider.gameObject.layer + " Name : "+(hit.collider.transform.parent.gameObject).name);
			}
		}
		return null;
	}
	
	public void PathScan()
	{
		// Slow devices get a 5x5 grid of 3-unit nodes with straight-line tests, so 15 units
		// across; others get 55x55 at 0.25, so 13.75 units.
		if( SizeSelectorForUICamera.DeviceSpeed == DeviceSpeedType.SLOW
			|| SizeSelectorForUICamera.DeviceSpeed == DeviceSpeedType.PHONE_GLOW_OPTION )
		{
			astarPath.grids[0].width	= 5;
			astarPath.grids[0].depth	= 5;
			astarPath.grids[0].nodeSize	= 3f;
			astarPath.grids[0].physicsMask = (1 << 22);
			astarPath.testStraightLine = true;
		}
		else
		{
			astarPath.grids[0].width	= 55;
			astarPath.grids[0].depth	= 55;
			astarPath.grids[0].nodeSize	= 0.25f;
			astarPath.grids[0].physicsMask = (1 << 10);
			astarPath.testStraightLine = false;
		}
		
		astarPath.Scan();
	}
	
	public AstarPath pathData
	{
		get
		{
			return astarPath;
		}
	}
	
	// 이 함수는 카메라가 바라보는 3차원에서 Raycast Dist 길이의 광선을 쏴서
	// Ground Layer 에 닿는 첫번째 오브젝트의 위치를
	// PlaceableObject 의 고정 스폰포지션으로 반환합니다.
	Vector3 FindSpawnPoint()
	{
		Vector3 screenCenter = new Vector3(Screen.width/2f, Screen.height/2f, 0);
		RaycastHit   hit;
		Ray          ray = spawnRayCamera.ScreenPointToRay( screenCenter );
		int layerMask = (1 << 19);
		
		if( Physics.Raycast( ray, out hit, 10000f, layerMask ) )
		{
			Vector3 pos = hit.point;
			
			return pos;
		}
		return Vector3.zero;
	}
	
	public void AutoSetPlace( Vector2 findStartPoint, PlaceableObject po, int startDir )
	{
		StartCoroutine_Auto( AutoSetPlace_( findStartPoint, po, startDir, false, 0 ) );
	}
	
	public void AutoSetPlace( Vector2 findStartPoint, PlaceableObject po )
	{
		StartCoroutine_Auto( AutoSetPlace_( findStartPoint, po, -1, false, 0 ) );
	}
	
	public void AutoSetPlaceForRotation( Vector2 findStartPoint, PlaceableObject po, int rotateNum )
	{
		StartCoroutine_Auto( AutoSetPlace_( findStartPoint, po, -1, true, rotateNum ) );
	}
	
	/// <summary>
	/// Tries the cell itself (i = -1), then the eight neighbours from startDir, wrapping; startDir
	/// 6 visits indices 6, 7, 0, 1 and so on through 5. A ground miss turns startDir -1 into 0.
	/// </summary>
	bool FindCircleGrid( Vector2 grid, PlaceableObject po, int startDir, ref Vector2 res )
	{
		GameObject po_go = po.gameObject;
		
		for( int i = -1; i < 8; ++i )
		{
			Vector2 dir;
			if( i == -1 )
			{
				dir = Vector2.zero;
			}
			else
			{
				if( startDir == -1 )
				{
					Debug.LogError("What the fuck!@!!");
				}
				int ind = startDir+i;
				ind %= 8;
				dir = octDirs[ind];
			}
			res = dir+grid;
			int x = (int)res.x;
			int z = (int)res.y;
			
			bool ret = instance.InsertPlaceableObject( po_go, x, z, po.RotateNum );
			
			if(!ret)
			{// 애초에 땅에 붙지 않는다면 
				if( startDir == -1 ) startDir = 0;
				continue;
			}
			else
			{// i == -1 :  오브젝트가 최초 설치 포지션에 존재
				GameObject col = po.CollisionDetected;
				if( po.CollisionDetected == null )
				{
					return true;
				}
				else
				if( i == -1 )
				{
					Vector2 col_grid = DragConstants.Real2Grid(col.transform.position.x, col.transform.position.z);
					Vector2 colDir = col_grid-po.GridPos;
					// Divide each axis by its own size to get -1, 0 or 1, using 1 for a zero axis,
					// then negate: a collider offset of (3,-2) gives (-1,1).
					float dist_x = colDir.x == 0 ? 1 : Mathf.Abs(colDir.x);
					float dist_y = colDir.y == 0 ? 1 : Mathf.Abs(colDir.y);
					int x_ = (int)( colDir.x / dist_x ) * -1;
					int z_ = (int)( colDir.y / dist_y ) * -1;
					colDir.x = x_;
					colDir.y = z_;
					
					Debug.Log("colDir : "+colDir);
					
					startDir = 0;
					
					// 이제 콜리전이 난 곳의 반대方向으로 검색할 수 있도록 방향을 재설정 합니다.
					for( int j = 0; j < 8; ++j )
					{
						if( colDir.x == octDirs[j].x && colDir.y == octDirs[j].y )
						{
							startDir = j;
							Debug.Log("octDir index : "+j);
						}
					}
					
					continue;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Tries createPos first, then MapLoader's list in order, and stops at the first cell where the
	/// ray lands, no collision is reported and RayDetected is set. If every cell fails, the object
	/// stays at the last tried position.
	/// </summary>
	bool FindNearestGrid( PlaceableObject po, Vector2 createPos )
	{
		List<Vector2> grid_array = new List<Vector2>();
		grid_array.Add(createPos);	
		grid_array.AddRange(MapLoader.instance.GetNearest(createPos));
		foreach( Vector2 grid in grid_array )
		{
			bool ret = instance.InsertPlaceableObject( po.gameObject, (int)grid.x, (int)grid.y, po.RotateNum );
			if(!ret)
			{
				continue;
			}
			else
				if( po.CollisionDetected == null && po.RayDetected )
			{
				return true;
			}
		}
		return false;
	}
	
	IEnumerator AutoSetPlace_( Vector2 grid, PlaceableObject po, int startDir, bool forRotation, int rot)
	{
		// Each exit path below hands this key back to UnBlockInput.
		int bkey = InputDataManagerReal.instance.BlockInput();
		
		isAutoPlacing_ = true;
		
		// Wait one frame after blocking; all the placement tries below then run within a single
		// frame.
		yield return 0;
		
		Vector2 res = Vector2.zero;
		bool ret = false;
		Debug.LogError("RotNum : "+rot);
		// Try rotation rot, then (rot+1) % 4; rot 3 retries at 0.
		po.placeableDisplay.ApplyRotation(rot);
		ret = FindNearestGrid(po, grid);
		if( ret )
		{
			// Redesign mode skips RefreshState, but the placed object always gets touch focus.
			if( po.mode != PlaceableObject.Mode.Redesign )
			{
				po.RefreshState();
			}
			PlaceableTouchManager.instance.SetFocusToPlaceableObject(po);
			autoPlacingSucceed_ = true;
			isAutoPlacing_ = false;
			InputDataManagerReal.instance.UnBlockInput(bkey);
			yield break;
		}
		Debug.LogError("RotNum : "+((rot+1)%4));
		po.placeableDisplay.ApplyRotation((rot+1)%4);
		ret = FindNearestGrid(po, grid);
		if( ret )
		{
			if( po.mode != PlaceableObject.Mode.Redesign )
			{
				po.RefreshState();
			}
			PlaceableTouchManager.instance.SetFocusToPlaceableObject(po);
			autoPlacingSucceed_ = true;
			isAutoPlacing_ = false;
			InputDataManagerReal.instance.UnBlockInput(bkey);
			yield break;
		}
		
		isAutoPlacing_ = false;
		autoPlacingSucceed_ = false;
		
		// A rotation attempt returns with the object kept. Otherwise the object is destroyed, an
		// information dialog is shown, and the resize and creation-count UI are called with false.
		if( !forRotation )
		{
			GameObject.Destroy( po.gameObject );
		}
		
		if( forRotation )
		{
			InputDataManagerReal.instance.UnBlockInput(bkey);
			yield break;
		}
		
		ConfirmController msg = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		
		msg.SetHideYesBtn(false);
		
		msg.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(35));
		
		EventBroadCaster.instance.Completed_ResizeBuilding(false);
		EventBroadCaster.instance.mainui_handler.LimitedCreateObjectCount(MainType.None, false);
		InputDataManagerReal.instance.UnBlockInput(bkey);
		
		yield break;
	}
}
