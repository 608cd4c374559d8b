using UnityEngine;

/// <summary>
/// Forwards each touch that starts on a collider to that object's OnMouseDown. A held finger fires
/// only once, since only the Began phase is used.
/// </summary>
public class OnTouchDown : MonoBehaviour {
    void Update() {
        for (var i = 0;i < Input.touchCount;++i) {
            if (Input.GetTouch(i).phase == TouchPhase.Began) {
                // Construct a ray from the current touch coordinates
                var ray = camera.ScreenPointToRay(
                        	    Input.GetTouch(i).position);

                // Forward a mouse-down to the object that was hit
                RaycastHit hit;
                if (Physics.Raycast(ray, out (hit))) {
                    hit.transform.gameObject.SendMessage("OnMouseDown");
                }
            }
        }
    }
}
