// Stand-in for the A* Pathfinding Project's Seeker: asks the scene's AstarPath for a path and hands it to its own object as the OnPathComplete message.
using UnityEngine;

public class Seeker : MonoBehaviour
{
	/// <summary>Finds the path at once and sends OnPathComplete(Vector3[]) to this object: null when there is none.</summary>
	public void StartPath(Vector3 start, Vector3 end)
	{
		AstarPath astar = (AstarPath)FindObjectOfType(typeof(AstarPath));
		Vector3[] path = astar != null ? astar.FindPath(start, end) : new Vector3[] { start, end };
		if (path == null) Debug.LogWarning("Seeker: no path from " + start + " to " + end);
		gameObject.SendMessage("OnPathComplete", path, SendMessageOptions.DontRequireReceiver);
	}
}
