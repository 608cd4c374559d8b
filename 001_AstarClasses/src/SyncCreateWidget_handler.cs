using UnityEngine;

/// <summary>
/// Creation progress from elapsed real time over "CreatingTime" seconds.
/// </summary>
public class SyncCreateWidget_handler:WidgetHandlerBase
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
		float CreatingTime = (float)DataStore.GetData ("CreatingTime");
		// Progress is the elapsed fraction clamped to 0..1.
		progressbar.Value = Mathf.Clamp ((Time.realtimeSinceStartup - startTime) / CreatingTime, 0, 1);
	}
}
