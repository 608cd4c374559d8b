/*
 * Picks which widget sits above an animal object, at placeableObject.TopCenter, for each mode,
 * sync and task-state callback. It forwards widget button presses back to the placeable object.
 * GetData hands widgets values from taskStateProcessor and the pending friend-action list, looked
 * up by a string key. Widget changes go through SetCurrentWidget or SetCurrentTimedWidget, while
 * CurrentWidget and enableFlag are also set directly by the redesign and friend-help paths.
 */
using UnityEngine;

public class AnimalWidgetController : WidgetControllerBase
{
	/// <summary>
	/// Source of the timing and count values read by GetData and OnInstantGrow, so it must be
	/// assigned before either runs.
	/// </summary>
	public TaskStateProcessor						taskStateProcessor;

	public AnimalWidgetController()
	{
	}

	public override void OnMode_Create()
	{
		// At tutorial step 2_4 the tutorial variant of the create widget is shown;
		// PlaceableObjectAnimal advances that step once the create request succeeds.
		if(TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step2_4)
			SetCurrentWidget("VillageCreateWidget_tuto_1_4", placeableObject.TopCenter);
		else
			SetCurrentWidget("VillageCreateWidget", placeableObject.TopCenter);
	}

	public override void OnMode_CreateWait()
	{
		SetCurrentWidget("SyncCreateWidget", placeableObject.TopCenter);
	}

	public override void OnMode_RedesignWait()
	{
		// Leaves no widget showing and sets enableFlag back to true while waiting for redesign to
		// settle.
		enableFlag=true;
		CurrentWidget=null;
	}

	public override void OnMode_Redesign()
	{
		SetCurrentWidget("VillageRedesignWidget", placeableObject.TopCenter);
	}


	public override void OnMode_FriendHelpAccept(bool b)
	{
		// When true, the accept or the already-helped widget is shown depending on village
		// ownership and enableFlag is cleared; when false, the widget is removed and this
		// component is enabled.
		if(b)
		{
			if(VillageObjectManager.instance.IsMyVillage)	//내 마을이면
			{
				SetCurrentWidget("StateHelpAcceptWidget", placeableObject.TopCenter);
			}
			else	//남의 마을이면
			{
				SetCurrentWidget("StateHelpAlreadyWidget", placeableObject.TopCenter);
			}
			enableFlag=false;
		}
		else
		{
			CurrentWidget=null;
			this.enabled=true;
		}

	}

	public override void OnSync_Water()
	{
		SetCurrentWidget("SyncFeedWidget", placeableObject.TopCenter);
	}

	public override void OnSync_Harvest()
	{
		SetCurrentWidget("SyncGroomingWidget", placeableObject.TopCenter);
	}

	public override void OnSync_Clean()
	{
		SetCurrentWidget("SyncCleanWidget", placeableObject.TopCenter);
	}

	public override void OnSync_Remove()
	{
		SetCurrentWidget("SyncRemoveWidget", placeableObject.TopCenter);
	}

	public override void OnSync_Powder()
	{
		SetCurrentWidget("SyncPowderWidget", placeableObject.TopCenter);
	}


	public override void OnState_Growing()
	{
		if(!VillageObjectManager.instance.IsMyVillage)
		{
			SetCurrentWidget("StateHelpInstantGrowingWidget", placeableObject.TopCenter);
		}
		else
		{
			// With no pending friend action, the current widget is cleared before the timed grow
			// widget is set; with one pending, the current widget is left in place.
			if(placeableObject.friendActList==null)
			{
				CurrentWidget=null;
			}			
			
			SetCurrentTimedWidget("StateGrowWidget", placeableObject.TopCenter);
		}
	}

	public override void OnState_Ready()
	{
		SetCurrentWidget("StateFeedWidget", placeableObject.TopCenter);
	}
	
	public override void OnState_Harvesting()
	{
		if(!VillageObjectManager.instance.IsMyVillage)
		{
			SetCurrentWidget("StateHelpInstantGrowingWidget", placeableObject.TopCenter);
		}
		else
		{
			// Same rule as OnState_Growing, with the animal harvesting timer widget in place of
			// the grow widget.
			if(placeableObject.friendActList==null)
			{
				CurrentWidget=null;
			}
			
			SetCurrentTimedWidget("StateAnimalHarvestingWidget", placeableObject.TopCenter);
		}
	}

	public override void OnState_Fruition()
	{
		SetCurrentWidget("StateGatherWidget", placeableObject.TopCenter);
	}

	public override void OnState_Rot()
	{
		SetCurrentWidget("StateRotWidget", placeableObject.TopCenter);
	}

	public override void OnState_Removable()
	{
		SetCurrentWidget("StateRemovableWidget", placeableObject.TopCenter);
	}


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

		// The friend action list is handed to the scenario before OnFriendActionQueueRemove runs,
		// so the scenario gets the list while it is still queued.
		FriendHelpScenarioHandler.instance.StartScenario(placeableObject.friendActList);
		enableFlag = true;
		CurrentWidget=null;
		placeableObject.OnFriendActionQueueRemove();
	}
	
	public void OnHelpCancel()
	{
		Debug.Log("OnHelpCancel");

		// Cancels the pending friend action, drops it from the queue, then RefreshState reapplies
		// the object's stored state to the processor.
		placeableObject.friendActList.OnCancel();
		enableFlag = true;
		CurrentWidget = null;
		placeableObject.OnFriendActionQueueRemove();
		placeableObject.RefreshState();
	}

	public void BaseClicked()
	{
		// Reserves the task on the avatar only when the object is Scheduled and CanReserve allows
		// it; any other case goes to the object's OnTouch.
		AvatarController	ac = CharacterMoveHandler.instance.avatarController;
		
		if( (placeableObject.mode==PlaceableObject.Mode.Scheduled)
			&& placeableObject.CanReserve)
		{
			ac.ReserveTask(placeableObject);
		}
		else
		{
			placeableObject.OnTouch(ac);
		}
	}

	public void OnInstantGrow()
	{
		// Integer division gives one star per full 3600 ticks remaining, plus one: 5400 ticks
		// gives 1 + 1 = 2 stars, and 0 ticks gives 1.
		int		starPrice = 1+taskStateProcessor.StateRemainTick / 3600;

		if(starPrice>AccountDataStore.accountData.Star)	//별 부족
		{
			EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
		}
		else
		{
			placeableObject.InstantGrow(starPrice);
		}
	}


	/// <summary>
	/// Unrecognised keys fall through to return MagicConstants.SYNC_DELAY.
	/// </summary>
	public override object GetData(string name)
	{
		if(name=="MarketItem")
		{
			return placeableObject.Item;
		}

		if(name=="StateProgressRatio")
		{
			// Fraction of the current state elapsed, e.g. 30 of 120 gives 0.25.
			float result = (float)taskStateProcessor.StateProgressTime / (float)taskStateProcessor.StateTotalTime;
			return result;
		}
		else if(name=="HarvestRemainTick")
		{
			return taskStateProcessor.StateRemainTick;
		}
		else if(name=="HarvestStepInfo")
		{
			if(taskStateProcessor.MaxHarvestCount==-1)	//수확량 무한
			{
				return string.Empty;
			}
			else
			{
				// Formats as "count/max", e.g. "2/5".
				string	result = string.Empty +
					taskStateProcessor.HarvestCount + 
						"/" + 
						taskStateProcessor.MaxHarvestCount;

				return result;
			}

		}
		else if(name=="SeasonInfo")
		{
			// No unlimited case here: GrowCount and MaxGrowCount are always joined as "count/max".
			string	result = string.Empty +
				taskStateProcessor.GrowCount + 
					"/" + 
					taskStateProcessor.MaxGrowCount;

			return result;
		}
		else if(name=="GrowTime")
		{
			return taskStateProcessor.StateTotalTime;
		}
		else if(name=="HelpFriendid")
		{
			return placeableObject.friendActList.FriendId;
		}
		else if(name=="HelpExtid")
		{
			return placeableObject.friendActList.ExtId;
		}
		else if(name=="HelpFriendname")
		{
			Debug.LogWarning("HelpFriendname : " + placeableObject.friendActList.Fname);
			// A null friend name is returned as an empty string.
			return (placeableObject.friendActList.Fname==null) ? string.Empty : placeableObject.friendActList.Fname;
		}

		return MagicConstants.SYNC_DELAY;
	}
}
