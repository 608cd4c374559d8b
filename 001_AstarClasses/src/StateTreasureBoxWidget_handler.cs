/*
 * Shows the mark button at the origin when the bag holds item 17006, and otherwise moves it to y
 * -10000. The check repeats every Update.
 */
using UnityEngine;

public class StateTreasureBoxWidget_handler : WidgetHandlerBase
{
	public UIButton mark;
	void Start(){
		
		if(BagsInventory.instance.IsHaveItem(17006)){
			mark.transform.localPosition = new Vector3(0,0,0);
		}else{
			mark.transform.localPosition = new Vector3(0,-10000,0);
		}
	}
	
	void Update ()
	{
		// Update also hides the mark in redesign mode, and a missing EventBroadCaster counts as
		// not redesigning.
		if(BagsInventory.instance.IsHaveItem(17006) && !(EventBroadCaster.instance!=null && EventBroadCaster.instance.RedesignMode)){
			mark.transform.localPosition = new Vector3(0,0,0);
		}else{
			mark.transform.localPosition = new Vector3(0,-10000,0);
		}
	}
}
