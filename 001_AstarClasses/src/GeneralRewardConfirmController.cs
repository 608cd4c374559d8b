/*
 * Fills a reward popup from a PacketBundle.rewards_. SetReward stores the rewards and Refresh
 * writes the experience, money and first item onto the labels. Refresh also puts the rewards
 * object into each button's Data, so delegates attached through SetDelegate_* can read it from the
 * button that fired.
 */
using UnityEngine;

//! GeneralRewardConfirmController
public class GeneralRewardConfirmController : ConfirmControllerBase
{
	//! 예 버튼
	public	UIButton		yesBtn = null;
	//! 공유 버튼
	public	UIButton		publishBtn = null;
	/// <summary>
	/// Twitter share button; it gets the same Data as the others.
	/// </summary>
	public	UIButton		twitterBtn = null;
	//! 보너스 상태
	public UILabelItemLinker bonusItem = null;
	public SpriteText bonus_gold = null;		//! 보너스 금액

	public SpriteText bonus_exp = null;		//! 보너스 경험치
	public SpriteText bonus_item = null;		//! 보너스 아이템

	public UIImageLabel bouns_starimage = null;		//! 보너스 별이미지
	public SpriteText bouns_startext = null;			//! 보너스 별개수

	/// <summary>
	/// Kept so callers can read the rewards back through Rewards after the popup is set up.
	/// </summary>
	private PacketBundle.rewards_ rewards_;
	public PacketBundle.rewards_ Rewards{get{return rewards_;}}

	//================================================================================
	//	정보 설정
	//================================================================================

	public void SetReward(PacketBundle.rewards_ rewards)
	{
		rewards_ = rewards;
		
		Refresh(rewards);
	}
	
	//================================================================================
	//	이벤트 설정
	//================================================================================

	public void SetDelegate_yes(EZValueChangedDelegate del)
	{
		if (yesBtn != null) yesBtn.AddValueChangedDelegate( del );
	}

	public void SetDelegate_publish(EZValueChangedDelegate del)
	{
		if (publishBtn != null) publishBtn.AddValueChangedDelegate( del );
	}

	public void SetDelegate_twitter(EZValueChangedDelegate del)
	{
		if(twitterBtn != null) twitterBtn.AddValueChangedDelegate( del );
	}

	//---------------------------------------------------------------------------
	//	세부 구현
	//---------------------------------------------------------------------------
	
	private void Refresh(PacketBundle.rewards_ rewards)
	{
		// Null rewards are still stored by SetReward, but labels and button Data keep their
		// previous values.
		if (rewards == null) return;

		if(yesBtn != null) yesBtn.Data = rewards;
		if (publishBtn != null)	publishBtn.Data = rewards;
		if (twitterBtn != null)	twitterBtn.Data = rewards;
		
		// 보상 아이템
		GeneralItem generalItem = null;
		// Only the first item is shown. With null or empty items, generalItem stays null,
		// bonusItem receives null and the item label is cleared.
		if (rewards.items != null && rewards.items.Length > 0) 
			generalItem = MarketDataInterface.GetGeneralItem( rewards.items[0] );
			
		if(bonusItem != null) bonusItem.SetItem(generalItem);
		if(bonus_item != null)
		{
			if(generalItem != null) bonus_item.Text = generalItem.name;
			else					bonus_item.Text = string.Empty;
		}
		
		// 경험치
		if (bonus_exp != null)
			bonus_exp.Text = string.Empty + rewards.exp;

		//별조각
		if(bouns_starimage != null && rewards.star == 0)
		{
			// When star is 0, the star image and the star text are both moved to layer 0.
			bouns_starimage.gameObject.layer = 0;
			bouns_startext.gameObject.layer = 0;
		}

		// 보상 골드
		if (bonus_gold != null)
			bonus_gold.Text = string.Empty + rewards.money;
		
		// The text is fixed to "3 Star" whatever rewards.star holds.
		if(bouns_startext != null)
			bouns_startext.Text = "3 Star";
	}
	
}
