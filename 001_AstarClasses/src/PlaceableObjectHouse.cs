/*
 * Runs a house building's lifecycle on the village map: sizing its area collider, creating,
 * upgrading and resizing it, stepping its construction, confirming completion and moving it in
 * redesign mode. Each server-backed action follows one pattern. It switches to Tasking, shows a
 * waiting widget and sends the request through VillageObjectManager. It then waits at least
 * SYNC_DELAY real seconds, switches to Pending and polls until the returned VilObject is valid.
 * Finally it either handles the reported error or applies cur_st and rgw to taskStateProcessor and
 * returns to Scheduled, and that processor's state gates reservation, tasks and touches.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class wants to encapsulate all the aspects of house.
/// </summary>
public class PlaceableObjectHouse : PlaceableObject
{
    /// <summary>
    /// Counts reservations placed by OnReserve and not yet consumed by a successful SyncBuild; the
    /// reserve effect is removed once it reaches zero, and OnReserveCancel resets it outright.
    /// </summary>
    private int reserveStackCnt = 0;

    public BoxCollider areaCollider;
    public HouseStateProcessor taskStateProcessor;
	
    private bool gridVisualized_ = false;

    public override int GetTaskState()
    {
        return (int)taskStateProcessor.state_;
    }

    public string ObjId
    {
        get { return vilObject.obj_stat.objid; }
    }


    public bool IsCompleted
    {
        get { return taskStateProcessor.state_ == HouseHelper.State.Complete; }
    }
    
    /// <summary>
	/// Returns the position where an avatar should be for this object.
	/// </summary>
	/// <value>
	/// The avatar position.
	/// </value>
	public override GameObject AvatarPosition
	{
		get
		{
            // Looks up the HouseDisplay component by name on the display object and returns its
            // override position, so the display must carry that component.
            HouseDisplay display = this.placeableDisplay.GetComponent("HouseDisplay") as HouseDisplay;
			return display.overrideAvatarPosition;
		}
	}
	public override int Fatigue
	{
		get
		{
            // A build step costs one stamina in the player's own village and nothing in another's,
            // and OnTask compares stamina against this value.
            if (!VillageObjectManager.instance.IsMyVillage)
            {
                return 0;
            }
            return 1;
		}
	}
	public override bool CanReserve
	{
		get
		{
            // Any blocking condition returns false before the avatar is consulted, checked in
            // order: a friend-help scenario playing, an object being created, disturbed placement,
            // redesign mode, another player's village.
            if(FriendHelpScenarioHandler.instance.IsPlaying)
            {
                return false;
            }
			if(ObjectInCreating != null)
			{
				return false;
			}
			if(Disturbed)
			{
				return false;
			}
            if (IsRedesignMode)
            {
                return false;
            }

            if (!VillageObjectManager.instance.IsMyVillage)
            {
                return false;
            }

            AvatarController ac = CharacterMoveHandler.instance.avatarController;

            // The avatar may hold one reservation per remaining build step: with RemainBuildCount
            // 3, two existing reservations allow another and three do not, and the house must
            // still be Building.
            return ac.ReservedObjectNum(this) < taskStateProcessor.RemainBuildCount
                 && taskStateProcessor.state_ == HouseHelper.State.Building;
        }
	}

	public override void OnLoad(VilObject _vilObject, GeneralItem item_)
	{
        // File names tagged (M) get a 0.95 square footprint and an offset to (0.25, 0, 0.25), (S)
        // gets 0.45, and any other name keeps the collider as set up; OnCreate and OnResizing
        // repeat this sizing.
        if (item_.FileName.Contains("(M)"))
        {
            if (areaCollider.center.x != 0.25f)
            {
                areaCollider.gameObject.transform.localPosition = new Vector3(0.25f, 0f, 0.25f);
            }

            areaCollider.size = new Vector3(0.95f, 0.1f, 0.95f);
        }
        else if (item_.FileName.Contains("(S)"))
        {
            areaCollider.size = new Vector3(0.45f, 0.1f, 0.45f);
        }

        // Here the state processor is initialized after base.OnLoad and takes Item from this
        // object, while OnCreate and OnResizing set it up before calling base.
        base.OnLoad(_vilObject, item_);

        taskStateProcessor.Initialize();
        taskStateProcessor.Item = Item;

        if (!VillageObjectManager.instance.IsMyVillage)
        {
            // Widgets are disabled when viewing another player's village.
            placeableWidgetController.SetDisable();
        }
	}
	public override void OnCreate (GeneralItem _item)
	{
        taskStateProcessor.Initialize();
        taskStateProcessor.Item = _item;

        if (_item.FileName.Contains("(M)"))
        {
            if (areaCollider.center.x != 0.25f)
            {
                areaCollider.gameObject.transform.localPosition = new Vector3(0.25f, 0f, 0.25f);
            }

            areaCollider.size = new Vector3(0.95f, 0.1f, 0.95f);
        }
        else if (_item.FileName.Contains("(S)"))
        {
            areaCollider.size = new Vector3(0.45f, 0.1f, 0.45f);
        }
		base.OnCreate (_item);
	}
	public override void OnSwap (GeneralItem item)
	{
        // Runs the upgrade as a coroutine, so the caller returns at once.
        StartCoroutine_Auto(OnSwap_(item));
	}

    private IEnumerator OnSwap_(GeneralItem _item)
    {
        // The main UI is hidden for the whole upgrade and shown again on both the error exit and
        // the normal end.
        EventBroadCaster.instance.GotoHellMainUI(true);

        float startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnMode_CreateWait();

        // Real2Grid turns the world x and z position into the grid cell sent with the upgrade
        // request.
        VilObject vil = VillageObjectManager.instance.UpgradeBuilding(_item, DragConstants.Real2Grid(this.gameObject.transform.position.x, this.gameObject.transform.position.z), rotateNum);

        // Real time is used, so Time.timeScale does not stretch or shorten the minimum wait.
        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
        {
            yield return 0;
        }

        mode = Mode.Pending;
        Debug.LogWarning("BuildingUpgrade Pending fuck");

        // Polled once per frame, with no time limit, until the reply makes the object valid.
        while (!vil.IsValid)
        {
            yield return 0;
        }

        if (vil.reply.errorReported)
        {
            ErrorReportedProcess();
            EventBroadCaster.instance.GotoHellMainUI(false);
            yield break;
        }
        Debug.LogWarning("BuildingUpgrade success!");

        // Only obj_stat is copied from the reply; the item is then looked up again by the reply's
        // iid, so the object, its name and its display all follow the upgraded item.
        this.vilObject.obj_stat = vil.obj_stat;


        _item = MarketDataInterface.GetGeneralItem(vil.obj_stat.iid);
        Debug.LogError("FUckfuckc c : " + vil.obj_stat.iid);

        this.taskStateProcessor.Item = _item;
        item = _item;
        this.gameObject.name = _item.FileName;
        HouseDisplay hd = this.placeableDisplayObject.GetComponent<HouseDisplay>();
        hd.Initialize(_item);

        // State is applied after the item swap so the processor reads the new item, and the
        // display then rebuilds with remake set.
        this.taskStateProcessor.SetState((HouseHelper.State)this.vilObject.obj_stat.cur_st, this.vilObject.obj_stat.rgw);

        hd.OnRefreshState(true);

        // Input stays blocked while the map is rebuilt, and the returned id is needed to release
        // this exact block at the end.
        int block_id = InputDataManagerReal.instance.BlockInput();
        
        // Map upgrade, obstacle load and visualization run in sequence, each waiting on Completed
        // before the next starts.
        MapLoader.instance.UpgradeMap();
        
        while (!MapLoader.instance.Completed)
        {
            yield return 0;
        }
        
        MapLoader.instance.LoadObstacles();
        
        while (!MapLoader.instance.Completed)
        {
            yield return 0;
        }
        
        MapLoader.instance.VisualizeObstacles();
        Debug.LogWarning("MapLoader.instance.VisualizeObstacles()");

        // Scheduled is restored only after the map work, so OnTask refuses tasks until then.
        mode = Mode.Scheduled;
        
        EventBroadCaster.instance.GotoHellMainUI(false);

        
        InputDataManagerReal.instance.UnBlockInput(block_id);

        yield break;
    }
    
	public override void OnCreateApply ()
	{
		base.OnCreateApply ();
		StartCoroutine_Auto(OnCreateApply_());

        // The collider detector is switched off as soon as placement is applied, before the server
        // replies.
        SetColliderDetecter(false);
	}
	IEnumerator OnCreateApply_()
	{
        float startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;

		placeableWidgetController.OnMode_CreateWait();
        vilObject = VillageObjectManager.instance.CreateObject(this, item, DragConstants.Real2Grid(this.gameObject.transform.position.x, this.gameObject.transform.position.z), rotateNum);

        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
        {
            yield return 0;
        }

        mode = Mode.Pending;
        while (!vilObject.IsValid)
        {
            yield return 0;
        }
		// A rejected creation clears the widget and destroys the placed object.
		if(vilObject.reply.errorReported)
		{
			this.placeableWidgetController.OnWidget_Clear ();
			GameObject.Destroy (this.gameObject);
			yield break;
		}

        this.taskStateProcessor.SetState((HouseHelper.State)vilObject.obj_stat.cur_st, vilObject.obj_stat.rgw);

        // The creation effect and sound play only on success.
        EffectBucket.Effect_TreeCreating(this.transform.position);
		SoundPoolManager.instance.SoundOneShot ("Village_CreatingObject");

        mode = Mode.Scheduled;


        // Links the item back to this object once the server has accepted it.
        Item.placeableObject = this;

		// An item placed from the store is popped from the store only after the server accepts the
		// placement.
		if(item.space == InvSpace.Store) 
		{
			InvenInterface.PopStoreItem(item.iid);
		}
		// Disturbance is rechecked and rewards are processed last, once state and mode are final.
		this.CheckDisturbed ();
        this.RewardProcessing();

        yield break;
	}

    public override void OnResizing(GeneralItem cur_item, GeneralItem _item, string objid)
    {
        this.taskStateProcessor.Initialize();
        this.taskStateProcessor.Item = _item;
        // Saved for OnResizingApply_, which sends this objid with the pre-resize item instead of
        // the new one.
        this.resizingObjid = objid;
        this.resize_cur_item = cur_item;

        if (_item.FileName.Contains("(M)"))
        {
            if (areaCollider.center.x != 0.25f)
            {
                areaCollider.gameObject.transform.localPosition = new Vector3(0.25f, 0f, 0.25f);
            }

            areaCollider.size = new Vector3(0.95f, 0.1f, 0.95f);
        }
        else if (_item.FileName.Contains("(S)"))
        {
            areaCollider.size = new Vector3(0.45f, 0.1f, 0.45f);
        }
        base.OnResizing(cur_item, _item, objid);
    }

    public override void OnResizingApply()
    {
        base.OnResizingApply();
        StartCoroutine("OnResizingApply_");

        SetColliderDetecter(false);
    }

    string resizingObjid = string.Empty;
    GeneralItem resize_cur_item = null;

    IEnumerator OnResizingApply_()
    {
        float startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;

        placeableWidgetController.OnMode_CreateWait();
        vilObject = VillageObjectManager.instance.ResizingBuilding(this, resize_cur_item,
            DragConstants.Real2Grid(this.gameObject.transform.position.x, this.gameObject.transform.position.z), rotateNum, resizingObjid);

        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
        {
            yield return 0;
        }

        mode = Mode.Pending;
        while (!vilObject.IsValid)
        {
            yield return 0;
        }

        // As with creation, an error destroys the object, and the resize-complete event is raised
        // only on success.
        if (vilObject.reply.errorReported)
        {
            this.placeableWidgetController.OnWidget_Clear();
            GameObject.Destroy(this.gameObject);
            yield break;
        }

        this.taskStateProcessor.SetState((HouseHelper.State)vilObject.obj_stat.cur_st, vilObject.obj_stat.rgw);

        EffectBucket.Effect_TreeCreating(this.transform.position);
        SoundPoolManager.instance.SoundOneShot("Village_CreatingObject");
        EventBroadCaster.instance.Completed_ResizeBuilding(true);

        mode = Mode.Scheduled;

        Item.placeableObject = this;
        this.CheckDisturbed();
        this.RewardProcessing();

        yield break;
    }

	public override void SetPause (bool b)
	{
		this.taskStateProcessor.Pause = b;
	}

    public override void OnRedesign ()
    {
		base.OnRedesign ();
    }
    public override void OnRedesignComplete()
    {
		base.OnRedesignComplete ();
	}
	public override void OnRedesignCancel ()
	{
		// Cancelling redesign recombines the display, shows the redesign-wait widget and turns off
		// collision detection, without calling the base method.
		this.placeableDisplay.SetCombine (true);
        this.placeableWidgetController.OnMode_RedesignWait();
        SetColliderDetecter(false);
	}
	public override void OnRedesignApply ()
	{
		base.OnRedesignApply ();
	}
	IEnumerator OnRedesignApply_()
	{
        inRedesignObject = null;
        placeableWidgetController.OnWidget_Clear();

        mode = Mode.Redesign;

        EffectBucket.Effect_TreeCreating(this.transform.position);

        yield break;
    }

	public override void RefreshState () 
	{
        // In Create mode the display is set to its empty state instead of reading vilObject.
        if(mode == Mode.Create)
        {
            this.placeableDisplay.OnState_None();
            return;
        }

        this.taskStateProcessor.SetState((HouseHelper.State)vilObject.obj_stat.cur_st, vilObject.obj_stat.rgw);
	}
	public override bool OnTask (AvatarController ac)
	{
        Debug.LogWarning("OnTask");
		// A task starts only in Scheduled mode while the house is Building and stamina covers
		// Fatigue, so stamina 0 fails against Fatigue 1 in the player's own village; true means
		// SyncBuild was started.
		if(mode != Mode.Scheduled)
		{
			return false;
		}
        if (this.taskStateProcessor.state_ == HouseHelper.State.Building && AccountDataStore.accountData.Stamina >= this.Fatigue)
        {
            StartCoroutine_Auto(SyncBuild(ac));
            return true;
        }
        return false;
	}

	public override void OnTouch (AvatarController ac)
	{
		if(ObjectInCreating != null)
		{
			return;
		}
        if (!VillageObjectManager.instance.IsMyVillage)
        {
            return;
        }

        // Touches on these five named buildings are ignored.
        if (this.gameObject.name == "Building_House(LV1)_13012" || this.gameObject.name == "Building_House(LV2)_13000" || this.gameObject.name == "Building_House(LV3)_13001" || this.gameObject.name == "Building_House(LV4)_13002" || this.gameObject.name == "Building_House(LV5)_13003")
        {
            return;
        }

        Debug.LogWarning("Touched " + this.gameObject.name);



		if(mode == Mode.Create)
		{
			placeableWidgetController.OnMode_Create ();
		}
		else if(IsRedesignMode && mode == Mode.Redesign && !Disturbed)
		{
			// Only one object is in redesign at a time: touching another applies the previous one
			// first, and touching the same one again does nothing.
			if(inRedesignObject != null)
			{
				if(inRedesignObject == this)
				{
					return;
				}
				inRedesignObject.OnRedesignApply ();
			}
			inRedesignObject = this;
			placeableDisplay.SetCombine (false);
			placeableWidgetController.OnMode_Redesign ();
			SetColliderDetecter (true);
        }
		else if(mode == Mode.Scheduled)
		{

            // A completed house opens its building function and list widget, then returns before
            // the timed widget starts.
            if(this.taskStateProcessor.state_ == HouseHelper.State.Complete)
            {
                EventBroadCaster.instance.CheckOpenFuncBuilding(this, item.iid);
                ((HouseWidgetController)this.placeableWidgetController).OnTouch_List();
                return;
            }
            else if (this.taskStateProcessor.state_ == HouseHelper.State.Confirm && FriendHelpScenarioHandler.instance.IsPlaying == false)
            {
                EventBroadCaster.instance.CheckBuildingConfirm(this);
            }

		}

        if (mode == Mode.Scheduled)
        {
            this.placeableWidgetController.StartTimedWidget();
        }
	}

	public override void OnReserve ()
	{
        // The reserve effect is created once however many reservations stack: three reservations
        // give a count of 3 and one effect, which the third successful build removes.
        if (this.reserveEffect == null)
        {
            GameObject reserve_effect = EffectBucket.Effect_Reserve_Task(this);
            this.reserveEffect = reserve_effect;
        }
		reserveStackCnt ++;		
	}
	public override void OnReserveCancel ()
	{
		reserveStackCnt = 0;
        if (this.reserveEffect != null)
        {
            GameObject.Destroy(this.reserveEffect);
            this.reserveEffect = null;
        }
	}

	IEnumerator SyncBuild(AvatarController ac)
	{
        float startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;

		// The avatar's build action and the server request start together, before the minimum sync
		// delay.
		placeableWidgetController.OnSync_Build ();
        ac.BuildHouse ();
        VillageObjectManager.instance.Build (vilObject);

        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
        {
            yield return 0;
        }

        mode = Mode.Pending;
		
        while (!vilObject.IsValid)
        {
            yield return 0;
        }

		// On error the coroutine returns before BuildHouseDone and before the reservation count is
		// lowered.
		if(vilObject.reply.errorReported)
		{
			ErrorReportedProcess();
			yield break;
		}
        this.taskStateProcessor.SetState((HouseHelper.State)vilObject.obj_stat.cur_st, vilObject.obj_stat.rgw);

        mode = Mode.Scheduled;

        // A build step that leaves the house in Confirm prompts for confirmation right away.
        if(taskStateProcessor.state_ == HouseHelper.State.Confirm)
        {
            EventBroadCaster.instance.CheckBuildingConfirm(this);
        }

        ac.BuildHouseDone();
        reserveStackCnt --;		
        if (reserveStackCnt <= 0 && this.reserveEffect != null)
        {
            GameObject.Destroy(this.reserveEffect);
            this.reserveEffect = null;
        }
        this.RewardProcessing();
	}

	public void OnSyncConfirm()
	{
		StartCoroutine("SyncConfirm");
	}
	
	/// <summary>
	/// The confirm result is applied only when reply.errorReported is not set.
	/// </summary>
	IEnumerator SyncConfirm()
	{
        // Follows SyncBuild without the avatar: request, minimum delay, poll, then state and
        // rewards.
        float startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;

		placeableWidgetController.OnSync_Confirm ();
        VillageObjectManager.instance.Confirm (vilObject);

        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
        {
            yield return 0;
        }

        mode = Mode.Pending;
        while (!vilObject.IsValid)
        {
            yield return 0;
        }
        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }
        this.taskStateProcessor.SetState((HouseHelper.State)vilObject.obj_stat.cur_st, vilObject.obj_stat.rgw);

        mode = Mode.Scheduled;

        this.RewardProcessing();
	}

    /// <summary>
    /// Remembers the position the object held before FindObjectAndMoving lifted it.
    /// </summary>
    Vector3 cur_pos = Vector3.zero;

    public override bool FindObjectAndMoving(string objid, bool b)
    {
        if (vilObject == null || vilObject.obj_stat == null)
        {
            return false;
        }

        // Only the object whose objid matches reacts: true moves it to y 10000, turning (4, 0, 7)
        // into (4, 10000, 7), and false puts it back at the saved position.
        if (objid == vilObject.obj_stat.objid)
        {
            if (b == true)
            {
                cur_pos = this.gameObject.transform.position;
                this.gameObject.transform.position = new Vector3(cur_pos.x, 10000f, cur_pos.z);
                return true;
            }
            else if (b == false)
            {
                this.gameObject.transform.position = cur_pos;
                cur_pos = Vector3.zero;
                return true;
            }
        }
        return false;
    }

    // swap 에러에대한 고려를 하지않았음. !...
    public override bool FindObjectAndDestory(string objid)
    {
        if (vilObject.obj_stat == null)
        {
            return false;
        }

        if (objid == vilObject.obj_stat.objid)
        {
            // Only an object already lifted to y 10000 by FindObjectAndMoving is removed from the
            // manager and destroyed; otherwise false is returned.
            if (this.gameObject.transform.position.y != 10000f)
            {
                return false;
            }

            VillageObjectManager.instance.RemoveObject(this.vilObject);
            GameObject.Destroy(this.gameObject);
            return true;
        }
        return false;
    }

}
