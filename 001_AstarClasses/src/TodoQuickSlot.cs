using UnityEngine;

public class TodoQuickSlot : MonoBehaviour
{
	public UIButton mainBtn;
	public TodoNoti progressNoti;
	public TodoNoti stepDoneNoti;
	public TodoNoti completeNoti;
	public TodoNoti newNoti;
	private TodoInvenItem invenitem_;
	public ItemLinkerBase[] refreshs;
	public TutorialSeqClicker tutoClicker;

	public TodoInvenItem Item
	{
		get
		{
			return invenitem_;
		}
	}

	public void SetItem(TodoInvenItem item)
	{
		invenitem_ = item;
		tutoClicker.SetName("TodoQuickSlot_" + item.item.iid);
		Refresh(item);
	}

	public void ProgressNoti(int current, int max)
	{
		progressNoti.SetStep(current, max, true);
	}

	public void StepCompleteNoti(int step)
	{
		// The step count is shown out of the item's ValidCheckTypeNum.
		stepDoneNoti.SetStep(step, invenitem_.item.ValidCheckTypeNum, true);
	}

	public void NewNoti()
	{
		newNoti.SetNew();
	}

	public void CompleteNoti()
	{
		completeNoti.SetComplete();
	}

	/// <summary>
	/// Only the new and complete notifications are cleared; progress and step ones run their own
	/// timers.
	/// </summary>
	public void ClearAllNoti()
	{
		newNoti.ClearAll();
		completeNoti.ClearAll();
	}

	public void SetDelegate_main(EZValueChangedDelegate del)
	{
		if (mainBtn != null) {
			mainBtn.SetValueChangedDelegate(del);
		}
	}

	public void Refresh(TodoInvenItem item)
	{
		if (mainBtn != null) {
			// The button carries the item, so click handlers can recover it from button.Data.
			mainBtn.Data = item;
		}
		foreach (ItemLinkerBase itemLinkerBase in refreshs) {
			itemLinkerBase.SetTodoItem(item);
		}
	}
}
