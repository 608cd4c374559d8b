/*
 * Displays a reward item popup. Each Refresh puts the item into yesBtn.Data, sets cover_'s layer
 * from flag and pushes the item to every linker in refreshs. The three-argument overload also lays
 * out a row of broken items in refreshs_Broken, centered on x = 0, and picks the message for that
 * row.
 */
using UnityEngine;

//! MagicClothRewardConfirmController
public class MagicClothRewardConfirmController : ConfirmControllerBase
{
	//! 예 버튼
	public	UIButton	yesBtn = null;
	public	SpriteText		title_ = null;
	public	SpriteText		msg_ = null;
	public	SpriteText		BrokenMsg_ = null;
	//! 테두리
	public	UIImageLabel    cover_ = null;

	public GameObject RewardItem_root;
	public GameObject Broken_root;
	public ItemLinkerBase[] refreshs;
	public ItemLinkerBase[] refreshs_Broken;
	
	//================================================================================
	//	정보 설정
	//================================================================================

	public void SetItem(GeneralItem item, bool flag)
	{
		Refresh(item, flag);
	}

	public void SetItem(GeneralItem item, bool flag, int[] iids)
	{
		Refresh(item, flag, iids);
	}
	
	public void SetMsg(string title, string msg)
	{
		if (title_ != null)
			title_.Text = title;
		
		if (msg_ != null)
			msg_.Text = msg;
	}
	
	//================================================================================
	//	이벤트 설정
	//================================================================================

	public void SetDelegate_yes(EZValueChangedDelegate del)
	{
		if (yesBtn != null) yesBtn.AddValueChangedDelegate( del );
	}

	//---------------------------------------------------------------------------
	//	세부 구현
	//---------------------------------------------------------------------------

	public void Refresh(GeneralItem item, bool flag)
	{
		if (yesBtn != null)
			yesBtn.Data = item;

		// flag true puts cover_ on layer 0; false puts it on layer 8.
		cover_.gameObject.layer = flag ? 0 : 8;
		
		foreach (ItemLinkerBase it in refreshs)
		{
			it.SetItem(item);
		}

		// For items that are not MagicTree, the message and reward root move to fixed positions;
		// MagicTree items keep the prefab layout.
		if(item.type != MainType.MagicTree)
		{
			msg_.transform.localPosition = new Vector3(0f, 65f, -3f);
		}
		if(item.type != MainType.MagicTree)
		{
			RewardItem_root.transform.localPosition = new Vector3(0f, 0f, -3f);
		}

	}

	public void Refresh(GeneralItem item, bool flag, int[] iids)
	{
		if (yesBtn != null)
			yesBtn.Data = item;

		cover_.gameObject.layer = flag ? 0 : 8;
		
		foreach (ItemLinkerBase it in refreshs)
		{
			it.SetItem(item);
		}

		float addx = 45f;
		// Centers n slots 45 apart starting at -22.5*(n-1). For example, n = 3 gives x = -45, 0,
		// 45, and n = 1 gives 0.
		float posx = 22.5f * (iids.Length-1) * -1;
		int i = 0;
		
		if(Broken_root != null) GameobjectPlaceUtil.SetLayerRecursively(Broken_root.transform, 8);

		if(iids.Length>0)
		{
			if(Broken_root != null) GameobjectPlaceUtil.SetLayerRecursively(Broken_root.transform, 8);
			// The message id is 187 when any broken items exist and 188 otherwise.
			if(BrokenMsg_ != null) BrokenMsg_.Text = LanguagePack.Lang.MsgString(187);
			foreach (int vi in iids)
			{
				GeneralItem brokenItem = MarketDataInterface.GetGeneralItem(vi);

				// refreshs_Broken needs at least iids.Length entries, since it is indexed in step
				// with iids.
				refreshs_Broken[i].SetItem(brokenItem);
				refreshs_Broken[i].transform.localPosition = new Vector3(posx, 0f, -1f);

				posx+=(addx);
				i++;
			}
		}
		else
		{
			if(BrokenMsg_ != null) BrokenMsg_.Text = LanguagePack.Lang.MsgString(188);
		}		
	}
}
