/*
 * Fills a text label with what a locked item still needs, chosen by type: a level, a neighbour
 * count or a star cost. Each call first empties the text, and a value is written only when
 * ItemLimitRules.IsLocked reports the item as locked. A null item just clears the text and the
 * stored item.
 */
using UnityEngine;

public class MarketLockTextLinker : ItemLinkerBase
{
	public enum ConvertType
	{
		NeedLevel,
		NeedNeighbor,
		NeedStar
	}
	
	public ConvertType type;
	
	public SpriteText stext;

	GeneralItem item_;
	
	Color enableColor;
	
	// Use this for initialization
	void Awake()
	{
		item_ = null;
		
		if(stext == null)
			stext = this.gameObject.GetComponent<SpriteText>();
		
		// The label's starting colour is kept so the star cost can go back to it after being
		// greyed.
		enableColor = stext.color;
	}
	
	public override void SetItem(GeneralItem item)
	{
		if(item == null)
		{
			stext.Text = string.Empty;
			item_ = null;
			return;
		}
		
		int needLevel = 0;
		int needNeighbor = 0;
		stext.Text = string.Empty;
		if( ItemLimitRules.IsLocked(AccountDataStore.accountData, item, ref needLevel, ref needNeighbor) )
		{
			if( type == ConvertType.NeedLevel )
			{
				// When the requirement is zero, the text stays empty and the whole object, with
				// its children, is moved to the Default layer.
				if( needLevel > 0 )
					stext.Text = "" + needLevel;
				else
					GameobjectPlaceUtil.SetLayerRecursively( this.gameObject.transform, (int)MarketDataList.MarketLayer.Default );
			}
			if(type == ConvertType.NeedNeighbor)
			{
				if( needNeighbor > 0 )
					stext.Text = "" + needNeighbor;
				else
					GameobjectPlaceUtil.SetLayerRecursively( this.gameObject.transform, (int)MarketDataList.MarketLayer.Default );
			}
			if(type == ConvertType.NeedStar)
			{
				int needStar = 0;
				bool able = ItemLimitRules.IsUnlockable(AccountDataStore.accountData, item, ref needStar);
				// The star cost is shown either way; only the colour tells whether the player can
				// unlock now.
				if(able)
				{
					stext.color = enableColor;
					stext.Text = "" + needStar;
				}
				else
				{
					stext.color = MagicConstants.DisableColor;
					stext.Text = "" + needStar;
				}
			}
		}
		
		item_ = item;
	}
}
