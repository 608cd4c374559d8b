/*
 * Polls each frame until DontDestroyRoot.Exist, then sets Complete, which the world setup
 * coroutines wait on.
 */
using UnityEngine;
using System.Collections;

public class WorldInitializer : MonoBehaviour {

bool complete_ = false;

public bool Complete {
	get { return complete_; }
}

// Use this for initialization
IEnumerator Start () {
	while(DontDestroyRoot.Exist == false) {
		yield return 0;
	}
	
	complete_ = true;
}

}
