using UnityEngine;
using System.Collections;

/// <summary>
/// Tree or magic tree on the village grid. It is watered for each grow, then bears fruit that is
/// harvested again and again until its harvests run out and it can only be cut down; rotten fruit is
/// cleaned by the owner or revived by a friend. Each server request runs in a coroutine that moves the
/// mode through Tasking, Pending and then Scheduled.
/// </summary>
public class PlaceableObjectTree : PlaceableObject
{
	public TaskStateProcessor taskStateProcessor;

	public override int GetTaskState()
	{
		return (int)taskStateProcessor.state_;
	}

	public override bool CanReserve
	{
		get
		{
			if (FriendHelpScenarioHandler.instance.IsPlaying) return false;
			if (ObjectInCreating != null) return false;
			if (Disturbed) return false;
			if (IsRedesignMode) return false;
			if (friendActList != null) return false;

			if (!VillageObjectManager.instance.IsMyVillage)
			{
				// A visitor helps each tree once, and only while help stamina is left after the
				// helps already reserved.
				if (taskStateProcessor.FriendActionFlag)
					return false;

				AvatarController ac = CharacterMoveHandler.instance.avatarController;
				if (AccountDataStore.accountData.RemainHelp_display - ac.ReservedHelpNum <= 0)
					return false;

				return (taskStateProcessor.state_ == TaskHelper.State.Ready ||
					taskStateProcessor.state_ == TaskHelper.State.Fruition ||
					taskStateProcessor.state_ == TaskHelper.State.Rot ||
					taskStateProcessor.state_ == TaskHelper.State.Growing ||
					taskStateProcessor.state_ == TaskHelper.State.Harvesting);
			}

			return (taskStateProcessor.state_ == TaskHelper.State.Ready ||
				taskStateProcessor.state_ == TaskHelper.State.Fruition ||
				taskStateProcessor.state_ == TaskHelper.State.Rot ||
				taskStateProcessor.state_ == TaskHelper.State.Removable);
		}
	}

	public override void OnLoad(VilObject _vilObject, GeneralItem item)
	{
		base.OnLoad(_vilObject, item);

		taskStateProcessor.Initialize();
		taskStateProcessor.Item = Item;

		if (vilObject.friendAction != 0)
		{
			OnFriendAction(vilObject.friendAction);
		}
	}

	public override void OnCreate(GeneralItem _item)
	{
		taskStateProcessor.Initialize();
		taskStateProcessor.Item = _item;

		base.OnCreate(_item);
	}

	public override void OnCreateApply()
	{
		base.OnCreateApply();
		StartCoroutine_Auto(OnCreateApply_());

		// Clicks stay blocked until the widget enables the collider again.
		SetColliderDetecter(false);
	}

	IEnumerator OnCreateApply_()
	{
		// Copies placed one after another are checked here, since only the first passed the market
		// or bag check.
		if (item.type == MainType.Tree && PlaceableObject.IsMaximumPlaceableObjectTree())
		{
			string message_tree = LanguagePack.Lang.MsgString(132);
			message_tree = message_tree.Replace("[Tree Count]", "" + PlaceableObject.MaximumPlaceableObjectTree);
			ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
			confirm.SetHideYesBtn(false);
			confirm.SetMsg(LanguagePack.Lang.MsgString(49), message_tree);

			Destroy(this.gameObject);
			EventBroadCaster.instance.mainui_handler.LimitedCreateObjectCount(MainType.None, false);
			yield break;
		}

		if (item.type == MainType.Tree)
			PlaceableObject.IncreasePlaceableObjectTree();

		if (item.space != InvSpace.Market)
			item.budget--;

		OneMore();

		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;
		placeableWidgetController.OnMode_CreateWait();
		vilObject = VillageObjectManager.instance.CreateObject(this, item, DragConstants.Real2Grid(gameObject.transform.position.x, gameObject.transform.position.z), rotateNum);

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
			if (item.type == MainType.Tree)
				PlaceableObject.DecreasePlaceableObjectTree();
			placeableWidgetController.OnWidget_Clear();
			Destroy(this.gameObject);
			yield break;
		}

		taskStateProcessor.Initialize();
		taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);

		EffectBucket.Effect_TreeCreating(this.transform.position);
		SoundPoolManager.instance.SoundOneShot("Village_CreatingObject");
		mode = Mode.Scheduled;

		CheckDisturbed();

		RewardProcessing();
	}

	public override void SetPause(bool b)
	{
		taskStateProcessor.Pause = b;
	}

	public override void OnRedesignCancel()
	{
		placeableDisplay.SetCombine(true);
		placeableWidgetController.OnMode_RedesignWait();

		SetColliderDetecter(false);
	}

	public override void RefreshState()
	{
		// A preview that has not been placed has no server object, so only the display is reset.
		if (mode == Mode.Create)
		{
			placeableDisplay.OnState_None();
			return;
		}

		taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);
	}

	public override void InstantGrowHelp()
	{
		AvatarController ac = CharacterMoveHandler.instance.avatarController;
		StartCoroutine_Auto(SyncInstantGrowHelp(ac));
	}

	public override void InstantGrow(int starPrice)
	{
		StartCoroutine_Auto(SyncInstantGrow(starPrice));
	}

	public override bool OnTask(AvatarController ac)
	{
		if (mode != Mode.Scheduled)
			return false;

		if (reserveEffect != null)
		{
			Destroy(reserveEffect);
			reserveEffect = null;
		}

		if (taskStateProcessor.state_ == TaskHelper.State.Ready && Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncWater(ac));
			return true;
		}
		else if (taskStateProcessor.state_ == TaskHelper.State.Fruition && Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncHarvest(ac));
			return true;
		}
		else if (taskStateProcessor.state_ == TaskHelper.State.Rot)
		{
			// The owner cleans the rotten fruit away; a visitor revives it for the friend.
			if (VillageObjectManager.instance.IsMyVillage)
				StartCoroutine_Auto(SyncClean(ac));
			else
				StartCoroutine_Auto(SyncRevive(ac));
			return true;
		}
		else if (taskStateProcessor.state_ == TaskHelper.State.Removable && Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncRemove(ac));
			return true;
		}

		// Only a visitor speeds up a growing tree or its coming fruit.
		if (VillageObjectManager.instance.IsMyVillage)
			return false;

		if ((taskStateProcessor.state_ == TaskHelper.State.Growing || taskStateProcessor.state_ == TaskHelper.State.Harvesting)
			&& Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncInstantGrowHelp(ac));
			return true;
		}

		return false;
	}

	public override void OnTouch(AvatarController ac)
	{
		if (ObjectInCreating != null)
			return;

		if (mode == Mode.Create)
		{
			placeableWidgetController.OnMode_Create();
			return;
		}

		if (IsRedesignMode && mode == Mode.Redesign && !Disturbed)
		{
			// Touching another object first applies the one already being redesigned.
			if (inRedesignObject != null)
			{
				if (inRedesignObject == this)
					return;
				inRedesignObject.OnRedesignApply();
			}
			inRedesignObject = this;

			// The tree leaves the combined mesh so it can be moved.
			placeableDisplay.SetCombine(false);
			placeableWidgetController.OnMode_Redesign();

			SetColliderDetecter(true);
		}
		else
		{
			if (!VillageObjectManager.instance.IsMyVillage && taskStateProcessor.FriendActionFlag)
				return;

			if (mode == Mode.Scheduled)
				placeableWidgetController.StartTimedWidget();
		}
	}

	public override void OnReserve()
	{
		reserveEffect = EffectBucket.Effect_Reserve_Task(this);

		// Help stamina is reserved once, and only on a friend's tree.
		if (!VillageObjectManager.instance.IsMyVillage && !PowderReserved)
			ReserveHelp();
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

	IEnumerator SyncWater(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Water();

		taskStateProcessor.Pause = true;

		ac.WaterTree();
		SoundPoolManager.instance.SoundOneShot("Village_Tree_Water");

		VillageObjectManager.instance.Grow(vilObject);

		while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while (!vilObject.IsValid)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		ac.WaterTreeDone();

		if (vilObject.reply.errorReported)
		{
			ErrorReportedProcess();
			yield break;
		}

		// A visitor's watering changes only the local state; the owner takes the reply's state.
		if (!VillageObjectManager.instance.IsMyVillage)
			OnFriendAction(FriendAction_Type.Grow);
		else
			taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);

		mode = Mode.Scheduled;

		RewardProcessing();
	}

	IEnumerator SyncHarvest(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Harvest();

		taskStateProcessor.Pause = true;

		ac.HarvestTree();

		VillageObjectManager.instance.Harvest(vilObject);

		while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while (!vilObject.IsValid)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		ac.HarvestTreeDone();

		if (vilObject.reply.errorReported)
		{
			ErrorReportedProcess();
			yield break;
		}

		// Unlike a crop, the tree stays after its harvest and bears again.
		if (!VillageObjectManager.instance.IsMyVillage)
			OnFriendAction(FriendAction_Type.Harvest);
		else
			taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);

		mode = Mode.Scheduled;

		RewardProcessing();
	}

	IEnumerator SyncClean(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Clean();

		taskStateProcessor.Pause = true;

		ac.CleanTree();

		VillageObjectManager.instance.Clean(vilObject);

		while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while (!vilObject.IsValid)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		ac.CleanTreeDone();

		if (vilObject.reply.errorReported)
		{
			ErrorReportedProcess();
			yield break;
		}

		taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);

		mode = Mode.Scheduled;

		EffectBucket.Effect_Smoke(this.transform.position);

		RewardProcessing();
	}

	IEnumerator SyncRevive(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Revive();

		taskStateProcessor.Pause = true;

		ac.Revive();

		VillageObjectManager.instance.ReqObjRevive(vilObject);

		while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while (!vilObject.IsValid)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		ac.JobDone();

		if (vilObject.reply.errorReported)
		{
			ErrorReportedProcess();
			yield break;
		}

		OnFriendAction(FriendAction_Type.Revive);

		mode = Mode.Scheduled;

		EffectBucket.Effect_Revive(this.transform.position);

		RewardProcessing();
	}

	IEnumerator SyncRemove(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Remove();

		taskStateProcessor.Pause = true;

		ac.CutTree();

		VillageObjectManager.instance.Remove(vilObject);

		while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while (!vilObject.IsValid)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		ac.CutTreeDone();

		if (vilObject.reply.errorReported)
		{
			ErrorReportedProcess();
			yield break;
		}

		// Only a plain tree counts against the tree limit.
		if (item.type == MainType.Tree)
			PlaceableObject.DecreasePlaceableObjectTree();

		EffectBucket.Effect_TreeCutDeath(this.transform.position);
		// RewardProcessing still runs in this frame, since Destroy takes effect at the frame's end.
		Destroy(this.gameObject);

		RewardProcessing();
	}

	IEnumerator SyncInstantGrowHelp(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;

		ac.Powder();
		placeableWidgetController.OnSync_Powder();

		taskStateProcessor.Pause = true;

		VillageObjectManager.instance.ReqObjHelp(vilObject);

		while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while (!vilObject.IsValid)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;

		OnFriendAction(FriendAction_Type.InstantHelp);

		mode = Mode.Scheduled;

		RewardProcessing();

		ac.JobDone();

		EffectBucket.Effect_Powder(this.transform.position);
	}

	IEnumerator SyncInstantGrow(int starPrice)
	{
		float startTime = Time.realtimeSinceStartup;

		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Powder();

		taskStateProcessor.Pause = true;

		VillageObjectManager.instance.ReqObjInstantGrow(vilObject, starPrice);

		while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while (!vilObject.IsValid)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;

		if (vilObject.reply.errorReported)
		{
			ErrorReportedProcess();
			yield break;
		}

		mode = Mode.Scheduled;

		RefreshState();
		RewardProcessing();

		SoundPoolManager.instance.SoundOneShot("FriendVillage_MagicPowder");

		EffectBucket.Effect_Powder(this.transform.position);
	}

	/// <summary>
	/// A planted magic tree used up by a bind leaves the village with the server's list of deleted objects.
	/// </summary>
	public override bool FindObjectAndDestory(string objid)
	{
		if (vilObject == null || vilObject.obj_stat == null || objid != vilObject.obj_stat.objid)
			return false;

		VillageObjectManager.instance.RemoveObject(vilObject);
		Destroy(this.gameObject);
		return true;
	}

	/// <summary>
	/// Friend actions change only a visitor's view; the owner's state always comes from the server.
	/// The widget is switched off first, so no buttons are offered for a tree already helped.
	/// </summary>
	public override void OnFriendAction(int actionType)
	{
		if (VillageObjectManager.instance.IsMyVillage)
			return;

		placeableWidgetController.SetDisable();

		FriendAction_Type type = (FriendAction_Type)actionType;

		if (type == FriendAction_Type.Grow)
			taskStateProcessor.DoWater();

		if (type == FriendAction_Type.Harvest)
			taskStateProcessor.DoHarvest();

		if (type == FriendAction_Type.Revive)
			taskStateProcessor.DoRevive();

		base.OnFriendAction(actionType);
	}
}
