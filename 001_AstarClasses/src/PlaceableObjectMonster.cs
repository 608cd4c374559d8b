/*
 * Runs a monster placed in the village. It decides when the avatar may reserve an attack, plays an
 * attack through the SyncHarvest coroutine, and applies damage either from the server value in the
 * player's own village or locally in a friend's village. When HP runs out it removes the monster
 * and its disturbed area. It also marks grid cells around the monster as disturbed and draws
 * indicators on them. Hit points are kept in vilObject.obj_stat.rhv and mirrored into the shared
 * ObstacleStateProcessor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaceableObjectMonster : PlaceableObject
{
    public GameObject disturbCombineRoot;
    /// <summary>
    /// Holds the grid keys, in "x_z" form, of the cells that got an indicator; IsDisturbed looks
    /// positions up here.
    /// </summary>
    int reserveStackCnt;
    /// <summary>
    /// Stays true until the first CheckDisturbedObjs call, so indicators are spawned and combined
    /// only once.
    /// </summary>
    bool firstDistCheck = true;
    List<string> DisturbedGridMap = new List<string>();
	public ObstacleStateProcessor taskStateProcessor;

    public override int GetTaskState()
    {
        return taskStateProcessor.state_;
    }
    public override int Fatigue
    {
        get
        {
            return 1;
        }
    }

    protected override bool IsRemovedState()
    {
        return taskStateProcessor.RemovedState;
    }
    public GameObject Monster
    {
        get
        {
            MonsterDisplay t = (MonsterDisplay)placeableDisplay;
            return t.Monster;
        }
    }
	public override GameObject TopCenter
	{
		get
		{
			MonsterDisplay t = (MonsterDisplay)placeableDisplay;
			return t.TopCenter;
		}
	}
	/// <summary>
	/// Any active help scenario, object being created, disturbance or redesign mode blocks a
	/// reservation, and so does a tool result of 0 or a pending friend action list.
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
				// In a friend's village, the help already reserved is subtracted from the
				// remaining help count, and reservation needs at least one left.
				if(AccountDataStore.accountData.RemainHelp_display - ac.ReservedHelpNum <= 0) return false;

				// With tool result 1, reservations are capped by the remaining count. For example,
				// with 3 left and 2 reserved it returns true, and with 3 reserved it returns
				// false. Any other tool result allows only one reservation.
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
    void Awake()
    {
        fuckingMonster = this;
    }
	/// <summary>
	/// Builds a local VilObject whose HP comes from MonsterHP, with fixed rewards and a successful
	/// reply, and then loads it like server data.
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
        vilObject.obj_stat.rhv = int.Parse(item.database("MonsterHP"));
		vilObject.rewards = new PacketBundle.rewards_();
		vilObject.rewards.exp = 100;
		vilObject.rewards.money = 100;

		OnLoad(vilObject, item);
	}

    /// <summary>
    /// The base load runs first so that Item and vilObject are set. The processor is reset before
    /// Item is assigned, because the Item setter sets the limit that Initialize would otherwise
    /// zero.
    /// </summary>
    public override void OnLoad(VilObject _vilObject, GeneralItem item)
	{
        base.OnLoad(_vilObject, item);
		taskStateProcessor.Initialize();
		taskStateProcessor.Item = Item;

        

        // A friend action stored in the loaded data is replayed so that the flag and state match
        // it.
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
    /// <summary>
    /// While being created, the display shows no state; otherwise the processor is set from the
    /// stored HP, which refreshes the display.
    /// </summary>
    public override void RefreshState()
    {
        if (mode == Mode.Create)
        {
            placeableDisplay.OnState_None();
            return;
        }
        Debug.LogWarning("Obstacle RefreshState");
        taskStateProcessor.SetState(vilObject.obj_stat.rhv);
    }

    public override bool OnTask(AvatarController ac)
    {
        Debug.LogWarning("OnTask");
        if (mode != Mode.Scheduled) return false;
        // Stamina is checked against Fatigue (always 1 here) only in the player's own village; in
        // a friend's village the attack always starts.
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
        // Help is reserved only when visiting a friend's village and none is held yet.
        Debug.LogWarning("Obstacle OnReserve() " + vilObject.obj_stat.objid);
        if (VillageObjectManager.instance.IsMyVillage == false && PowderReserved == false)
        {
            ReserveHelp();
        }
    }

    public override void OnReserveCancel()
    {
        if (reserveEffect != null)
        {
            Destroy(reserveEffect);
            reserveEffect = null;
        }
        CancelHelpPowder();
    }

    /// <summary>
    /// Plays one attack. It switches the widget to sync, registers the monster for the avatar's
    /// action callbacks and faces the avatar. It then sends the removal and waits first for the
    /// attack motion and then for the reply. Finally it applies the damage, waits one second and
    /// either destroys the monster or returns it to Scheduled.
    /// </summary>
    IEnumerator SyncHarvest(AvatarController ac)
    {
        float startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        MonsterWidgetController mc = (MonsterWidgetController)placeableWidgetController;
        mc.OnSync_Monster();


        MonsterDisplay md = placeableDisplay.GetComponent<MonsterDisplay>();
        ac.avatarDataAccess.actionCallbackCaster.AddReceiver(md.Monster);

        md.LookAt(ac.avatarDataAccess);

        int usingTool = 0;
        int toolLevel = BagsInventory.instance.IsEnable_Remove(Item, ref usingTool);
        // The damage key is built from the tool level, so level 2 reads "Damage2".
        int damage = int.Parse(Item.database("Damage" + toolLevel));
        Debug.LogError("Damage : " + damage + "     " + (vilObject.obj_stat.rhv - damage) + "    " + toolLevel);
        // Death is predicted before the reply from the current HP. For example, 5 HP with 5 damage
        // reaches 0 and sets toDie.
        if (vilObject.obj_stat.rhv - damage <= 0)
        {
            md.MonsterScriptRef.toDie = true;
            Debug.LogError("ToDie");
        }
        else
        {
            md.MonsterScriptRef.toDie = false;
            Debug.LogError("NoToDie");
        }

		// The prediction is passed with the removal request, so the request and the animation
		// agree on whether the monster dies.
		VillageObjectManager.instance.RemoveObs(vilObject, md.MonsterScriptRef.toDie);

        ac.RemoveObstacle(Item);

        while(ac.IsTaskingMotion)yield return 0;

        mode = Mode.Pending;
        // Pending holds the object until the reply marks vilObject valid. After that the job is
        // released before any error is handled.
        while (vilObject.IsValid == false)
            yield return 0;

        ac.JobDone();
        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
			yield break;
        }
        
        // In a friend's village, HP is reduced locally by the same damage and the monster friend
        // action is applied. In the player's own village, the HP that is already in vilObject is
        // pushed into the processor.
        if (VillageObjectManager.instance.IsMyVillage == false)
        {
            vilObject.obj_stat.rhv -= damage;
            OnFriendAction(FriendAction_Type.Monster);
            TodoInventory.instance.CheckProgress(TodoCompleteType.Hit_Monster_FV);
        }
        else
        {
            taskStateProcessor.SetState(vilObject.obj_stat.rhv);
        }

        placeableWidgetController.SendMessageCurrentWidget("OnHit");
        // The pause gives the hit reaction time to play before the callback receiver is removed.
        yield return new WaitForSeconds(1f);
        ac.avatarDataAccess.actionCallbackCaster.DelReceiver(md.Monster);
        if (md.MonsterScriptRef.toDie == true)
        {
            // Destroy takes effect at the end of the frame, so transform.position is still
            // readable for the death effect.
            ClearAllDisturbedArea();
            Destroy(gameObject);
            EffectBucket.Effect_TreeCutDeath(transform.position);

            if (VillageObjectManager.instance.IsMyVillage)
            {
                // Two specific monsters, matched by object name, show a localized notice that
                // fills the monster name into the message template.
                if (gameObject.name == "Monster_Fox_21001")
                {
                    string InformationString = LanguagePack.Lang.MsgString(130);
                    InformationString = InformationString.Replace("[Monster Name]" ,LanguagePack.Lang.Item_Name(6008));
                    ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
                    con.SetHideYesBtn(false);
                    con.SetMsg(LanguagePack.Lang.MsgString(40), InformationString);
                }

                if (gameObject.name == "Monster_Hyena_21003")
                {
                    string InformationString = LanguagePack.Lang.MsgString(130);
                    InformationString = InformationString.Replace("[Monster Name]", LanguagePack.Lang.Item_Name(6007));
                    ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
                    con.SetHideYesBtn(false);
                    con.SetMsg(LanguagePack.Lang.MsgString(40), InformationString);
                }
            }
        }
        else
        {
            mc.OnState_Monster();
            mode = Mode.Scheduled;
        }

        // Visitors get the widget disabled after the attack whether or not the monster died.
        // Rewards are processed last in every path that does not end with an error.
        if (VillageObjectManager.instance.IsMyVillage == false)
        {
            placeableWidgetController.SetDisable();
        }

        RewardProcessing();
    }

    /// <summary>
    /// A monster action passes the current HP to the processor and raises the friend flag before
    /// the base class handles the action.
    /// </summary>
    public override void OnFriendAction(int actionType)
    {
        FriendAction_Type fat = (FriendAction_Type)actionType;
        if (fat == FriendAction_Type.Monster)
        {
            taskStateProcessor.DoRemoveMonster(vilObject.obj_stat.rhv);
        }
        base.OnFriendAction(actionType);
    }

    /// <summary>
    /// Marks a square of cells around the grid position as disturbed. DisturbArea minus one is the
    /// radius, so DisturbArea 2 gives a 3x3 square from x-1 to x+1. Cells present in gridCheckMap
    /// are flagged on every call, but indicators are made only on the first call and are then
    /// merged under disturbCombineRoot.
    /// </summary>
    public void CheckDisturbedObjs()
    {
        Vector2 curVec = GridPos;
        int size = int.Parse(item.database("DisturbArea"));
        size = size - 1;

        int x = (int)curVec.x;
        int z = (int)curVec.y;

        for (int i = x - size; i <= x + size; i++)
        {
            for (int j = z - size; j <= z + size; j++)
            {
                string key = string.Empty + i + "_" + j;
                if(gridCheckMap.ContainsKey(key))
                {
                    gridCheckMap[key].Disturbed = true;
                }
                if (firstDistCheck == true)
                {
                    SetDisturbedIndicator(i, j);
                }
            }
        }
        if (firstDistCheck == true)
        {
            MGameobjectUtils.CombineChildren(disturbCombineRoot);
        }
        firstDistCheck = false;
    }

    public bool IsDisturbed(PlaceableObject po)
    {
        return DisturbedGridMap.Contains(po.GridPosString);
    }
    /// <summary>
    /// Casts a ray straight down from height 100 at the cell's world position on layers 14, 19 and
    /// 28. A first hit on layer 28 leaves the cell unmarked, and a miss does too. Any other hit
    /// records the cell key and spawns an indicator just above the ground.
    /// </summary>
    void SetDisturbedIndicator(int x, int z)
    {
        GameObject indicator = null;
        Vector2 worldPos = DragConstants.Grid2Real(x, z);
        Vector3 checkPos = new Vector3(worldPos.x, 100, worldPos.y);
        RaycastHit hit;
        Ray _ray = new Ray(checkPos, Vector3.down);
        int layerMask = (1 << 14) | (1 << 19) | (1 << 28);
        if (Physics.Raycast(_ray, out hit, 10000, layerMask))
        {
            if (hit.collider.gameObject.layer == 28) return;
            string key = string.Empty + x + "_" + z;
            DisturbedGridMap.Add(key);

            Vector3 pos = this.transform.position;
            pos.x = worldPos.x;
            pos.y = 0.03f;
            pos.z = worldPos.y;

            indicator = (GameObject)Instantiate(ResourcesBundle.Load("Monster/DisturbIndicator", typeof(GameObject)), pos, Quaternion.identity);
            indicator.transform.parent = this.disturbCombineRoot.transform;
        }
        
        
    }
}
