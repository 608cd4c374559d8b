/*
 * Repeats a six-second cycle on this object and all its children: SetMainColor with dark grey,
 * then SetMainColor with pale blue, then Restore, two seconds apart; no receiver is required.
 */
using UnityEngine;
using System.Collections;

public class MatTest : MonoBehaviour
{
	Color col_dark;
	Color col_bright;
	
	// Use this for initialization
	void Start ()
	{
		col_dark = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
		col_bright = new Color(0.78431374f, 0.78431374f, 1f, 1f);
		StartCoroutine(ChangeColor());
	}

	IEnumerator ChangeColor ()
	{
		float start_time = Time.time;
		
		while(true)
		{
			gameObject.BroadcastMessage("SetMainColor", col_dark, SendMessageOptions.DontRequireReceiver);

			// Yields once per frame until two seconds of game time have passed since start_time,
			// which is reset after every wait.
			while (Time.time - start_time < 2.0f)
			{
				yield return 0;
			}
			
			start_time = Time.time;
			
			gameObject.BroadcastMessage("SetMainColor", col_bright, SendMessageOptions.DontRequireReceiver);
			
			while (Time.time - start_time < 2.0f)
			{
				yield return 0;
			}
			
			start_time = Time.time;
			
			
			gameObject.BroadcastMessage("Restore", SendMessageOptions.DontRequireReceiver);
			Debug.Log("Resote");
			
			while (Time.time - start_time < 2.0f)
			{
				yield return 0;
			}
			
			start_time = Time.time;
		}
	}
}
