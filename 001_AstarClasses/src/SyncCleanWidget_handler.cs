using UnityEngine;

/// <summary>
/// Cleaning progress from elapsed real time over "CleaningTime" seconds.
/// </summary>
public class SyncCleanWidget_handler : WidgetHandlerBase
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
		float CleaningTime = (float)DataStore.GetData ("CleaningTime");
		// Progress is the elapsed fraction clamped to 0..1.
		progressbar.Value = Mathf.Clamp ((Time.realtimeSinceStartup - startTime) / CleaningTime, 0, 1);
	}
}
