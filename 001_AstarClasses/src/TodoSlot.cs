using UnityEngine;

public class TodoSlot : MonoBehaviour
{
	public UIButton mainBtn;
	private TodoInvenItem invenitem_;
	public SpriteText title;
	public SpriteText rewardMsg;
	public SpriteText progressText;
	public GameObject completeMark;
	public UILabelTodoItemLinker icon;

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
		Refresh(item);
	}

	public void SetDelegate_main(EZValueChangedDelegate del)
	{
		if (mainBtn != null) {
			mainBtn.SetValueChangedDelegate(del);
		}
	}

	public void Refresh(TodoInvenItem invenitem)
	{
		if (mainBtn != null) {
			// The button carries the item for click handlers.
			mainBtn.Data = invenitem;
		}
		if (title != null) {
			title.Text = LanguagePack.Lang.Todo_MissionTitle(invenitem.item.iid);
		}
		if (rewardMsg != null) {
			if (invenitem.IsComplete) {
				rewardMsg.Text = LanguagePack.Lang.Todo_FinishMessage(invenitem.item.iid);
			} else {
				// Shows the subtitle of the first incomplete check type from 1 to 3. If all three
				// are done but the item is not complete, the previous text is kept.
				for (int i = 1; i < 4; i++) {
					if (!invenitem.IsCheckTypeCompleted(i)) {
						rewardMsg.Text = LanguagePack.Lang.Todo_SubTitle(invenitem.item.iid, i);
						break;
					}
				}
			}
		}
		if (progressText != null) {
			// Shows completed over valid checks, for example "2/3".
			progressText.Text = string.Concat(new object[]
			{
				string.Empty,
				invenitem.CompletedNum,
				"/",
				invenitem.item.ValidCheckTypeNum
			});
		}
		if (completeMark != null) {
			// Complete items put the mark on layer 8, others on layer 0.
			completeMark.layer = ((!invenitem.IsComplete) ? 0 : 8);
		}
		if (icon != null) {
			icon.SetTodoItem(invenitem);
		}
	}
}
