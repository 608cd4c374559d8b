using UnityEngine;

/// <summary>
/// One bonus of the daily bonus calendar: the reward, shown through its linkers, and a received mark
/// that Show puts up (layer 8); Show(true) also plays the mark's pop for a bonus received just now.
/// </summary>
public class BonusDisplay : MonoBehaviour
{
	public ItemLinkerBase[] refreshs;
	public GameObject receivedMark;
	public UIButtonAnimateControl receivedAnimate;

	void Awake()
	{
		if (receivedMark != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(receivedMark.transform, 0);
		}
	}

	public void SetItem(GeneralItem item)
	{
		foreach (ItemLinkerBase link in refreshs)
		{
			if (link != null)
			{
				link.SetItem(item);
			}
		}
	}

	public void Show(bool animate)
	{
		if (receivedMark != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(receivedMark.transform, 8);
		}
		if (animate && receivedAnimate != null)
		{
			receivedAnimate.OnAnimate(UIButton.CONTROL_STATE.OVER);
		}
	}
}
