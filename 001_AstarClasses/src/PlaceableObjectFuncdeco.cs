/*
 * Placeable object for functional and plain decorations that links the server village record to
 * FuncDecoStateProcessor and DecoDisplay. SetStateFake maps the record's status onto a processor
 * state. Placement and use run as coroutines that set mode to Tasking, wait a minimum time, set
 * Pending and poll vilObject.IsValid. They then either handle a reported error or apply the new
 * state and go back to Scheduled. CanReserve and OnTouch decide what a tap does from village
 * ownership, redesign mode and the current state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// from GeneraItem iid
public class PlaceableObjectFuncdeco : PlaceableObject {

    public FuncDecoStateProcessor taskStateProcessor;

    public override int GetTaskState()
    {
        return (int)taskStateProcessor.state_;
    }
    public override float TaskSyncTime
    {
        get
        {
            // Invariant culture makes a value like "1.5" parse the same way whatever the device
            // locale.
            return float.Parse(Item.database("AniDuration"), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
    public override GameObject TopCenter
    {
        get
        {
            DecoDisplay dd = placeableDisplayObject.GetComponent<DecoDisplay>();
            return dd.TopCenter;
        }
    }

    public override bool CanReserve
    {
        get
        {
            // General blockers come first: a playing help scenario, an object being created, a
            // disturbed object or redesign mode.
            if (FriendHelpScenarioHandler.instance.IsPlaying)
            {
                return false;
            }
            if (PlaceableObject.ObjectInCreating != null)
            {
                return false;
            }
            if (Disturbed)
            {
                return false;
            }
            if (PlaceableObject.IsRedesignMode)
            {
                return false;
            }
            if (!VillageObjectManager.instance.IsMyVillage)
            {
                Debug.LogWarning("Asking deco help enable " + taskStateProcessor.FriendActionFlag + " " + RemainPowder);
                if (friendActList != null)
                {
                    return false;
                }
                if (taskStateProcessor.FriendActionFlag)
                {
                    return false;
                }
                AvatarController ac = CharacterMoveHandler.instance.avatarController;
                // A visitor needs help left after the help already reserved, so 3 remaining with 3
                // reserved returns false.
                if (AccountDataStore.accountData.RemainHelp_display - ac.ReservedHelpNum <= 0)
                {
                    return false;
                }
                Debug.LogWarning("Asking deco help enable22222  " + taskStateProcessor.state_);
                return taskStateProcessor.state_ == FDecoHelper.State.Usable;
            }
            else
            {
                if (friendActList != null)
                {
                    return false;
                }
                Debug.LogWarning("Asking deco Use enable");
                return taskStateProcessor.state_ == FDecoHelper.State.Usable;
            }
        }
    }

    private void SetStateFake(VilObject vo)
    {
        // cur_st 1 means NoUse. Otherwise rtick 0 means Usable, and a nonzero rtick means
        // Recharging with that many ticks left; for example rtick 30 gives Recharging(30).
        if (vo.obj_stat.cur_st == 1)
        {
            taskStateProcessor.SetState(FDecoHelper.State.NoUse, 0);
            return;
        }

        if (vo.obj_stat.rtick == 0)
        {
            taskStateProcessor.SetState(FDecoHelper.State.Usable, 0);
        }
        else
        {
            taskStateProcessor.SetState(FDecoHelper.State.Recharging, vo.obj_stat.rtick);
        }
    }

    public override void OnLoad(VilObject _vilObject, GeneralItem item)
    {
        // 아이템별로 완료 시간이 다름.

        base.OnLoad(_vilObject, item);

        // The processor is reset after the base load, and no state is set here. A nonzero
        // friendAction moves it to NoUse through OnFriendAction and DoUse.
        taskStateProcessor.Initialize();
        taskStateProcessor.Item = Item;

        

        if (vilObject.friendAction != 0)
        {
            Debug.LogWarning("Deco friendAction : " + vilObject.friendAction);
            OnFriendAction(vilObject.friendAction);
        }

        
    }
    public override void OnCreate(GeneralItem _item)
    {
        // offline
        taskStateProcessor.Initialize();
        taskStateProcessor.Item = _item;

        base.OnCreate(_item);
    }

    public override void OnCreateApply()
    {
        base.OnCreateApply();

        StartCoroutine_Auto(OnCreateApply_());
        SetColliderDetecter(false);

        // An item from the store is taken out of the bag. One from anywhere but the market costs
        // one budget. OneMore is skipped only when a store item's TakeOff returned less than 1.
        int addNum = 0;
        if (item.space == InvSpace.Store)
        {
            addNum = BagsInventory.instance.TakeOff(item.iid);
        }
        else if (item.space != InvSpace.Market)
        {
            item.budget--;
        }

        if (item.space == InvSpace.Store && addNum < 1)
        {
            return;
        }
        OneMore();
    }

    IEnumerator OnCreateApply_()
    {
        float startTime = Time.realtimeSinceStartup;
        mode = PlaceableObject.Mode.Tasking;
        placeableWidgetController.OnMode_CreateWait();
        vilObject = VillageObjectManager.instance.CreateObject(this, item, DragConstants.Real2Grid(gameObject.transform.position.x, gameObject.transform.position.z), rotateNum);
        // Waits at least SYNC_DELAY seconds of real time even if the reply is already there, and
        // only then starts polling for validity.
        while (Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
        {
            yield return 0;
        }

        mode = PlaceableObject.Mode.Pending;

        while (vilObject.IsValid == false)
        {
            yield return 0;
        }

        if (vilObject.reply.errorReported)
        {
            // If the server reports an error, the widget is cleared and the new object is
            // destroyed.
            placeableWidgetController.OnWidget_Clear();
            Destroy(gameObject);
            yield break;
        }

        // The starting state comes from the server's reply for the new object.
        SetStateFake(vilObject);


        EffectBucket.Effect_TreeCreating(transform.position);
        SoundPoolManager.instance.SoundOneShot("Village_CreatingObject");
        mode = PlaceableObject.Mode.Scheduled;

        CheckDisturbed();
        RewardProcessing();
    }

    public override void SetPause(bool b)
    {
        taskStateProcessor.Pause = b;
    }

    public override void OnRedesign()
    {
        base.OnRedesign();
    }

    public override void OnRedesignCancel()
    {
        // Cancelling a redesign merges the model again and drops the redesign widget and collider
        // detection.
        placeableDisplay.SetCombine(true);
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
        PlaceableObject.inRedesignObject = null;
        placeableWidgetController.OnWidget_Clear();
        mode = PlaceableObject.Mode.Redesign;

        EffectBucket.Effect_TreeCreating(transform.position);

        yield break;
    }
    public override void RefreshState()
    {
        // While the object is still being created, the display only makes sure the model exists.
        // In any other mode the server status is applied again.
        if (mode == PlaceableObject.Mode.Create)
        {
            placeableDisplay.OnState_None();
        }
        else 
        {
            SetStateFake(vilObject);
        }
        
    }

    public override bool OnTask(AvatarController ac)
    {
        Debug.LogWarning("OnTask Deco : " + Item.FileName + " ResourceType : " + Item.database("ResourceType"));

        // Only a Scheduled object accepts a task, and any reserve effect is removed first.
        if (mode != PlaceableObject.Mode.Scheduled)
        {
            return false;
        }
        OnReserveCancel();

        // A functional deco in Usable starts the synced use and returns true. A plain decoration
        // with ResourceType "2" starts its use on the display directly but still returns false.
        if (item.type == MainType.FunctionalityDeco && taskStateProcessor.state_ == FDecoHelper.State.Usable)
        {
            StartCoroutine_Auto(SyncUse(ac));
            return true;
        }
        else if (item.type == MainType.Decoration && item.database("ResourceType") == "2")
        {
            placeableDisplayObject.SendMessage("StartUse", ac);
        }

        return false;
    }

    public override void OnTouch(AvatarController ac)
    {

        // Taps are ignored while any object is being created.
        if (PlaceableObject.ObjectInCreating != null)
        {
            return;
        }
        if (VillageObjectManager.instance.IsMyVillage)
        {
            Debug.LogWarning("Touched 1 " + gameObject.name);
            if (mode == PlaceableObject.Mode.Create)
            {
                //내마을에서 설치아직 안할땐 한번 터치로.
                placeableWidgetController.OnMode_Create();
                return;
            }
            Debug.LogWarning("Touched 2 " + gameObject.name);
            // In the player's own village redesign mode, tapping another object first applies the
            // redesign of the one already selected. This object is then selected, its model is
            // separated and its collider detection is turned on.
            if (PlaceableObject.IsRedesignMode && mode == PlaceableObject.Mode.Redesign && !Disturbed)
            {
                //이미 듣고있는 오브젝트라면
                if (ac.TaskingNonFuncDeco == this)
                {
                    return;
                }

                if (PlaceableObject.inRedesignObject != null)
                {
                    if (PlaceableObject.inRedesignObject == this)
                    {
                        return;
                    }
                    PlaceableObject.inRedesignObject.OnRedesignApply();
                }

                PlaceableObject.inRedesignObject = this;
                placeableDisplay.SetCombine(false);
                placeableWidgetController.OnMode_Redesign();
                SetColliderDetecter(true);
                Debug.LogWarning("Touched 4 " + gameObject.name);
                return;
            }
        }




        Debug.LogWarning("Touched 5 " + gameObject.name);
        // Plain decorations go to the avatar in any village. A functional deco in a friend's
        // village does nothing further, and one in the own village shows its timed widget only
        // when Scheduled.
        if (Item.type == MainType.Decoration)
        {
            
            ac.TouchNonFuncDeco(this);
            Debug.LogWarning("Touched 6 " + gameObject.name);
            return;
        }

        if (!VillageObjectManager.instance.IsMyVillage)
        {
            return;
        }

        if (mode == PlaceableObject.Mode.Scheduled)
        {
            placeableWidgetController.StartTimedWidget();
        }
    }

    public override void OnReserve()
    {
        GameObject effRsv = EffectBucket.Effect_Reserve_Task(this);
        // The effect is stored so OnReserveCancel can destroy it.
        reserveEffect = effRsv;
    }

    public override void OnReserveCancel()
    {
        if (reserveEffect != null)
        {
            Destroy(reserveEffect);
            reserveEffect = null;
        }
    }

    IEnumerator SyncUse(AvatarController ac)
    {

        float startTime = Time.realtimeSinceStartup;
        mode = PlaceableObject.Mode.Tasking;
        placeableWidgetController.OnSync_Use();

        // The use animation starts on the display and the server use request goes out in the same
        // step.
        placeableDisplayObject.SendMessage("StartUse", ac);

        VillageObjectManager.instance.UseDeco(vilObject);

        float AniDuration = float.Parse(Item.database("AniDuration"), System.Globalization.CultureInfo.InvariantCulture);

        // The avatar stays in use for AniDuration real seconds, and then StopUse runs before the
        // reply is checked.
        while (Time.realtimeSinceStartup - startTime < AniDuration)
        {
            yield return 0;
        }

        placeableDisplayObject.SendMessage("StopUse", ac);
        mode = PlaceableObject.Mode.Pending;

        // Waits one more frame before polling the reply for validity.
        yield return 0;

        while (vilObject.IsValid == false)
        {
            yield return 0;
        }

        if (vilObject.reply.errorReported)
        {
            ErrorReportedProcess();
            yield break;
        }

        // In a friend's village the use counts as a friend action, which moves the processor to
        // NoUse. In the player's own village the server's new status is applied.
        if (!VillageObjectManager.instance.IsMyVillage)
        {
            OnFriendAction(FriendAction_Type.UseDeco);
        }
        else
        {
            SetStateFake(vilObject);
        }
        mode = PlaceableObject.Mode.Scheduled;

        RewardProcessing();
    }



    public override void OnFriendAction(int actionType)
    {
        // The widget is disabled and the processor marked and moved to NoUse before the base
        // handles the action.
        placeableWidgetController.SetDisable();
        FriendAction_Type fat = (FriendAction_Type)actionType;
        taskStateProcessor.DoUse();
        base.OnFriendAction(actionType);
    }
}
