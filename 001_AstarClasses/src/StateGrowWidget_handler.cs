/*
 * Shows a growing state. On start it places the item's fruit icon under iconPosition, shows the
 * season text, and hands the remaining harvest ticks to the optional MojoHandler with itself as
 * the callback target. Each FixedUpdate rereads the progress ratio and remaining ticks from the
 * data store, so the bar and time text follow the latest values.
 */
using UnityEngine;

public class StateGrowWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public SpriteText seasonInfo;
	public SpriteText remainTime;
	public GameObject iconPosition;
	public MojoHandler mojoHandler;
	
	private float startTime;
	// Use this for initialization
	void Start ()
	{
		startTime = Time.realtimeSinceStartup;
		
		progressbar.Value = 0;
		
		GeneralItem item = (GeneralItem)DataStore.GetData ("MarketItem");
		UIImageLabel tex = IconPool.instance.GetIcon_fruit (item);
		
		tex.gameObject.transform.parent = this.iconPosition.transform;
		tex.gameObject.transform.localPosition = Vector3.zero;
		tex.gameObject.transform.localScale = Vector3.one;
		tex.gameObject.transform.localRotation = Quaternion.identity;
		
		this.seasonInfo.Text = (string)DataStore.GetData ("SeasonInfo");
		
		int remainTick = (int)DataStore.GetData ("HarvestRemainTick");
		
		if (this.mojoHandler != null) {
			// The tick count becomes MojoHandler's remaining-seconds value, which drives its star
			// price.
			mojoHandler.Initialize (remainTick, this);
		}
	}
	
	void FixedUpdate ()
	{
		float progress = (float)DataStore.GetData ("StateProgressRatio");
		// Clamping keeps out-of-range ratios at an empty or full bar.
		progressbar.Value = Mathf.Clamp(progress,0,1);
		
		int remainTick = (int)DataStore.GetData ("HarvestRemainTick");
		// One is added to the remaining ticks before they are formatted as day/time text.
		this.remainTime.Text = GameobjectPlaceUtil.CalcDayTimeString (remainTick+1);
	}
}
