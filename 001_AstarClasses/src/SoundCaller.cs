/*
 * Broadcasts OnSound with a sound name to this object and its children; no receiver is required.
 */
using UnityEngine;

public class SoundCaller : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	  
	}
    public void CallSound(string soundName) {
		Debug.Log("Call " + soundName);
		
		gameObject.BroadcastMessage("OnSound", soundName, SendMessageOptions.DontRequireReceiver);
    }

}
