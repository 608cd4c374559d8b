/*
 * Shows remaining HP on a progress bar. Start sets the bar from "HpRemain". OnHit animates the bar
 * from its current value to the newest "HpRemain" over progressTime seconds of real time.
 */
using UnityEngine;
using System.Collections;

public class StateMonsterWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public float progressTime = 1;
	
	void Start ()
	{
		float progress = (float)DataStore.GetData ("HpRemain");
		progressbar.Value = progress;
	}
	
	public void OnHit ()
	{
		// Each hit starts a new animation, and earlier ones keep running, so overlapping runs all
		// write to the bar.
		StartCoroutine ("OnHit_");
	}
	
	IEnumerator OnHit_ ()
	{
		float currRemain = progressbar.Value;
		float targetRemain = (float)DataStore.GetData ("HpRemain");
		
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime = 0;
		
		while (elapsedTime <= progressTime)
		{
			elapsedTime = Time.realtimeSinceStartup - startTime;
			
			// From 0.8 to 0.5 with progressTime 1, at 0.5 seconds this gives 0.65; Lerp clamps t
			// at 1.
			float val = Mathf.Lerp(currRemain,targetRemain ,elapsedTime/progressTime);
			
			progressbar.Value = val;
			yield return 0;
		}
		
		// Ends exactly on the target, whatever the last frame's time step was.
		progressbar.Value = targetRemain;
		
	}
}
