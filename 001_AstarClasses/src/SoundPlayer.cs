/*
 * Plays this object's audio only when an OnSound message carries a name equal to the object's
 * name.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
    public void OnSound(string soundName){
		
		Debug.Log("OnSound " + soundName);
		if(soundName != gameObject.name)
			return;
		Debug.Log("Play " + soundName);
		gameObject.audio.Play();
    }
    
}
