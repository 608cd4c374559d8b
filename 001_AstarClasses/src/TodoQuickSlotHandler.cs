using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TodoQuickSlotHandler : MonoBehaviour
{
	public GameObject slotPrefab;
	public UIScrollList mainScroll;
	public ConfirmWidgetManager confirmManager;
	private Dictionary<int, TodoQuickSlot> quickSlotMap;
	private TodoConfirmController currentController;

	private void Start()
	{
		confirmManager = ConfirmWidgetManager.instance;
		quickSlotMap = new Dictionary<int, TodoQuickSlot>();
		foreach (TodoInvenItem todoItem in TodoInventory.instance.DoingList) {
			AddSlot(todoItem, false);
		}
		Debug.Log("TodoQuickSlot initialized------------------------------------------------------------------");
	}

	private TodoQuickSlot AddSlot(TodoInvenItem invenItem, bool newFlag)
	{
		Debug.Log("TodoQuickSlot AddSlot : " + invenItem.item.iid);
		// A second add for the same iid is ignored and returns null.
		if (quickSlotMap.ContainsKey(invenItem.item.iid)) {
			return null;
		}
		GameObject slotObject = Instantiate(slotPrefab) as GameObject;
		TodoQuickSlot slot = slotObject.GetComponent<TodoQuickSlot>();
		slot.SetItem(invenItem);
		slot.SetDelegate_main(new EZValueChangedDelegate(OnClick_Slot));
		UIListItemContainer container = slotObject.GetComponent<UIListItemContainer>();
		// New slots go in at the top of the list.
		mainScroll.InsertItem(container, 0);
		quickSlotMap.Add(invenItem.item.iid, slot);
		// A completed item shows the complete notification instead of the new one, even when
		// newFlag is set.
		if (invenItem.IsComplete) {
			slot.CompleteNoti();
		} else {
			if (newFlag) {
				slot.NewNoti();
				SoundPoolManager.instance.SoundOneShot("UI_Popup02");
			}
		}
		return slot;
	}

	public void InvenTodoOpen(TodoInvenItem titem)
	{
		AddSlot(titem, true);
	}

	public void InvenTodoClose(TodoInvenItem titem)
	{
		// Closing an item that has no slot does nothing.
		if (!quickSlotMap.ContainsKey(titem.item.iid)) {
			return;
		}
		UIListItemContainer container = quickSlotMap[titem.item.iid].GetComponent<UIListItemContainer>();
		mainScroll.RemoveItem(container, true);
		quickSlotMap.Remove(titem.item.iid);
	}

	public void InvenProgressNoti(TodoInvenItem titem, int checkIndex)
	{
		SetTopIfInvisible(titem);
		// Requires a slot for the item; the dictionary indexer throws otherwise. The progress is
		// shown as the item's tv value for that check over its CompleteNum.
		quickSlotMap[titem.item.iid].ProgressNoti(titem.info.tv(checkIndex), titem.item.CompleteNum(checkIndex));
	}

	public void InvenStepCompleteNoti(TodoInvenItem titem, int checkIndex)
	{
		SetTopIfInvisible(titem);
		if (titem.IsComplete) {
			quickSlotMap[titem.item.iid].CompleteNoti();
			EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.TodoPopup, titem);
		} else {
			quickSlotMap[titem.item.iid].StepCompleteNoti(checkIndex);
		}
	}

	public void InvenCompleteNoti(TodoInvenItem titem)
	{
		TodoQuickSlot todoQuickSlot = quickSlotMap[titem.todoid];
		todoQuickSlot.CompleteNoti();
	}

	private void OnClick_Complete(IUIObject obj)
	{
		UIButton button = (UIButton)obj;
		TodoInvenItem todoInvenItem = (TodoInvenItem)button.Data;
		EventSequenceManager.instance.AddEvent(EventSequenceManager.EventSeqType.TodoFinish, todoInvenItem.item.iid);
		TodoInventory.instance.CompleteTodo(todoInvenItem);
		if (GameObject.Find("Invite_page_pad(Clone)") != null || GameObject.Find("Invite_page(Clone)") != null) {
			GalrarexHub.DeviceOpenTextFieldSearchFriend();
		}
	}

	private void OnClick_Slot(IUIObject obj)
	{
		UIButton button = (UIButton)obj;
		TodoInvenItem todoInvenItem = (TodoInvenItem)button.Data;
		TodoQuickSlot todoQuickSlot = quickSlotMap[todoInvenItem.item.iid];
		// Opening a slot clears its new and complete notifications.
		todoQuickSlot.ClearAllNoti();
		if (todoInvenItem.IsComplete) {
			currentController = confirmManager.ShowConfirmTodo("Todo_CompletePopup");
			currentController.SetDelegate_yes(new EZValueChangedDelegate(OnClick_Complete));
			currentController.SetItem(todoInvenItem);
		} else {
			Debug.Log("!!!!!!!!!!!!!!!!!");
			GameObject mainCallbacks = GameObject.Find("_Main_Callbacks");
			// The detail popup opens only when nothing else is open in the main UI. The quick
			// variant is used in the player's own village.
			if (mainCallbacks.GetComponent<VillageMainUICallbacks>().somethingOpened == null) {
				if (VillageObjectManager.instance.IsMyVillage) {
					currentController = confirmManager.ShowConfirmTodo("Todo_DetailPopupQuick");
				} else {
					currentController = confirmManager.ShowConfirmTodo("Todo_DetailPopup");
				}
				currentController.SetItem(todoInvenItem);
				currentController.SetDelegate_unlock1(new EZValueChangedDelegate(Request_Popup1));
				currentController.SetDelegate_unlock2(new EZValueChangedDelegate(Request_Popup2));
				currentController.SetDelegate_unlock3(new EZValueChangedDelegate(Request_Popup3));
			}
		}
	}

	private void SetTopIfInvisible(TodoInvenItem titem)
	{
		UIListItemContainer container = quickSlotMap[titem.item.iid].GetComponent<UIListItemContainer>();
		// Indexes 0 to 3 are left in place. For example, a slot at index 5 is moved to index 0 and
		// the scroll is reset to the top.
		if (container.Index < 4) {
			return;
		}
		mainScroll.RemoveItem(container, false);
		mainScroll.InsertItem(container, 0);
		mainScroll.ScrollPosition = 0f;
	}

	private void Request_Popup1(IUIObject obj)
	{
		UIButton button = (UIButton)obj;
		TodoInvenItem todoInvenItem = (TodoInvenItem)button.Data;
		// Each Request_Popup opens the same unlock confirm and differs only in the step index (1,
		// 2 or 3) and the matching yes handler.
		TodoUnlockConfirmController todoUnlockConfirmController = ConfirmWidgetManager.instance.ShowConfirmTodoUnlock("Confirm_TodoUnlock");
		todoUnlockConfirmController.SetItem(todoInvenItem, 1);
		todoUnlockConfirmController.SetDelegate_yes(new EZValueChangedDelegate(OnClick_UnLock1));
	}

	private void Request_Popup2(IUIObject obj)
	{
		UIButton button = (UIButton)obj;
		TodoInvenItem todoInvenItem = (TodoInvenItem)button.Data;
		TodoUnlockConfirmController todoUnlockConfirmController = ConfirmWidgetManager.instance.ShowConfirmTodoUnlock("Confirm_TodoUnlock");
		todoUnlockConfirmController.SetItem(todoInvenItem, 2);
		todoUnlockConfirmController.SetDelegate_yes(new EZValueChangedDelegate(OnClick_UnLock2));
	}

	private void Request_Popup3(IUIObject obj)
	{
		UIButton button = (UIButton)obj;
		TodoInvenItem todoInvenItem = (TodoInvenItem)button.Data;
		TodoUnlockConfirmController todoUnlockConfirmController = ConfirmWidgetManager.instance.ShowConfirmTodoUnlock("Confirm_TodoUnlock");
		todoUnlockConfirmController.SetItem(todoInvenItem, 3);
		todoUnlockConfirmController.SetDelegate_yes(new EZValueChangedDelegate(OnClick_UnLock3));
	}

	private void OnClick_UnLock1(IUIObject obj)
	{
		Debug.LogWarning("OnClick_UnLock1");
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		// The unlock runs as a coroutine because it waits for the server reply.
		StartCoroutine_Auto(Unlock_Wait(titem, 1, btn));
	}

	private void OnClick_UnLock2(IUIObject obj)
	{
		Debug.LogWarning("OnClick_UnLock2");
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		StartCoroutine_Auto(Unlock_Wait(titem, 2, btn));
	}

	private void OnClick_UnLock3(IUIObject obj)
	{
		Debug.LogWarning("OnClick_UnLock3");
		UIButton btn = (UIButton)obj;
		TodoInvenItem titem = (TodoInvenItem)btn.Data;
		StartCoroutine_Auto(Unlock_Wait(titem, 3, btn));
	}

	private IEnumerator Unlock_Wait(TodoInvenItem titem, int index, UIButton btn)
	{
		int star = titem.UnlockPrice(index);
		// If the star price is above the balance, for example a price of 10 with 7 stars, the
		// confirm is closed and the buy-star screen opens instead.
		if (AccountDataStore.accountData.Star < star) {
			ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
			EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
		} else {
			// The yes button is disabled before sending, and nothing here re-enables it.
			btn.controlIsEnabled = false;
			ServerReply reply = RequestInterface.Req_TodoUnlock(titem, index, star);
			// Polls each frame until the reply's packet bundle arrives.
			while (reply.packetBundle == null) {
				yield return 0;
			}
			Debug.LogWarning("Unlock_Wait___");
			titem.info = reply.packetBundle.tdinfo;
			// Relies on currentController being the detail popup opened by OnClick_Slot.
			currentController.SetItem(titem);
			if (titem.IsComplete) {
				TodoQuickSlot quickslot = quickSlotMap[titem.todoid];
				quickslot.CompleteNoti();
				currentController = confirmManager.ShowConfirmTodo("Todo_CompletePopup");
				currentController.SetDelegate_yes(new EZValueChangedDelegate(OnClick_Complete));
				currentController.SetItem(titem);
			}
		}
		yield break;
	}
}
