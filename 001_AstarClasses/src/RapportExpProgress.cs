/*
 * Animates social experience from its current value to a target over one second of real time,
 * optionally granting a reward item. SetTargetExp reads the target from answer.val and the item
 * from the first reward entry, then starts the Showing_ coroutine by name. Extension switches the
 * popup between its plain layout and its taller layout with a reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RapportExpProgress : MonoBehaviour
{
	public UIProgressBar progress;
	public UIImageLabel Btm_ImgBox;
	public UIImageLabel Mid_ImgBox;
	public UIBtnChangePanel Ok_Btn;
	public GameObject RewardItem_RootObject;

	public ItemLinkerBase[] linkers_;
	
	int newExp_;
	int newItem_;
	
	public void SetTargetExp(PacketBundle bundle_)
	{
		newExp_ = bundle_.answer.val;

		if(bundle_.rewards != null)
		{ newItem_ = bundle_.rewards.items[0]; }
		else
		{ newItem_ = 0; }

		StartCoroutine("Showing_");
	}
	
	IEnumerator Showing_()
	{
		float startTime = Time.realtimeSinceStartup;
		int startExp = AccountDataStore.accountData.SocialExp;
		// Held as a float so per-frame fractions stay smooth; it is negative if the target is
		// below the current value.
		float increasedExp = newExp_ - startExp;
		
		AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.SocialExpProgress);
		AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.SocialLevel);
		// The level-up check runs once, before the animation starts.
		AccountDataStore.accountData.SocialLevelUpCheck(true);

		Extension(newItem_ == 0 ? false : true);

		// A nonzero item is added to the inventory, shown in every linker, and then newItem_ is
		// reset to 0.
		if(newItem_ != 0)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem(newItem_);
			InvenInterface.InsertItem(newItem_);
			foreach (ItemLinkerBase link in linkers_)
			{
				link.SetItem(item);			
			}

	        newItem_ = 0;
		}
		
		float aniTime = 1.0f;
		// Uses real time, so Time.timeScale does not slow it. For example, with a gain of 50, the
		// value at 0.4 s is start + 20.
		while(Time.realtimeSinceStartup < startTime + aniTime)
		{

			yield return 0;
			
			float exp = increasedExp * ((Time.realtimeSinceStartup - startTime) /aniTime);
			
			AccountDataStore.accountData.SetSocialExpFloat( startExp +  exp);
			AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.SocialExpProgress);
			AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.SocialLevel);
		}
		
		// Sets the exact integer target afterwards, because the last frame's fraction can stop
		// short of 1.
		AccountDataStore.accountData.SocialExp = newExp_;
		AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.SocialExpProgress);
		AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.SocialLevel);

	}

	public void Extension(bool Isdone)
	{
		// Isdone true gives a lower box at -150, middle scale 11, button at -110 and reward root
		// on layer 8. False gives -65, 7, -28 and layer 0.
		Btm_ImgBox.transform.localPosition = new Vector3(0.0f, Isdone ?  -150 : -65, -1.0f);
		Mid_ImgBox.transform.localScale = new Vector3(1.0f, Isdone ? 11.0f : 7.0f, 1.0f);
		Ok_Btn.transform.localPosition = new Vector3(0.0f, Isdone ?  -110 : -28.0f, -3.0f);

		GameobjectPlaceUtil.SetLayerRecursively(RewardItem_RootObject.transform, Isdone ?  8 : 0);
	}
}
