using UnityEngine;

public class TodoInfo : MonoBehaviour {
	
	public UILabelTodoItemLinker[] icons;
	public SpriteText[] explains;
	public SpriteText[] budgets;
	
	public UILabelItemLinker rewardItem;
	
	public SpriteText rewardGold;
	public SpriteText rewardExp;
	public SpriteText rewardItem_name;
	
	public void SetItem(TodoInvenItem invenItem)
	{
		GeneralItem item = MarketDataInterface.GetGeneralItem(invenItem.item.Reward_iid);
		if(this.rewardItem != null)
			this.rewardItem.SetItem(item);
		
		if(this.rewardExp != null)
		{
			this.rewardExp.Text = "" + invenItem.item.Reward_exp;
		}
		
		if(this.rewardGold != null)
		{
			this.rewardGold.Text = "" + invenItem.item.Reward_gold;
		}
		
		if(this.rewardItem_name != null)
		{
			if(item == null)
			{
				this.rewardItem_name.Text = string.Empty;
			}
			else
			{
				this.rewardItem_name.Text = LanguagePack.Lang.Item_Name(item.iid);
			}
		}
		
		
		for(int i=1 ; i < 4 ; i++)
		{
			// A slot with no complete type gets an empty icon and blank texts.
			if(invenItem.item.CompleteType(i) == TodoCompleteType.None)
			{
				this.icons[i-1].SetTodoItem(null);
				this.explains[i-1].Text = string.Empty;
				this.budgets[i-1].Text = string.Empty;
			}
			else
			{
				this.icons[i-1].SetTodoItem(invenItem,i);
				
				this.explains[i-1].Text = LanguagePack.Lang.Todo_SubTitle(invenItem.item.iid,i);
				
				UnityEngine.Debug.LogError(" string = " + LanguagePack.Lang.Todo_SubTitle(invenItem.item.iid,i) + " index : " + i);
				
				int have_cnt = invenItem.info.tv(i);
				// A tv of -1 shows the slot as full: with CompleteNum 5 the row reads 5/5, while a
				// tv of 2 reads 2/5.
				if(have_cnt == -1)
				{
					have_cnt = invenItem.item.CompleteNum(i);
				}
				
				this.budgets[i-1].Text = have_cnt + "/" + invenItem.item.CompleteNum(i);
			}
		}
		
		
	}
	
}
