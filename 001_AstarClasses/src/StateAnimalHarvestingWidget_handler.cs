/*
 * Shows harvest progress and remaining time from values in the widget's DataStore, which
 * FixedUpdate re-reads each physics step.
 */
using UnityEngine;

public class StateAnimalHarvestingWidget_handler : WidgetHandlerBase
{
	public UIProgressBar progressbar;
	public SpriteText remainTime;
	public UILabelItemLinker itemLinker;
	public MojoHandler mojoHandler;
	private float startTime;

	private void Start()
	{
		startTime = Time.realtimeSinceStartup;
		progressbar.Value = 0f;
		remainTime.Text = string.Empty;
		if (itemLinker != null) {
			// The item under "MarketItem" is only linked when an item linker is assigned.
			GeneralItem item = (GeneralItem)DataStore.GetData("MarketItem");
			itemLinker.SetItem(item);
		}
		int remainTick = (int)DataStore.GetData("HarvestRemainTick");
		if (mojoHandler != null) {
			mojoHandler.Initialize(remainTick, this);
		}
	}

	private void FixedUpdate()
	{
		if (DataStore == null) {
			return;
		}
		// Both values are unboxed with hard casts, so they must be a float and an int. A ratio of
		// 1.3 displays as full (1).
		float ratio = (float)DataStore.GetData("StateProgressRatio");
		int remainTick = (int)DataStore.GetData("HarvestRemainTick");
		progressbar.Value = Mathf.Clamp(ratio, 0f, 1f);
		// Shows one tick more than remains. A remainTick of 0 is formatted as 1.
		remainTime.Text = GameobjectPlaceUtil.CalcDayTimeString(remainTick + 1);
	}
}
