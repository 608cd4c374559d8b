/*
 * Once at Start, reads MarketBtnNewSaleInfo and shows one badge: 1 shows new, 2 shows sale and 3
 * shows the combined new-sale badge. The shown badge is moved, with its children, to the Parchase
 * layer, and the other two badges are deactivated. Any other value hides all three badges. Later
 * changes to the value have no effect, because the check runs only at Start.
 */
using UnityEngine;

public class MarketBtnNewSaleLinker : MonoBehaviour {
	public GameObject new_;
	public GameObject sale_;
	public GameObject newsale_;
	
	void Start () {
		if (MarketDataList.instance.MarketBtnNewSaleInfo == 1){
			new_.SetActiveRecursively(true);
			GameobjectPlaceUtil.SetLayerRecursively(new_.transform, (int)MarketDataList.MarketLayer.Parchase);
			sale_.SetActiveRecursively(false);
			newsale_.SetActiveRecursively(false);
		} else if (MarketDataList.instance.MarketBtnNewSaleInfo == 2){
			sale_.SetActiveRecursively(true);
			GameobjectPlaceUtil.SetLayerRecursively(sale_.transform, (int)MarketDataList.MarketLayer.Parchase);
			new_.SetActiveRecursively(false);
			newsale_.SetActiveRecursively(false);
		} else if (MarketDataList.instance.MarketBtnNewSaleInfo == 3){
			newsale_.SetActiveRecursively(true);
			GameobjectPlaceUtil.SetLayerRecursively(newsale_.transform, (int)MarketDataList.MarketLayer.Parchase);
			new_.SetActiveRecursively(false);
			sale_.SetActiveRecursively(false);
		} else {
			sale_.SetActiveRecursively(false);
			new_.SetActiveRecursively(false);
			newsale_.SetActiveRecursively(false);
		}
	}
}
