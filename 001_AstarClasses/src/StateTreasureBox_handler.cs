/*
 * Holds a camera, a tag object and offset fields for a treasure box widget. Start and LateUpdate
 * check whether the bag holds item 17006, and LateUpdate first returns while a scene load has
 * started.
 */
using UnityEngine;

public class StateTreasureBox_handler : WidgetHandlerBase
{



	private Vector3 screenOffset;
	public Camera SpaceCamera;
	
	public GameObject TagObject;
	public Vector3 offset;
	
	private bool IsEnable = false ;
	void Start(){
		
		if(!BagsInventory.instance.IsHaveItem(17006)){
			return;
		}
	}
	
	void LateUpdate(){
		if(SceneLoadFunctions.LoadStarted)
		{
			return;
		}
		
		if(!BagsInventory.instance.IsHaveItem(17006)){
			return;
		}
		
	}
}
