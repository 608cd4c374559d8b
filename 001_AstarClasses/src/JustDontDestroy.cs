using UnityEngine;

public class JustDontDestroy : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Keeps this GameObject alive when a new scene loads.
		DontDestroyOnLoad(this);
	}
}
