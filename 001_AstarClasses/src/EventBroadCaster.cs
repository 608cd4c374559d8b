using UnityEngine;
using System.Collections;

/// <summary>
/// The village's link between the world and the main UI: world objects and pages report here
/// (redesign, building upgrades and resizing, level-ups, finished collections and todos, reserved
/// tasks) and it drives the main UI page (mainui) and its panels.
/// </summary>
public class EventBroadCaster : MonoBehaviour
{
	/// <summary>
	/// Keeps which kind of object is being placed while the main UI limits placing to one kind.
	/// </summary>
	public class MainUIHandler
	{
		MainType creatingType_ = MainType.None;
		bool limited_ = false;

		public void LimitedCreateObjectCount(MainType type, bool limited)
		{
			limited_ = limited;
			creatingType_ = limited ? type : MainType.None;
			Debug.Log("LimitedCreateObjectCount : " + creatingType_ + " " + limited_);
		}
	}

	static EventBroadCaster s_Instance = null;
	public static EventBroadCaster instance { get { return s_Instance; } }

	public VillageMainUICallbacks mainui;
	public MainUIHandler mainui_handler = new MainUIHandler();

	bool redesignMode_ = false;
	PlaceableObject resizingHouse_ = null;
	string resizingObjid_ = null;
	int lastLevel_ = 0;

	void Awake()
	{
		s_Instance = this;
	}

	void Start()
	{
		lastLevel_ = AccountDataStore.accountData.Level;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	/// <summary>
	/// The main UI page; found in the scene when it was not set.
	/// </summary>
	public VillageMainUICallbacks RefMainUI
	{
		get
		{
			if (mainui == null)
				mainui = (VillageMainUICallbacks)FindObjectOfType(typeof(VillageMainUICallbacks));
			return mainui;
		}
	}

	/// <summary>
	/// Turning it on puts every village object into redesign; turning it off sends the moves made
	/// and brings the objects back.
	/// </summary>
	public bool RedesignMode
	{
		get { return redesignMode_; }
		set
		{
			if (redesignMode_ == value)
				return;
			redesignMode_ = value;
			if (value)
				BeginRedesign_();
			else
				EndRedesign_();
		}
	}

	/// <summary>
	/// Starts redesign mode; false when it cannot start now (already on, a friend's village, the
	/// friend-help scenario or a tutorial running).
	/// </summary>
	public bool OnRedesign()
	{
		if (redesignMode_)
			return false;
		if (!VillageObjectManager.instance.IsMyVillage)
			return false;
		if (FriendHelpScenarioHandler.instance != null && FriendHelpScenarioHandler.instance.IsPlaying)
			return false;
		if (TutorialSequenceManager.instance != null && TutorialSequenceManager.instance.IsActive)
			return false;

		RedesignMode = true;
		return true;
	}

	void BeginRedesign_()
	{
		PlaceableObject.IsRedesignMode = true;
		foreach (PlaceableObject po in PlaceableObject.ObjList)
			po.OnRedesign();
		ProcessDeco.RedesignMode(true);
		ProcessTree.RedesignMode(true);
		SetHideTodoQuickSlot(true);
		if (RefMainUI != null)
		{
			RefMainUI.MsgBtn.Hide(true);
			RefMainUI.NewMsgBtn.Hide(true);
		}
	}

	void EndRedesign_()
	{
		if (PlaceableObject.RedesignComplete())
			StartCoroutine(FlushRedesigned_());
		ProcessDeco.RedesignMode(false);
		ProcessTree.RedesignMode(false);
		SetHideTodoQuickSlot(false);
	}

	/// <summary>
	/// The moved list is kept until the server has answered the moves.
	/// </summary>
	IEnumerator FlushRedesigned_()
	{
		while (!PlaceableObject.FlushRedesignedCompleted)
			yield return 0;
	}

	public void GotoHellMainUI()
	{
		GotoHellMainUI(true);
	}

	/// <summary>
	/// Moves the main UI's menus out of sight (true) or back (false).
	/// </summary>
	public void GotoHellMainUI(bool hide)
	{
		if (RefMainUI == null)
			return;
		RefMainUI.SetHideMenusRoot(hide);
	}

	public void BringMainUI()
	{
		if (RefMainUI == null)
			return;
		if (VillageObjectManager.instance.IsMyVillage)
			RefMainUI.SetMainUIMyVillage();
		else
			RefMainUI.SetMainUIFriendVillage();
	}

	public void BringSkipPanel()
	{
		if (RefMainUI == null)
			return;
		RefMainUI.BringSkipPanel();
	}

	public void ClearPanels()
	{
		if (RefMainUI == null)
			return;
		RefMainUI.ClearAllEzPanels();
	}

	/// <summary>
	/// Moves the todo quick slots out of sight (true) or back (false), as SetHideMenusRoot does.
	/// </summary>
	public void SetHideTodoQuickSlot(bool hide)
	{
		if (RefMainUI == null || RefMainUI.todoQuickRoot == null)
			return;
		Vector3 pos = RefMainUI.todoQuickRoot.transform.localPosition;
		pos.y = hide ? 1000f : 0f;
		RefMainUI.todoQuickRoot.transform.localPosition = pos;
	}

	/// <summary>
	/// The number of tasks the avatar still has queued.
	/// </summary>
	public void RemainSet(int remain)
	{
	}

	public void DisplayFriendRequestMark(bool show)
	{
	}

	/// <summary>
	/// A building's widget in redesign asks to make it bigger or smaller: the next size (small,
	/// medium, parent) takes the building's place to be applied, the building itself is lifted away
	/// until the resize is answered, and the resize panel comes up.
	/// </summary>
	public void Resizing_building_from_widget(GeneralItem item, bool expand)
	{
		PlaceableObject house = PlaceableObject.RedesignObject;
		int parent = int.Parse(item.database("BuildingParentID"));
		int small = int.Parse(item.database("BuildingSmallSizeID"));
		int medium = int.Parse(item.database("BuildingMediumSizeID"));
		int target = expand ? (item.iid == small ? medium : parent) : (item.iid == parent ? medium : small);
		GeneralItem resize = MarketDataInterface.GetGeneralItem(target);
		if (resize == null || target == item.iid)
			return;
		resizingHouse_ = house;
		resizingObjid_ = house.vilObject.obj_stat.objid;
		Debug.Log("Resizing building : " + item.iid + (expand ? " expand" : " contract") + " to " + target);

		Vector3 pos = house.transform.position;
		house.placeableWidgetController.OnWidget_Clear();
		house.FindObjectAndMoving(resizingObjid_, true);
		GameObject resized = PlaceableObjectFactory.instance.GetObject(resize);
		PlaceableObject.RefScript(resized).OnResizing(item, resize, resizingObjid_);
		VillageSceneHandler.instance.InsertPlaceableObject_AutoSet_Resizing(resized, pos);
		if (RefMainUI != null)
			RefMainUI.OnClick_BuildingObject();
	}

	/// <summary>
	/// The resized building was applied (the old one goes) or failed (the old one comes back).
	/// </summary>
	public void Completed_ResizeBuilding(bool succeeded)
	{
		Debug.Log("Resize building completed : " + succeeded);
		if (resizingHouse_ != null)
		{
			if (succeeded)
				resizingHouse_.FindObjectAndDestory(resizingObjid_);
			else
				resizingHouse_.FindObjectAndMoving(resizingObjid_, false);
		}
		resizingHouse_ = null;
		if (RefMainUI != null)
			RefMainUI.OnClick_BuildingDropPanelBtn_Dismiss();
	}

	/// <summary>
	/// A building whose construction waits for confirmation opens the building-complete page.
	/// </summary>
	public void CheckBuildingConfirm(PlaceableObjectHouse house)
	{
		if (RefMainUI == null)
			return;
		RefMainUI.OpenEvenPage_buildingcomplete(house);
	}

	/// <summary>
	/// A finished shop building opens its page: the hair salon (13004), the beauty salon (13005),
	/// or the market tab it sells: clothes for the costume shops, accessories for the jewelry shops
	/// and animals for the farms.
	/// </summary>
	public void CheckOpenFuncBuilding(PlaceableObjectHouse house, int iid)
	{
		if (RefMainUI == null)
			return;
		switch (iid)
		{
			case 13004:
				RefMainUI.OpenEvenPage_hairsalon();
				break;
			case 13005:
				RefMainUI.OpenEvenPage_beautysalon();
				break;
			case 13006:
			case 13021:
			case 13022:
				RefMainUI.OpenEvenPage_market(MarketCategory.Body);
				break;
			case 13007:
			case 13023:
			case 13024:
				RefMainUI.OpenEvenPage_market(MarketCategory.Acc1);
				break;
			case 13008:
			case 13025:
			case 13026:
				RefMainUI.OpenEvenPage_market(MarketCategory.Animal);
				break;
		}
	}

	public void ClosedFuncBuilding()
	{
	}

	/// <summary>
	/// Queues the level-up event when the account's level has risen since the last check. The
	/// server's reward for the level is not known here, so the event carries an empty reward.
	/// </summary>
	public void CheckLevelUp()
	{
		int level = AccountDataStore.accountData.Level;
		if (level <= lastLevel_)
			return;
		lastLevel_ = level;
		EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.LevelUp, new PacketBundle.rewards_());
	}

	/// <summary>
	/// A collection item completed its table: the table's page opens through the event queue.
	/// </summary>
	public void CheckCollectionTableMade(CollectTable table, int iid)
	{
		if (!table.IsMade())
			return;
		Debug.Log("Collection table made : " + table.iid + " by " + iid);
		EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.CollectionComplete, table.iid);
	}

	public void TodoCompleteNoti(TodoInvenItem titem)
	{
		TodoQuickSlotHandler quickSlots = (TodoQuickSlotHandler)FindObjectOfType(typeof(TodoQuickSlotHandler));
		if (quickSlots != null)
			quickSlots.InvenCompleteNoti(titem);
	}
}
