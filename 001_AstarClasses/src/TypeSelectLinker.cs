/*
 * Shows one of two refresh groups for an item. Animals, crops and trees go to HarvestType, and
 * every other type goes to NotHarvestType. The shown group is moved to the Parchase layer and
 * given the item, and the other group is moved to Default and given null. The item must not be
 * null, since its type is read first.
 */
using UnityEngine;

public class TypeSelectLinker : ItemLinkerBase
{
	GeneralItem item_;
	
	public RefreshGroup HarvestType;
	
	public RefreshGroup NotHarvestType;
	
	public GeneralItem Item{
		get{return item_;}
	}
	
	public override void SetItem(GeneralItem item)
	{
		if( item.type == MainType.Animal
			|| item.type == MainType.Crop
			|| item.type == MainType.Tree
		)
		{
			GameobjectPlaceUtil.SetLayerRecursively( this.HarvestType.gameObject.transform,
				(int)MarketDataList.MarketLayer.Parchase );
			HarvestType.SetItem( item );
			
			GameobjectPlaceUtil.SetLayerRecursively( this.NotHarvestType.gameObject.transform,
				(int)MarketDataList.MarketLayer.Default );
			NotHarvestType.SetItem( null );
		}
		else
		{
			GameobjectPlaceUtil.SetLayerRecursively( this.HarvestType.gameObject.transform,
				(int)MarketDataList.MarketLayer.Default );
			HarvestType.SetItem( null );
			
			GameobjectPlaceUtil.SetLayerRecursively( this.NotHarvestType.gameObject.transform,
				(int)MarketDataList.MarketLayer.Parchase );
			NotHarvestType.SetItem( item );
		}
		
		item_ = item;
	}
}
