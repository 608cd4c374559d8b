/*
 * Fills the harvest bar by real time since Start, divided by "HarvestingTime", and shows
 * "HarvestStepInfo". Both are reread from the data store every FixedUpdate.
 */
using UnityEngine;

public class SyncHarvestWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public SpriteText harvestStepInfo;
	MarketItem item;
	private float startTime;

	// Use this for initialization
	void Start ()
	{
		startTime = Time.realtimeSinceStartup;
		
		Debug.Log (this.gameObject.name);
		
		progressbar.Value = 0;
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		float HarvestingTime = (float)DataStore.GetData ("HarvestingTime");
		// For example, 5 seconds into a HarvestingTime of 10 gives 0.5; the bar stays full once
		// the time has passed.
		progressbar.Value = Mathf.Clamp ((Time.realtimeSinceStartup - startTime) / HarvestingTime, 0, 1);
		
		harvestStepInfo.Text = (string)DataStore.GetData("HarvestStepInfo");
	}
}
