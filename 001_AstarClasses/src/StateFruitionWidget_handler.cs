/*
 * On start, takes a fruit icon for the "MarketItem" data entry from the pool and puts it where the
 * iconPosition placeholder sits, then hides the placeholder. If no icon comes back, the
 * placeholder stays visible.
 */
using UnityEngine;

public class StateFruitionWidget_handler : WidgetHandlerBase
{
	public GameObject iconPosition;
	// Use this for initialization
	GeneralItem item;
	void Start ()
	{
		item = (GeneralItem)DataStore.GetData ("MarketItem");
		UIImageLabel tex = IconPool.instance.GetIcon_fruit (item) as UIImageLabel;
		if (tex == null) {
			return;
		}
		// The icon goes under the placeholder's parent at the placeholder's local position, since
		// the placeholder itself is deactivated below.
		tex.gameObject.transform.parent = this.iconPosition.transform.parent;
		tex.gameObject.transform.localPosition = iconPosition.transform.localPosition;
		tex.gameObject.transform.localScale = Vector3.one;
		tex.gameObject.transform.localRotation = Quaternion.identity;
		
		this.iconPosition.SetActiveRecursively(false);
	}
}
