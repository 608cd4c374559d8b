/*
 * Lets the player pick how many of one item to sell. SetItem reads the unit price and the owned
 * budget and wires the plus and minus buttons. Each press updates currentCount, writes it to the
 * item's sellCount and redraws the count and the total price. Both buttons wrap around at the ends
 * instead of stopping.
 */
using UnityEngine;


public class BudgetCountLinker : ItemLinkerBase
{
	GeneralItem item_;
	public GeneralItem Item
	{
		get
		{
			return this.item_;
		}
	}
	
	int price = 0;
	int maxCount = 1;
	int currentCount = 1;
	
	public int CurrentCount
	{
		get
		{
			return this.currentCount;
		}
	}
	
	public SpriteText budgetText;
	public SpriteText maxBudgetText;
	public UIButton plusBtn;
	public UIButton minusBtn;
	
	public SpriteText totalPrice;


	public override void SetItem (GeneralItem item)
	{
		item_ = item;
		price = int.Parse(item_.database("SellMoney"));
		
		maxCount = item_.budget;
				
		if(item_.type == MainType.Cloth || item_.type == MainType.MagicCloth)
		{
			if(AvatarDataStore.SelectedAvatar.IsEquiped(item))
			{
				// An equipped cloth piece is held back, so owning 3 with one worn allows selling
				// at most 2.
				maxCount--;
			}
		}
		
		// Starts at 1, or 0 when maxCount is 0, and the count is written straight back to the item.
		currentCount = Mathf.Min(1, maxCount);
		item_.sellCount = currentCount;
		
		if(this.budgetText != null)
			this.budgetText.Text = "" + currentCount;
		
	
		
		if(this.maxBudgetText != null)
			this.maxBudgetText.Text = "" + maxCount; 
		
		if(plusBtn != null)
			plusBtn.SetValueChangedDelegate(new EZValueChangedDelegate(plus));

		if(minusBtn != null)
			minusBtn.SetValueChangedDelegate(new EZValueChangedDelegate(minus));
		
		if(this.totalPrice != null)
			totalPrice.Text = "" + price * currentCount;
	}

	private void plus(IUIObject obj)
	{
		currentCount++;
		// Wraps to the start: with maxCount 3, presses go 1, 2, 3, 1, and with maxCount 0 the
		// count stays 0.
		if(currentCount > maxCount)
		{
			currentCount = Mathf.Min(1, maxCount);
		}
		
		item_.sellCount = currentCount;
		
		if(this.budgetText != null)
			this.budgetText.Text = "" + currentCount;
		
		if(this.totalPrice != null)
			this.totalPrice.Text = "" + price * currentCount;
	}

	private void minus(IUIObject obj)
	{
		currentCount--;
		// Wraps to the top: with maxCount 3, pressing at 1 jumps to 3, and with maxCount 0 the
		// count goes to -1 and back to 0.
		if(currentCount < 1)
		{
			currentCount = maxCount;
		}
		
		item_.sellCount = currentCount;
		
		if(this.budgetText != null)
			this.budgetText.Text = "" + currentCount;
		
		if(this.totalPrice != null)
			this.totalPrice.Text = "" + price * currentCount;
	}
}
