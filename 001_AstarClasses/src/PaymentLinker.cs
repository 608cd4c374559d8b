/*
 * Shows an item's price or unlock cost next to a currency icon, with the behaviour chosen by type.
 * For None, it puts every currency icon on the Default layer, writes the price from
 * MarketDataInterface, greys it when the item is not purchasable, and then raises the icon that
 * matches the item's Payment field. UnlockStar shows the star cost only when the item is
 * unlockable, and RedesignSell shows the SellMoney field. The other types only store the item.
 */
using UnityEngine;

public class PaymentLinker : ItemLinkerBase
{
	public SpriteText budgetText;
	
	public UIImageLabel coinLabel;
	
	public UIImageLabel starLabel;
	
	public UIImageLabel cashLabel;
	
	public UIImageLabel wonLabel;
	
	public UIImageLabel lebiLabel;
	
	GeneralItem item_;
	
	Color enableColor;
	
	string payMoney;
	
	public enum ConvertType
	{
		None,
		UnlockStar,
		UnLockNeedLevel,
		UnLockNeedFriend,
		RedesignSell,
	}
	
	public ConvertType type;
	
	bool first = true;
	
	// Use this for initialization
	void Awake()
	{
		if(budgetText != null)
		{
			// With no budget text assigned, enableColor keeps its default value.
			enableColor = budgetText.color;
		}
	}
	
	public override void SetItem(GeneralItem item)
	{
		int nPayBudget = 0;
		double nPayBudgetDouble = 0;
		
		if(type == ConvertType.None)
		{

			// The Payment code picks the icon: "2" raises the coin icon and "3" the star icon. "4"
			// raises the won icon when CURRENCY is "KRW" and the cash icon otherwise, and "5"
			// raises the lebi icon.
			string pay = item.database("Payment");
			if (coinLabel != null){
				// Every icon is reset first, so an icon raised for an earlier item does not stay
				// visible when the linker is reused.
				GameobjectPlaceUtil.SetLayerRecursively(coinLabel.gameObject.transform, (int)MarketDataList.MarketLayer.Default);
			}
			if (starLabel != null){
				GameobjectPlaceUtil.SetLayerRecursively(starLabel.gameObject.transform, (int)MarketDataList.MarketLayer.Default);
			}
			if (cashLabel != null){
				GameobjectPlaceUtil.SetLayerRecursively(cashLabel.gameObject.transform, (int)MarketDataList.MarketLayer.Default);
			}
			if (wonLabel != null){
				GameobjectPlaceUtil.SetLayerRecursively(wonLabel.gameObject.transform, (int)MarketDataList.MarketLayer.Default);
			}
			if (lebiLabel != null){
				GameobjectPlaceUtil.SetLayerRecursively(lebiLabel.gameObject.transform, (int)MarketDataList.MarketLayer.Default);
			}
			MarketItem mitem = MarketDataInterface.GetItem(item.iid);

			if(budgetText != null)
			{
				// Codes "4" and "5" show the decimal price paybudget_double, for example 1.99; all
				// other codes show the integer paybudget.
				if( pay != "4" && pay != "5" )
				{
					nPayBudget = mitem.paybudget;
					budgetText.Text = "" + nPayBudget;
				}
				else
				{
					nPayBudgetDouble = mitem.paybudget_double;
					budgetText.Text = "" + nPayBudgetDouble;
				}
				if( ItemLimitRules.IsPurchasable( AccountDataStore.accountData, item ) == false )
				{
					budgetText.SetColor(MagicConstants.DisableColor);
				}
				else
				{
					budgetText.SetColor(enableColor);
				}
			}
			
			if(pay == "4")
			{
				if( DRATADEXHubAndroid.CURRENCY == "KRW" ){
					if (wonLabel != null){
						wonLabel.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
					}
				} else {
					if (cashLabel != null){
						cashLabel.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
					}
				}
				// For codes "4" and "5", the enable colour is applied after the purchasable check,
				// so these prices are never left grey.
				budgetText.SetColor(enableColor);
			}
			else if(pay == "5")
			{
				if (lebiLabel != null){
					lebiLabel.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
				}
				budgetText.SetColor(enableColor);
			}
			
			if(pay == "2")
			{
				if( coinLabel != null )
				{
					coinLabel.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
				}
			}
			else if(pay == "3")
			{
				if( starLabel != null)
				{
					starLabel.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
				}
			}
		}
		else if(type == ConvertType.UnlockStar)
		{
			int needStar = 0;
			MarketItem mitem = MarketDataInterface.GetItem(item.iid);
			
			bool unlockable = ItemLimitRules.IsUnlockable(AccountDataStore.accountData, mitem, ref needStar);
			
			// When the item is not unlockable, the layers and text keep whatever they held before.
			if(unlockable){
				if(budgetText != null)
				{
					budgetText.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
				}
				if(starLabel != null)
				{
					starLabel.gameObject.layer = (int)MarketDataList.MarketLayer.Parchase;
				}
				if( budgetText != null )
					budgetText.Text = "" + needStar;
			}
		}
		else if(type == ConvertType.RedesignSell)
		{
			if( budgetText != null )
				budgetText.Text = item.database("SellMoney");	
		}
		
		item_ = item;
	}
}
