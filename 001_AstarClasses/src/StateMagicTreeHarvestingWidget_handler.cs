/*
 * Shows a magic tree's harvesting progress. On start it places the fruit icon and, for items whose
 * "Shortenable" field is "1", starts the MojoHandler with the remaining ticks. Each FixedUpdate
 * rereads progress and remaining ticks from the data store.
 */
using UnityEngine;

public class StateMagicTreeHarvestingWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public SpriteText remainTime;
	public GameObject iconPosition;
	public MojoHandler mojoHandler;
	
	private float startTime;
	public float fuck;
	
	void Start ()
	{
		startTime = Time.realtimeSinceStartup;
		
		progressbar.Value = 0;
		remainTime.Text = string.Empty;
		
		GeneralItem item = (GeneralItem)DataStore.GetData ("MarketItem");
		UIImageLabel tex = IconPool.instance.GetIcon_fruit (item);
		// Returning here also skips the MojoHandler setup, so no instant-finish price appears
		// without an icon.
		if (tex == null) {
			return;
		}
		tex.gameObject.transform.parent = this.iconPosition.transform;
		tex.gameObject.transform.localPosition = Vector3.zero;
		tex.gameObject.transform.localScale = Vector3.one;
		tex.gameObject.transform.localRotation = Quaternion.identity;
		
		int remainTick = (int)DataStore.GetData ("HarvestRemainTick");
		// Only items marked shortenable offer the star-paid instant finish.
		if (this.mojoHandler != null && item.database ("Shortenable").Equals ("1")) {
			mojoHandler.Initialize (remainTick, this);
		}
	}
	
	void FixedUpdate ()
	{
		if (DataStore == null) {
			return;
		}
		
		float progress = (float)DataStore.GetData ("StateProgressRatio");
		int remainTick = (int)DataStore.GetData ("HarvestRemainTick");
		
		// The ratio is clamped to 0..1 for the bar and also kept in the public field.
		progressbar.Value = Mathf.Clamp (progress, 0, 1);
		fuck = Mathf.Clamp (progress, 0, 1);
		this.remainTime.Text = GameobjectPlaceUtil.CalcDayTimeString (remainTick + 1);
	}
}
