using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the displays on a placeable object's "_Display" child: keeps the item, its model file
/// name and the quarter-turn rotation, and shows named parts of the model. The parts a display may
/// show are listed in totalset; each refresh shows the parts added by AddShow and hides the rest.
/// A part is a prefab under Village/PlaceableDisplays: a name with a '/' is a shared model
/// ("Shared/crop_plane"), any other belongs to the item ("step1" is "&lt;FileName&gt;_step1", "_" is
/// "&lt;FileName&gt;_"). Shown parts follow SetCombine into the combined mesh.
/// </summary>
public class PlaceableDisplay : MonoBehaviour {

	protected GeneralItem item_;
	protected string fileName_;
	protected HashSet<string> totalset = new HashSet<string>();

	private List<string> showList_ = new List<string>();
	private Dictionary<string, GameObject> instances_ = new Dictionary<string, GameObject>();
	private int rotation_ = 0;
	private bool combined_ = false;

	public int Rotation
	{
		get { return rotation_; }
	}

	/// <summary>
	/// A new item drops the parts made for the old one.
	/// </summary>
	public virtual void Initialize(GeneralItem item)
	{
		ClearAllInstances();
		totalset.Clear();
		showList_.Clear();
		item_ = item;
		fileName_ = item.FileName;

		// The object's widgets hang on its top tag point (PlaceableObject.TopCenter), which its
		// model's art would carry.
		PlaceableObject po = transform.parent != null ? transform.parent.GetComponent<PlaceableObject>() : null;
		if (po != null && po.defaultTag == null)
		{
			po.defaultTag = new GameObject("TopCenter");
			po.defaultTag.transform.parent = po.transform;
			po.defaultTag.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Turns the display by quarter turns around the up axis; 5 is the same as 1.
	/// </summary>
	public void ApplyRotation(int r)
	{
		rotation_ = ((r % 4) + 4) % 4;
		transform.localRotation = Quaternion.Euler(0f, 90f * rotation_, 0f);
	}

	public virtual void OnRefreshState(bool remake)
	{
		if (remake)
			ClearAllInstances();
		ShowRefresh();
	}

	/// <summary>
	/// With no state every part is hidden.
	/// </summary>
	public virtual void OnState_None()
	{
		showList_.Clear();
		ShowRefresh();
	}

	public virtual void SetCombine(bool b)
	{
		combined_ = b;
		foreach (GameObject go in instances_.Values)
		{
			if (go != null && go.activeSelf)
				Combine(go, b);
		}
	}

	protected void AddShow(string part)
	{
		if (!totalset.Contains(part))
		{
			Debug.LogError("PlaceableDisplay unknown part : " + part);
			return;
		}
		if (!showList_.Contains(part))
			showList_.Add(part);
	}

	/// <summary>
	/// Makes the parts added since the last refresh, shows them and hides every other part; the
	/// list is then emptied for the next refresh.
	/// </summary>
	protected void ShowRefresh()
	{
		foreach (KeyValuePair<string, GameObject> pair in instances_)
		{
			if (pair.Value != null && pair.Value.activeSelf && !showList_.Contains(pair.Key))
			{
				Combine(pair.Value, false);
				pair.Value.SetActiveRecursively(false);
			}
		}

		foreach (string part in showList_)
		{
			GameObject go = RefInstance(part);
			if (go == null)
				continue;
			if (!go.activeSelf)
			{
				go.SetActiveRecursively(true);
				if (combined_)
					Combine(go, true);
			}
		}

		showList_.Clear();
	}

	protected void ClearAllInstances()
	{
		foreach (GameObject go in instances_.Values)
		{
			if (go == null)
				continue;
			Combine(go, false);
			DestroyImmediate(go);
		}
		instances_.Clear();
	}

	/// <summary>
	/// A part made here starts hidden; ShowRefresh shows it.
	/// </summary>
	private GameObject RefInstance(string part)
	{
		GameObject go;
		if (instances_.TryGetValue(part, out go) && go != null)
			return go;
		instances_.Remove(part);

		if (PlaceableObjectFactory.instance == null)
			return null;

		string resourceName;
		if (part.Contains("/"))
			resourceName = part;
		else if (part.StartsWith("_"))
			resourceName = fileName_ + part;
		else
			resourceName = fileName_ + "_" + part;

		GameObject prefab = PlaceableObjectFactory.instance.RefObject(resourceName);
		if (prefab == null)
		{
			Debug.LogError("PlaceableDisplay Null Obj : " + resourceName);
			return null;
		}

		go = (GameObject)Instantiate(prefab);
		go.name = part;
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.SetActiveRecursively(false);
		instances_.Add(part, go);
		return go;
	}

	/// <summary>
	/// Separating can leave the part under another parent, so it is put back under the display.
	/// </summary>
	private void Combine(GameObject go, bool b)
	{
		if (CombineManager.instance == null)
			return;
		PlaceableObject owner = Owner;
		if (owner == null)
			return;

		if (b)
		{
			CombineManager.instance.Merge(owner, go);
		}
		else
		{
			CombineManager.instance.Separate(owner, go);
			go.transform.parent = gameObject.transform;
		}
	}

	private PlaceableObject Owner
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				PlaceableObject po = t.GetComponent<PlaceableObject>();
				if (po != null)
					return po;
			}
			return null;
		}
	}

	/// <summary>
	/// Parts leave the combined mesh when the display goes away, so the mesh keeps none of them.
	/// </summary>
	void OnDisable()
	{
		foreach (GameObject go in instances_.Values)
		{
			if (go != null)
				Combine(go, false);
		}
	}
}
