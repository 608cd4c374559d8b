/*
 * Drives a crop placed in a village, with its growth state held in taskStateProcessor. CanReserve
 * and OnTask decide which action runs from village ownership, state and stamina. Each action is a
 * coroutine with the same steps: set Tasking and show a sync widget, send a VillageObjectManager
 * request, and wait at least SYNC_DELAY real seconds. It then sets Pending, polls
 * vilObject.IsValid, and either calls ErrorReportedProcess or applies the result and returns to
 * Scheduled with RewardProcessing. A static crop count rises when a create is applied and falls
 * when harvest, clean or remove starts. In a visited village, results go through OnFriendAction
 * rather than the server state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaceableObjectCrop : PlaceableObject
{
    public TaskStateProcessor taskStateProcessor;


    #region Virtual functions

    public override int GetTaskState()
    {
        // Exposes the processor's state enum as its int value.
        return (int)taskStateProcessor.state_;
    }

    public override int Fatigue
    {
        get
        {
            // A rotten crop costs no fatigue, so clearing it is never blocked by stamina.
            if (taskStateProcessor.state_ == TaskHelper.State.Rot)
                return 0;
            else
                return base.Fatigue;
        }
    }

    public override bool CanReserve
    {
        get
        {
            // These blockers apply in both villages: a help scenario playing, any object being
            // created, a disturbed object, or redesign mode.
            if (FriendHelpScenarioHandler.instance.IsPlaying) return false;
            if (ObjectInCreating != null) return false;
            if (Disturbed) return false;
            if (IsRedesignMode) return false;

            if(!VillageObjectManager.instance.IsMyVillage)
            {
                // if remote object is being helped by me, then i could not touch it until finished

                if (friendActList != null)
                    return false;

                // cannot help already helped

                if (taskStateProcessor.FriendActionFlag)
                    return false;

                // help stamina

                var ac = CharacterMoveHandler.instance.avatarController;

                // The display counter is reduced by helps the avatar has already reserved. For
                // example, 3 remaining with 3 reserved gives 0, and the crop cannot be reserved.
                if (AccountDataStore.accountData.RemainHelp_display - ac.ReservedHelpNum <= 0)
                    return false;

                // states enable/disable

                return (taskStateProcessor.state_ == TaskHelper.State.Rot ||
                taskStateProcessor.state_ == TaskHelper.State.Removable ||
                taskStateProcessor.state_ == TaskHelper.State.Ready ||
                taskStateProcessor.state_ == TaskHelper.State.Fruition ||
                taskStateProcessor.state_ == TaskHelper.State.Growing);
            }
            else
            {
                // If there's no friend actions then you can control with anything except helping season

                if (friendActList != null)
                    return false;

                // states enable/disable

                return (taskStateProcessor.state_ == TaskHelper.State.Rot ||
                taskStateProcessor.state_ == TaskHelper.State.Removable ||
                taskStateProcessor.state_ == TaskHelper.State.Ready ||
                taskStateProcessor.state_ == TaskHelper.State.Fruition);
            }
        }
    }

    public override void OnLoad(VilObject _vilObject, GeneralItem item)
    {
        base.OnLoad(_vilObject, item);

        // The processor is initialised and given Item after base.OnLoad has run. A stored friend
        // action is then replayed, and OnFriendAction ignores it in the owner's village.
        taskStateProcessor.Initialize();
        taskStateProcessor.Item = Item;

        if(vilObject.friendAction != 0)
        {
            OnFriendAction(vilObject.friendAction);
        }
    }

    public override void OnCreate(GeneralItem _item)
    {
        // Here the processor is set up from the passed item before base.OnCreate runs.
        taskStateProcessor.Initialize();
        taskStateProcessor.Item = _item;

        base.OnCreate(_item);
    }

    public override void OnCreateApply()
    {
        base.OnCreateApply();
        // The coroutine runs on over later frames while this method returns at once.
        StartCoroutine_Auto(OnCreateApply_());

        //나무들 클릭 해야하는건 맞지만 코루틴 중간에 지우면 맵에 남아있는 나무가 있어서 확인해보니
        //기존 클릭하던 로직을 수정하지 않고 잠시 막아주는걸로 수정한다
        //다시 클릭 가능하게 만드는 처리는 Widget에서 다시 처리
        SetColliderDetecter(false);
    }

    protected virtual IEnumerator OnCreateApply_()
    {
        //calc costs
        if(item.type == MainType.Crop && PlaceableObject.IsMaximumPlaceableObjectCrop())
        {
            // Over the crop limit, message 133 is shown with its "[Crop Count]" placeholder
            // replaced by the maximum. The object is then destroyed before any count change or
            // request.
            string message_crop = LanguagePack.Lang.MsgString(133);
            message_crop = message_crop.Replace("[Crop Count]", "" + PlaceableObject.MaximumPlaceableObjectCrop);
            var confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
            confirm.SetHideYesBtn(false);
            confirm.SetMsg(LanguagePack.Lang.MsgString(49), message_crop);

            Destroy(this.gameObject);
            EventBroadCaster.instance.mainui_handler.LimitedCreateObjectCount(MainType.None, false);
            yield break;
        }

        PlaceableObject.IncreasePlaceableObjectCrop();
        Debug.LogError("@@@@@ PlaceableObject.totalcrop++ Count = " + PlaceableObject.TotalPlaceableObjectCrop);
       

        // DB update
        if(item.space != InvSpace.Market)
            item.budget--;

        OneMore();

        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnMode_CreateWait();
        // The world x/z position is converted to grid coordinates. The returned vilObject turns
        // valid once the server replies.
        vilObject = VillageObjectManager.instance.CreateObject(this, item, DragConstants.Real2Grid(gameObject.transform.position.x, gameObject.transform.position.z), rotateNum);

        // Waiting on realtimeSinceStartup keeps the sync widget up for at least SYNC_DELAY seconds
        // even if the reply is faster, and Time.timeScale does not affect it.
        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
        {
            yield return 0;
        }


        mode = Mode.Pending;
        // Polls once per frame with no timeout, so a reply that never arrives leaves the crop in
        // Pending.
        while (!vilObject.IsValid)
        {
            yield return 0;
        }

        // On a server error the half-created object is removed along with its widget.
        if (vilObject.reply.errorReported)
        {
            placeableWidgetController.OnWidget_Clear();
            Destroy(this.gameObject);
            yield break;
        }

        taskStateProcessor.Initialize();
        // The local state comes from the server reply: current state, remaining tick, and the rgw
        // and rhv values.
        taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);
        Debug.LogError("Apply : " + (TaskHelper.State)vilObject.obj_stat.cur_st + "    " + vilObject.obj_stat.objid);

        //create effect
        EffectBucket.Effect_TreeCreating(this.transform.position);
        SoundPoolManager.instance.SoundOneShot("Village_CreatingObject");
        // Scheduled is set only after the reply is applied, because OnTask rejects every other
        // mode.
        mode = Mode.Scheduled;

        CheckDisturbed();

        RewardProcessing();

        yield break;
    }

    public override void SetPause(bool b)
    {
        // Pausing only toggles the processor's Pause flag.
        taskStateProcessor.Pause = b;
    }

    public override void OnRedesign()
    {
        base.OnRedesign();
    }

    public override void OnRedesignCancel()
    {
        // Cancelling a redesign drops the widget and turns collider detection off.
        placeableWidgetController.OnMode_RedesignWait();

        SetColliderDetecter(false);
    }

    public override void OnRedesignApply()
    {
        base.OnRedesignApply();
    }

    public override void OnRedesignComplete()
    {
        base.OnRedesignComplete();
    }

    IEnumerator OnRedesignApply_()
    {
        // Clears the static redesign selection and its widget, then returns the crop to Redesign
        // mode.
        inRedesignObject = null;
        placeableWidgetController.OnWidget_Clear();

        mode = Mode.Redesign;

        //create effect
        EffectBucket.Effect_TreeCreating(this.transform.position);

        yield break;
    }

    #endregion


    #region Refresh functions

    public override void RefreshState()
    {
        // In Create mode there is no server object state yet, so the display is set to none
        // instead of reading vilObject.
        if (mode == Mode.Create) {
            placeableDisplay.OnState_None();
            return;
        }


        taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);
    }

    #endregion


    #region Task Functions

    public void InstantRevive()
    {
       // A null avatar makes SyncRevive skip the avatar animations and play the revive sound
       // instead.
       StartCoroutine_Auto(SyncRevive(null));       
    }

    public override void InstantGrowHelp()
    {
        var ac = CharacterMoveHandler.instance.avatarController;
        StartCoroutine_Auto(SyncInstantGrowHelp(ac));
    }

    protected IEnumerator SyncInstantGrowHelp(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;

        // The avatar animation and powder widget start before the help request is sent.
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

        // After the server confirms, the help is applied locally as an InstantHelp friend action.
        OnFriendAction(FriendAction_Type.InstantHelp);

        mode = Mode.Scheduled;


        RewardProcessing();


        ac.JobDone();

        EffectBucket.Effect_Powder(this.transform.position);
    }

    public override bool OnTask(AvatarController ac)
    {
        Debug.LogWarning("OnTask");

        // Tasking and Pending are rejected here, so a second action cannot start while a sync
        // coroutine is running.
        if (mode != Mode.Scheduled)
            return false;


        if (reserveEffect != null)
        {
            Destroy(reserveEffect);
            reserveEffect = null;
        }


        // Ready leads to watering, Fruition to harvest and Removable to removal, each only when
        // Fatigue is no more than Stamina. For example, Fatigue 5 passes with Stamina 5 but not
        // with Stamina 4, and then falls to the last branch.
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
            // A rotten crop is cleaned by its owner and revived by a visitor, with no stamina
            // check.
            if(VillageObjectManager.instance.IsMyVillage)
                StartCoroutine_Auto(SyncClean(ac));
            else
                StartCoroutine_Auto(SyncRevive(ac));
            return true;
        }
        else if (taskStateProcessor.state_ == TaskHelper.State.Removable  && Fatigue <= AccountDataStore.accountData.Stamina)
        {
            StartCoroutine_Auto(SyncRemove(ac));
            return true;
        }
        else
        {
            // The remaining cases, including states that failed the stamina check, fail in the
            // owner's village. A visitor can still apply instant-grow help to a Growing crop.
            if(VillageObjectManager.instance.IsMyVillage)
                return false;

            if (taskStateProcessor.state_ == TaskHelper.State.Growing && Fatigue <= AccountDataStore.accountData.Stamina)
            {
                StartCoroutine_Auto(SyncInstantGrowHelp(ac));
                return true;
            }
            else
                return false; 
        }
    }

    public override void OnTouch(AvatarController ac)
    {
        // Touches are ignored while any object is being created.
        if (ObjectInCreating != null)
            return;

        Debug.LogWarning("Touched " + gameObject.name);

        if (mode == Mode.Create)
        {
            placeableWidgetController.OnMode_Create();
            return;
        }

        if (IsRedesignMode && mode == Mode.Redesign && !Disturbed)
        {
            // Selecting another crop in redesign first applies the previous crop's redesign, while
            // touching the same crop again does nothing.
            if (inRedesignObject != null)
            {
                if (inRedesignObject == this)
                    return;
                inRedesignObject.OnRedesignApply();
            }
            inRedesignObject = this;

            placeableWidgetController.OnMode_Redesign();

            SetColliderDetecter(true);
        }
        else
        {
            // if remote object is being helped by me, then i could not touch it until finished
            if (!VillageObjectManager.instance.IsMyVillage)
            {
                if (taskStateProcessor.FriendActionFlag)
                    return;
            }

            if (mode == Mode.Scheduled)
            {
                // Outside redesign, only a scheduled crop shows its timed widget.
                placeableWidgetController.StartTimedWidget();
            }
        }
    }

    public override void OnReserve()
    {
        var ev = EffectBucket.Effect_Reserve_Task(this);
        // The reserve effect is kept so that OnTask or OnReserveCancel can destroy it.
        reserveEffect = ev;

        // A visitor also reserves help, unless powder is already reserved.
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

    IEnumerator SyncPlant(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;
        mode = Mode.Tasking;

        // The watering request follows the same wait steps but without pausing the processor or
        // checking for errors.
        placeableWidgetController.OnSync_Water();
        ac.WaterTree();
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

        taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);

        // If the mode is Redesign at this point, the widget is cleared and the mode is kept;
        // otherwise the crop returns to Scheduled.
        if (mode == Mode.Redesign) {
            placeableWidgetController.OnWidget_Clear();
        } else {
            mode = Mode.Scheduled;
        }

        ac.WaterTreeDone();
    }

    protected virtual IEnumerator SyncWater(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnSync_Water();


        // The local timer is paused while the request is in flight and resumed once the reply is
        // valid.
        taskStateProcessor.Pause = true;

        ac.WaterTree();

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

        // The avatar finishes its watering animation before the error check, so it also stops on
        // failure.
        ac.WaterTreeDone();

        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }

        // A visitor's watering is simulated through OnFriendAction, while the owner takes the
        // server's new state.
        if (!VillageObjectManager.instance.IsMyVillage)
        {
            OnFriendAction(FriendAction_Type.Grow);
        }
        else
        {
            taskStateProcessor.SetState((TaskHelper.State)vilObject.obj_stat.cur_st, vilObject.RemainTick, vilObject.obj_stat.rgw, vilObject.obj_stat.rhv);
        }

        mode = Mode.Scheduled;
        RewardProcessing();
    }

    protected virtual IEnumerator SyncHarvest(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnSync_Harvest();

        taskStateProcessor.Pause = true;

        ac.HarvestCrop();

        // Total Placeable число volatile, base함수로 감싸서 한번에 처리 
        PlaceableObject.DecreasePlaceableObjectCrop();
        Debug.LogError("PlaceableObject.totalcrop-- Count = " + PlaceableObject.TotalPlaceableObjectCrop);

        // The crop count was lowered before this request is sent.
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

        Debug.LogWarning("Harvest success! remain time : " + vilObject.RemainTick);
        taskStateProcessor.Pause = false;
        ac.JobDone();

        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }

        EffectBucket.Effect_TreeCreating(this.transform.position);

        mode = Mode.Scheduled;
        // Unity's Destroy takes effect at the end of the frame, so RewardProcessing below still
        // runs.
        Destroy(this.gameObject);

        RewardProcessing();

        yield break;
    }

    protected virtual IEnumerator SyncClean(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;
        mode = Mode.Tasking;
        placeableWidgetController.OnSync_Clean();

        ac.CleanCrop();

        // Total Placeable число volatile, base함수로 감싸서 한번에 처리 
        PlaceableObject.DecreasePlaceableObjectCrop();
        Debug.LogError("PlaceableObject.totalcrop-- Count = " + PlaceableObject.TotalPlaceableObjectCrop);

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

        ac.JobDone();

        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }

        RewardProcessing();

        Debug.LogWarning("Clean success! remain time : " + vilObject.RemainTick);
        EffectBucket.Effect_Smoke(this.transform.position);
        Destroy(this.gameObject);
    }

    public override void InstantGrow(int starPrice)
    {
        StartCoroutine_Auto( SyncInstantGrow(starPrice));
    }

    IEnumerator SyncInstantGrow(int starPrice)
    {
        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;

        placeableWidgetController.OnSync_Powder();


        taskStateProcessor.Pause = true;

        // The star price computed by the widget is sent with the request.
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

        // RefreshState reads the new server state, since the mode is no longer Create.
        RefreshState();
        RewardProcessing();        

        SoundPoolManager.instance.SoundOneShot("FriendVillage_MagicPowder");

        EffectBucket.Effect_Powder(this.transform.position);
    }

    IEnumerator SyncRevive(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnSync_Revive();


        taskStateProcessor.Pause = true;

        // The avatar is optional here, because InstantRevive passes null.
        if (ac != null)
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

        if (ac != null)
            ac.JobDone();

        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }

        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }

        // The owner reloads the server state, while a visitor applies a Revive friend action
        // locally.
        if (VillageObjectManager.instance.IsMyVillage)
        {
            RefreshState();
        }
        else
        {
            OnFriendAction(FriendAction_Type.Revive);
        }

        mode = Mode.Scheduled;

        EffectBucket.Effect_Revive(this.transform.position);

        // Only the instant, avatar-less revive plays this sound.
        if (ac == null)
        {
            SoundPoolManager.instance.SoundOneShot("FriendVillage_Revive");
        }

        RewardProcessing();
    }

    IEnumerator SyncPowder(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnSync_Powder();


        taskStateProcessor.Pause = true;

        // The avatar animation starts before the powder request is sent.
        ac.Powder();

        VillageObjectManager.instance.ReqObjPowder(vilObject);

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

        // A successful powder is applied as a Powder friend action, which has no effect in the
        // owner's village.
        OnFriendAction(FriendAction_Type.Powder);

        mode = Mode.Scheduled;

        EffectBucket.Effect_Powder(this.transform.position);

        RewardProcessing();
    }

    protected virtual IEnumerator SyncRemove(AvatarController ac)
    {
        var startTime = Time.realtimeSinceStartup;

        mode = Mode.Tasking;
        placeableWidgetController.OnSync_Remove();


        // Removal lowers the crop count before the request, as harvest and clean do.
        ac.CutTree();

        // Total Placeable число volatile, base함수로 감싸서 한번에 처리 
        PlaceableObject.DecreasePlaceableObjectCrop();
        Debug.LogError("PlaceableObject.totalcrop-- Count = " + PlaceableObject.TotalPlaceableObjectCrop);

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

        // The avatar's cut animation ends before the error check, so it also stops on failure.
        ac.CutTreeDone();


        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }

        Debug.LogWarning("Clean success! remain time : " + vilObject.RemainTick);
        EffectBucket.Effect_Smoke(this.transform.position);
        // The object is destroyed only after a reply without errors.
        Destroy(this.gameObject);

        RewardProcessing();
    }


    public override void OnFriendAction(int actionType)
    {
        // Friend actions are only simulated on a visited village's copy; in the owner's village
        // nothing happens.
        if (VillageObjectManager.instance.IsMyVillage)
            return;

        // The widget is disabled before the processor changes state.
        placeableWidgetController.SetDisable();

        FriendAction_Type type = (FriendAction_Type)actionType;

        // Grow, Harvest and Revive each drive the matching processor step; every type, including
        // those, is then passed to the base class.
        if (type == FriendAction_Type.Grow)
        {
            taskStateProcessor.DoWater();
        }

        if (type == FriendAction_Type.Harvest)
        {
            taskStateProcessor.DoHarvest();
        }

        if (type == FriendAction_Type.Revive)
        {
            taskStateProcessor.DoRevive();
        }

        base.OnFriendAction(actionType);
    }

    #endregion
}
