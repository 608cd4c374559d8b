/*
 * Shows a harvesting state much like the grow widget. On start it places the fruit icon, shows the
 * "HarvestStepInfo" text, and starts the optional MojoHandler with the remaining ticks. Each
 * FixedUpdate rereads progress and remaining ticks from the data store.
 */
using UnityEngine;

public class StateHarvestingWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public SpriteText remainTime;
	public SpriteText seasonInfo;
	public SpriteText seasonInfoLabel;
	
	public GameObject iconPosition;
	public MojoHandler mojoHandler;
	
	private float startTime;
	public float fuck;
	
	void Start ()
	{
		startTime = Time.realtimeSinceStartup;
		
		progressbar.Value = 0;
		// Both texts start blank; seasonInfo is filled from the data store a few lines below.
		remainTime.Text = string.Empty;
		seasonInfo.Text = string.Empty;
		
		GeneralItem item = (GeneralItem)DataStore.GetData ("MarketItem");
		UIImageLabel tex =  IconPool.instance.GetIcon_fruit (item);
		
		tex.gameObject.transform.parent = this.iconPosition.transform;
		tex.gameObject.transform.localPosition = Vector3.zero;
		tex.gameObject.transform.localScale = Vector3.one;
		tex.gameObject.transform.localRotation = Quaternion.identity;
		
		this.seasonInfo.Text = (string)DataStore.GetData ("HarvestStepInfo");
		
		// When there is no step info, the caption label is blanked too, so no caption shows
		// without a value.
		if (seasonInfo.Text.Length == 0) seasonInfoLabel.Text = string.Empty;
		
		int remainTick = (int)DataStore.GetData ("HarvestRemainTick");
		Debug.LogError ("flkajsdfljasldf ======    dfdf    dfdf     =" + remainTick);
		if (this.mojoHandler != null) {
			mojoHandler.Initialize (remainTick, this);
		}
	}
	
	void FixedUpdate ()
	{
		if (DataStore == null)
		{
			return;
		}

		float progress = (float)DataStore.GetData ("StateProgressRatio");
		int remainTick = (int)DataStore.GetData ("HarvestRemainTick");
		
		progressbar.Value = Mathf.Clamp(progress,0,1);
		// The same clamped ratio is also kept in a public field.
		fuck = Mathf.Clamp(progress,0,1);
		// One is added to the ticks before formatting, as in the other timed widgets.
		this.remainTime.Text = GameobjectPlaceUtil.CalcDayTimeString (remainTick+1);
	}
}
