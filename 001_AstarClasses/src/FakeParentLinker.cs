/*
 * Keeps this object following a target transform's position without parenting it to that
 * transform. The component stays disabled until one of the Link calls enables it.
 */
using UnityEngine;

public class FakeParentLinker : MonoBehaviour {

	public Transform parent_tr;
	Vector3 localPos;
	bool absoluteDepthFlag = false;
	float absoluteDepth;

	// Use this for initialization
	void Awake () {
		enabled = false;
	}

	/// <summary>
	/// Turns on follow mode with a fixed offset. The offset is added to the target's world position
	/// every frame.
	/// </summary>
	public void Link(Transform pt, Vector3 lp) {
		absoluteDepthFlag = false;
		enabled = true;
		parent_tr = pt;
		localPos = lp;
	}

	/// <summary>
	/// Turns on follow mode at a fixed world z. For example, a target at (1,2,3) with depth 5 puts
	/// this object at (1,2,5).
	/// </summary>
	public void LinkAbsoluteDepth(Transform pt, float depth) {
		absoluteDepthFlag = true;
		absoluteDepth = depth;
		enabled = true;
		parent_tr = pt;
	}

	/// <summary>
	/// Runs in LateUpdate so that it reads the target's position after this frame's normal updates
	/// have moved it. Only position is copied, never rotation or scale.
	/// </summary>
	void LateUpdate() {
		if( SceneLoadFunctions.LoadStarted )
			return;

		if( absoluteDepthFlag ) {			
			Vector3 pos = parent_tr.position;
			pos.z = absoluteDepth;
			gameObject.transform.position = pos;

		} else {
			gameObject.transform.position = parent_tr.position + localPos;
		}

	}
}
