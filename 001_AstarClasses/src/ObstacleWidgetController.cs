/*
 * Drives the floating widgets above an obstacle: help-accept prompts, the tutorial indicator, the
 * treasure mark and the harvest sync widget. It routes base clicks either to a task reservation or
 * to a touch. Through GetData it supplies the item, step text and friend-help details. It reads
 * the step numbers from the shared ObstacleStateProcessor.
 */
using UnityEngine;

public class ObstacleWidgetController : WidgetControllerBase
{
    public ObstacleStateProcessor taskStateProcessor;

    /// <summary>
    /// On b, the owner of the village gets the accept prompt and a visitor gets the already-helped
    /// notice, and enableFlag is cleared. Otherwise the widget is removed and the component is
    /// re-enabled.
    /// </summary>
    public override void OnMode_FriendHelpAccept(bool b)
    {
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

	public void OnFake_Indicating()
	{
        SetCurrentWidget("PlaceableIndicating_tuto", placeableObject.TopCenter);
	}

	public void OnState_TreasureMark()
	{
		SetCurrentWidget("StateTreasureBoxWidget", placeableObject.TopCenter);
	}

	public override void OnSync_Harvest()
	{
		// StopCoroutine by string only stops a coroutine that was started by that same name. It
		// runs before the sync widget is shown.
		StopCoroutine("SetTimedWidgetLife_");
		SetCurrentWidget("SyncHarvestWidget", placeableObject.TopCenter);
	}

    public void BaseClicked()
    {
        Debug.LogWarning("ObstacleObject widget base Clicked");
		AvatarController ac = CharacterMoveHandler.instance.avatarController;
        // A click reserves the task only while the object is Scheduled and CanReserve allows it;
        // every other case falls through to a plain touch.
        if (placeableObject.mode == PlaceableObject.Mode.Scheduled && placeableObject.CanReserve)
        {
            ac.ReserveTask(placeableObject);
        }
		else
		{
			placeableObject.OnTouch(ac);
		}
    }
    /// <summary>
    /// Accepting starts the friend-help scenario with the queued action list. Both accept and
    /// cancel restore enableFlag, drop the widget and remove the object from the friend-action
    /// queue.
    /// </summary>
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
        // Only cancel refreshes state, redrawing the object from its current data after the help
        // list is cancelled.
        placeableObject.RefreshState();
    }

	/// <summary>
	/// Unknown names fall through to the final return, which gives the sync delay constant instead
	/// of null.
	/// </summary>
	public override object GetData(string name)
	{
		if(name == "MarketItem")
		{
			return placeableObject.Item;
		}
		if(name == "HarvestStepInfo")
		{
			// Builds text such as "2/3" from the current step and the harvest limit.
			string ret = string.Empty;
			ret += taskStateProcessor.CurrentStep;
			ret += "/";
            ret += taskStateProcessor.LimitHarvest;
			return ret;
		}
        if (name == "HelpFriendid")
        {
            return placeableObject.friendActList.FriendId;
        }
        if (name == "HelpExtid")
        {
            return placeableObject.friendActList.ExtId;
        }
        if (name == "HelpFriendname")
        {
            Debug.LogWarning("HelpFriendname : " + placeableObject.friendActList.Fname);
            // A null friend name is turned into an empty string so callers never receive null for
            // this key.
            return placeableObject.friendActList.Fname == null ? string.Empty : placeableObject.friendActList.Fname;
        }
		
		return MagicConstants.SYNC_DELAY;
	}
}
