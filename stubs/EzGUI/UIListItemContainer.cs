// Stand-in for the EZ GUI style UI kit's UIListItemContainer: a scroll list item that holds other controls and keeps the list of them.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIObject
{
	List<GameObject> children_ = new List<GameObject>();

	/// <summary>Its place in the scroll list it is an item of, or -1.</summary>
	public int Index
	{
		get
		{
			UIScrollList list = transform.parent != null ? transform.parent.GetComponent<UIScrollList>() : null;
			return list != null ? list.IndexOf(this) : -1;
		}
	}

	/// <summary>Takes as its children every control and text under it.</summary>
	public void ScanChildren()
	{
		children_.Clear();
		foreach (AutoSpriteControlBase c in GetComponentsInChildren<AutoSpriteControlBase>(true))
			if (c.gameObject != gameObject && !children_.Contains(c.gameObject)) children_.Add(c.gameObject);
		foreach (SpriteText t in GetComponentsInChildren<SpriteText>(true))
			if (t.gameObject != gameObject && !children_.Contains(t.gameObject)) children_.Add(t.gameObject);
	}

	public void AddChild(GameObject go)
	{
		if (go != null && !children_.Contains(go)) children_.Add(go);
	}

	public void RemoveChild(GameObject go) { children_.Remove(go); }
}
