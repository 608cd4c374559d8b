/*
 * Shows at most one badge for an item, the new badge or the sale badge, by moving it to the
 * Parchase layer and the other to Default. New wins: an item whose New and Sale fields are both
 * "2" shows only the new badge. A null item, or one with neither flag, hides both badges.
 */
using UnityEngine;

public class SaleNewLinker : ItemLinkerBase
{
	public GameObject saleImg;
	public GameObject newImg;
	
	GeneralItem item_;
	
	public GeneralItem Item{
		get{return item_;}
	}
	
	public override void SetItem(GeneralItem item)
	{
		// The item is stored before the null check, so Item returns null after the badges are
		// cleared.
		item_ = item;
		
		if(item == null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(saleImg.transform, (int)MarketDataList.MarketLayer.Default);
			GameobjectPlaceUtil.SetLayerRecursively(newImg.transform, (int)MarketDataList.MarketLayer.Default);
			return;
		}
		
		if(item.database("New") == "2")
		{
			GameobjectPlaceUtil.SetLayerRecursively(saleImg.transform, (int)MarketDataList.MarketLayer.Default);
			GameobjectPlaceUtil.SetLayerRecursively(newImg.transform, (int)MarketDataList.MarketLayer.Parchase);
		}
		else if(item.database("Sale") == "2")
		{
			GameobjectPlaceUtil.SetLayerRecursively(saleImg.transform, (int)MarketDataList.MarketLayer.Parchase);
			GameobjectPlaceUtil.SetLayerRecursively(newImg.transform, (int)MarketDataList.MarketLayer.Default);
		}
		else
		{
			GameobjectPlaceUtil.SetLayerRecursively(saleImg.transform, (int)MarketDataList.MarketLayer.Default);
			GameobjectPlaceUtil.SetLayerRecursively(newImg.transform, (int)MarketDataList.MarketLayer.Default);
		}
	}
}
