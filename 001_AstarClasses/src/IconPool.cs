using UnityEngine;
using System.Collections;

public class IconPool : MonoBehaviour {
	
	static IconPool s_Instance = null;
	public static IconPool instance {
		get { return s_Instance; }
	}
	
	void Start () {
		s_Instance = this;
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationQuit() {
		s_Instance = null;
	}
	
	public UIImageLabel GetIcon(GeneralItem item)
	{
		return GetIcon(item.FileName);
	}
	
	public UIImageLabel GetTodoQuickIcon(TodoItem item)
	{
		// Quick icons use step index 1.
		return GetIcon(item, 1);
	}
	
	public UIImageLabel GetIcon(TodoItem item, int index)
	{
		var iconName = "TodoIcon_" + (int)item.CompleteType(index);
		var icon = GetTodoIcon(iconName);
		if(null != icon)
		{
			return icon;
		}
		
		if(item.CompleteType(index) == TodoCompleteType.CollectionTrade)
		{
			var collectionId = item.CheckItem(index);
			var trophyIid = CollectionsInventory.instance.GetTrophyIID(collectionId);
			return GetIcon(trophyIid);
		}
		
		if(item.CheckType(index) != MainType.None)
		{
			iconName = "TodoCheckType_" + (int)item.CheckType(index);
			icon = GetTodoIcon(iconName);
		}
		if(null != icon)
		{
			return icon;
		}
		
		if(item.CheckItem(index) != 0)
		{
			var gitem = MarketDataInterface.GetGeneralItem(item.CheckItem(index));
			if(gitem.type == MainType.MagicTree)
			{
				return GetIcon_fruit(gitem);
			}
			return GetIcon(item.CheckItem(index));
		}
		return null;
	}
	
	public UIImageLabel GetIcon_fruit(GeneralItem item)
	{
		var iconName = item.FileName;
		// Only magic trees get the _Harvest suffix; other items fall back to their plain file
		// name.
		if(item.type == MainType.MagicTree)
		{
			iconName += "_Harvest";
		}
		return GetIcon(iconName);
	}
	
	public UIImageLabel GetIcon_fruit(int iid)
	{
		var item = MarketDataInterface.GetGeneralItem(iid);
		return GetIcon_fruit(item);
	}
	
	public UIImageLabel GetIcon_MagicTree(GeneralItem item)
	{
		var iconName = item.FileName;
		if(item.type == MainType.MagicTree)
		{
			iconName += "_Icon";
		}
		return GetIcon(iconName);
	}
	
	public UIImageLabel GetIcon_MagicTree(int iid)
	{
		var item = MarketDataInterface.GetGeneralItem(iid);
		return GetIcon_MagicTree(item);
	}
	
	public UIImageLabel GetIcon(int iid)
	{
		var item = MarketDataInterface.GetGeneralItem(iid);
		if(null == item)
		{
			Debug.LogWarning("There's no icon " + iid);
			return null;
		}
		return GetIcon(item);
	}
	
	public IEnumerator GetIcon_()
	{
		yield return GetIcon(1);
	}
	
	/// <summary>
	/// Each call instantiates a new object, so the caller owns it and must destroy it.
	/// </summary>
	public UIImageLabel GetIcon(string iconName)
	{
		var prefab = (GameObject)ResourcesBundle.Load("Icons/" + iconName, typeof(GameObject));
		if(null == prefab)
		{
			return null;
		}
		var go = (GameObject)Instantiate(prefab);
		var label = go.GetComponent<UIImageLabel>();
		return label;
	}
	
	public UIImageLabel GetTodoIcon(string iconName)
	{
		var prefab = (GameObject)ResourcesBundle.Load("TodoIcons/" + iconName, typeof(GameObject));
		if(null == prefab)
		{
			return null;
		}
		var go = (GameObject)Instantiate(prefab);
		var label = go.GetComponent<UIImageLabel>();
		return label;
	}
	
	public UIImageLabel GetAchieveIcon(int acid)
	{
		// An acid of 12 loads AchieveIcons/achieve_12.
		var prefab = (GameObject)ResourcesBundle.Load("AchieveIcons/achieve_" + acid, typeof(GameObject));
		if(null == prefab)
		{
			return null;
		}
		var go = (GameObject)Instantiate(prefab);
		var label = go.GetComponent<UIImageLabel>();
		return label;
	}
}
