/*
 * Plays the object's audio, waits lifeTime seconds, fades the volume to zero over fadeoutTime real
 * seconds, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class LoopSound : MonoBehaviour {

	public float lifeTime = 0;
	public float fadeoutTime = 0;

	// Use this for initialization
	void Start () {
		gameObject.audio.Play();
		
		StartCoroutine("Loop_");
	}
	
	IEnumerator Loop_()
	{
		yield return new WaitForSeconds(lifeTime);
		var ctime = Time.realtimeSinceStartup;
		while((Time.realtimeSinceStartup-ctime) < fadeoutTime)
		{
			// With fadeoutTime 2 and 0.5 s elapsed, the volume is 0.75.
			gameObject.audio.volume 
				= Mathf.Min(1, Mathf.Max(0, 
					(fadeoutTime - (Time.realtimeSinceStartup-ctime)) / fadeoutTime));
			yield return 0;
		}
		Destroy(gameObject);
	}
}
