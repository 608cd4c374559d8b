/*
 * Drives three scrolling lists of accounts (friends, followers and search results) and forwards
 * user actions to the handler object by message name. Each Add method builds a row from a prefab,
 * fills its ID and Level labels, and tags its buttons with the account id. It then records the row
 * in a per-list map keyed by that id, while accountMap keeps the name and level so a follower or
 * search row can later be rebuilt as a friend row. Deleting a friend takes two steps: Click_Del
 * only remembers the id, and Del_Confirm removes the row. Rows moved out of the follower or search
 * list are removed by a coroutine that waits until no list is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMainUICallbacks : MonoBehaviour {
	public VillageInitializer villageInitializer;
	public ConfirmWidgetManager confirmManager;

	public GameObject handler;

	public UIScrollList friends_list;
	public GameObject Item_friend;

	public UIScrollList follower_list;
	public GameObject Item_follower;

	public UIScrollList search_list;
	public GameObject Item_search;

	public UITextField searchKey;
	public UIManager uimanager;

	/// <summary>
	/// Id chosen by the last delete click; Del_Confirm acts on it and does nothing if that friend
	/// is already gone.
	/// </summary>
	private int deleteCid;
	/// <summary>
	/// True while a friends or invite list is open; DelItem holds removals back until it turns
	/// false.
	/// </summary>
	private bool listOn;

	private Dictionary<int,IUIObject> friendMap;
	private Dictionary<int,IUIObject> followerMap;
	private Dictionary<int,IUIObject> searchMap;
	/// <summary>
	/// First-seen name and level per id; later adds for the same id keep the older entry.
	/// </summary>
	private Dictionary<int,accountInfo> accountMap;
	private EzPageLoader  ezPageLoader;
	
	/// <summary>
	/// Messages go only to handler, and a missing receiver method is not an error; with no handler
	/// the call is just logged.
	/// </summary>
	private void send_(string method) {
		Debug.Log("Handler :"+handler+", Call Method : "+method);
		if(handler!=null)
			handler.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
	
	private void send_(string method, string param) {
		Debug.Log("Handler :"+handler+", Call Method : "+method+", String param: "+param);
		if(handler!=null)
			handler.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}
	
	private void send_(string method, int param) {
		Debug.Log("Handler :"+handler+", Call Method : "+method+", Int param: "+param);
		if(handler!=null)
			handler.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{		
		FontAssetLoader.instance.SelectLanguagePack(GlobalOptions.SelectedLanguage);
	}

	/// <summary>
	/// Creates the maps before any row can be added, then sends InitScrolls to the handler.
	/// </summary>
	void Awake()
	{
		friendMap = new Dictionary<int, IUIObject>();
		followerMap = new Dictionary<int, IUIObject>();
		searchMap = new Dictionary<int, IUIObject>();
		accountMap = new Dictionary<int, accountInfo>();

		send_("InitScrolls");
	}

	/// <summary>
	/// OnClick_Close closes through the loader kept here, so this must run first.
	/// </summary>
	public void EzLoaderOpen(EzPageLoader loader)
	{
		ezPageLoader = loader;
		villageInitializer = VillageInitializer.instance;
		confirmManager = ConfirmWidgetManager.instance;
	}

	public void OnClick_Close()
	{
		ezPageLoader.Close();
	}

	/// <summary>
	/// With no handler, fills each list with ten sample rows whose level is ten times the index and
	/// whose id is the index plus one, giving friend ids 1 to 10, follower ids 21 to 30 and search
	/// ids 41 to 50.
	/// </summary>
	void Start_ () {
		if(handler==null)
		{
			for(int i=0; i<10; i++)
			{
				AddFriend("Fuck"+i, i*10, i+1);
			}
			for(int i=20; i<30; i++)
			{
				AddFollower("Fuck"+i, i*10, i+1);
			}
			for(int i=40; i<50; i++)
			{
				AddSearchResult("Fuck"+i, i*10, i+1);
			}
		}
	}

	private void AddAccountMap(string name, int level, int cid)
	{
		if(accountMap.ContainsKey(cid))
            return;
		accountInfo info = new accountInfo();
		info.name = name;
		info.level = level;
		info.cid = cid;
		accountMap.Add(cid, info);
	}

	/// <summary>
	/// Callers must not pass a cid already in friendMap, because Dictionary.Add throws on a
	/// duplicate key; Click_Add and Click_SearchAdd check for this first.
	/// </summary>
	public void AddFriend(string name, int level, int cid)
	{
		Debug.Log("Add Friend "+ name +" "+level+cid);
		UIListItemContainer ct = (UIListItemContainer)friends_list.CreateItem(Item_friend);

		Transform tr = null;
		UIButton btn = null;
		SpriteText label = null;

		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "ID");
		label = tr.gameObject.GetComponent<SpriteText>();
		label.Text = name;

		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "Level");
		label = tr.gameObject.GetComponent<SpriteText>();
		label.Text = ""+level;

		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "Friends_Info_DelBtn");
		btn = tr.gameObject.GetComponent<UIButton>();
		btn.data = cid;
		btn.SetValueChangedDelegate(Click_Del);
		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "Friends_Info_Base");
		btn = tr.gameObject.GetComponent<UIButton>();
		btn.data = cid;
		btn.SetValueChangedDelegate(Click_Visit);

		friendMap.Add(cid, ct);
		AddAccountMap(name, level, cid);
	}

	public void AddFollower(string name, int level, int cid)
	{
        Debug.LogWarning("falksjdfkljasdlf " + level);
		UIListItemContainer ct = (UIListItemContainer)follower_list.CreateItem(Item_follower);
		
		Transform tr = null;
		UIRadioBtn btn = null;
		SpriteText label = null;
		
		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "ID");
		label = tr.gameObject.GetComponent<SpriteText>();
		label.Text = name;
		
		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "Level");
		label = tr.gameObject.GetComponent<SpriteText>();
		label.Text = ""+level;

		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "Follower_AddBtn");
		btn = tr.gameObject.GetComponent<UIRadioBtn>();
		btn.data = cid;
		btn.SetValueChangedDelegate(Click_Add);
		
		followerMap.Add(cid, ct);
		AddAccountMap(name, level, cid);
	}

	public void AddSearchResult(string name, int level, int cid)
	{
		// A repeated search hit for the same id is skipped rather than shown twice.
		if(searchMap.ContainsKey(cid))
			return;
		UIListItemContainer ct = (UIListItemContainer)search_list.CreateItem(Item_search);
		
		Transform tr = null;
		UIRadioBtn btn = null;
		SpriteText label = null;
		
		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "ID");
		label = tr.gameObject.GetComponent<SpriteText>();
		label.Text = name;
		
		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "Level");
		label = tr.gameObject.GetComponent<SpriteText>();
		label.Text = ""+level;
		
		tr = GameobjectPlaceUtil.FindChildRecursively(ct.gameObject.transform, "Follower_AddBtn");
		btn = tr.gameObject.GetComponent<UIRadioBtn>();
		btn.data = cid;
		btn.SetValueChangedDelegate(Click_SearchAdd);
		
		searchMap.Add(cid, ct);
		AddAccountMap(name, level, cid);
	}

	/// <summary>
	/// Runs on every value change, so it returns when the radio button turns off or the account is
	/// already a friend. Otherwise it moves the row from followers to friends and sends AddFriend
	/// with the id.
	/// </summary>
	private void Click_Add(IUIObject obj)
	{
		UIRadioBtn btn = (UIRadioBtn)obj;
		int cid = (int)btn.data;
		if(friendMap.ContainsKey(cid))
			return;
		if(!btn.Value)
			return;
		accountInfo info = accountMap[cid];
		AddFriend(info.name, info.level, info.cid);
		UIListItemContainer ct = (UIListItemContainer)followerMap[cid];
		followerMap.Remove(cid);
		// Removal goes through DelItem so the row is not taken out while a list is open.
		StartCoroutine_Auto(DelItem(follower_list, ct));
		send_("AddFriend", cid);
	}

	private void Click_Visit(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		int cid = (int)btn.data;
		send_("Visit", cid);
	}
	
	private void Click_Del(IUIObject obj)
	{
		UIButton btn = (UIButton)obj;
		int cid = (int)btn.data;
		Debug.Log("DelClicked "+cid+"   "+Time.time);
		deleteCid = cid;
	}
	
	private void Click_SearchAdd(IUIObject obj)
	{
		UIRadioBtn btn = (UIRadioBtn)obj;
		int cid = (int)btn.data;
		if(friendMap.ContainsKey(cid))
			return;
		if(!btn.Value)
			return;
		accountInfo info = accountMap[cid];
		AddFriend(info.name, info.level, info.cid);
		UIListItemContainer ct = (UIListItemContainer)searchMap[cid];
		searchMap.Remove(cid);
		StartCoroutine_Auto(DelItem(search_list, ct));
		send_("AddFriend", cid);
	}

	public void Del_Confirm()
	{
		if(!friendMap.ContainsKey(deleteCid))
			return;
		UIListItemContainer ct = (UIListItemContainer)friendMap[deleteCid];
		friendMap.Remove(deleteCid);
		friends_list.RemoveItem(ct, true);
		send_("DelFriend", deleteCid);
	}

	/// <summary>
	/// The map and the visible rows are cleared before the handler runs the search, so results it
	/// adds back through AddSearchResult are not skipped as duplicates.
	/// </summary>
	public void Search()
	{
		searchMap.Clear();
		search_list.ClearList(true);
		send_("Search", searchKey.Text);
	}

	public void MyVillage()
	{
		send_("MyVillage");
	}

	/// <summary>
	/// Opening sets DontuseUsedInput; closing clears it and lets DelItem remove any rows it is
	/// waiting on.
	/// </summary>
	public void OpenFriendsList()
	{
		listOn = true;
		if(uimanager != null)
			uimanager.DontuseUsedInput = true;
	}

	public void CloseFriendsList()
	{
		listOn = false;
		if(uimanager != null)
			uimanager.DontuseUsedInput = false;
	}
	public void OpenInviteList()
	{
		listOn = true;
		if(uimanager != null)
			uimanager.DontuseUsedInput = true;
	}

	public void CloseInviteList()
	{
		listOn = false;
		if(uimanager != null)
			uimanager.DontuseUsedInput = false;		
	}

	/// <summary>
	/// Yields one frame at a time until listOn is false, then removes the row; if a list reopens
	/// before that, it keeps waiting.
	/// </summary>
	private IEnumerator DelItem(UIScrollList list, UIListItemContainer con)
	{
		while(listOn)
			yield return 0;
		list.RemoveItem(con, true);
	}
	/// <summary>
	/// Values passed to an Add call, stored in accountMap under cid.
	/// </summary>
	public class accountInfo {
		public string name;
		public int level;
		public int cid;
	}
}
