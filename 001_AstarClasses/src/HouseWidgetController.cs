/*
 * Chooses which UI widget floats above a house's top center, based on the mode, sync and state
 * messages the placeable object receives. It also relays button presses from those widgets back to
 * the placeable object or to the event broadcaster. The OnState_* handlers here receive
 * HouseStateProcessor's broadcasts, and completion removes the widget. Widgets pull the item, or a
 * label for the current build step, through GetData.
 */
using UnityEngine;

public class HouseWidgetController : WidgetControllerBase
{
	/*===========================================================================================
	 *BRIDGE
	 *==========================================================================================*/
	public HouseStateProcessor taskStateProcessor;
	/*===========================================================================================
	 *CREATE MODE
	 *==========================================================================================*/
	public override void OnMode_Create()
	{
		// Mode handlers stop the coroutine named SetTimedWidgetLife_ before taking over the
		// widget. Unity's string overload of StopCoroutine stops only coroutines started under
		// that name.
		StopCoroutine("SetTimedWidgetLife_");
		SetCurrentWidget("VillageCreateWidget", placeableObject.TopCenter);
	}
	//Wait apply from server
	public override void OnMode_CreateWait()
	{
		StopCoroutine("SetTimedWidgetLife_");		
		SetCurrentWidget("SyncCreateWidget", placeableObject.TopCenter); 
	}
	public override void OnMode_RedesignWait()
	{
		// While waiting on a redesign, no widget is shown and enableFlag is set.
		enableFlag = true;
		StopCoroutine("SetTimedWidgetLife_");
		CurrentWidget=null;
	}

	/*===========================================================================================
	 *NORMAL MODE
	 *==========================================================================================*/ 
	public override void OnMode_Redesign()
	{
		StopCoroutine("SetTimedWidgetLife_");
		SetCurrentWidget("VillageRedesignWidget_building", placeableObject.TopCenter);
	}
	public override void OnMode_Resizing()
	{
		StopCoroutine("SetTimedWidgetLife_");
		SetCurrentWidget("VillageResizingWidget", placeableObject.TopCenter);
	}

	public override void OnSync_Build()
	{
		// Sync and state handlers replace the widget without stopping SetTimedWidgetLife_.
		SetCurrentWidget("SyncBuildWidget", placeableObject.TopCenter); 
	}
		
	public override void OnSync_Confirm()
	{
		SetCurrentWidget("SyncConfirmWidget", placeableObject.TopCenter); 
	}


	public override void OnState_Building()
	{
		SetCurrentWidget("StateBuildWidget", placeableObject.TopCenter);
	}
	public override void OnState_Confirm()
	{
		SetCurrentWidget("StateConfirmWidget", placeableObject.TopCenter);		
	}
	public override void OnState_Complete()
	{
		GameObject[] animals = GameObject.FindGameObjectsWithTag("PlaceableObjectAnimal");
		foreach (GameObject animal in animals) {
			PlaceableObjectAnimal obj = animal.GetComponent<PlaceableObjectAnimal>();


		}
		// A completed house shows no widget.
		CurrentWidget=null;
	}
	public void OnTouch_List()
	{
		// Only items 13008, 13025 and 13026 open the animal list; touches on any other item do
		// nothing. The timed widget is set first, then toggled.
		if(placeableObject.Item.iid == 13008 || placeableObject.Item.iid == 13025 || placeableObject.Item.iid == 13026)
		{
			SetCurrentTimedWidget("AnimalListWidget",placeableObject.TopCenter);
			ToggleTimedWidget();
		}
	}
	/*===========================================================================================
	 *ACTION ON WIDGET
	 *==========================================================================================*/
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

	public void ResizingApply()
	{
		placeableObject.OnResizingApply();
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
		// Items 13000 through 13003 and item 13012 return without selling; for example, 13003 is
		// kept and 13004 reaches OnRedesignSell.
		if (placeableObject.Item.iid < 13004 && placeableObject.Item.iid >= 13000)
		{
			return;
		}
		if (placeableObject.Item.iid == 13012)
		{
			return;
		}
		placeableObject.OnRedesignSell();
	}
	public void RedesignStore()
	{
		placeableObject.OnPreserve();
	}
	public void ResizeExpand()
	{
		// true asks the broadcaster to expand the building, false to contract it.
		EventBroadCaster.instance.Resizing_building_from_widget(placeableObject.Item, true);
	}
	public void ResizeContract()
	{
		EventBroadCaster.instance.Resizing_building_from_widget(placeableObject.Item, false);
	}
	public void BaseClicked()
	{
		Debug.LogWarning("BuildingObject widget base Clicked");
		AvatarController avatar = CharacterMoveHandler.instance.avatarController;
		// A reservable object queues a task for the avatar; otherwise the touch is handled at
		// once.
		if(placeableObject.CanReserve)
			avatar.ReserveTask(placeableObject);
		else
			placeableObject.OnTouch(avatar);		
	}





	/*===========================================================================================
	 *If widget want to retrieve data from building....(Maybe widget will take the responsibilty to
	 *prepare data with self)
	 *==========================================================================================*/
	public override object GetData(string name)
	{
		// Any name other than the two handled here returns MagicConstants.SYNC_DELAY.
		if(name == "MarketItem")
			return placeableObject.Item;

		if (name == "StepInfo")
		{
			// The label shows the step in progress, counted from one: WorkNum 5 with 3 remaining
			// gives BuildCount 2 and the label 3/5.
			return string.Empty + (taskStateProcessor.BuildCount + 1) + "/" + taskStateProcessor.MaxBuildCount;
		}
		return MagicConstants.SYNC_DELAY;
	}
}
