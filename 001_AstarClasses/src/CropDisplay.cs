/*
 * Shows a crop by choosing which named parts of its display set are visible for the crop's task
 * state. Initialize registers the parts once, reads the item's RotTime and picks the touch
 * collider plane from it. OnRefreshState dispatches on taskStateProcessor.state_ to handlers that
 * each add parts with AddShow and then call ShowRefresh.
 */
using UnityEngine;

public class CropDisplay : PlaceableDisplay
{
    public PlaceableObject placeableObject;
	public TaskStateProcessor		taskStateProcessor;
	
	/// <summary>
	/// Guards Initialize; a second call logs an error but still runs the whole setup again.
	/// </summary>
	bool init_=false;
	int RotTime;
	
	public override void Initialize(GeneralItem item)
	{
		if(init_)
		{
			Debug.LogError("already init !!! fuck");
		}
		init_ = true;
		
		base.Initialize(item);
		totalset.Add("step1");
		totalset.Add("step2");
		totalset.Add("step3");
		totalset.Add("notice");
		totalset.Add("Shared/crop_plane");
		totalset.Add("Shared/crop_plane_rot");
		totalset.Add("Shared/crop_rot");
		
		// RotTime comes from the item database as text; int.Parse throws if it is not a whole
		// number.
		RotTime = int.Parse(placeableObject.Item.database("RotTime"));

		// A RotTime of at least 60*60*24*365 (31,536,000) uses the plain plane and anything
		// shorter uses the rot plane; the state handlers repeat this same choice.
		placeableObject.MakeTouchCollider((RotTime>=(60*60*24*365))
                                          ? PlaceableObjectFactory.instance.RefObject("Shared/crop_plane")
				                          : PlaceableObjectFactory.instance.RefObject("Shared/crop_plane_rot"));
	}

	public override void OnState_None()
	{	
		AddShow("notice");
		AddShow("step3");
		if(RotTime>=(60*60*24*365))
			AddShow("Shared/crop_plane");
		else
			AddShow("Shared/crop_plane_rot");
		ShowRefresh();
	}

	public override void OnRefreshState(bool remake)
	{
		if(remake)
		{
			// A remake clears all current instances so the state handlers rebuild the display from
			// nothing.
			ClearAllInstances();
		}

		if(taskStateProcessor.state_==TaskHelper.State.Fruition)
		{
			OnState_Fruition_();
		}
		else if(taskStateProcessor.state_==TaskHelper.State.Growing)
		{
			OnState_Growing_(taskStateProcessor.GrowingStep);
		}		
		else if(taskStateProcessor.state_==TaskHelper.State.Harvesting)
		{
			OnState_Harvesting_();
		}
		else if(taskStateProcessor.state_==TaskHelper.State.Ready)
		{
			OnState_Ready_();
		}		
		else if(taskStateProcessor.state_==TaskHelper.State.Rot)
		{
			OnState_Rot_();
		}
		else
		{
			Debug.LogError("Fucking Crop OnRefreshState : " + taskStateProcessor.state_);
		}
	}

	public void OnState_Growing_(int step)
	{	
		if(RotTime>=(60*60*24*365))
			AddShow("Shared/crop_plane");
		else
			AddShow("Shared/crop_plane_rot");

		AddShow("notice");

		// Step 0 shows no stage model; step 2 adds "step2".
		if(step!=0)
		{
			AddShow("step"+step);
		}
		
		ShowRefresh();
	}
	
	/// <summary>
	/// Ready and Harvesting add no parts and never call ShowRefresh.
	/// </summary>
	public void OnState_Ready_()
	{

	}

	public void OnState_Harvesting_()
	{
		
	}

	public void OnState_Fruition_()
	{	
		if(RotTime>=(60*60*24*365))
			AddShow("Shared/crop_plane");
		else
			AddShow("Shared/crop_plane_rot");
	
		AddShow("notice");
		AddShow("step3");
		
		ShowRefresh();
	}

	public void OnState_Rot_()
	{	
		// The rot state shows no plane, only the notice and the rot model.
		AddShow("notice");
		AddShow("Shared/crop_rot");
		
		ShowRefresh();
	}
}
