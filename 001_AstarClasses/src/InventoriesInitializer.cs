/*
 * Exposes a GameObject array assigned in the Unity inspector.
 */
using UnityEngine;

public class InventoriesInitializer : MonoBehaviour {

	public GameObject[] gos;
	
	void Start () {
	}
}
