/*
 * Runs a harvestable obstacle placed in the village. It gates task reservations, plays a removal
 * through the SyncHarvest coroutine, and updates the remaining harvest count from the server in
 * the player's own village or locally in a friend's village. It destroys the obstacle once nothing
 * remains. The count is stored in vilObject.obj_stat.rhv and mirrored into the shared
 * ObstacleStateProcessor, which drives the display and the reservation limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaceableObjectObstacle : PlaceableObject
{
    int reserveStackCnt;
	

	public ObstacleStateProcessor taskStateProcessor;

    public override int GetTaskState()
    {
        return taskStateProcessor.state_;
    }
    protected override bool IsRemovedState()
    {
        return taskStateProcessor.RemovedState;
    }

	/// <summary>
	/// Uses the same rules as the monster version. Blocking states and a tool result of 0 refuse
	/// reservation, and visitors also need free help. With tool result 1, reservations stay below
	/// the remaining count; any other tool result allows a single reservation.
	/// </summary>
	public override bool CanReserve
	{
		get
		{
            if (FriendHelpScenarioHandler.instance.IsPlaying) return false;

			if (ObjectInCreating != null) return false;
			if (Disturbed) return false;
			if (IsRedesignMode) return false;
			AvatarController ac = CharacterMoveHandler.instance.avatarController;
			int enableTool = BagsInventory.instance.IsEnable_Remove(Item);
			if (enableTool == 0) return false;
			int reserved = ac.ReservedObjectNum(this);
			if (VillageObjectManager.instance.IsMyVillage == false)
			{
                if (friendActList != null) return false;
                if (taskStateProcessor.FriendActionFlag) return false;
				if(AccountDataStore.accountData.RemainHelp_display - ac.ReservedHelpNum <= 0) return false;

				if (enableTool == 1)
				{
					return (reserved < taskStateProcessor.RemainHarvest);
				}
				return (reserved == 0);
			}
            else
            {
                if (friendActList != null) return false;
                if (enableTool == 1)
                {
                    return (reserved < taskStateProcessor.RemainHarvest);
                }
                return (reserved == 0);
            }
		}
	}
	
	/// <summary>
	/// Builds a local VilObject with the full HarvestLimit and fixed rewards and loads it. It then
	/// shows the tutorial indicator widget.
	/// </summary>
	public void OnFakeLoad(GeneralItem item)
	{
		vilObject = new VilObject();
		vilObject.reply = new ServerReply(true);

		vilObject.header = new PacketBundle.seed_();
        vilObject.header.ctick = NetworkHandler.instance.Tick;
        vilObject.obj_stat = new PacketBundle.obj_stat_();
        vilObject.obj_stat.ctick = NetworkHandler.instance.Tick;
		vilObject.obj_stat.cur_st = 1;
		vilObject.obj_stat.iid = item.iid;

		vilObject.obj_stat.rhv = int.Parse(item.database("HarvestLimit"));
		vilObject.rewards = new PacketBundle.rewards_();
		vilObject.rewards.exp = 100;
		vilObject.rewards.money = 100;

		OnLoad(vilObject, item);

		((ObstacleWidgetController)placeableWidgetController).OnFake_Indicating();
	}

	/// <summary>
	/// The base load comes first so that Item is set. Initialize precedes the Item assignment,
	/// because the setter sets the limit that Initialize resets.
	/// </summary>
	public override void OnLoad(VilObject _vilObject, GeneralItem item)
	{
        base.OnLoad(_vilObject, item);
		taskStateProcessor.Initialize();
		taskStateProcessor.Item = Item;

		// One specific item id in the player's own village gets the treasure mark widget and a
		// linked treasure object.
		if(VillageObjectManager.instance.IsMyVillage && _vilObject.obj_stat.iid == 18006)
		{
			((ObstacleWidgetController)placeableWidgetController).OnState_TreasureMark();
			TreasureObjectManager.instance.MakeTreasureObject(_vilObject, gameObject);
		}

        if (vilObject.friendAction != 0)
        {
            OnFriendAction(vilObject.friendAction);
        }
	}
    
    public override void OnRedesignComplete()
    {
        mode = Mode.Scheduled;
    }

    public override void SetPause(bool b)
    {
        taskStateProcessor.Pause = b;
    }
    public override void OnRedesign()
    {
    }
    public override void RefreshState()
    {
        if (mode == Mode.Create)
        {
            placeableDisplay.OnState_None();
            return;
        }
        taskStateProcessor.SetState(vilObject.obj_stat.rhv);
    }

    /// <summary>
    /// Tasks start only from Scheduled. Stamina is checked against Fatigue only in the player's own
    /// village.
    /// </summary>
    public override bool OnTask(AvatarController ac)
    {
        Debug.LogWarning("OnTask");
        if (mode != Mode.Scheduled) return false;
        if (VillageObjectManager.instance.IsMyVillage)
        {
            if (Fatigue <= AccountDataStore.accountData.Stamina)
            {
                StartCoroutine_Auto(SyncHarvest(ac));
                return true;
            }
            return false;
        }
        StartCoroutine_Auto(SyncHarvest(ac));
        return true;
    }

    public override void OnTouch(AvatarController ac)
    {
        if (ObjectInCreating != null) return;
        Debug.LogWarning("Touched " + gameObject.name);
    }

    public override void OnReserve()
    {
        if (reserveEffect == null)
        {
            GameObject o = EffectBucket.Effect_Reserve_Task(this);
            reserveEffect = o;
        }
        Debug.LogWarning("Obstacle OnReserve() " + vilObject.obj_stat.objid);
        if (VillageObjectManager.instance.IsMyVillage == false && PowderReserved == false)
        {
            ReserveHelp();
        }
    }
    
    public override void OnReserveCancel()
    {
        if(reserveEffect != null)
        {
            Destroy(reserveEffect);
            reserveEffect = null;
        }
        CancelHelpPowder();
    }

    /// <summary>
    /// Sends the removal and then waits at least SYNC_DELAY seconds of real time from the start.
    /// Monster-type items also wait for the tasking motion. It then holds Pending until the reply
    /// is valid, handles errors, and applies the new remaining count.
    /// </summary>
    IEnumerator SyncHarvest(AvatarController ac)
    {
        float startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnSync_Harvest();

        int usingTool = 0;
        int toolLevel = BagsInventory.instance.IsEnable_Remove(Item, ref usingTool);
        
        ac.RemoveObstacle(Item);
        VillageObjectManager.instance.RemoveObs(vilObject);

        if (Item.type == MainType.Monster) while (ac.IsTaskingMotion) yield return 0;
        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY) yield return 0;

        mode = Mode.Pending;
        while (vilObject.IsValid == false)
            yield return 0;
            
        ac.JobDone();
        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
			yield break;
        }
        placeableWidgetController.OnWidget_Clear();

        // The removal effect plays only when the reply's packet bundle has no ms field.
        if (vilObject.reply.packetBundle.ms == null)
        {
            EffectBucket.Effect_TreeCutDeath(transform.position);
        }

		// Visitors update the count locally. Tool level 1 takes one harvest, for example 3 goes to
		// 2, and any other level clears it to 0. The obstacle friend action then disables the
		// widget and raises the friend flag.
		if(VillageObjectManager.instance.IsMyVillage == false)
		{
			if(toolLevel == 1)
			{
				vilObject.obj_stat.rhv--;
			}
			else
			{
				vilObject.obj_stat.rhv = 0;
			}
            Debug.LogError("FriendVillage obstacle remain HP : " + vilObject.obj_stat.rhv);
            OnFriendAction(FriendAction_Type.Obstacle);
		}
		else
		{
            taskStateProcessor.SetState(vilObject.obj_stat.rhv);
        }
		// Mode returns to Scheduled before the removal check, and the tutorial step is advanced on
		// every successful harvest.
		mode = Mode.Scheduled;
		TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step3_6);

		// The object is destroyed once the processor reports no remaining harvests. Rewards are
		// still processed afterwards in the same call.
		if(taskStateProcessor.RemovedState)
		{
        	Destroy(gameObject);
		}

        RewardProcessing();
    }

    /// <summary>
    /// The widget is disabled for every action type; only obstacle actions push the current count
    /// into the processor.
    /// </summary>
    public override void OnFriendAction(int actionType)
    {
        placeableWidgetController.SetDisable();
        FriendAction_Type fat = (FriendAction_Type)actionType;
        if (fat == FriendAction_Type.Obstacle)
        {
            taskStateProcessor.DoRemove(vilObject.obj_stat.rhv);
        }
        base.OnFriendAction(actionType);
    }
}
