/*
 * Highlights the grid boxes of placed objects lying beneath this detector's rigidbody. OnCheck
 * first turns off the boxes it lit on the previous call, then sweeps the rigidbody five units
 * downward. It lights the grid box of each hit object, skipping the touch collider, hits without a
 * placeable object, and the detector's own parent. OnHide clears them and puts the rigidbody to
 * sleep.
 */
using UnityEngine;
using System.Collections.Generic;


public class GridCollisionDetecter : MonoBehaviour {
	
	public Rigidbody rb;
	
	private List<GridBoxController> lastOnVisiableControllers = new List<GridBoxController>();
	public void OnCheck()
	{
		foreach(GridBoxController c in lastOnVisiableControllers){
			c.SetVisualize(false, false);
		}
		lastOnVisiableControllers.Clear();
		
		var ray = rb.SweepTestAll(Vector3.down, 5.0f);
		
		foreach(var r in ray){
			if(r.collider.gameObject.name == "touchcollider")
				continue;
			
			var pObj = PlaceableObject.RefScript(r.collider.gameObject);
			if(null == pObj)
			{
				continue;
			}
			if(pObj.gameObject == 
				this.gameObject.transform.parent.gameObject){
				continue;
			}
			if(null != pObj.gridController){
				pObj.gridController.SetVisualize(true, false);
				lastOnVisiableControllers.Add(pObj.gridController);
			}
		}
	}
	
	public void OnHide()
	{
		foreach(GridBoxController c in lastOnVisiableControllers){
			c.SetVisualize(false, false);
		}
		lastOnVisiableControllers.Clear();
		rb.Sleep();
	}
	
}
