using UnityEngine;

/// <summary>
/// Confirm progress from elapsed real time over "ConfirmTime" seconds.
/// </summary>
public class SyncConfirmWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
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
		float ConfirmTime = (float)DataStore.GetData ("ConfirmTime");
		// Progress is the elapsed fraction clamped to 0..1.
		progressbar.Value = Mathf.Clamp ((Time.realtimeSinceStartup - startTime) / ConfirmTime, 0, 1);
	}
}
