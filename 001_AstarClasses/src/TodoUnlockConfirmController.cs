using UnityEngine;

public class TodoUnlockConfirmController : ConfirmControllerBase
{
	public UIButton yesBtn;
	public UIButton noBtn;
	
	public UILabelTodoItemLinker todoIcon;
	
	public SpriteText unlockPrice;
	
	public SpriteText title;
	public SpriteText description;

	public void SetItem(TodoInvenItem invenitem,int index)
	{
		this.Refresh(invenitem,index);
	}

	public void SetDelegate_yes(EZValueChangedDelegate del)
	{
		if (this.yesBtn != null)
			this.yesBtn.AddValueChangedDelegate(del);

	}

	public void SetDelegate_no(EZValueChangedDelegate del)
	{
		if (this.noBtn != null)
			this.noBtn.AddValueChangedDelegate(del);

	}
	
	
	public void Refresh(TodoInvenItem invenitem,int index)
	{
		if(this.yesBtn != null)
			this.yesBtn.Data = invenitem;
		
		if(this.noBtn != null)
			this.noBtn.Data = invenitem;
		
		
		if(this.todoIcon != null)
			todoIcon.SetTodoItem(invenitem);
		
		if(this.unlockPrice != null)
			this.unlockPrice.Text = "" + invenitem.UnlockPrice(index);
			
		if(this.title != null)
			this.title.Text = LanguagePack.Lang.Todo_MissionTitle(invenitem.item.iid);
		
		// The description is cleared on every refresh.
		if(this.description != null)
			this.description.Text = string.Empty;
	}
		
}
