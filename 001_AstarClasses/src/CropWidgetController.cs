/*
 * Chooses which widget a crop shows above its top centre for each mode, sync step and growth
 * state, and sends widget button presses back to the placeable object. The OnMode_, OnSync_ and
 * OnState_ overrides pick a widget by name. Several of them also switch between a tutorial
 * variant, or between the owner's village and a visited one. Button handlers forward to
 * placeableObject, or to the avatar when a task is reserved. GetData answers widget queries by
 * key, reading placeableObject and the shared taskStateProcessor. enableFlag and CurrentWidget are
 * shared state that the help and redesign paths reset.
 */
using UnityEngine;
using C5;

public class CropWidgetController : WidgetControllerBase
{
    public TaskStateProcessor taskStateProcessor;

    public override void OnMode_Create()
    {
        // During tutorial step 1_3 the tutorial variant of the create widget is shown, and the
        // return keeps the normal widget from replacing it.
        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step1_3)
        {
            SetCurrentWidget("VillageCreateWidget_tuto_1_4", placeableObject.TopCenter);
            return;
        }

        SetCurrentWidget("VillageCreateWidget", placeableObject.TopCenter);
    }

    public override void OnMode_CreateWait()
    {
        // The string overload of StopCoroutine only stops coroutines that were started under that
        // same method name.
        StopCoroutine("SetTimedWidgetLife_");
        SetCurrentWidget("SyncCreateWidget", placeableObject.TopCenter);
    }

    public override void OnMode_RedesignWait()
    {
        // Redesign wait shows no widget and sets enableFlag back to true.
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
        // When b is true, the owner sees the accept widget and a visitor sees the "already"
        // widget, and enableFlag is cleared. When b is false, the widget is removed and the
        // component's own enabled flag is set, not enableFlag.
        if (b)
        {
            if (VillageObjectManager.instance.IsMyVillage)
                SetCurrentWidget("StateHelpAcceptWidget", placeableObject.TopCenter);
            else
                SetCurrentWidget("StateHelpAlreadyWidget", placeableObject.TopCenter);
            enableFlag = false;
        }
        else
        {
            CurrentWidget = null;
            enabled = true;
        }
    }

    public override void OnSync_Water()
    {
        SetCurrentWidget("SyncWaterWidget", placeableObject.TopCenter);
    }
    public override void OnSync_Harvest()
    {
        SetCurrentWidget("SyncHarvestWidget", placeableObject.TopCenter);
    }

    public override void OnSync_Clean()
    {
        SetCurrentWidget("SyncCleanWidget", placeableObject.TopCenter);
    }

    public override void OnSync_Revive()
    {
        SetCurrentWidget("SyncReviveWidget", placeableObject.TopCenter);
    }

    public override void OnSync_Powder()
    {
        SetCurrentWidget("SyncPowderWidget", placeableObject.TopCenter);
    }

    public override void OnState_Growing()
    {
        // In a visited village a growing crop offers instant-grow help instead of the harvesting
        // timer.
        if(!VillageObjectManager.instance.IsMyVillage)
        {
            SetCurrentWidget("StateHelpInstantGrowingWidget", placeableObject.TopCenter);
            return;
        }

        // The widget is cleared only when no friend action is pending; the timed widget is set in
        // both cases.
        if(placeableObject.friendActList == null)
        {
            CurrentWidget = null;
        }

        SetCurrentTimedWidget("StateHarvestingWidget", placeableObject.TopCenter);
    }

    public override void OnState_Ready()
    {
        SetCurrentWidget("StateReadyWidget", placeableObject.TopCenter);
    }

    public override void OnState_Harvesting()
    {
        CurrentWidget = null;
    }

    public override void OnState_Fruition()
    {
        // Tutorial step 1_5 gets its own fruition widget; the return skips the normal one.
        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step1_5)
        {
            SetCurrentWidget("StateFruitionWidget_tuto_1_5", placeableObject.TopCenter);
            return;
        }
        SetCurrentWidget("StateFruitionWidget", placeableObject.TopCenter);
    }

    public override void OnState_Rot()
    {
        // Only the owner gets the rot widget that offers a choice.
        if(VillageObjectManager.instance.IsMyVillage)
            SetCurrentWidget("StateRotSelectWidget", placeableObject.TopCenter);
        else
            SetCurrentWidget("StateRotWidget", placeableObject.TopCenter);
    }

    public override void OnState_Removable()
    {
        SetCurrentWidget("StateRemovableWidget", placeableObject.TopCenter);
    }



    /* Button Events */

    public void CreateApply()
    {
        // Each button handler below forwards straight to the matching placeableObject method.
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

        // The friend action list is handed to the scenario before OnFriendActionQueueRemove runs,
        // then the widget is cleared and enableFlag is restored.
        FriendHelpScenarioHandler.instance.StartScenario(placeableObject.friendActList);

        enableFlag = true;
        CurrentWidget = null;
        placeableObject.OnFriendActionQueueRemove();
    }

    public void OnHelpCancel()
    {
        Debug.Log("OnHelpCancel");

        // After cancelling, RefreshState redraws the crop from its stored server state.
        placeableObject.friendActList.OnCancel();

        enableFlag = true;
        CurrentWidget = null;
        placeableObject.OnFriendActionQueueRemove();

        placeableObject.RefreshState();
    }

    public void BaseClicked()
    {
        Debug.LogWarning("CropObject widget base Clicked");

        var ac = CharacterMoveHandler.instance.avatarController;

        // A scheduled, reservable crop is queued on the avatar. In every other case the touch goes
        // through OnTouch, which for example opens the create or redesign widget in those modes.
        if (placeableObject.mode == PlaceableObject.Mode.Scheduled && placeableObject.CanReserve)
        {
            ac.ReserveTask(placeableObject);
        }
        else
        {
            placeableObject.OnTouch(ac);
        }
    }


    /* instant revive */
    public void OnClickRevive()
    {
        // The revive price is read from the item's "ReviveStarDust" entry, and int.Parse throws if
        // that entry is not numeric. An equal balance is enough. For example, price 10 with Star
        // 10 revives, while Star 9 opens the Special market page.
        if (int.Parse(placeableObject.Item.database("ReviveStarDust")) > AccountDataStore.accountData.Star)
        {
            EventBroadCaster.instance.RefMainUI.OpenEvenPage_market(MarketCategory.Special);
        }
        else
        {            
			PlaceableObjectCrop po = placeableObject.GetComponent<PlaceableObjectCrop>();
			po.InstantRevive();
        }
    }

    public void OnInstantGrow()
    {
        // Integer division by 3600 rounds down, so the price is at least 1. For example, 0
        // remaining gives 1, 3599 gives 1 and 7199 gives 1 + 1 = 2.
        int starPrice = 1 + taskStateProcessor.StateRemainTick / 3600;

        if (starPrice > AccountDataStore.accountData.Star)
        {
            EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
        }
        else
        {
            placeableObject.InstantGrow(starPrice);
        }
    }

    public override object GetData(string name)
    {
        if (name == "po") //placeableObject
        {
            return placeableObject;
        }
        else if (name == "MarketItem")
        {
            return placeableObject.Item;
        }
        else if (name == "SeasonInfo")
        {
            // Builds a string such as "3/5" from the harvest count and its maximum.
            var seasonInfo = string.Empty + taskStateProcessor.HarvestCount + "/" + taskStateProcessor.MaxHarvestCount;
            return seasonInfo;
        }
        else if (name == "StateProgressRatio")
        {
            // Both values are cast to float, so a StateTotalTime of 0 yields infinity or NaN
            // rather than throwing.
            return (float)taskStateProcessor.StateProgressTime / (float)taskStateProcessor.StateTotalTime;
        }
        else if (name == "HarvestStepInfo")
        {
            return "1/1";
        }
        else if (name == "HarvestRemainTick")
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

        // Any key not matched above returns MagicConstants.SYNC_DELAY, boxed.
        return MagicConstants.SYNC_DELAY;
    }
}
