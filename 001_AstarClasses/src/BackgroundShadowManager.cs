using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dark shadows behind open pages and popups. A page is tagged with a shadow behind it; a popup
/// takes a shadow at a position and gets a key to give it back with.
/// </summary>
public class BackgroundShadowManager : MonoBehaviour
{
	static BackgroundShadowManager s_Instance = null;
	public static BackgroundShadowManager instance { get { return s_Instance; } }

	List<Transform> taggedPages_ = new List<Transform>();
	Dictionary<int, Vector3> shadows_ = new Dictionary<int, Vector3>();
	int lastKey_ = 0;

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void ShowShadowTag(Transform page)
	{
		taggedPages_.RemoveAll(t => t == null);
		if (!taggedPages_.Contains(page))
			taggedPages_.Add(page);
	}

	/// <summary>
	/// Removes the shadow of the page tagged last.
	/// </summary>
	public void DestroyShadow()
	{
		taggedPages_.RemoveAll(t => t == null);
		if (taggedPages_.Count > 0)
			taggedPages_.RemoveAt(taggedPages_.Count - 1);
	}

	/// <summary>
	/// Keys start at 1, so a key field left at 0 gives back nothing.
	/// </summary>
	public int ShowShadowAccquire(Vector3 position)
	{
		++lastKey_;
		shadows_.Add(lastKey_, position);
		return lastKey_;
	}

	public void DestroyShadow(int key)
	{
		shadows_.Remove(key);
	}

	public void ClearAll()
	{
		taggedPages_.Clear();
		shadows_.Clear();
	}
}
