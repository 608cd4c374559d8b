/*
 * Shows one daily bonus in a confirm popup. SetBid stores the bonus id and calls Refresh. Refresh
 * stamps the id onto each button's Data, so the yes, publish and twitter handlers can read which
 * bonus was confirmed. It then fills the item, gold and exp widgets from that id's row in the
 * daily bonus table. Handlers are attached through the SetDelegate methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusConfirmController : ConfirmControllerBase 
{
	public UIButton yesBtn;
	public UIButton publishBtn;
	public UIButton twitterBtn;

	
	public UILabelItemLinker bonusItem;
	public SpriteText bonus_gold;
	public SpriteText bonus_exp;
	public SpriteText bonus_item;

	int bid_;
	
	
	public int Bid {
		get {
			return bid_;
		}
	}

	public void SetBid(int bid)
	{
		bid_ = bid;
		Refresh(bid);
	}
	
	public void SetDelegate_yes(EZValueChangedDelegate del)
	{
		if(yesBtn != null)
		{
			yesBtn.AddValueChangedDelegate(del);
		}
	}
	
	public void SetDelegate_publish(EZValueChangedDelegate del)
	{
		if(publishBtn != null)
		{
			publishBtn.AddValueChangedDelegate(del);
		}
	}

	public void SetDelegate_twitter(EZValueChangedDelegate del)
	{
		if(twitterBtn != null)
		{
			twitterBtn.AddValueChangedDelegate(del);
		}
	}
	
	
	public void Start()
	{
		// publish 버튼은 현재 무조건 꺼놓으며 후에 필요할 수 있으니 놔둡니다.
		publishBtn.gameObject.SetActiveRecursively(false);
	}

	private void Refresh(int bid)
	{
		if(yesBtn != null)
		{
			yesBtn.Data = bid;
		}
		
		if(publishBtn != null)
		{
			publishBtn.Data = bid;
		}
		
		if(twitterBtn != null)
		{
			twitterBtn.Data = bid;
		}

		// 오늘 보너스 데이터 받아와서 보너스 관련 데이터들 세팅
		DatabaseHolder dailybonusTableHolder = GlobalDataStore.instance.GetDailybonusHolder();
		// Indexing by bid throws if the table has no row for that id, and each later column lookup
		// throws if that key is absent.
		Dictionary<string, string> todaybonusData = dailybonusTableHolder._database[bid];
	
		// ItemBonus must parse as an integer, since int.Parse throws on text such as an empty
		// cell.
		GeneralItem bounsItem = MarketDataInterface.GetGeneralItem(int.Parse(todaybonusData["ItemBonus"]));

		if( bonusItem!= null)
		{
			bonusItem.SetItem(bounsItem);
		}
		
		if(bonus_item != null)
		{
			if(bounsItem != null)
			{
				bonus_item.Text = bounsItem.name;
			}
			else
			{
				bonus_item.Text = string.Empty;
			}
		}

		if(bonus_exp != null)
		{
			bonus_exp.Text = todaybonusData["ExpBonus"];
		}

		if(bonus_gold != null)
		{
			bonus_gold.Text = todaybonusData["GoldBonus"];
		}
	}
}
