using UnityEngine;
using System.Collections;

/// <summary>
/// Tree or magic tree on the village grid: a crop that counts against the tree limit and stays after each
/// harvest and clean, bearing again until its harvests run out and it can only be cut down. A visitor's help
/// also speeds up its coming fruit.
/// </summary>
public class PlaceableObjectTree : PlaceableObjectCrop
{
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

	protected override IEnumerator OnCreateApply_()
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

	public override void OnRedesignCancel()
	{
		placeableDisplay.SetCombine(true);
		base.OnRedesignCancel();
	}

	public override bool OnTask(AvatarController ac)
	{
		if (base.OnTask(ac))
			return true;

		if (mode == Mode.Scheduled && !VillageObjectManager.instance.IsMyVillage &&
			taskStateProcessor.state_ == TaskHelper.State.Harvesting && Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncInstantGrowHelp(ac));
			return true;
		}

		return false;
	}

	public override void OnTouch(AvatarController ac)
	{
		// The tree leaves the combined mesh while it is redesigned, so it can be moved.
		if (ObjectInCreating == null && IsRedesignMode && mode == Mode.Redesign && !Disturbed && inRedesignObject != this)
			placeableDisplay.SetCombine(false);

		base.OnTouch(ac);
	}

	protected override IEnumerator SyncWater(AvatarController ac)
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

	protected override IEnumerator SyncHarvest(AvatarController ac)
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

	protected override IEnumerator SyncClean(AvatarController ac)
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

	protected override IEnumerator SyncRemove(AvatarController ac)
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
}
