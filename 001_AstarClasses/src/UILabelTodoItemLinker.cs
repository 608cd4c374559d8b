using System;
using UnityEngine;

public class UILabelTodoItemLinker : ItemLinkerBase
{
	public UIImageLabel defaultLabel;
	private GameObject createdLabel;
	private TodoInvenItem invenitem_;
	public float scale = 1f;

	public TodoInvenItem Item
	{
		get
		{
			return invenitem_;
		}
	}

	public override void SetTodoItem(TodoInvenItem item)
	{
		// A repeat call with the same reference keeps the current icon.
		if (invenitem_ == item) {
			return;
		}
		invenitem_ = item;
		SetItem_(invenitem_);
	}

	/// <summary>
	/// No same-item check here, so each call replaces the icon.
	/// </summary>
	public override void SetTodoItem(TodoInvenItem item, int index)
	{
		invenitem_ = item;
		SetItem_(invenitem_, index);
	}

	private void SetItem_(TodoInvenItem item)
	{
		// Destroys the old pooled icon so repeated calls do not stack icons.
		if (createdLabel != null) {
			UnityEngine.Object.Destroy(createdLabel);
		}
		UIImageLabel todoQuickIcon = IconPool.instance.GetTodoQuickIcon(invenitem_.item);
		if (todoQuickIcon != null) {
			createdLabel = todoQuickIcon.gameObject;
			createdLabel.transform.parent = base.gameObject.transform;
			createdLabel.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			createdLabel.transform.localRotation = Quaternion.identity;
			createdLabel.transform.localScale = Vector3.one * scale;
			// When a pooled icon is attached, the default label is put on layer 0.
			if (defaultLabel != null) {
				defaultLabel.gameObject.layer = 0;
			}
		} else {
			// With no icon found, the reference is cleared and the default label's layer is left
			// unchanged.
			createdLabel = null;
		}
		invenitem_ = item;
	}

	private void SetItem_(TodoInvenItem item, int index)
	{
		if (createdLabel != null) {
			UnityEngine.Object.Destroy(createdLabel);
		}
		// A null item puts the default label on layer 8 and clears the tracked item.
		if (item == null) {
			if (defaultLabel != null) {
				defaultLabel.gameObject.layer = 8;
			}
			invenitem_ = null;
		} else {
			// invenitem_ already holds item here, so the icon comes from the new item at the given
			// step index.
			UIImageLabel icon = IconPool.instance.GetIcon(invenitem_.item, index);
			if (icon != null) {
				createdLabel = icon.gameObject;
				createdLabel.transform.parent = base.gameObject.transform;
				createdLabel.transform.localPosition = new Vector3(0f, 0f, -0.1f);
				createdLabel.transform.localRotation = Quaternion.identity;
				createdLabel.transform.localScale = Vector3.one * scale;
				if (defaultLabel != null) {
					defaultLabel.gameObject.layer = 0;
				}
			} else {
				createdLabel = null;
			}
			invenitem_ = item;
		}
	}
}
