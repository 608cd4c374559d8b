using UnityEngine;

/// <summary>
/// Sits on the dragger that carries a ProcessTree or ProcessDeco in redesign mode. It is switched on
/// only while the player holds the dragger, which is how its object claims the redesign, and moves
/// the dragger with the pointer over the ground at its own height, snapped to the grid.
/// </summary>
public class DraggingTree : MonoBehaviour {

	void Awake()
	{
		enabled = false;
	}

	// The mouse messages reach the component while it is switched off.
	void OnMouseDown()
	{
		enabled = true;
	}

	void OnMouseDrag()
	{
		Camera cam = Camera.main;
		if (cam == null)
			return;

		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		// A ray parallel to the ground, or pointing away from it, never reaches it.
		if (Mathf.Abs(ray.direction.y) < 0.0001f)
			return;
		float distance = (transform.position.y - ray.origin.y) / ray.direction.y;
		if (distance < 0f)
			return;

		Vector3 hit = ray.origin + ray.direction * distance;
		Vector2 grid = DragConstants.Real2Grid(hit.x, hit.z);
		Vector2 real = DragConstants.Grid2Real(grid.x, grid.y);
		transform.position = new Vector3(real.x, transform.position.y, real.y);
	}

	void OnMouseUp()
	{
		enabled = false;
	}
}
