using UnityEngine;
using System.Collections;

/// <summary>
/// Task state machine of crops, trees and animals. The server gives the state, the ticks left in it
/// and the grows and harvests left; the timed states then run on by NetworkHandler.Tick, one routine
/// step per FixedUpdate: Growing ends in Ready, or in Harvesting once no grow is left; Harvesting
/// ends in Fruition; Fruition ends in Rot. Water, harvest and revive done by a friend are applied
/// here without a server state.
/// </summary>
public class TaskStateProcessor : PlaceableStateProcessor {

	private IEnumerator currentRoutine_;

	public TaskHelper.State state_;

	private GeneralItem item_;

	private int max_growcount = 0;
	private int remain_growcount = 0;
	private int max_harvestcount = 0;
	private int remain_harvestcount = 0;

	private bool friendActionFlag_ = false;
	private bool paused_ = false;

	private int stateEndTick = 0;
	private float stateTotalTime = 0f;
	private int lastGrowingStep = -1;

	/// <summary>
	/// Setting a routine switches the component on, and null switches it off, so FixedUpdate only
	/// runs while a routine is pending.
	/// </summary>
	private IEnumerator currentRoutine
	{
		get
		{
			return currentRoutine_;
		}
		set
		{
			currentRoutine_ = value;
			if (value == null)
				enabled = false;
			else
				enabled = true;
		}
	}

	public int CurrentState
	{
		get { return (int)state_; }
	}

	/// <summary>
	/// The grow and harvest limits come from the GrowLimit and HarvestLimit columns. An item without
	/// GrowLimit grows once; a HarvestLimit of -1 means the harvests never run out. int.Parse throws if
	/// a column is not a number.
	/// </summary>
	public GeneralItem Item
	{
		get { return item_; }
		set
		{
			item_ = value;
			max_growcount = Mathf.Max(1, int.Parse(item_.database("GrowLimit")));
			max_harvestcount = int.Parse(item_.database("HarvestLimit"));
		}
	}

	public bool FriendActionFlag
	{
		get { return friendActionFlag_; }
	}

	/// <summary>
	/// Grows done so far, counted from the watering that starts each one: with a GrowLimit of 3 and
	/// 2 grows left the count is 1.
	/// </summary>
	public int GrowCount
	{
		get { return Mathf.Clamp(max_growcount - remain_growcount, 0, max_growcount); }
	}

	public int MaxGrowCount
	{
		get { return max_growcount; }
	}

	public int HarvestCount
	{
		get { return max_harvestcount - remain_harvestcount; }
	}

	public int MaxHarvestCount
	{
		get { return max_harvestcount; }
	}

	/// <summary>
	/// The crop's look from 0 (bare plot) to 3 (grown), by how far the whole growth has gone: the
	/// grows already done plus the part of the current one. With one grow, each quarter of its time
	/// moves the look one step.
	/// </summary>
	public int GrowingStep
	{
		get
		{
			int max = Mathf.Max(1, max_growcount);
			float done = GrowCount;
			// The grow under way counts by the part of its time gone.
			if (state_ == TaskHelper.State.Growing)
			{
				float current = (stateTotalTime > 0f) ? Mathf.Clamp01(StateProgressTime / stateTotalTime) : 0f;
				done = Mathf.Max(0, GrowCount - 1) + current;
			}
			return Mathf.Clamp((int)(done / max * 4f), 0, 3);
		}
	}

	public bool Pause
	{
		get { return paused_; }
		set
		{
			paused_ = value;
			// Time runs on by the server tick while paused, so unpausing rebuilds the routine with
			// the ticks that are left.
			if (!paused_)
				RefreshState();
		}
	}

	public float StateTotalTime
	{
		get { return stateTotalTime; }
	}

	public int StateRemainTick
	{
		get { return Mathf.Max(0, stateEndTick - NetworkHandler.instance.Tick); }
	}

	public float StateProgressTime
	{
		get { return Mathf.Max(0f, stateTotalTime - StateRemainTick); }
	}

	/// <summary>
	/// Clears the state and counts; the item and its limits are kept, so a crop can be initialized
	/// again after the create reply.
	/// </summary>
	public void Initialize()
	{
		currentRoutine = null;
		state_ = TaskHelper.State.None;
		remain_growcount = 0;
		remain_harvestcount = 0;
		friendActionFlag_ = false;
		stateEndTick = 0;
		stateTotalTime = 0f;
		lastGrowingStep = -1;
	}

	void FixedUpdate()
	{
		if (paused_)
			return;
		if (currentRoutine != null)
			currentRoutine.MoveNext();
	}

	/// <summary>
	/// A timed state whose table time is shorter than the ticks the server gives takes those ticks as
	/// its total, so progress never starts below zero.
	/// </summary>
	private void EnterState(TaskHelper.State state, int remainTick)
	{
		state_ = state;
		stateEndTick = NetworkHandler.instance.Tick + remainTick;
		stateTotalTime = TaskHelper.StateLifeTime(item_, state);
		if (stateTotalTime >= 0f && stateTotalTime < remainTick)
			stateTotalTime = remainTick;
		lastGrowingStep = GrowingStep;

		placeableObject.gameObject.BroadcastMessage("OnState_" + state);
		placeableDisplay.OnRefreshState(false);
	}

	/*============================
	 * Private coroutines
	 *==========================*/
	private IEnumerator Ready_()
	{
		EnterState(TaskHelper.State.Ready, 0);
		currentRoutine = null;
		yield break;
	}

	private IEnumerator Growing_(int remainTick)
	{
		EnterState(TaskHelper.State.Growing, remainTick);

		while (StateRemainTick > 0)
		{
			// The display is refreshed whenever the crop's look moves on a step.
			if (GrowingStep != lastGrowingStep)
			{
				lastGrowingStep = GrowingStep;
				placeableDisplay.OnRefreshState(false);
			}
			yield return 0;
		}

		if (remain_growcount > 0)
			currentRoutine = Ready_();
		else
			currentRoutine = Harvesting_(TaskHelper.StateLifeTime(item_, TaskHelper.State.Harvesting));
	}

	private IEnumerator Harvesting_(int remainTick)
	{
		EnterState(TaskHelper.State.Harvesting, remainTick);

		while (StateRemainTick > 0)
			yield return 0;

		currentRoutine = Fruition_(TaskHelper.StateLifeTime(item_, TaskHelper.State.Fruition));
	}

	private IEnumerator Fruition_(int remainTick)
	{
		EnterState(TaskHelper.State.Fruition, remainTick);

		while (StateRemainTick > 0)
			yield return 0;

		currentRoutine = Rot_();
	}

	private IEnumerator Rot_()
	{
		EnterState(TaskHelper.State.Rot, 0);
		currentRoutine = null;
		yield break;
	}

	private IEnumerator Removable_()
	{
		EnterState(TaskHelper.State.Removable, 0);
		currentRoutine = null;
		yield break;
	}

	private IEnumerator RoutineFor(TaskHelper.State state, int remainTick)
	{
		switch (state) {
		case TaskHelper.State.Ready:
			return Ready_();
		case TaskHelper.State.Growing:
			return Growing_(remainTick);
		case TaskHelper.State.Harvesting:
			return Harvesting_(remainTick);
		case TaskHelper.State.Fruition:
			return Fruition_(remainTick);
		case TaskHelper.State.Rot:
			return Rot_();
		case TaskHelper.State.Removable:
			return Removable_();
		default:
			return null;
		}
	}

	/// <summary>
	/// Takes the server's state: remainGrow and remainHarvest are the grows and harvests left (rgw,
	/// rhv). The first step runs at once, so the state and its broadcasts take effect on this call.
	/// </summary>
	public void SetState(TaskHelper.State state, int remainTick, int remainGrow, int remainHarvest)
	{
		state_ = state;
		remain_growcount = remainGrow;
		remain_harvestcount = remainHarvest;

		currentRoutine = null;
		currentRoutine = RoutineFor(state, remainTick);
		if (currentRoutine != null)
			currentRoutine.MoveNext();
	}

	/// <summary>
	/// Only queues the routine; it runs on the next FixedUpdate with the ticks left.
	/// </summary>
	private void RefreshState()
	{
		currentRoutine = null;
		currentRoutine = RoutineFor(state_, StateRemainTick);
	}

	private void StartRoutine(IEnumerator routine)
	{
		currentRoutine = null;
		currentRoutine = routine;
		currentRoutine.MoveNext();
	}

	/// <summary>
	/// A friend's watering starts the next grow. Outside Ready, as when a stored friend action is
	/// replayed on load before the server state is set, only the flag is marked.
	/// </summary>
	public void DoWater()
	{
		friendActionFlag_ = true;
		if (state_ != TaskHelper.State.Ready)
			return;

		remain_growcount--;
		StartRoutine(Growing_(TaskHelper.StateLifeTime(item_, TaskHelper.State.Growing)));
	}

	/// <summary>
	/// A friend's harvest takes the fruit: the tree bears again unless that was its last harvest, and
	/// then it can only be removed. A HarvestLimit of -1 never runs out.
	/// </summary>
	public void DoHarvest()
	{
		friendActionFlag_ = true;
		if (state_ != TaskHelper.State.Fruition)
			return;

		remain_harvestcount--;
		if (max_harvestcount >= 0 && remain_harvestcount <= 0)
			StartRoutine(Removable_());
		else
			StartRoutine(Harvesting_(TaskHelper.StateLifeTime(item_, TaskHelper.State.Harvesting)));
	}

	/// <summary>
	/// A friend's revive brings rotten fruit back to Fruition with a fresh RotTime.
	/// </summary>
	public void DoRevive()
	{
		friendActionFlag_ = true;
		if (state_ != TaskHelper.State.Rot)
			return;

		StartRoutine(Fruition_(TaskHelper.StateLifeTime(item_, TaskHelper.State.Fruition)));
	}
}
