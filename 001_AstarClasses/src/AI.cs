/*
 * Moves a character toward a waypoint on the flat XZ plane. Start seeds the waypoint with the
 * current position and starts Patrol, which steps toward the waypoint each frame unless locked is
 * set. Every 0.4 seconds, FindPoint moves the waypoint ahead along points. AI_pathfinding replaces
 * points and calls FindPoint(0) when a search ends.
 */
using System.Collections;
using UnityEngine;

public class AI : MonoBehaviour {
	public float speed = 3.0f;
	public float rotationSpeed = 5.0f;
	public float shootRange = 20.0f;
	public float attackRange = 50.0f;
	public float shootAngle = 4.0f;
	public float dontComeCloserRange = 20.0f;
	public float delayShootTime = 0.45f;
	public Transform target;
	public int maxstop = 3;
	public LayerMask[] filterLayers;

	private GameObject ttt;
	/// <summary>
	/// Movement state: "Stay", "Move" or "Arrive". MoveTowards raises OnMove and OnIdle only when
	/// this changes.
	/// </summary>
	public string command = "Stay";
	private Vector3 waypointPosition;
	
	public bool cst;
	public Vector3[] points;
	public int curpoint = 0;
	
	public bool locked = false;
	public int aaa = 18;
	public LayerMask mask;
	
	
	int MakeFilterMask() {
        var mask = 0;
        for (var i = 0;i < filterLayers.Length;++i) {
            mask |= 1 << filterLayers[i].value;
        }
        mask = ~mask;
        return mask;
    }
	
	IEnumerator Start() {
		
		waypointPosition = transform.position;

		command = "Stay";
		if (target == null && GameObject.FindWithTag("Player")) {
			target = GameObject.FindWithTag("Player").transform;
		}
		StartCoroutine(Patrol());
		while (true) {
			FindPoint(curpoint);
			yield return new WaitForSeconds(0.4f);
		}
	}
	
	void Update() {
		Debug.DrawLine(transform.position, waypointPosition, Color.blue);
	}
	
	public void FindPoint(int cpoint) {
		curpoint = cpoint;
		if (points.Length == 0) {
			waypointPosition = transform.position;
			return;
		}
		if (points.Length == 1) {
			waypointPosition = points[0];
			return;
		}
		// Picks the highest index after curpoint with a clear line on mask, so visible later
		// points are skipped ahead to. The index never goes back. If none is clear, the waypoint
		// and index stay as they were.
		for (var i = points.Length-1; i > curpoint; i--) {
			if (!Physics.Linecast(transform.position, points[i], mask)) {
				curpoint = i;
				waypointPosition = points[i];
				return;
			}
		}
	}
	
	IEnumerator Patrol() {
		while (true) {
            if (locked) {
                yield return 0;
                continue;
            }
            MoveTowards(waypointPosition);
            yield return 0;
		}
	}
	
	private void RotateTowards(Vector3 position) {
		SendMessage("OnMove");
		var vectorToTarget = position - transform.position;
		vectorToTarget.y = 0;
		if (vectorToTarget.magnitude < 0.1f) {
			return;
		}
		var rotation = Quaternion.Slerp(transform.rotation , Quaternion.LookRotation(vectorToTarget), Time.deltaTime * rotationSpeed);
		transform.rotation = rotation;
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	}
	
	private void MoveTowards(Vector3 position) {
		
		var vectorToTarget = position - transform.position;
		vectorToTarget.y = 0;
		// Within 0.05 units counts as arrived. The first arrival after moving fires OnIdle once,
		// and later frames settle into Stay.
		if (vectorToTarget.magnitude < 0.05f) {
			if (command == "Move") {
				SendMessage("OnIdle");
				command = "Arrive";
				Destroy(ttt);
				ttt = null;
			} else {
				command = "Stay";
			}
			return;
		} else {
			if (command != "Move") {
				command = "Move";
				SendMessage("OnMove", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		var rotation = Quaternion.Slerp(transform.rotation , Quaternion.LookRotation(vectorToTarget), Time.deltaTime * rotationSpeed);
		transform.rotation = rotation;
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		
		var forward = transform.TransformDirection(Vector3.forward);
		// Speed scales with facing. A dot of 1 gives full speed and 0.5 (60 degrees off) gives
		// half. At 90 degrees or more the dot is clamped to 0, so the character turns in place
		// first.
		var projection = Vector3.Dot(forward, vectorToTarget.normalized);
		projection = Mathf.Clamp01(projection);

		vectorToTarget = forward * speed * projection;
		var controller = gameObject.GetComponent<CharacterController>();
		controller.SimpleMove(vectorToTarget);
	}
	
	 
}
