// Stand-in for the EZ GUI style UI kit's UIScrollList: a list of real items parented under it, with a scroll position; nothing is drawn or scrolled by touch.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item taken out without being destroyed is unparented from the list.
/// </summary>
public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
	/// <summary>Rows placed under the list in the scene or prefab; the list takes them as its items at Start, as the kit does.</summary>
	public GameObject[] sceneItems;

	List<IUIObject> items_ = new List<IUIObject>();
	float scrollPosition_;
	int fakedLength_;

	public int Count { get { Prune(); return items_.Count; } }

	public float ScrollPosition { get { return scrollPosition_; } set { scrollPosition_ = Mathf.Clamp01(value); } }

	public bool IsScrolling { get { return false; } }

	void Start()
	{
		if (sceneItems == null) return;
		foreach (GameObject go in sceneItems)
			if (go != null) AddItem(go.GetComponent(typeof(IUIObject)) as IUIObject);
	}

	/// <summary>Copies the prefab with Instantiate and adds the copy at the end; a copy with no control or container on its root gets a UIListItemContainer.</summary>
	public IUIObject CreateItem(GameObject prefab)
	{
		if (prefab == null)
		{
			Debug.LogError(name + ": CreateItem with no prefab");
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab);
		IUIObject item = go.GetComponent<UIListItemContainer>();
		if (item == null) item = go.GetComponent(typeof(IUIObject)) as IUIObject;
		if (item == null) item = go.AddComponent<UIListItemContainer>();
		InsertItem(item, Count);
		return item;
	}

	public void AddItem(IUIObject item) { InsertItem(item, Count); }

	public void InsertItem(IUIObject item, int position)
	{
		if (item == null || (item as Object) == null) return;
		Prune();
		items_.Remove(item);
		items_.Insert(Mathf.Clamp(position, 0, items_.Count), item);
		Transform t = item.gameObject.transform;
		if (t.parent != transform)
		{
			t.parent = transform;
			t.localPosition = Vector3.zero;
		}
	}

	public IUIObject GetItem(int index)
	{
		Prune();
		return index >= 0 && index < items_.Count ? items_[index] : null;
	}

	public void RemoveItem(IUIObject item) { RemoveItem(item, true); }
	public void RemoveItem(IUIObject item, bool destroy)
	{
		Prune();
		int index = items_.IndexOf(item);
		if (index >= 0) RemoveItem(index, destroy);
	}

	public void RemoveItem(int index) { RemoveItem(index, true); }
	public void RemoveItem(int index, bool destroy)
	{
		Prune();
		if (index < 0 || index >= items_.Count) return;
		IUIObject item = items_[index];
		items_.RemoveAt(index);
		TakeOut(item, destroy);
	}

	public void ClearList(bool destroy)
	{
		Prune();
		IUIObject[] all = items_.ToArray();
		items_.Clear();
		foreach (IUIObject item in all) TakeOut(item, destroy);
	}

	/// <summary>Empties the list without destroying the items, which belong to a container pool.</summary>
	public void ClearList_blindfly() { ClearList(false); }

	public void RepositionItems() { Prune(); }

	public void FuckU() { Prune(); }

	public void SetFakedLength(int length) { fakedLength_ = length; }

	public void SetViewableAreaPixelDimensionsFuck(int width, int height) { viewableArea = new Vector2(width, height); }

	internal int IndexOf(IUIObject item) { Prune(); return items_.IndexOf(item); }

	void TakeOut(IUIObject item, bool destroy)
	{
		GameObject go = item.gameObject;
		if (go.transform.parent == transform) go.transform.parent = null;
		if (destroy) Destroy(go);
	}

	void Prune() { items_.RemoveAll(i => (i as Object) == null); }
}
