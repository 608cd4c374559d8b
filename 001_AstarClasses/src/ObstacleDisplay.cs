/*
 * Draws an obstacle's art for its current harvest step. Initialize registers the two step parts
 * and two shadow parts with the base display. OnRefreshState reads CurrentStep from the shared
 * state processor and shows the matching step and shadow pair.
 */
using UnityEngine;

public class ObstacleDisplay : PlaceableDisplay
{
    public PlaceableObject placeableObject;
	public ObstacleStateProcessor taskStateProcessor;

	public override void Initialize(GeneralItem item)
	{
		base.Initialize(item);
		totalset.Add("step1");
		totalset.Add("step2");
        totalset.Add("shadow1");
        totalset.Add("shadow2");

        placeableObject.MakeTouchCollider(placeableObject.gameObject);
	}

    /// <summary>
    /// When remake is true, existing instances are cleared first, so the chosen pair is built fresh
    /// rather than added beside the old one.
    /// </summary>
    public override void OnRefreshState(bool remake)
    {
        if (remake)
        {
            ClearAllInstances();
        }
        OnState_InLife_(taskStateProcessor.CurrentStep);
    }

	/// <summary>
	/// Only steps 1 and 2 add parts; any other step adds nothing and only the refresh runs.
	/// </summary>
	void OnState_InLife_(int step)
	{
		if(step == 1)
		{
			AddShow("step1");
            AddShow("shadow1");
		}
		if(step == 2)
		{
			AddShow("step2");
            AddShow("shadow2");
		}
		ShowRefresh();
	}
}
