/// <summary>
/// One building material: item, needed and owned counts, hint and earn type, parsed from strings;
/// haveNum starts at 0.
/// </summary>
public class BuildNeedItem
{
	public GeneralItem item;
	public int haveNum;
	public int needNum;
	public string hint;
	public EarnType earnType;
	public UIListItemContainer container;
	public BuildNeedItem(string iid, string num, string type)
	{
		item = MarketDataInterface.GetGeneralItem(int.Parse(iid));
		needNum = int.Parse(num);

		// LanguagePackから読み出し
		hint = LanguagePack.Lang.Item_Desc(item.iid);

		earnType = (EarnType)int.Parse(type);
	}

	/// <summary>
	/// 建築物の開発に必要な素材を完全に満たしている
	/// </summary>
	public bool Completed
	{
		get
		{
			return haveNum >= needNum;
		}
	}
	
	public int unlockStarPrice
	{
		get
		{
			int price = int.Parse(item.database("UnlimitedStarDustPrice"));
			// The shortfall at the unlimited star price, for example price 5, need 4, have 1 gives
			// 15.
			return price * (needNum - haveNum);
		}
	}
}
