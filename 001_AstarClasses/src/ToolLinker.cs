/*
 * Re-parents this object under root whenever it is enabled and resets its local scale, rotation
 * and position.
 */
using UnityEngine;

public class ToolLinker : MonoBehaviour 
{
	public GameObject root;

	void OnEnable()
	{
		gameObject.transform.parent = root.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localPosition = Vector3.zero;
	}


}
