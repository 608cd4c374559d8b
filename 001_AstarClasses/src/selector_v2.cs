/*
 * On each mouse-down event, raycasts from the mouse against mask_create and starts a path search
 * from targetObject to the hit point.
 */
using UnityEngine;

public class selector_v2 : MonoBehaviour {
	public LayerMask mask_create;
	public GameObject targetObject;
	void OnMove(Vector3 goalPoint){
		RaycastHit hit;
		var ray = Camera.main.ScreenPointToRay(goalPoint);
		if(Physics.Raycast(ray, out(hit), 1500, mask_create)){
			StartCoroutine(targetObject.GetComponent<AI_pathfinding>().NewPath(targetObject.transform.position, hit.point));
		}
	}
	
	void OnGUI(){
		if(Event.current.type == EventType.MouseDown){
				OnMove(Input.mousePosition);
			}
		}
}
