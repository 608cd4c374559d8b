/*
 * Spawns a copy of the child prefab on Awake and attaches it at this object's origin, unrotated.
 */
using UnityEngine;

public class ChildLinker : MonoBehaviour {

public GameObject child;

void Awake()
{
	GameObject objChild = (GameObject)Instantiate(child);
	objChild.transform.parent = gameObject.transform;
	objChild.transform.localPosition = Vector3.zero;
	objChild.transform.localRotation = Quaternion.identity;
}

}
