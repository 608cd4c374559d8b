/*
 * Handles a rotted object with a main panel and a select panel. Start reads the object and item,
 * shows the ReviveStarDust price, and greys it out if the account cannot afford it. SelectClicked
 * switches to the select panel only when the click is accepted. Base clicks, revive and reset all
 * return to the main panel.
 */
using UnityEngine;

public class StateRotSelectWidget_handler : WidgetHandlerBase
{
	public SpriteText needStar;
	public UIPanelManager panelManager;
	public UIPanel mainPanel;
	public UIPanel selectPanel;
	
	GeneralItem item;
	bool possibleRevive;

	PlaceableObject po;
	AvatarController ac;
	
	void Start ()
	{
		po = (PlaceableObject)this.DataStore.GetData ("po");
		item = (GeneralItem)DataStore.GetData ("MarketItem");
		string star = item.database ("ReviveStarDust");
		needStar.Text = star;
		// Affordability is checked only once, here, so a later change in the star balance does not
		// update the color.
		possibleRevive = int.Parse (star) <= AccountDataStore.accountData.Star ? true : false;
		if (!this.possibleRevive) {
			needStar.color = MagicConstants.DisableColor;
		}
		ac = CharacterMoveHandler.instance.avatarController;
	}
	
	public override void SelectClicked ()
	{
		// Both guards return before base.SelectClicked, so a rejected click neither changes panels
		// nor reaches the base class.
		if(ac.IsAlreadyReserved(po)) return;
		if(PlaceableObject.ObjectInCreating != null) return;
		panelManager.BringInImmediate (selectPanel);
		base.SelectClicked ();
	}
	
	public override void BaseClicked ()
	{
		base.BaseClicked ();
		panelManager.BringInImmediate (mainPanel);
	}
	
	public void BringSelectPanel ()
	{
		// SelectClicked brings the select panel in only when the click is accepted.
		SelectClicked ();
	}
	
	public void ReviveClicked ()
	{
		// The revive callback goes out first, and then the main panel is brought back.
		this.SendCallback ("OnClickRevive");
		panelManager.BringInImmediate (mainPanel);
	}
	
	public override void ResetPanels ()
	{
		panelManager.BringInImmediate (mainPanel);
	}
}
