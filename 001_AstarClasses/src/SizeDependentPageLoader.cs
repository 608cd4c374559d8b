using UnityEngine;

/// <summary>
/// Builds UI pages from their prefabs under "_UIPrefabs/". A scene page is taken in its "_pad"
/// form on a pad; a page loader's prefab name already names its form.
/// </summary>
public static class SizeDependentPageLoader
{
	public static GameObject LoadPage(string pageName)
	{
		return Build_(SizeSelectorForUICamera.IsPad ? pageName + "_pad" : pageName);
	}

	public static GameObject LoadPageForEzLoader(string prefabName)
	{
		return Build_(prefabName);
	}

	static GameObject Build_(string prefabName)
	{
		GameObject prefab = ResourcesBundle.Load("_UIPrefabs/" + prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("No page prefab : " + prefabName);
			return null;
		}
		return Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
	}
}
