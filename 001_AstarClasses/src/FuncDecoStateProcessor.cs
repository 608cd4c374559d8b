/*
 * Runs a deco's state machine as an enumerator that is stepped by hand: FixedUpdate calls MoveNext
 * once per physics step unless the processor is paused. Each state routine sets state_ and the
 * start time, broadcasts OnState_* to the placeable object and refreshes the display. Usable and
 * NoUse then clear the routine, while Recharging waits for its remaining ticks and then hands over
 * to Usable. Assigning currentRoutine also switches the component's enabled flag, so FixedUpdate
 * stops running once a routine clears itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FuncDecoStateProcessor : PlaceableStateProcessor {

    private IEnumerator currentRoutine_;
    private bool friendActionFlag_;
    public FDecoHelper.State state_;

    private VilObject vilData;
    private GeneralItem item_;
    private bool paused_;


    /// <summary>
    /// The component is enabled only while a routine exists, which stops FixedUpdate calls while
    /// idle.
    /// </summary>
    private IEnumerator currentRoutine
    {
        set
        {
            currentRoutine_ = value;
            if (value == null)
            {
                enabled = false;
            }
            else
            {
                enabled = true;
            }
        }
        get
        {
            return currentRoutine_;
        }
    }
    public bool FriendActionFlag { get { return friendActionFlag_; } }
    public int CurrentState { get { return (int)state_; } }
    public VilObject VilData { get { return vilData; } set { vilData = value; } }
    public GeneralItem Item { get { return item_; } set { item_ = value; } }
    public bool Pause
    {
        get { return paused_; }
        // Unpausing rebuilds the routine from the current state. Recharging resumes with
        // StateRemainTick, so a total of 60 with progress 45 resumes with 15 ticks.
        set
        {
            paused_ = value;
            if (!paused_)
            {
                RefreshState();
            }
        }
    }

    public void Initialize()
    {
        currentRoutine = null;
        state_ = FDecoHelper.State.None;
        friendActionFlag_ = false;
    }

    void FixedUpdate()
    {
        if (paused_)
        {
            return;
        }

        if (currentRoutine != null)
        {
            currentRoutine.MoveNext();
        }
    }


    public float StateElpasedTime 
    { 
        get { 
            // Uses unscaled real time, so time scaling does not slow recharging.
            return Time.realtimeSinceStartup - stateStartTime; 
        } 
    }
    public float StateTotalTime 
    { 
        get { 
            return stateTotalTime; 
        } 
    }  
    public float StateProgressRatio 
    { 
        get 
        {
            return stateProgressTime / StateTotalTime;
        }
    }
    public int StateRemainTick 
    { 
        get 
        { 
            // The result is truncated, so a total of 60 with progress 44.6 gives 15.
            return (int)(stateTotalTime - stateProgressTime); 
        } 
    }

    private float stateProgressTime;
    private float stateStartTime;
    private float stateTotalTime;

    private IEnumerator Usable_()
    {
        state_ = FDecoHelper.State.Usable;
        stateStartTime = Time.realtimeSinceStartup;
        stateTotalTime = FDecoHelper.StateLifeTime(item_, FDecoHelper.State.Usable);
        placeableObject.gameObject.BroadcastMessage("OnState_Usable");
        placeableDisplay.OnRefreshState(false);

        // Clearing the routine from inside it disables the component, and yield break ends this
        // enumerator.
        currentRoutine = null;
        yield break;
    }
    private IEnumerator Recharging_(float remainTick)
    {
        state_ = FDecoHelper.State.Recharging;
        stateStartTime = Time.realtimeSinceStartup;
        stateTotalTime = FDecoHelper.StateLifeTime(item_, FDecoHelper.State.Recharging);
        placeableObject.gameObject.BroadcastMessage("OnState_Recharging");
        placeableDisplay.OnRefreshState(false);

        while (StateElpasedTime < remainTick)
        {
            // Progress is the total minus the time still left. With a total of 60, remainTick 20
            // and 5 seconds elapsed, progress is 60 - (20 - 5) = 45. The loop ends once elapsed
            // time reaches remainTick.
            stateProgressTime = StateTotalTime - (remainTick - StateElpasedTime);
            yield return 0;
        }

        // The Usable routine replaces this one, and its first step runs on the next FixedUpdate.
        currentRoutine = Usable_();

        yield break;
    }

    private IEnumerator NoUse_()
    {
        state_ = FDecoHelper.State.NoUse;
        stateStartTime = Time.realtimeSinceStartup;
        stateTotalTime = FDecoHelper.StateLifeTime(item_, FDecoHelper.State.NoUse);
        placeableObject.gameObject.BroadcastMessage("OnState_NoUse");
        placeableDisplay.OnRefreshState(false);

        currentRoutine = null;
        yield break;
    }

    /// <summary>
    /// The first step runs at once, so state_ and the broadcasts update on this call. The None
    /// state leaves the routine null, and no step runs.
    /// </summary>
    public void SetState(FDecoHelper.State state, int remainTick)
    {
        // Clearing first means an unrecognised state, including None, leaves no routine and
        // disables the component.
        currentRoutine = null;

        if (state == FDecoHelper.State.Usable)
        {
            currentRoutine = Usable_();
        }
        if (state == FDecoHelper.State.Recharging)
        {
            currentRoutine = Recharging_(remainTick);
        }
        if (state == FDecoHelper.State.NoUse)
        {
            currentRoutine = NoUse_();
        }

        if (currentRoutine != null) currentRoutine.MoveNext();
    }

    private void RefreshState()
    {
        // Unlike SetState, this does not step the new routine. Its first step waits for the next
        // FixedUpdate, and the None state leaves no routine.
        currentRoutine = null;
        if (state_ == FDecoHelper.State.Usable)
        {
            currentRoutine = Usable_();
        }
        if (state_ == FDecoHelper.State.Recharging)
        {
            currentRoutine = Recharging_(StateRemainTick);
        }
        if (state_ == FDecoHelper.State.NoUse)
        {
            currentRoutine = NoUse_();
        }
    }

    public void DoUse()
    {
        // The friend-action flag stays set until Initialize clears it. NoUse takes effect on the
        // next FixedUpdate.
        friendActionFlag_ = true;
        currentRoutine = NoUse_();
    }
}
