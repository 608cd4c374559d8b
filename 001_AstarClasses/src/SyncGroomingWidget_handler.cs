using UnityEngine;

/// <summary>
/// Grooming progress; it reads the "HarvestingTime" key.
/// </summary>
public class SyncGroomingWidget_handler : WidgetHandlerBase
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
		float HarvestingTime = (float)DataStore.GetData ("HarvestingTime");
		// Progress is elapsed time over HarvestingTime, clamped to 0..1.
		progressbar.Value = Mathf.Clamp ((Time.realtimeSinceStartup - startTime) / HarvestingTime, 0, 1);
	}
}
