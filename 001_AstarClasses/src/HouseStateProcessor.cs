/*
 * Holds a house's construction state and build progress, and announces each state to the rest of
 * the house object. SetState stores the state and the remaining build count, then creates a
 * one-shot routine and runs it at once. That routine stamps the start time, broadcasts
 * OnState_Building, OnState_Confirm or OnState_Complete through the placeable object's hierarchy,
 * and asks the display to refresh. The routine then clears itself, which disables the component.
 * Unpausing rebuilds the routine for the current state without running it, so FixedUpdate replays
 * it on the next physics step.
 */
using UnityEngine;
using System.Collections;

public static class HouseHelper
{
	public enum State
	{
		None = 0,
		Building = 1,
		Confirm = 2,
		Complete = 3,
	}
	public static int StateLifeTime(GeneralItem item, State state)
	{
		// The switch has only a default case, so every state gets -1, which the three routines
		// store as StateTotalTime.
		switch (state) {
		default:
			return -1;
		}
	}
}

public class HouseStateProcessor : PlaceableStateProcessor {
/*===========================================================================================
 *MEMBER VAIABLE
 *==========================================================================================*/ 
	private System.Collections.IEnumerator currentRoutine_;

	public HouseHelper.State state_;

	private VilObject vilData;

	/// <summary>
	/// Total build steps, read from the item's WorkNum field when Item is set.
	/// </summary>
	private int max_buildcount = 0;
	private int remain_buildcount = 0;

	private GeneralItem item_;

	private bool paused_ = false;

/*===========================================================================================
 *PROPERTY
 *==========================================================================================*/
	private System.Collections.IEnumerator currentRoutine
	{
		get
		{
			return currentRoutine_;
		}
		set
		{
			// The component is enabled only while a routine is pending, so Unity calls FixedUpdate
			// only when there is something to advance.
			currentRoutine_ = value;
			if(value == null)
				enabled = false;
			else
				enabled = true;
		}
	}

	public int CurrentState
	{
		get{return (int)state_;}
	}
	public VilObject VilData
	{
		get{return vilData;}
		set{vilData = value;}
	}

	public int BuildCount
	{
		// Steps done so far: WorkNum 5 with 3 remaining gives 2.
		get{return max_buildcount - remain_buildcount;}
	}
	public int MaxBuildCount
	{
		get{return max_buildcount;}
	}
	public int RemainBuildCount
	{
		get{return remain_buildcount;}
	}

	public GeneralItem Item
	{
		get
		{
			return item_;
		}
		set
		{
			item_ = value;
			// int.Parse throws FormatException if WorkNum is not an integer string; item_ is then
			// already set while max_buildcount keeps its old value.
			max_buildcount = int.Parse (item_.database ("WorkNum"));
		}
	}
	public bool Pause
	{
		get { return paused_;}
		set
		{
			paused_ = value;
			// Unpausing rebuilds the routine but does not run it; the next FixedUpdate broadcasts
			// the current state again.
			if (!paused_)
				RefreshState ();
		}
	}


/*===========================================================================================
 *PUBLIC METHOD
 *==========================================================================================*/
	//To initialize
	public void Initialize()
	{
		// Because max_buildcount is cleared here, Item must be assigned after this call, or
		// BuildCount is computed against 0. A null routine also disables the component.
		currentRoutine = null;
		state_ = HouseHelper.State.None;
		max_buildcount = 0;
		remain_buildcount = 0;
	}

/*===========================================================================================
 *Logic
 *==========================================================================================*/
	//Called by unity
	void FixedUpdate()
	{
		// While paused, a pending routine stays queued and runs on the first step after unpausing.
		if (paused_)
			return;
		if (currentRoutine != null)
			currentRoutine.MoveNext ();
	}

	private float stateStartTime = 0f;
	private float stateTotalTime = 0f;
	public float StateElpasedTime
	{
		get
		{
			// Uses real time, so the value keeps growing while paused or when Time.timeScale
			// changes.
			return Time.realtimeSinceStartup - stateStartTime;
		}
	}
	public float StateTotalTime
	{
		get
		{
			return stateTotalTime;
		}
	}
	/*============================
	 * Private coroutines 
	 *==========================*/
	private IEnumerator Building_(int remain_build)
	{

		// No yield comes before yield break, so a single MoveNext runs the whole body, including
		// the broadcast and the display refresh.
		state_ = HouseHelper.State.Building;
		stateStartTime = Time.realtimeSinceStartup;
		stateTotalTime = HouseHelper.StateLifeTime (item_, HouseHelper.State.Building);
		// The message argument is the remaining count, not BuildCount.
		placeableObject.gameObject.BroadcastMessage ("OnState_Building", remain_build);
		placeableDisplay.OnRefreshState (false);

		// Clearing the routine disables the component again.
		currentRoutine = null;
		yield break;
	}

	private IEnumerator Confirm_()
	{
		state_ = HouseHelper.State.Confirm;
		stateStartTime = Time.realtimeSinceStartup;
		stateTotalTime = HouseHelper.StateLifeTime (item_, HouseHelper.State.Confirm);
		placeableObject.gameObject.BroadcastMessage ("OnState_Confirm");	
		placeableDisplay.OnRefreshState (false);

		currentRoutine = null;
		yield break;
	}

	private IEnumerator Complete_()
	{
		state_ = HouseHelper.State.Complete;
		stateStartTime = Time.realtimeSinceStartup;
		stateTotalTime = HouseHelper.StateLifeTime (item_, HouseHelper.State.Complete);
		placeableObject.gameObject.BroadcastMessage ("OnState_Complete");	
		placeableDisplay.OnRefreshState (false);

		currentRoutine = null;
		yield break;
	}

/*===========================================================================================
 *PUBLIC METHOD
 *==========================================================================================*/
	public void SetState(HouseHelper.State state, int remainBuild)
	{
		// State and count are stored before the routine is built, so the display refresh inside it
		// already reads the new values.
		state_ = state;
		remain_buildcount = remainBuild;
		
		currentRoutine = null;

		if (state == HouseHelper.State.Building)
			currentRoutine = Building_(remainBuild);
		if (state == HouseHelper.State.Confirm)
			currentRoutine = Confirm_();
		if (state == HouseHelper.State.Complete)
			currentRoutine = Complete_();
		// MoveNext runs the new routine immediately. None creates no routine, so nothing is
		// broadcast.
		if (currentRoutine != null)
			currentRoutine.MoveNext();
	}

	private void RefreshState()
	{
		currentRoutine = null;
		if (state_ == HouseHelper.State.Building)
			currentRoutine = Building_ (remain_buildcount);
		if (state_ == HouseHelper.State.Confirm)
			currentRoutine = Confirm_();
		if (state_ == HouseHelper.State.Complete)
			currentRoutine = Complete_();

	}
}
