using UnityEngine;

/// <summary>
/// Removal progress from elapsed real time over "RemovingTime" seconds.
/// </summary>
public class SyncRemoveWidget_handler : WidgetHandlerBase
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
		float RemovingTime = (float)DataStore.GetData ("RemovingTime");
		// Progress is the elapsed fraction clamped to 0..1.
		progressbar.Value = Mathf.Clamp ((Time.realtimeSinceStartup - startTime) / RemovingTime, 0, 1);
	}
}
