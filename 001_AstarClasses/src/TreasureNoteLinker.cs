/*
 * Each note stands for a bag item whose iid is this GameObject's name, which must parse as an
 * integer. Start and Refresh put the note on the Parchase layer when the item is in the bag and on
 * Default otherwise, and show an "xN" count only for two or more. ShowNeeds raises the outline
 * when the note's item is in the given list, and Refresh also clears that outline.
 */
using UnityEngine;

public class TreasureNoteLinker : TreasureNoteLinkerBase {
	public UIButton Outline;
	public SpriteText Budget;
	
	void Punch(GameObject btnObject)
    {
		UIButton btn = btnObject.GetComponent<UIButton>();
        // Setting NORMAL first makes OVER a real change of state even when the button was already
        // in OVER.
        btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        btn.SetControlState(UIButton.CONTROL_STATE.OVER);
    }

	void Start () {
		this.gameObject.layer = BagsInventory.instance.IsHaveItem(int.Parse(this.gameObject.name))? (int)MarketDataList.MarketLayer.Parchase : (int)MarketDataList.MarketLayer.Default;
		if(this.gameObject.layer == (int)MarketDataList.MarketLayer.Parchase)
		{
			int bud = BagsInventory.instance.GetBagItem(int.Parse(this.gameObject.name)).budget;
			// With budget 1 the count is hidden; with 3 it shows "x3". The text is not cleared
			// when hidden.
			Budget.gameObject.layer = bud < 2? (int)MarketDataList.MarketLayer.Default : (int)MarketDataList.MarketLayer.Parchase;
			if (bud > 1) Budget.Text = "x" + bud;
		}
		else
		{
			Budget.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
		}
	}
	
	public override void ShowNeeds(GeneralItem[] items)
	{
		// A match raises the outline and returns, and each earlier non-match lowers it, so the
		// outline ends up shown only if some item matches; an empty array leaves it unchanged.
		foreach (GeneralItem item in items) 
		{
			if (item.iid == int.Parse(this.gameObject.name))
			{
				Outline.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
				Punch(Outline.gameObject);
				return;
			}
			Outline.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
		}
	}
	public void ClearNeeds(){
		Outline.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
	}
	
	public override void Refresh()
	{
		this.gameObject.layer = BagsInventory.instance.IsHaveItem(int.Parse(this.gameObject.name))? (int)MarketDataList.MarketLayer.Parchase : (int)MarketDataList.MarketLayer.Default;
		if(this.gameObject.layer == (int)MarketDataList.MarketLayer.Parchase)
		{
			int bud = BagsInventory.instance.GetBagItem(int.Parse(this.gameObject.name)).budget;
			Budget.gameObject.layer = bud < 2? (int)MarketDataList.MarketLayer.Default : (int)MarketDataList.MarketLayer.Parchase;
			if (bud > 1) Budget.Text = "x" + bud;
		}
		else
		{
			Budget.gameObject.layer = (int)MarketDataList.MarketLayer.Default;
		}
		// Unlike Start, Refresh also drops any outline left by ShowNeeds.
		ClearNeeds();
	}
}
