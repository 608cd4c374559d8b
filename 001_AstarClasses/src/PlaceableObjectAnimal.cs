/*
 * Runs an animal (or crop) on the village grid: decides which actions the player may take from the
 * task state, village ownership and stamina, and performs each one as a coroutine. Each coroutine
 * sets mode to Tasking, pauses taskStateProcessor, sends a request through VillageObjectManager,
 * and waits at least SYNC_DELAY seconds. It then waits in Pending until vilObject.IsValid, applies
 * the reply (or the local friend action) and returns to Scheduled. mode is the shared state that
 * OnTask, OnTouch and the widget controller's reserve check read, so an action can start only from
 * Scheduled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaceableObjectAnimal : PlaceableObject
{
	public TaskStateProcessor						taskStateProcessor;


	/// <summary>
	/// Exposes the processor's state enum as its integer value.
	/// </summary>
	public override int GetTaskState()
	{
		return (int)taskStateProcessor.state_;
	}





	public override bool CanReserve
	{
		get
		{
			// Any running friend-help scenario, object being placed, disturbed position or
			// redesign mode blocks reservation before ownership is considered.
			if(FriendHelpScenarioHandler.instance.IsPlaying)
			{
				return false;
			}
			else if(ObjectInCreating!=null)	//배치중인 거 있으면 return false;
			{
				return false;
			}
			else if(Disturbed)
			{
				return false;
			}
			else if(PlaceableObject.IsRedesignMode)
			{
				return false;
			}

			if(!VillageObjectManager.instance.IsMyVillage)	//남의 마을이면
			{
				if(friendActList!=null)	//이미 요청중이면
				{
					return false;
				}
				else if(taskStateProcessor.FriendActionFlag)	//이미 요청중이면
				{
					return false;
				}
				else 
				{
					AvatarController	ac = CharacterMoveHandler.instance.avatarController;
					// Remaining help minus help already reserved must stay positive: with 3
					// remaining and 3 reserved the result is 0, so nothing more can be reserved.
					if((AccountDataStore.accountData.RemainHelp_display - ac.ReservedHelpNum) <= 0)
					{
						return false;
					}
				}
				
				return
					taskStateProcessor.state_==TaskHelper.State.Ready
					|| taskStateProcessor.state_==TaskHelper.State.Fruition
					|| taskStateProcessor.state_==TaskHelper.State.Growing
					|| taskStateProcessor.state_==TaskHelper.State.Harvesting;
			}
			else	//내 마을이면
			{
				// In the player's own village, Ready, Fruition, Rot and Removable can be reserved;
				// Growing and Harvesting cannot.
				if(friendActList!=null)	//이미 요청중이면
				{
					return false;
				}
				else if(taskStateProcessor.state_==TaskHelper.State.Ready)
					return true;
				else if (taskStateProcessor.state_==TaskHelper.State.Fruition)
					return true;
				else if (taskStateProcessor.state_==TaskHelper.State.Rot || taskStateProcessor.state_==TaskHelper.State.Removable)
					return true;
				
				return false;
			}
		}
	}

	//Object Initialize
	public override void OnLoad(VilObject _vilObject, GeneralItem item)
	{
		// base.OnLoad runs first, then the processor is reset and given Item, and a stored friend
		// action other than None is replayed locally.
		base.OnLoad(_vilObject, item);
		taskStateProcessor.Initialize();
		taskStateProcessor.Item = Item;

		if(vilObject.friendAction!=(int)FriendAction_Type.None)
		{
			OnFriendAction(vilObject.friendAction);
		}
	}

	public override void OnCreate(GeneralItem _item)
	{
		// The processor is reset and given the new item before base.OnCreate runs.
		taskStateProcessor.Initialize();
		taskStateProcessor.Item = _item;

		base.OnCreate(_item);
	}

	public override void OnCreateApply()
	{
		base.OnCreateApply();

		StartCoroutine_Auto(OnCreateApply_());
		SetColliderDetecter(false);

		// Store items are taken from the bag and stop here if fewer than one came back; Market
		// items change no count; other items lose one budget. Every case except the empty store
		// then calls OneMore.
		int quan = 0;

		if(item.space==InvSpace.Store)
		{
			quan = BagsInventory.instance.TakeOff(item.iid);
		}
		else if(item.space!=InvSpace.Market)
		{
			--item.budget;
		}

		if(item.space==InvSpace.Store && quan<1)
			return;

		OneMore();
	}

	private IEnumerator OnCreateApply_()
	{
		// realtimeSinceStartup is not affected by Time.timeScale, so the wait lasts the same
		// whatever the game speed.
		float startTime=Time.realtimeSinceStartup;
		mode = Mode.Tasking;
		placeableWidgetController.OnMode_CreateWait();

		vilObject = VillageObjectManager.instance.CreateObject (this, item, 
		                                                        DragConstants.Real2Grid(gameObject.transform.position.x,
		                                                                                gameObject.transform.position.z),
		                                                        rotateNum);
		// Keeps the object in Tasking for at least SYNC_DELAY seconds, however fast the reply
		// arrives.
		while(Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode= Mode.Pending;

		while(vilObject.IsValid==false)
		{
			yield return 0;
		}

		// A failed create removes the widget and destroys the object.
		if(vilObject.reply.errorReported)
		{
			placeableWidgetController.OnWidget_Clear();
			Destroy(gameObject);
			yield break;
		}

		// Reply fields feed the processor: current state, remaining ticks, then rgw and rhv.
		taskStateProcessor.SetState( (TaskHelper.State)vilObject.obj_stat.cur_st,
		                             vilObject.RemainTick,
		                             vilObject.obj_stat.rgw,
		                             vilObject.obj_stat.rhv);
		EffectBucket.Effect_TreeCreating(transform.position);
		PlayAnimalCreatingSound();

		// Advances tutorial step 2_4, which AnimalWidgetController checks to choose its create
		// widget.
		TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step2_4);

		mode = Mode.Scheduled;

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

	/// <summary>
	/// Does not call base: it recombines the display, switches the widget to RedesignWait and turns
	/// the collider detector off.
	/// </summary>
	public override void OnRedesignCancel()
	{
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

	public override void InstantGrowHelp()
	{
		AvatarController	ac = CharacterMoveHandler.instance.avatarController;
		StartCoroutine_Auto(SyncInstantGrowHelp(ac));
	}

	/// <summary>
	/// Used from OnTask in a friend's village for Growing or Harvesting objects, and through
	/// InstantGrowHelp.
	/// </summary>
	private IEnumerator SyncInstantGrowHelp(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;
		mode = Mode.Tasking;
		//애니메이션 취소 -> 가루뿌리기
		ac.Powder();

		placeableWidgetController.OnSync_Powder();
		taskStateProcessor.Pause = true;

		VillageObjectManager.instance.ReqObjHelp(vilObject);
		while(Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while(vilObject.IsValid==false)
		{
			yield return 0;
		}
		//마법가루 뿌리기
		taskStateProcessor.Pause = false;
		OnFriendAction(FriendAction_Type.InstantHelp);
		mode = Mode.Scheduled;

		RewardProcessing();

		ac.JobDone();
		EffectBucket.Effect_Powder(transform.position);
	}

	public override void InstantGrow(int starPrice)
	{
		StartCoroutine_Auto(SyncInstantGrow(starPrice));
	}

	private IEnumerator SyncInstantGrow(int starPrice)
	{
		float startTime = Time.realtimeSinceStartup;
		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Powder();
		taskStateProcessor.Pause = true;

		// The star price computed by AnimalWidgetController.OnInstantGrow is sent with the
		// request.
		VillageObjectManager.instance.ReqObjInstantGrow(vilObject, starPrice);

		while(Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode = Mode.Pending;
		while(vilObject.IsValid==false)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		mode = Mode.Scheduled;

		// The new state comes from vilObject through RefreshState instead of a direct SetState.
		RefreshState();
		RewardProcessing();
		SoundPoolManager.instance.SoundOneShot("FriendVillage_MagicPowder");
		EffectBucket.Effect_Powder(transform.position);
	}

	public override void RefreshState()
	{
		// An object still being placed has no stored state yet, so only the None display is shown.
		if(mode==Mode.Create)
		{
			placeableDisplay.OnState_None();
			return;
		}

		taskStateProcessor.SetState( (TaskHelper.State)vilObject.obj_stat.cur_st,
		                             vilObject.RemainTick,
		                             vilObject.obj_stat.rgw,
		                             vilObject.obj_stat.rhv);
	}

	public override bool OnTask(AvatarController ac)
	{
		Debug.LogWarning("OnTask");

		//작업가능할때만
		if(mode!=Mode.Scheduled)
		{
			return false;
		}

		if(reserveEffect!=null)
		{
			Destroy(reserveEffect);
			reserveEffect=null;
		}
		SoundPoolManager.instance.SoundOneShotAnimal(this);
		// Ready, Fruition and Removable need Fatigue within the player's Stamina; cleaning a Rot
		// object has no stamina check.
		if(taskStateProcessor.state_==TaskHelper.State.Ready
			&& Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncWater(ac));
			return true;
		}
		else if(taskStateProcessor.state_==TaskHelper.State.Fruition
			&& Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncHarvest(ac));
			return true;
		}
		else if(taskStateProcessor.state_==TaskHelper.State.Rot)
		{
			StartCoroutine_Auto(SyncClean(ac));
			return true;
		}
		else if(taskStateProcessor.state_==TaskHelper.State.Removable
			&& Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncRemove(ac));
			return true;
		}
		else if(VillageObjectManager.instance.IsMyVillage)	//내 마을이면 돌 안날림
		{
			return false;
		}
		else if(taskStateProcessor.state_==TaskHelper.State.Growing
			&& Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncInstantGrowHelp(ac));
			return true;
		}
		else if(taskStateProcessor.state_==TaskHelper.State.Harvesting
			&& Fatigue <= AccountDataStore.accountData.Stamina)
		{
			StartCoroutine_Auto(SyncInstantGrowHelp(ac));
			return true;
		}

		return false;
	}





	public override void OnTouch(AvatarController ac)
	{
		// While another object is being placed, touches are ignored entirely.
		if(ObjectInCreating!=null)	//배치중인 거 있으면 return;
			return;

		Debug.LogWarning("Touched " + gameObject.name);
		SoundPoolManager.instance.SoundOneShotAnimal(this);

		if(mode==Mode.Create)	//배치 가능해지면
		{
			placeableWidgetController.OnMode_Create();
		}
		else if(IsRedesignMode && mode==Mode.Redesign && !Disturbed)	//재배치 가능해지면
		{
			// Only one object is redesigned at a time: touching the same object does nothing, and
			// touching another applies the previous object's redesign first.
			if(PlaceableObject.inRedesignObject!=null)
			{
				if(PlaceableObject.inRedesignObject==this)
				{
					return;
				}
				
				PlaceableObject.inRedesignObject.OnRedesignApply();
			}
			
			PlaceableObject.inRedesignObject=this;
			placeableDisplay.SetCombine(false);
			placeableWidgetController.OnMode_Redesign();
			
			SetColliderDetecter(true);
		}
		else if(!VillageObjectManager.instance.IsMyVillage
		        && taskStateProcessor.FriendActionFlag)	//이미 요청중이면
		{
		}
		else if(mode==Mode.Scheduled)
		{
			// A Scheduled object shows its timed widget on touch.
			placeableWidgetController.StartTimedWidget();
		}

	}

	public override void OnReserve()
	{
		GameObject effect = EffectBucket.Effect_Reserve_Task(this);
		reserveEffect = effect;
		// Reserving in a friend's village also reserves help powder unless PowderReserved is
		// already set.
		if(VillageObjectManager.instance.IsMyVillage==false)	//남의 마을이면 예약할 때 마법가루 보내기
		{
			if(!PowderReserved)
				ReserveHelp();
		}
	}
	
	public override void OnReserveCancel()
	{
		// Cancelling removes the reserve marker and releases any reserved help powder.
		if(reserveEffect!=null)
		{
			Destroy(reserveEffect);
			reserveEffect=null;
		}
		CancelHelpPowder();
	}
    
    IEnumerator SyncWater(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;
		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Water();

		taskStateProcessor.Pause = true;
		// The display object must carry an AnimalDisplay component for the return-wait animation.
		AnimalDisplay	animalDisplay = placeableDisplayObject.GetComponent<AnimalDisplay>();
		animalDisplay.StartReturnWait();
		ac.FeedAnimal();	//애니메이션
		
		VillageObjectManager.instance.Grow(vilObject);	//시간계산

		while(Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}
	
		mode= Mode.Pending;
		while(vilObject.IsValid==false)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		
		ac.JobDone();
		
		if(vilObject.reply.errorReported==true)
		{
			ErrorReportedProcess();
			yield break;
		}

		// In a friend's village the reply is not applied; the Grow friend action is replayed on
		// the processor instead.
		if(!VillageObjectManager.instance.IsMyVillage)	//B마을이면 로컬만 변경
		{
			OnFriendAction(FriendAction_Type.Grow);
		}
		else
		{
			taskStateProcessor.SetState( (TaskHelper.State)vilObject.obj_stat.cur_st,
			                             vilObject.RemainTick,
			                             vilObject.obj_stat.rgw,
			                             vilObject.obj_stat.rhv);
		}

		mode = Mode.Scheduled;
		RewardProcessing();
		
	}
	

	IEnumerator SyncHarvest(AvatarController ac)
	{
		float startTime = Time.realtimeSinceStartup;
		mode = Mode.Tasking;
		placeableWidgetController.OnSync_Harvest();
		
		taskStateProcessor.Pause = true;
		AnimalDisplay	animalDisplay = placeableDisplayObject.GetComponent<AnimalDisplay>();
		animalDisplay.StartReturnWait();
		ac.GatherAnimal();
		VillageObjectManager.instance.Harvest(vilObject);
		
		while(Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode= Mode.Pending;
		while(vilObject.IsValid==false)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		
		ac.JobDone();
		
		if(vilObject.reply.errorReported==true)
		{
			ErrorReportedProcess();
			yield break;
		}

		if(!VillageObjectManager.instance.IsMyVillage)	//B마을이면 로컬만 변경
		{
			OnFriendAction(FriendAction_Type.Harvest);
		}
		else
		{
			taskStateProcessor.SetState( (TaskHelper.State)vilObject.obj_stat.cur_st,
			                             vilObject.RemainTick,
			                             vilObject.obj_stat.rgw,
			                             vilObject.obj_stat.rhv);
		}
		mode = Mode.Scheduled;

		// If the tutorial is already at step 2_7, the harvested animal is destroyed. Unity defers
		// Destroy to the end of the frame, so DoStep and RewardProcessing below still run.
		if(TutorScenarioManager.instance.CurrentProgress== TutorScenarioManager.TutorStep.Step2_7)
		{
			EffectBucket.Effect_TreeCutDeath(transform.position);
			Destroy(gameObject);
		}
	
		TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step2_7);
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
		
		while(Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode= Mode.Pending;
		while(vilObject.IsValid==false)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		
		ac.JobDone();
		
		if(vilObject.reply.errorReported==true)
		{
			ErrorReportedProcess();
			yield break;
		}
		
		// Crop items are destroyed after cleaning instead of taking a new state.
		if(item.type==MainType.Crop)
		{
			Destroy(gameObject);
			RewardProcessing();
			yield break;
		}
		
		taskStateProcessor.SetState( (TaskHelper.State)vilObject.obj_stat.cur_st,
		                             vilObject.RemainTick,
		                             vilObject.obj_stat.rgw,
		                             vilObject.obj_stat.rhv);
		mode = Mode.Scheduled;
		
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
		
		while(Time.realtimeSinceStartup - startTime < MagicConstants.SYNC_DELAY)
		{
			yield return 0;
		}

		mode= Mode.Pending;
		while(vilObject.IsValid==false)
		{
			yield return 0;
		}

		taskStateProcessor.Pause = false;
		// Removal ends with CutTreeDone where the other actions call JobDone.
		ac.CutTreeDone();

		if(vilObject.reply.errorReported==true)
		{
			ErrorReportedProcess();
			yield break;
		}
		// A successful removal plays the cut effect and destroys the object before granting the
		// reward.
		EffectBucket.Effect_TreeCutDeath(transform.position);
		Destroy(gameObject);
		RewardProcessing();
	}
	
	public override void OnFriendAction(int actionType)
	{
		// Disables the widget first; Grow waters and Harvest harvests on the processor, while
		// other types pass straight to the base handler.
		placeableWidgetController.SetDisable();

		FriendAction_Type type = (FriendAction_Type)actionType;

		if(type==FriendAction_Type.Grow)
			taskStateProcessor.DoWater();
		if(type==FriendAction_Type.Harvest)
			taskStateProcessor.DoHarvest();

		base.OnFriendAction(actionType);
	}




	void PlayAnimalCreatingSound()
	{
	}
}
