/*
 * Shows recharge progress. Each FixedUpdate rereads the "progress" ratio, clamped to 0..1, and the
 * "RemainRechargingTime" ticks, formatted as day/time text, so both follow the data store
 * directly.
 */
using UnityEngine;

public class StateRechargingWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public SpriteText remainTime;
	private float startTime;
	
    // Use this for initialization
	void Start ()
	{
		startTime = Time.realtimeSinceStartup;
		
		progressbar.Value = 0;
	}
	
	void FixedUpdate ()
	{	
		float progress = (float)DataStore.GetData ("progress");
		progressbar.Value = Mathf.Clamp(progress,0,1);
		 
		
		int ticks = (int)DataStore.GetData ("RemainRechargingTime");
		
		this.remainTime.Text = GameobjectPlaceUtil.CalcDayTimeString (ticks);
	}
}
