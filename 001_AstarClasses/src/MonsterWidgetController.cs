/*
 * Chooses which state widget floats above a monster's placed object and answers the widgets' data
 * requests. Clicks on the widget base either reserve a task for the player's avatar or pass the
 * touch on to the object. The friend-help callbacks start or cancel the pending friend action,
 * then clear the widget and re-enable the controller.
 */
using UnityEngine;

public class MonsterWidgetController : WidgetControllerBase {

    public MonsterDisplay monsterDisplay;
    public ObstacleStateProcessor taskStateProcessor;

    public override void OnMode_FriendHelpAccept(bool b)
    {
        // Only the village's owner gets the accept widget, and enableFlag stays off while either
        // help widget is shown.
        if (b == true)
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
        else
        {
            CurrentWidget = null;
            enableFlag = true;
        }
    }

    public void OnState_Monster()
    {
        SetCurrentWidget("StateMonsterWidget", placeableObject.TopCenter);
    }

    public void OnSync_Monster()
    {
        SetCurrentWidget("SyncMonsterWidget", placeableObject.TopCenter);
    }

    public void BaseClicked()
    {
        Debug.LogWarning("MonsterObject widget base Clicked");
        AvatarController ac = CharacterMoveHandler.instance.avatarController;
        // Reserving needs the object to be in Scheduled mode and to allow reservation; otherwise
        // the click is handled as a touch.
        if (placeableObject.mode == PlaceableObject.Mode.Scheduled && placeableObject.CanReserve == true)
        {
            ac.ReserveTask(placeableObject);
        }
        else
        {
            placeableObject.OnTouch(ac);
        }
    }

    public void OnHelpAccept()
    {
        Debug.Log("OnHelpAccept");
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
       
        // Only the cancel path refreshes the object's state after dropping the friend action.
        placeableObject.RefreshState();
    }

    public override object GetData(string name)
    {
        if (name == "HpRemain")
        {
            // Remaining share as a fraction: 3 of 4 left gives 0.75. Because this is float
            // division, a zero limit yields infinity or NaN rather than an exception.
            float remain_p = (float)taskStateProcessor.RemainHarvest / (float)taskStateProcessor.LimitHarvest;
            return remain_p;
        }
        if (name == "HelpFriendid")
        {
            return placeableObject.friendActList.FriendId;
        }
        if (name == "HelpExtid")
        {
            Debug.LogWarning("HelpExtid : " + placeableObject.friendActList.ExtId);
            return placeableObject.friendActList.ExtId;
        }
        if (name == "HelpFriendname")
        {
            Debug.LogWarning("HelpFriendname : " + placeableObject.friendActList.Fname);
            return placeableObject.friendActList.Fname == null ? string.Empty : placeableObject.friendActList.Fname;
        }
        
        // Any key not matched above falls through to the sync delay constant.
        return MagicConstants.SYNC_DELAY;
    }
}
