using UnityEngine;

public class moverTest : MonoBehaviour {

	public GameObject test;
	// Use this for initialization
	void Start () {
		GameObject go = (GameObject)Instantiate(test);
	}
}
