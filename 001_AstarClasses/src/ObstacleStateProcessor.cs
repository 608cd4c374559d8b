/*
 * Tracks how many harvests or hit points an obstacle or monster has left and turns that into a
 * step and a state number. Item sets the limit from the item database, and SetState sets the
 * remaining count. SetState runs InLife_ once, which updates state_ and asks the display to
 * refresh. Owner objects call Initialize before setting Item, and then read CurrentStep,
 * RemovedState and FriendActionFlag.
 */
using UnityEngine;
using System.Collections;

public class ObstacleStateProcessor : PlaceableStateProcessor
{
	IEnumerator currentRoutine_ = null;
	/// <summary>
	/// Setting the routine also toggles the component's enabled flag, so FixedUpdate only runs
	/// while a routine is pending.
	/// </summary>
	IEnumerator currentRoutine
	{
		get
		{
			return currentRoutine_;
		}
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
	}

    public int state_;
	VilObject vilData;

	int harvest_limit;
	int harvest_remain;
	int tool_iid;
    GeneralItem item_;

    bool friendActionFlag_;
    public VilObject VilData
    {

        get { return vilData; }
        set { vilData = value; }
    }

    public int LimitHarvest
    {
        get { return harvest_limit; }
    }
    public int RemainHarvest
    {
        get { return harvest_remain; }
    }

    /// <summary>
    /// Counts steps from 1 as harvests are used. For example, a limit of 3 with 3 left gives step
    /// 1, and with 2 left gives step 2.
    /// </summary>
    public int CurrentStep
    {
        get
        {
            return harvest_limit - harvest_remain + 1;
        }

    }
    

    public bool RemovedState
    {
        get
        {
            return RemainHarvest <= 0;
        }       
    }


	public GeneralItem Item
	{
		get { return item_; }
        // Obstacles read their limit from HarvestLimit and every other item type from MonsterHP.
        // int.Parse throws if the database value is not a plain integer.
        set
        {
            item_ = value;
            if (item_.type == MainType.Obstacle)
            {
                harvest_limit = int.Parse(item_.database("HarvestLimit"));
            }
            else
            {
                harvest_limit = int.Parse(item_.database("MonsterHP"));
            }
        }
	}
    public bool FriendActionFlag
    {
        get { return friendActionFlag_; }
    }
    bool paused_;
    public bool Pause
    {
        get { return paused_;}
        set { paused_ = value; }
    }
    public void Initialize()
    {
        currentRoutine = null;
        state_ = 0;
        harvest_limit = 0;
        harvest_remain = 0;
    }
    
	void FixedUpdate()
	{
        if (paused_) return;
		if(currentRoutine != null) 
            currentRoutine.MoveNext();
	}

    /// <summary>
    /// This has no yield return, so the first MoveNext runs it to the end. With nothing left,
    /// state_ becomes the limit and the display is not refreshed. Otherwise state_ is the number of
    /// harvests used, for example a limit of 3 with 1 left gives 2.
    /// </summary>
    IEnumerator InLife_(int remain_Harvest)
	{
		if(remain_Harvest <= 0) 
		{
			harvest_remain = 0;
			state_ = harvest_limit;
			currentRoutine = null;
			yield break;
		}
		state_ = harvest_limit - remain_Harvest;
		harvest_remain = remain_Harvest;
		placeableDisplay.OnRefreshState(false);
		currentRoutine = null;
	}
	

    /// <summary>
    /// The routine is cleared before the new one is assigned and stepped at once, so a call always
    /// replaces any pending routine.
    /// </summary>
    public void SetState(int remain_harvest)
    {
        harvest_remain = remain_harvest;
        currentRoutine = null;
        currentRoutine = InLife_(remain_harvest);
        currentRoutine.MoveNext();
    }
    /// <summary>
    /// Sets FriendActionFlag, which CanReserve on the owner objects checks in a friend's village to
    /// stop further reservations.
    /// </summary>
    public void DoRemove(int remainHarvest)
    {
        friendActionFlag_ = true;
        SetState(remainHarvest);
    }
    public void DoRemoveMonster(int remainHP)
    {
        friendActionFlag_ = true;
        SetState(remainHP);
    }
}
