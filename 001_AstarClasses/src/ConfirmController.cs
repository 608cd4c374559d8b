/*
 * Drives a generic confirm popup whose buttons and labels are assigned in the editor, and most
 * setters skip any that are unassigned. A caller picks content with a SetItem overload, SetMsg or
 * SetGroup, then attaches handlers with the SetDelegate methods. Refresh copies the item or
 * message box into the yes and no buttons' Data, so handlers can read it. Widgets are shown or
 * hidden by moving them between layers 8 and 0, and SetHideYesBtn uses 0 for hiding.
 */
using UnityEngine;

public class ConfirmController : ConfirmControllerBase 
{
	public UIButton yesBtn;
	public UIButton noBtn;
	public UIButton okBtn;
	public UIButton aloneOkBtn;
	public SpriteText title_;
	public SpriteText msg_;
	
	/// <summary>
	/// Holds the last item passed to SetItem(GeneralItem). The message-box and price overloads
	/// leave it untouched, and Clear resets it.
	/// </summary>
	GeneralItem item_;
	
	public ItemLinkerBase[] refreshs;
	public RefreshGroup[] groups;
	public SpriteText starPrice;
	public UIImageLabel InstantIcon;
	public SpriteText starPriceBuildingComplete;
	public SpriteText needPriceBuildingComplete;

	public SpriteText priceText;
	public Transform priceRoot;
	public UIImageLabel StarImage;

	public GeneralItem Item {
		get {
			return item_;
		}
	}
	
	public void Clear()
	{
		item_ = null;
	}

	
	/// <summary>
	/// Shows the star price to unlock and how many stars the account lacks. For a price of 50 with
	/// 30 stars the label reads "Need More Star 20", and it goes negative when the account already
	/// holds more.
	/// </summary>
	public void SetItem(BuildNeedItem bnitem)
	{
		SetItem(bnitem.item);
		if(starPriceBuildingComplete != null)
		{
			starPriceBuildingComplete.Text = string.Empty + bnitem.unlockStarPrice;
		}
		if(needPriceBuildingComplete != null)
		{
			needPriceBuildingComplete.Text = "Need More Star " + (bnitem.unlockStarPrice - AccountDataStore.accountData.Star) ;
		}
	}
	public void SetItem(GeneralItem item)
	{
		item_ = item;
		Refresh(item);
	}
	
	public void SetItem(MsgManager.message_box box)
	{
		Refresh(box);
	}
	
	/// <summary>
	/// Only fills the star price label and raises the instant icon to layer 8. It neither stores an
	/// item nor touches button Data.
	/// </summary>
	public void SetItem(int InstantGrowPrice)
	{
		if(starPrice != null)
		{
			starPrice.Text = string.Empty + InstantGrowPrice;
		}

		
		if(InstantIcon != null)
		{
			InstantIcon.gameObject.layer = 8;
		}
	}

	// 인벤토리 확장 플로우
	public void SetAddInventorySlot(int price_, bool isStar)
	{
		if(priceText != null)
		{
			priceText.Text = string.Empty + price_;
		}
		
		if(isStar && StarImage != null)
		{
			StarImage.gameObject.layer = 8;
		}
	}
	
	/// <summary>
	/// Switches to a one-button layout: ok goes to layer 8, while yes and the whole price subtree
	/// go to layer 0. The no button keeps its layer.
	/// </summary>
	public void SetInformationPopup()
	{
		if(okBtn != null)
		{
			okBtn.gameObject.layer = 8;	
		}
		
		if(yesBtn != null)
		{
			yesBtn.gameObject.layer = 0;	
		}
		
		if(priceRoot != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(priceRoot, 0);
		}
	}

	public void SetInformationPopup_AloneOk()
	{

		if(aloneOkBtn != null)
		{
			aloneOkBtn.gameObject.layer = 8;	
		}
		
		if(yesBtn != null)
		{
			yesBtn.gameObject.layer = 0;	
		}
		
		if(noBtn != null)
		{
			noBtn.gameObject.layer = 0;	
		}

		if(priceRoot != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(priceRoot, 0);
		}
	}
	
	public void SetInformationPopup_AloneOk_Price(int price_, bool isStar)
	{
		if(aloneOkBtn != null)
		{
			aloneOkBtn.gameObject.layer = 8;	
		}
		
		if(yesBtn != null)
		{
			yesBtn.gameObject.layer = 0;	
		}
		
		if(noBtn != null)
		{
			noBtn.gameObject.layer = 0;	
		}
		
		
		if(priceText != null)
		{
			priceText.Text = string.Empty + price_;
		}
		
		
		if(isStar && StarImage != null)
		{
			StarImage.gameObject.layer = 8;
		}
	}

	public void SetMsg(string title, string msg)
	{
		if(title_ != null)
		{
			title_.Text = title;
		}
		
		if(msg_ != null)
		{
			msg_.Text = msg;
		}
	}
	
	/// <summary>
	/// Unlike the other setters, this one assumes yesBtn is assigned. True moves it and its
	/// children to layer 0, and false moves them to 8.
	/// </summary>
	public void SetHideYesBtn(bool flag)
	{
		if(flag)
		{
			GameobjectPlaceUtil.SetLayerRecursively(yesBtn.transform, 0);
		}
		else
		{
			GameobjectPlaceUtil.SetLayerRecursively(yesBtn.transform, 8);
		}
	}
	
	public void SetHideNoBtn(bool flag)
	{
		if(flag)
		{
			GameobjectPlaceUtil.SetLayerRecursively(noBtn.transform, 0);
		}
		else
		{
			GameobjectPlaceUtil.SetLayerRecursively(noBtn.transform, 8);
		}
	}
	
	/// <summary>
	/// Every group whose name matches receives the item, so duplicate names are all updated and an
	/// unknown name does nothing.
	/// </summary>
	public void SetGroup(string name, GeneralItem item)
	{
		foreach(RefreshGroup group in groups)
		{
			if(group.name == name)
			{
				group.SetItem(item);
			}
		}
	}
	
	public void SetDelegate_yes(EZValueChangedDelegate del)
	{
		if(yesBtn != null)
		{
			yesBtn.AddValueChangedDelegate(del);
		}
	}

	public void SetDelegate_ok(EZValueChangedDelegate del)
	{
		if(okBtn != null)
		{
			okBtn.AddValueChangedDelegate(del);
		}
	}
	
	
	public void SetDelegate_alone_ok(EZValueChangedDelegate del)
	{
		if(aloneOkBtn != null)
		{
			aloneOkBtn.AddValueChangedDelegate(del);
		}
	}
	
	public void SetDelegate_no(EZValueChangedDelegate del)
	{
		if(noBtn != null)
		{
			noBtn.AddValueChangedDelegate(del);
		}
	}
	
	public void Refresh(GeneralItem item)
	{
		if(yesBtn != null)
		{
			yesBtn.Data = item;
		}

		if(noBtn != null)
		{
			noBtn.Data = item;
		}

		// Every linker in refreshs also gets the item, so the array must be assigned even when it
		// is empty.
		foreach(ItemLinkerBase refresh in refreshs)
		{
			refresh.SetItem(item);
		}
	}

	public void Refresh(MsgManager.message_box box)
	{
		if(yesBtn != null)
		{
			yesBtn.Data = box;
		}
		
		if(noBtn != null)
		{
			noBtn.Data = box;
		}
	}

	public void OnClick_YesBtn()
	{
		if(yesBtn != null)
		{
			Debug.Log("Control On State : ACTIVE");
			yesBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		}
	}
	
	public void OnClick_NoBtn()
	{
		if(noBtn != null)
		{
			noBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		}
	}

}
