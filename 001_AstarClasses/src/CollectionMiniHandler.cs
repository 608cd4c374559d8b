/*
 * Pops up a small collection panel with the collection's name and its five item icons, highlights
 * the item just obtained, then dismisses itself after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class CollectionMiniHandler : MonoBehaviour {

public UIPanelManager panelManager;
public UIPanel panel;

public SpriteText collectionName;

public UILabelItemLinker[] icons;

void Punch(GameObject btnObject)
{
	UIButton bt = btnObject.GetComponent<UIButton>();
	bt.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	bt.SetControlState(UIButton.CONTROL_STATE.OVER);
}

public void AddItem(CollectTable table, int iid)
{
	Debug.Log("Gooooooooooooooood! AddItem");
		
	GeneralItem lecollection = MarketDataInterface.GetGeneralItem(table.iid);
	if(lecollection == null)
		return;

	collectionName.Text = lecollection.database("CollectionName");
	
	// Expects at least five icons and five slotBudget entries. Each field Collection1 to
	// Collection5 must parse as an item id, and a budget of 0 puts that slot's cover on layer 8.
	for(int i = 0; i < 5; ++i)
	{
		int col = int.Parse(lecollection.database("Collection"+(i+1)));
		GeneralItem leitem = MarketDataInterface.GetGeneralItem(col);
		icons[i].SetItem(leitem);
		Transform trans = icons[i].gameObject.transform.FindChild("Collection_Cover");
		if(table.slotBudget[i] == 0) {
			trans.gameObject.layer = 8;
		} else {
			trans.gameObject.layer = 0;
		}
		
		if(iid == leitem.iid)
		{
			Punch(icons[i].gameObject);
		}
	}
	
Debug.Log("Gooooooooooooooood!");

	panelManager.BringIn(panel);
	
	SoundPoolManager.instance.SoundOneShot("UI_Popup02");
	
	// Restarting the timer means a second AddItem within 1.5 s keeps the panel up for another full
	// 1.5 s.
	StopCoroutine("TimedControl_");
	StartCoroutine("TimedControl_");
}

IEnumerator TimedControl_()
{
	yield return new WaitForSeconds(1.5f);
	panelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
}

}
