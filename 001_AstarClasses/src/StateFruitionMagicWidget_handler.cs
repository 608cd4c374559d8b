/*
 * Swaps a placeholder for the harvest icon of the item stored under "MarketItem", and blocks
 * clicks while the placeholder remains.
 */
using UnityEngine;

public class StateFruitionMagicWidget_handler : WidgetHandlerBase
{
	public GameObject iconPosition;
	private GeneralItem item;

	private void Start()
	{
		item = (GeneralItem)DataStore.GetData("MarketItem");
		// The icon is looked up by the item's FileName with "_Harvest" appended. If there is none,
		// the placeholder stays active.
		UIImageLabel icon = IconPool.instance.GetIcon(item.FileName + "_Harvest");
		if (icon == null) {
			return;
		}
		icon.gameObject.transform.parent = iconPosition.transform.parent;
		icon.gameObject.transform.localPosition = iconPosition.transform.localPosition;
		icon.gameObject.transform.localScale = Vector3.one;
		icon.gameObject.transform.localRotation = Quaternion.identity;
		iconPosition.SetActiveRecursively(false);
	}

	public override void BaseClicked()
	{
		// Clicks pass through only after Start has deactivated the placeholder, which needs an
		// icon to be found.
		if (iconPosition.gameObject.active) {
			return;
		}
		base.BaseClicked();
	}
}
