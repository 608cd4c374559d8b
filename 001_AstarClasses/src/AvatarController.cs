/*
 * Drives a village avatar through a queue of reserved tasks on placeable objects: each task is
 * walked to along an A* path and then handed to the object's OnTask. ReserveTask and
 * ReserveFriendTask validate and append objects to reservedTasks, and each FixedUpdate moves the
 * head of that queue into currentDoing and starts the TaskHandling_ coroutine. TaskHandling_ uses
 * DoMove and the JustMove_ coroutine for the walk, waits on the object's mode, then clears
 * currentDoing so the next FixedUpdate can take the next task. Level-up cutscenes, hunger display,
 * deco use and treasure detection run alongside this loop, and the cancel methods reset the queue
 * and stop coroutines. Per-action methods such as CutTree or RemoveObstacle start avatar motions
 * by broadcasting StartMotion.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AvatarController : MonoBehaviour
{
	/// <summary>
	/// Set by MotionLevelUp; while true, FixedUpdate plays the level-up coroutine instead of taking
	/// queued tasks, and ReturnIdle does nothing after clearing effects.
	/// </summary>
	private bool levelup_reserved;
	/// <summary>
	/// First-in, first-out queue of objects still to be handled; FixedUpdate removes index 0 when
	/// it starts a task.
	/// </summary>
	private List<PlaceableObject> reservedTasks;
	private PlaceableObject currentDoing;
	
	PlaceableObject lastDoing;
	public AvatarCamController avatarCamController;
	public AvatarWidgetController avatarWidgetController;
	public AvatarDataAccess avatarDataAccess;

    public AIFollow AStarMoveState;
    public Seeker AStarSeeker;

	public AvatarObject avatarObject;
	public GameObject shadowObject;

	public bool LevelUpFuckingReserved
	{
		get
		{
			return levelup_reserved;
		}
	}

	public bool InCutScene
	{
		get
		{
			return avatarCamController != null && avatarCamController.CamAniDoing;
		}
	}
	
	public PlaceableObject CurrentDoing
	{
		get
		{
			return currentDoing;
		}
	}
	
	public bool IsTaskingMotion
	{
		get
		{
            // True for any motion state other than Stand, Hungry or Move.
            AvatarMotionState ms = avatarObject.AvatarGameObject.GetComponent<AvatarMotionState>();
            return (ms.MotionState != "Stand" && ms.MotionState != "Hungry" && ms.MotionState != "Move");
		}
	}
	
	public bool IsIdle
	{
		get
		{
			if(currentDoing != null)
			{
				return false;
			}
			if(reservedTasks.Count > 0)
			{
				return false;
			}
			return true;
		}
	}
	
	private bool moveFlag;
	public bool IsMoving
	{
		get
		{
			return moveFlag;
		}
	}
	
	public bool IsReserved
	{
		get
		{
			return reservedTasks.Count > 0 || currentDoing != null;
		}
	}

	void Awake()
	{
		moveFlag = false;
		// Created here so the properties and reserve methods that read the list work from the
		// first frame on.
		reservedTasks = new List<PlaceableObject>();
	}

	bool SetFuckingWaitRefreshAvatar_;
	bool waitReturnIdleBlocked;
	int waitReturnIdleKey;
	bool levelup_playing;
	bool touchNonFuncDecoStarting;
	/// <summary>
	/// Only raises a flag; the refresh itself runs in FixedUpdate once the avatar is idle.
	/// </summary>
	public void SetFuckingWaitRefreshAvatar()
	{
		SetFuckingWaitRefreshAvatar_ = true;
	}

	/// <summary>
	/// Reattaches the avatar model to this object's parent with a reset local transform, and shows
	/// the shadow that UseDeco hides.
	/// </summary>
	public void RestoreAvatarObject()
	{
		if (!this.enabled)
			return;

		avatarObject.transform.parent = this.gameObject.transform.parent;
		avatarObject.transform.localPosition = Vector3.zero;
		avatarObject.transform.localRotation = Quaternion.identity;
		avatarObject.transform.localScale = Vector3.one;
		avatarObject.AvatarGameObject.transform.localRotation = Quaternion.identity;
		shadowObject.SetActiveRecursively(true);
		if(avatarWidgetController != null)
		{
			avatarWidgetController.DiscardImoticon(AvatarWidgetController.Type.Hide);
		}
		ReturnIdle();
	}

	public void TestStopAllCoroutine()
	{
		StopAllCoroutines();
		OnCoroutinesStopped();
	}

	/// <summary>
	/// WaitReturnIdle is started from an IEnumerator rather than by name, so anything that stops
	/// all coroutines must call this to release the input block it may still hold.
	/// </summary>
	private void OnCoroutinesStopped()
	{
		levelup_playing = false;
		if (waitReturnIdleBlocked)
		{
			waitReturnIdleBlocked = false;
			InputDataManagerReal.instance.UnBlockInput(waitReturnIdleKey);
		}
	}

	/// <summary>
	/// Stops coroutines before cancelling reservations so no task or move coroutine resumes and
	/// touches currentDoing after it is cleared.
	/// </summary>
	public void ClearAllProcessing()
	{
		StopAllCoroutines();
		avatarObject.BroadcastMessage("ClearAllEffect");
		levelup_reserved = false;
		if(avatarCamController != null)
		{
			avatarCamController.CancelCam();
		}
		ReserveCancel();
		currentDoing = null;
		lastDoing = null;
		AStarMoveState.CancelMove();
		RestoreAvatarObject();
	}

	IEnumerator WaitReturnIdle()
	{
		// Input stays blocked from the start of this coroutine until the refreshed parts have
		// loaded and the motion has been reapplied one frame later, or until it is stopped.
		int key = InputDataManagerReal.instance.BlockInput();
		waitReturnIdleKey = key;
		waitReturnIdleBlocked = true;
		while (avatarObject.Loading)
		{
			yield return null;
		}
		yield return null;
		RefreshMotion();
		waitReturnIdleBlocked = false;
		InputDataManagerReal.instance.UnBlockInput(key);
	}

    /// <summary>
    /// Starts at 1 so the change from zero stamina to nonzero stamina is not detected on the first
    /// frame.
    /// </summary>
    int lastFrameStamina = 1;
    void FixedUpdate()
    {
		if (InCutScene)
			return;

        // A busy avatar reports input every step; a pending avatar refresh waits until the avatar
        // is idle.
        if (!IsIdle)
        {
            PlaceableTouchManager.instance.InputOccured();
        }
        else if (SetFuckingWaitRefreshAvatar_)
        {
            avatarObject.RefreshParts(true);
            SetFuckingWaitRefreshAvatar_ = false;
            StartCoroutine_Auto(WaitReturnIdle());
        }

        // Runs once when displayed stamina goes from 0 to nonzero: hides the hungry emoticon and
        // food prompt, and also returns to idle if no task is running.
        if(lastFrameStamina == 0 && AccountDataStore.accountData.Stamina_display != 0)
        {
	        if(avatarWidgetController != null)
	        {
	        	avatarWidgetController.DiscardImoticon(AvatarWidgetController.Type.Hungry);
	        }
            EventBroadCaster.instance.RefMainUI.ShowGoFood(false);
        }
        if (IsIdle && lastFrameStamina == 0 && AccountDataStore.accountData.Stamina_display != 0)
        {
            ReturnIdle();
        }
        lastFrameStamina = AccountDataStore.accountData.Stamina_display;

        // Only one task runs at a time: the next task or the level-up is taken only when
        // currentDoing is empty, and a reserved level-up comes before queued tasks.
        if (currentDoing == null)
		{
			if(levelup_reserved)
			{
				if(!levelup_playing)
				{
					levelup_playing = true;
					StartCoroutine("LevelUp_fuck");
				}
			}
			else
			{
				if(reservedTasks.Count > 0
				   && PlaceableObject.Paused == false)
				{
					PlaceableObject targetPO = reservedTasks[0];
					reservedTasks.Remove(targetPO);
					currentDoing = targetPO;
					// Stops any move, deco-touch or refresh coroutine before starting the task,
					// and releases a held input block.
					StopAllCoroutines();
					OnCoroutinesStopped();
					StartCoroutine("TaskHandling_", targetPO);
				}
			}
		}
	}

	/// <summary>
	/// An object reserved while idle is remembered as firstReserved, which ReservedTasksNum uses to
	/// count the walk to it.
	/// </summary>
	public void ReserveTask(PlaceableObject po)
	{
		if (!this.enabled)
			return;

		if(this.IsIdle)
		{
			firstReserved = po;
		}

		if(!VillageObjectManager.instance.IsMyVillage)
		{
			ReserveFriendTask(po);
		}
		else
		{
			// Total fatigue of the running task, the new object and every queued task must be
			// covered by displayed stamina, e.g. current 2 + new 3 + queued 1 and 1 = 7 is
			// rejected with stamina 6; a total of 0 always passes.
			int stamina = 0;
			if (currentDoing != null)
				stamina = currentDoing.Fatigue;

			stamina += po.Fatigue;
			foreach(PlaceableObject task in reservedTasks)
			{
				stamina += task.Fatigue;
			}
			
			if(stamina != 0
			   && AccountDataStore.accountData.Stamina_display < stamina)
			{
				return;
			}
			
			GeneralItem item = po.Item;
			// Buildings and obstacles may be queued more than once; any other object is ignored if
			// it is already running or queued.
			if(item.type != MainType.Building &&
			   item.type != MainType.Obstacle)
			{
				if (currentDoing == po)
					return;
				else if (reservedTasks.Contains(po))
					return;
			}

			if (!po.CanReserve)
			{
				return;
			}
			
			StopCoroutine("TouchNonFuncDeco_");
			
			reservedTasks.Add(po);
			// The count shown includes the running task only while the avatar is still walking to
			// it.
			EventBroadCaster.instance.RemainSet(reservedTasks.Count
												+ (currentDoing != null && IsMoving?1:0));
			po.OnReserve();
			SoundPoolManager.instance.SoundOneShot("Village_Click");
		}
	}

	/// <summary>
	/// On a friend's village no stamina, type or CanReserve check is made; only duplicates of the
	/// running or queued object are rejected.
	/// </summary>
	public void ReserveFriendTask(PlaceableObject po)
	{
		if (!this.enabled)
			return;

		GeneralItem item = po.Item;
		
		if (currentDoing == po)
			return;
		else if (reservedTasks.Contains(po))
			return;

		Debug.LogWarning("ReserveFriendTask Success " + po.vilObject.obj_stat.objid);
		reservedTasks.Add(po);
		EventBroadCaster.instance.RemainSet(reservedTasks.Count
											+ (currentDoing != null && IsMoving?1:0));
		po.OnReserve();
		SoundPoolManager.instance.SoundOneShot("Village_Click");
	}

	/// <summary>
	/// Splits the queue plus add_po into powder and help tasks and checks both counts against the
	/// account's remaining powder and help, e.g. 2 help queued plus 1 new help needs RemainHelp of
	/// at least 3.
	/// </summary>
	bool CanDoFriendAct(PlaceableObject add_po)
	{
		int helpTreeCount = 0;
		int powderTreeCount = 0;
		foreach(PlaceableObject task in reservedTasks)
		{
			if(task.PowderReserved)
			{
				powderTreeCount += 1;
			}
			else
			{
				helpTreeCount += 1;
			}
		}
		
		if(add_po.PowderReserved)
		{
			powderTreeCount += 1;
		}
		else
		{
			helpTreeCount += 1;
		}

		Debug.LogWarning("CanDoFriendAct " + helpTreeCount + " " + powderTreeCount + "     " + AccountDataStore.accountData.RemainHelp + " " + AccountDataStore.accountData.RemainPowder + " " + add_po.vilObject.obj_stat.objid);
		if(AccountDataStore.accountData.RemainHelp >= helpTreeCount
		   && AccountDataStore.accountData.RemainPowder >= powderTreeCount)
		{
			Debug.LogWarning("CanDoFriendAct return True " + add_po.vilObject.obj_stat.objid);
			return true;
		}
		
		Debug.LogWarning("CanDoFriendAct return False " + add_po.vilObject.obj_stat.objid);
		return false;
	}

	/// <summary>
	/// Cancels the running task and every queued one, clears reserved stamina and the remaining
	/// count, stops movement and returns the avatar to idle.
	/// </summary>
	public void ReserveCancel()
	{
		AccountDataStore.accountData.Stamina_reserved = 0;
		
		if(currentDoing != null)
		{
			currentDoing.OnReserveCancel();
		}
		
		foreach(PlaceableObject reservedTask in reservedTasks)
		{
			reservedTask.OnReserveCancel();
		}
		reservedTasks.Clear();
		EventBroadCaster.instance.RemainSet(0);
		
		StopAllCoroutines();
		OnCoroutinesStopped();
		AStarMoveState.CancelMove();
		
		currentDoing = null;
		
		ReturnIdle();
		moveFlag = false;
	}

	public void ReserveCancelExceptCurrentDoing()
	{
		AccountDataStore.accountData.Stamina_reserved = 0;
		
		if(currentDoing != null)
		{
			currentDoing.OnReserveCancel();
		}
		
		foreach(PlaceableObject reservedTask in reservedTasks)
		{
			reservedTask.OnReserveCancel();
		}
		reservedTasks.Clear();
		EventBroadCaster.instance.RemainSet(0);

		// The running task's coroutine is stopped only while the avatar is walking or heading to
		// its first reservation; otherwise it keeps running.
		if(moveFlag || goingFirstReserve)
		{
			StopAllCoroutines();
			OnCoroutinesStopped();
			goingFirstReserve = false;
			AStarMoveState.CancelMove();
			currentDoing = null;
			ReturnIdle();
		}
		moveFlag = false;
	}

	public void StopMove()
	{
		AStarMoveState.CancelMove();
	}

	PlaceableObject firstReserved;
	bool goingFirstReserve;
	/// <summary>
	/// goingFirstReserve stays true from the start until OnTask has been tried, so
	/// ReserveCancelExceptCurrentDoing can stop the task during that span.
	/// </summary>
	private IEnumerator TaskHandling_(PlaceableObject po)
	{
		goingFirstReserve = true;
		lastDoing = null;
		currentDoing = po;
		
		DoMove(po);
		while(IsMoving)
		{
			yield return null;
		}
		// After arriving, the object's reservation marker is cancelled unless the same object has
		// been queued again.
		if(!reservedTasks.Contains(currentDoing))
		{
			currentDoing.OnReserveCancel();
		}

		// For item id 18006 the task ends on arrival without calling OnTask.
		if(currentDoing.Item.iid == 18006)
		{
			goingFirstReserve = false;
			lastDoing = currentDoing;
			currentDoing = null;
			EventBroadCaster.instance.RemainSet(reservedTasks.Count);
			if(reservedTasks.Count == 0)
			{
				ReturnIdle();
			}
			yield break;
		}

		firstReserved = null;
		EventBroadCaster.instance.RemainSet(reservedTasks.Count);
		
		bool taskAvailable = false;
		if(po.Item.type == MainType.Building ||
		   po.Item.type == MainType.Obstacle)
		{
			// Buildings and obstacles retry OnTask every frame until it accepts; other types get a
			// single attempt.
			while(!po.OnTask(this))
			{
				yield return null;
			}
			taskAvailable = true;
		}
		else
		{
			taskAvailable = po.OnTask(this);
		}
		goingFirstReserve = false;

		if(taskAvailable)
		{
			if(po.Item.type == MainType.Monster)
			{
				// Monster and functional deco tasks finish only once the object leaves Pending
				// mode.
				while(po.mode == PlaceableObject.Mode.Pending)
				{
					yield return null;
				}
			}
			else if(po.Item.type == MainType.FunctionalityDeco)
			{
				while(po.mode == PlaceableObject.Mode.Pending)
				{
					yield return null;
				}
			}
			else
			{
				// Other types wait the fixed sync delay; a building or obstacle that is still
				// Pending and queued again is then waited on until it reaches Scheduled.
				yield return new WaitForSeconds(MagicConstants.SYNC_DELAY);
				
				if(po.Item.type == MainType.Building ||
				   po.Item.type == MainType.Obstacle)
				{
					if(po.mode == PlaceableObject.Mode.Pending && reservedTasks.Contains(po))
					{
						float st = Time.realtimeSinceStartup;
						while(po.mode != PlaceableObject.Mode.Scheduled)
						{
							yield return null;
						}
					}
				}
			}
		}

		if(!reservedTasks.Contains(currentDoing))
		{
			currentDoing.OnReserveCancel();
		}

		lastDoing = currentDoing;
		currentDoing = null;
		// Returns to idle only when nothing is queued, so back-to-back tasks do not flash the idle
		// motion.
		if(reservedTasks.Count == 0)
		{
			ReturnIdle();
		}
	}
	
	
	/// <summary>
	/// The stand point depends on type: buildings offset (+0.4, 0, -0.4), monsters (-0.2, 0, 0.2),
	/// and trees, magic trees, obstacles and crops 0.3 from the object toward the avatar (avatar at
	/// (1,0,0), tree at origin gives (0.3,0,0)); decos use 0.2.
	/// </summary>
	public void DoMove(PlaceableObject po)
	{
		if (!this.enabled)
			return;

		if(po == null)
		{
			// With no target, the reservation on currentDoing is cancelled instead of moving.
			currentDoing.OnReserveCancel();
			return;
		}

		Vector3 targetPos;
		if(po.Item.type == MainType.Building)
		{
			targetPos = po.transform.position + new Vector3(0.4f, 0, -0.4f);
		}
		else if(po.Item.type == MainType.Monster)
		{
			targetPos = po.transform.position + new Vector3(-0.2f, 0, 0.2f);
		}
		else
		{
			targetPos = po.transform.position;
		}

		if(po.Item.type == MainType.Tree
		   || po.Item.type == MainType.MagicTree
		   || po.Item.type == MainType.Obstacle
		   || po.Item.type == MainType.Crop)
		{
			Vector3 objForward = this.transform.position - po.transform.position;
			objForward.Normalize();
			targetPos = po.transform.position + objForward * 0.3f;
		}
		else if(po.Item.type == MainType.Decoration
		   || po.Item.type == MainType.FunctionalityDeco)
		{
			Vector3 objForward = this.transform.position - po.transform.position;
			objForward.Normalize();
			targetPos = po.transform.position + objForward * 0.2f;
		}
		
		JustMoveTarget jt = new JustMoveTarget();
		jt.targetObject = po;
		jt.targetPos = targetPos;
		// Restarting by name ensures only one JustMove_ runs, so a new move replaces any walk in
		// progress.
		StopCoroutine("JustMove_");
		StartCoroutine("JustMove_", jt);
	}

	public void DoMove(Vector3 targetPos)
	{
		if (!this.enabled)
			return;

		JustMoveTarget jt = new JustMoveTarget();
		jt.targetObject = null;
		jt.targetPos = targetPos;
		StopCoroutine("JustMove_");
		StartCoroutine("JustMove_", jt);
	}

	private struct JustMoveTarget
	{
		public Vector3 targetPos;
		public PlaceableObject targetObject;
	}
	
	/// <summary>
	/// Stops using a deco the avatar was on, and sets moveFlag before its first yield, so the
	/// caller sees IsMoving as true as soon as DoMove returns.
	/// </summary>
	IEnumerator JustMove_(JustMoveTarget jt)
	{
		if (nonFuncDeco != null)
		{
			nonFuncDeco.BroadcastMessage("StopUse", this);
			Debug.Log("StopUse NonFumcDeco " + nonFuncDeco.Item.FileName);
			nonFuncDeco = null;
		}
		// TouchNonFuncDeco_ sets touchNonFuncDecoStarting around its own DoMove call, so its move
		// does not stop the coroutine that started it.
		if (!touchNonFuncDecoStarting)
			StopCoroutine("TouchNonFuncDeco_");
		
		moveFlag = true;
		
		// Waits for the avatar's parts to finish loading before starting the move motion and the
		// path.
		while(avatarObject.Loading)
		{
			yield return null;
		}

		avatarObject.BroadcastMessage("ClearAllEffect");
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Move);
		
		// end position slight up to (0, 0.1) bcz path found failed when end position and start position are same
		AStarMoveState.SetTargetPoint(jt.targetPos);
		AStarSeeker.StartPath(this.gameObject.transform.position + new Vector3(0f, 0.1f, 0f), jt.targetPos);
		
		while(AStarMoveState.IsMoving)
		{
			// On the player's own village, outside friend-help playback and redesign mode, passing
			// the treasure box's distance ring triggers its discovery and cancels a running item
			// 18006 task.
			if(VillageObjectManager.instance.IsMyVillage
			   && TreasureObjectManager.instance.IsCreated
			   && ! FriendHelpScenarioHandler.instance.IsPlaying
			   && ! EventBroadCaster.instance.RedesignMode
			   && IsCollisionTreasureBox(TreasureObjectManager.instance.TreasureObjPos, AStarMoveState.Apostion))
			{
				TreasureObjectManager.instance.FoundTreasureBox();

				if(currentDoing != null && currentDoing.Item.iid == 18006)
				{
					currentDoing.OnReserveCancel();
				}
			}


			// for directting to ObjectFloor when edit mode and move to target
			if (PlaceableTouchManager.instance != null)
			{
				PlaceableTouchManager.instance.InputOccured();
			}
			yield return null;
		}

		// On arrival the parent turns to face the target (a monster's own model for monsters)
		// while its height is kept, so it only rotates around the vertical axis.
		if(jt.targetObject != null)
		{
			Vector3 lookPosition;
			if(jt.targetObject.Item.type == MainType.Monster)
			{
				MonsterDisplay md = (MonsterDisplay)jt.targetObject.placeableDisplay;
				lookPosition = md.Monster.transform.position;
			}
			else
			{
				lookPosition = jt.targetObject.gameObject.transform.position;
			}
			lookPosition.y = this.gameObject.transform.parent.position.y;
			this.gameObject.transform.parent.LookAt(lookPosition);
		}
		
		if(currentDoing == null && reservedTasks.Count == 0)
		{
			ReturnIdle();
		}
		moveFlag = false;
	}

	/// <summary>
	/// Ignored while any task is running or queued, so touching a deco never interrupts reserved
	/// work.
	/// </summary>
	public void TouchNonFuncDeco(PlaceableObject po)
	{
		if (!this.enabled)
			return;

		if(currentDoing != null
		   || reservedTasks.Count > 0)
		{
			return;
		}
		StopCoroutine("TouchNonFuncDeco_");
		StartCoroutine("TouchNonFuncDeco_", po);
	}

	PlaceableObject nonFuncDeco;

	public PlaceableObject TaskingNonFuncDeco
	{
		get
		{
			return nonFuncDeco;
		}
	}
	/// <summary>
	/// Walks to the deco, then records it as nonFuncDeco so the next JustMove_ can send it StopUse.
	/// </summary>
	IEnumerator TouchNonFuncDeco_(PlaceableObject po)
	{
		touchNonFuncDecoStarting = true;
		DoMove(po);
		touchNonFuncDecoStarting = false;
		while(IsMoving)
		{
			yield return null; 
		}
		nonFuncDeco = po;
		po.OnTask(this);
	}

	public void JobDone()
	{
	}
	
	/// <summary>
	/// Only the avatar controller registered with CharacterMoveHandler gets the full idle logic;
	/// any other instance just broadcasts ReturnIdle to its model.
	/// </summary>
	public void ReturnIdle()
	{
        if (CharacterMoveHandler.instance.avatarController.gameObject != this.gameObject)
        {
            avatarObject.BroadcastMessage("ReturnIdle", SendMessageOptions.DontRequireReceiver);
            return;
        }

		if (!this.enabled)
			return;

		avatarObject.BroadcastMessage("ClearAllEffect", SendMessageOptions.DontRequireReceiver);
		// While a level-up is reserved nothing else happens here; the level-up coroutine calls
		// ReturnIdle itself after clearing the flag.
		if(levelup_reserved)
		{
			return;
		}
		// On the player's own village with zero displayed stamina, the hungry event replaces the
		// idle motion.
		if(VillageObjectManager.instance.IsMyVillage
		   && AccountDataStore.accountData.Stamina_display == 0)
		{
			EventHungry();
		}
		else
		{
			avatarObject.BroadcastMessage("ReturnIdle", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void CutTreeDone()
	{
		JobDone();
	}
	
	public void WaterTreeDone()
	{
		JobDone();
	}
	
	public void HarvestTreeDone()
	{
		JobDone();
	}
	
	public void CleanTreeDone()
	{
		JobDone();
	}
	
	public void BuildHouseDone()
	{
		JobDone();
	}
	
	public void ConfirmHouseDone()
	{
		JobDone();
	}
	
	public void EventBye()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Event_Bye);
	}
	
	public void EventHungry()
	{
		if(avatarWidgetController != null)
		{
			avatarWidgetController.SetImoticon(AvatarWidgetController.Type.Hungry);
		}
		
		EventBroadCaster.instance.RefMainUI.ShowGoFood(true);
		SoundPoolManager.instance.SoundOneShot("Village_Hungry");

		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Event_Hungry);
	}
	
	public void CutTree()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Tree_Remove);
	}

	public void WaterTree()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Tree_Water);
	}

    public void FeedAnimal()
    {
        avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Animal_Feed);
    }

    public void GatherAnimal()
    {
        avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Animal_Gather);
    }

    public void HarvestTree()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Tree_Harvest);
	}
	
	public void CleanTree()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Tree_Clean);
	}

	public void CleanCrop()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Crop_Clean);
	}

	public void HarvestCrop()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Crop_Harvest);
	}
	public void BuildHouse()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Build_hammering);
	}
	
	public void ConfirmHouse()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Build_hammering);
	}

	public void Revive()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Tree_Revive);
	}

	public void Powder()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Tree_MagicPowder);
	}

	public void ClothStand()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Stand);
	}

	public void Surprise()
	{
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Event_Surprise);
	}

	/// <summary>
	/// The tool id comes from the inventory through the ref argument; ids 17000 to 17005 select
	/// axe, hammer, pickax and their golden versions, monsters use hit motions and other items
	/// removal motions, and any other id starts no motion.
	/// </summary>
	public void RemoveObstacle(GeneralItem item)
	{
		int tool_iid = 0;
		BagsInventory.instance.IsEnable_Remove(item,ref tool_iid);
		if (item.type == MainType.Monster)
		{
			if(tool_iid == 17000)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitAxe);
			if(tool_iid == 17001)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitHammer);
			if(tool_iid == 17002)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitPickax);
			if(tool_iid == 17003)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitGoldenAxe);
			if(tool_iid == 17004)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitGoldenHammer);
			if(tool_iid == 17005)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitGoldenPickax);
		}
		else
		{
			if(tool_iid == 17000)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolAxe);
			if(tool_iid == 17001)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolHammer);
			if(tool_iid == 17002)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolPickax);
			if(tool_iid == 17003)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolGoldenAxe);
			if(tool_iid == 17004)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolGoldenHammer);
			if(tool_iid == 17005)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolGoldenPickax);
		}
	}
	
	/// <summary>
	/// Replays take the tool id from the item's database columns instead of the inventory:
	/// obstacles use ToolRef or ToolRef2, monsters ToolRef1 or ToolRef2; other types keep 0 and
	/// start no motion, and a non-numeric column makes int.Parse throw.
	/// </summary>
	public void RemoveObstacle_ByReplay(GeneralItem item ,bool upgraded)
	{
		int tool_iid = 0;
		if(item.type == MainType.Obstacle)
		{
			if(upgraded)
				tool_iid = int.Parse(item.database("ToolRef2"));
			else
				tool_iid = int.Parse(item.database("ToolRef"));
		}
		else if(item.type == MainType.Monster)
		{
			if(upgraded)
				tool_iid = int.Parse(item.database("ToolRef2"));
			else
				tool_iid = int.Parse(item.database("ToolRef1"));
		}
		if (item.type == MainType.Monster)
		{
			if(tool_iid == 17000)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitAxe);
			if(tool_iid == 17001)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitHammer);
			if(tool_iid == 17002)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitPickax);
			if(tool_iid == 17003)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitGoldenAxe);
			if(tool_iid == 17004)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitGoldenHammer);
			if(tool_iid == 17005)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Monster_HitGoldenPickax);
		}
		else
		{
			if(tool_iid == 17000)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolAxe);
			if(tool_iid == 17001)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolHammer);
			if(tool_iid == 17002)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolPickax);
			if(tool_iid == 17003)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolGoldenAxe);
			if(tool_iid == 17004)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolGoldenHammer);
			if(tool_iid == 17005)
				avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Remove_ToolGoldenPickax);
		}
	}

    /// <summary>
    /// Hides the shadow and the emoticon while the deco motion plays; RestoreAvatarObject shows the
    /// shadow again.
    /// </summary>
    public void UseDeco(AvatarMotion.MotionType type)
    {
        shadowObject.SetActiveRecursively(false);
		if(avatarWidgetController != null)
		{
			avatarWidgetController.SetImoticon(AvatarWidgetController.Type.Hide);
		}
		avatarObject.BroadcastMessage("StartMotion", type);
	}

	/// <summary>
	/// Only reserves the level-up; FixedUpdate starts the coroutine once no task is running.
	/// </summary>
	public void MotionLevelUp()
	{
		levelup_reserved = true;
		return;
	}

	/// <summary>
	/// Stopping the coroutine by name means its own cleanup never runs, so the flags and the
	/// level-up camera are reset here.
	/// </summary>
	public void CancelCutscene()
	{
		avatarCamController.CancelCam();
		if(levelup_reserved)
		{
			StopCoroutine("LevelUp_fuck");
			levelup_reserved = false;
			levelup_playing = false;
			avatarCamController.SetCamOff_MotionType(AvatarMotion.MotionType.Event_Levelup);
		}
	}
	
	IEnumerator LevelUp_fuck()
	{
		if(VillageObjectManager.instance.IsMyVillage
		   && AccountDataStore.accountData.Stamina_display == 0)
		{
			EventHungry();
		}
		else
		{
			avatarObject.BroadcastMessage("ReturnIdle", SendMessageOptions.DontRequireReceiver);
		}
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Event_Levelup);

		EventSequenceManager.EventStruct es = EventSequenceManager.instance.CurrentEvent;
		// The level-up camera shot of 3 seconds runs only with no current event or a LevelUp
		// event; any other event gets a 1.5 second wait with no camera.
		if(es == null || (es != null && es.type == EventSequenceManager.EventSeqType.LevelUp))
		{
		    avatarCamController.SetCamOn_MotionType(AvatarMotion.MotionType.Event_Levelup);
		    yield return new WaitForSeconds(3f);
		    avatarCamController.SetCamOff_MotionType(AvatarMotion.MotionType.Event_Levelup);
		}
		else
		{
		    yield return new WaitForSeconds(1.5f);
		}

		// Flags are cleared before ReturnIdle, which would otherwise return early while
		// levelup_reserved is set.
		levelup_reserved = false;
		levelup_playing = false;
		ReturnIdle();
	}

	
	/// <summary>
	/// The running task and the queued tasks are split by PowderReserved; ReservedPowderNum and
	/// ReservedHelpNum together count every one of them.
	/// </summary>
	public int ReservedPowderNum
	{
		get
		{
			int reservedCount = ((currentDoing != null && currentDoing.PowderReserved) ? 1 : 0);
			foreach(PlaceableObject reserved in reservedTasks)
			{
				if(reserved.PowderReserved)
				{
					reservedCount += 1;
				}
			}
			return reservedCount;
		}
	}
	
	public int ReservedHelpNum
	{
		get
		{
			int reservedCount = ((currentDoing != null && !currentDoing.PowderReserved) ? 1 : 0);
			foreach(PlaceableObject reserved in reservedTasks)
			{
				if(!reserved.PowderReserved)
				{
					reservedCount += 1;
				}
			}
			return reservedCount;
		}
	}
	
	public int ReservedTasksNum
	{
		get
		{
			int reserved = 0;
			// The running task counts only while it is still the first reservation, i.e. until
			// TaskHandling_ clears firstReserved on arrival.
			if(currentDoing != null && currentDoing == firstReserved)
				reserved = 1;
			return reservedTasks.Count + reserved;
		}
	}
	
	/// <summary>
	/// Counts the running task by reference and queued tasks by matching object id, since a
	/// building or obstacle may be queued several times.
	/// </summary>
	public int ReservedObjectNum(PlaceableObject po)
	{
		Debug.LogWarning("Fucking reserved obj num : " + reservedTasks.Count);
		int count = (currentDoing != null && currentDoing == po) ? 1 : 0;
		foreach(PlaceableObject reserved in reservedTasks)
		{
			if (reserved == null || po == null)
				continue;

			Debug.LogWarning("skdjf   : " + reserved.gameObject.name);
			if(reserved.vilObject.obj_stat.objid == po.vilObject.obj_stat.objid)
			{
				count += 1;
			}
		}
		
		Debug.LogWarning("reserved num : " + count);
		return count;
	}
	
	public bool IsAlreadyReserved(PlaceableObject po)
	{
		if(po == currentDoing)
		{
			return true;
		}
		return reservedTasks.Contains(po);
	}
	
	/// <summary>
	/// True only when the horizontal distance lies in the ring from 0.5 to 0.8 inclusive; a
	/// distance of 0.6 passes while 0.3 or 1.0 fail.
	/// </summary>
	bool IsCollisionTreasureBox(Vector3 treasureboxpos, Vector3 avatarpos)
	{
		Vector3 distanceBetweenTreasureAndTreasureBox = treasureboxpos - avatarpos;
		distanceBetweenTreasureAndTreasureBox.y = 0; 
		if(distanceBetweenTreasureAndTreasureBox.magnitude < (0.4f + 0.1f) ||
		   distanceBetweenTreasureAndTreasureBox.magnitude > (0.6f + 0.2f) )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Speed is always reset to the base of 0.7 before scaling, so calls do not compound; 50
	/// percent gives 0.35.
	/// </summary>
	public void SpeedControl( int percent )
	{
		AStarMoveState.speed = 0.7f;
		if( percent == 100 ) return;

		AStarMoveState.speed = AStarMoveState.speed*(percent/100.0f);
	}

	public float CurrentSpeed()
    {
		return AStarMoveState.speed;
	}

	public void RefreshMotion()
	{
		// Passes 1 while moving and 0 otherwise, so the model can pick the matching motion after a
		// refresh.
		avatarObject.BroadcastMessage("RefreshMotion", (IsMoving ? 1 : 0));
	}

    public enum State
    {
		Idle = 0,
		Move = 1,
		Involve = 2,
	}
}
