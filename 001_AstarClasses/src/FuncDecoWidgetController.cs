/*
 * Picks the widget shown over the deco's top center in answer to mode and state callbacks, and
 * passes widget button presses on to the placeable object. Mode callbacks first stop the
 * SetTimedWidgetLife_ coroutine. For state callbacks, Usable shows the ready widget, NoUse clears
 * the widget, and Recharging shows a timed widget. GetData answers widget queries by name with
 * recharge progress, remaining time and friend-help details.
 */
using UnityEngine;

public class FuncDecoWidgetController : WidgetControllerBase {

    public FuncDecoStateProcessor taskStateProcessor;

    public override void OnMode_Create()
    {
        // Stopping by name ends a timed-widget coroutine that was started by that name before the
        // create widget is set.
        StopCoroutine("SetTimedWidgetLife_");
        SetCurrentWidget("VillageCreateWidget", placeableObject.TopCenter);
    }
    public override void OnMode_CreateWait()
    {
        StopCoroutine("SetTimedWidgetLife_");
        SetCurrentWidget("SyncCreateWidget", placeableObject.TopCenter);
    }
    public override void OnMode_RedesignWait()
    {
        enableFlag = true;
        StopCoroutine("SetTimedWidgetLife_");
        CurrentWidget = null;
    }
    public override void OnMode_Redesign()
    {
        StopCoroutine("SetTimedWidgetLife_");

        SetCurrentWidget("VillageRedesignWidget", placeableObject.TopCenter);
    }

    public override void OnMode_FriendHelpAccept(bool b)
    {
        // When b is true, the owner sees the accept widget and a visitor sees the already-helped
        // widget, and enableFlag is cleared. When b is false, the widget is cleared and the
        // component is enabled again.
        if (b)
        {
            if (VillageObjectManager.instance.IsMyVillage)
            {
                SetCurrentWidget("StateHelpAcceptWidget", placeableObject.TopCenter);
            }
            else
            {
                SetCurrentWidget("StateHelpAlreadyWidget", placeableObject.TopCenter);
            }
            enableFlag = false;
        }
        else //accept FriendAction
        {
            CurrentWidget = null;
            enabled = true;
        }
    }

    public override void OnSync_Use()
    {
        CurrentWidget = null;
    }

    public override void OnState_Usable()
    {
        SetCurrentWidget("StateDecoReadyWidget", placeableObject.TopCenter);
    }
    public override void OnState_NoUse()
    {
        CurrentWidget = null;
    }
    public override void OnState_Recharging()
    {
        // The current widget is cleared before the timed recharging widget replaces it.
        CurrentWidget = null;
        SetCurrentTimedWidget("StateRechargingWidget", placeableObject.TopCenter);
    }

    // object state widget only
    public void CreateApply()
    {
        placeableObject.OnCreateApply();
    }
    public void CreateRotate()
    {
        placeableObject.OnRotate();
    }
    public void CreateCancel()
    {
        placeableObject.OnCreateCancel();
    }

    public void RedesignApply()
    {
        placeableObject.OnRedesignApply();
    }
    public void RedesignRotate()
    {
        placeableObject.OnRotate();
    }
    public void RedesignSell()
    {
        placeableObject.OnRedesignSell();
    }
    public void RedesignStore()
    {
        placeableObject.OnPreserve();
    }

    public void OnHelpAccept()
    {
        Debug.Log("OnHelpAccept");
        // The help scenario is started with the object's friend action list before the object
        // leaves the friend-action queue.
        FriendHelpScenarioHandler.instance.StartScenario(placeableObject.friendActList);
        enableFlag = true;
        CurrentWidget = null;
        placeableObject.OnFriendActionQueueRemove();
    }
    public void OnHelpCancel()
    {
        Debug.Log("OnHelpCancel");
        placeableObject.friendActList.OnCancel();
        enableFlag = true;
        CurrentWidget = null;
        placeableObject.OnFriendActionQueueRemove();

        // After cancelling, the object state is applied again from the village data.
        placeableObject.RefreshState();
    }
    public void BaseClicked()
    {
        AvatarController ac = CharacterMoveHandler.instance.avatarController;
        // A tap reserves the task only when the object is Scheduled and CanReserve allows it.
        // Otherwise it falls through to a normal touch.
        if (placeableObject.mode == PlaceableObject.Mode.Scheduled &&
            placeableObject.CanReserve)
        {
            ac.ReserveTask(placeableObject);
        }
        else
        {
            placeableObject.OnTouch(ac);
        }
    }



    public override object GetData(string name)
    {
        // The progress value is the ratio from the processor and is returned boxed as a float,
        // while RemainRechargingTime is an int.
        if (name == "progress")
        {
            return taskStateProcessor.StateProgressRatio;
        }
        else if (name == "RemainRechargingTime")
        {
            return taskStateProcessor.StateRemainTick;
        }
        else if (name == "HelpFriendid")
        {
            return placeableObject.friendActList.FriendId;
        }
        else if (name == "HelpExtid")
        {
            return placeableObject.friendActList.ExtId;
        }
        else if (name == "HelpFriendname")
        {
            Debug.LogWarning("HelpFriendname : " + placeableObject.friendActList.Fname);
            // A null friend name is returned as an empty string.
            return placeableObject.friendActList.Fname == null ? string.Empty : placeableObject.friendActList.Fname;
        }
        else
        {
            
            // Any unrecognised name returns MagicConstants.SYNC_DELAY.
            return MagicConstants.SYNC_DELAY;
        }
    }
}
