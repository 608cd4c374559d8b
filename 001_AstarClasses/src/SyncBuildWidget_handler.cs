/*
 * Fills the build bar by real time since Start, divided by the "BuildTime" data value. Each
 * FixedUpdate also shows the current "StepInfo" text.
 */
using UnityEngine;

public class SyncBuildWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public SpriteText stepinfo;
	private float startTime;
	// Use this for initialization
	void Start ()
	{
		startTime = Time.realtimeSinceStartup;
		
		progressbar.Value = 0;
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		float BuildTime = (float)DataStore.GetData ("BuildTime");
		// For example, 3 seconds into a BuildTime of 12 gives 0.25; values past the end stay at 1.
		progressbar.Value = Mathf.Clamp ((Time.realtimeSinceStartup - startTime) / BuildTime, 0, 1);
		
		string info = (string)DataStore.GetData ("StepInfo");
		stepinfo.Text = info;
	}
}
