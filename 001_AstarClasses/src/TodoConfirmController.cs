using UnityEngine;

public class TodoConfirmController : ConfirmControllerBase
{
	public UIButton yesBtn;
	public UIButton noBtn;
	
	public UIButton goMarketBtn1;
	public UIButton goMarketBtn2;
	public UIButton goMarketBtn3;
	
	public UIButton goReview;
	
	public UIButton unlockBtn1;
	public UIButton unlockBtn2;
	public UIButton unlockBtn3;
	
	public UIImageLabel checkComplete1;
	public UIImageLabel checkComplete2;
	public UIImageLabel checkComplete3;
	
	public SpriteText title_;
	
	/// <summary>
	/// Set by SetItem and read by RefreshDisplay and by the in-progress checks inside Refresh.
	/// </summary>
	TodoInvenItem invenitem_;
	public TodoInvenItem Item
	{
		get
		{
			return this.invenitem_;
		}
	}
	
	public TodoInfo info;
	public UILabelItemLinker rewardItem;
	
	public SpriteText budgetCoin;
	public SpriteText budgetExp;
	public SpriteText budgetItem;
	
	public SpriteText rewardMsg;
	
	public void Clear()
	{
		this.invenitem_ = null;
	}
	
	public void SetItem(TodoInvenItem invenitem)
	{
		this.invenitem_ = invenitem;
		this.Refresh(invenitem);
	}

	public void SetDelegate_yes(EZValueChangedDelegate del)
	{
		if (this.yesBtn != null)
			this.yesBtn.AddValueChangedDelegate(del);

	}

	public void SetDelegate_no(EZValueChangedDelegate del)
	{
		if (this.noBtn != null)
			this.noBtn.AddValueChangedDelegate(del);

	}
	
	public void SetDelegate_unlock1(EZValueChangedDelegate del)
	{
		if (this.unlockBtn1 != null)
			this.unlockBtn1.AddValueChangedDelegate(del);
	}
	
	public void SetDelegate_unlock2(EZValueChangedDelegate del)
	{
		if (this.unlockBtn2 != null)
			this.unlockBtn2.AddValueChangedDelegate(del);
	}
	
	public void SetDelegate_unlock3(EZValueChangedDelegate del)
	{
		if (this.unlockBtn3 != null)
			this.unlockBtn3.AddValueChangedDelegate(del);
	}
	
	
	public void Refresh(TodoInvenItem invenitem)
	{					
		// Read once here and reused in the layer choice of all three unlock buttons.
		bool IsNpcControllMotion = FriendHelpScenarioHandler.instance.IsPlaying;
		
		Debug.Log("Refresh TodoinvenItem : " + invenitem.todoid);
		
		
		TodoInventory todo_inventory = TodoInventory.instance;
		AvatarController avatar_controller = CharacterMoveHandler.instance.avatarController;
		
			
		if(this.yesBtn != null)
			this.yesBtn.Data = invenitem;
		
		if(this.noBtn != null)
			this.noBtn.Data = invenitem;


		if(this.unlockBtn1 != null)
		{
			// While the avatar has reserved tasks or this slot is in progress, only the unlock
			// button moves to layer 0. Its price, its Data and the market and review buttons are
			// left as they were. The check reads the stored Item rather than the argument, so the
			// two are expected to match.
			if(avatar_controller.ReservedTasksNum > 0 || todo_inventory.IsProcessingTodoid(this.Item.todoid,1))
			{
				Debug.Log("Idle : " + avatar_controller.IsIdle);
				Debug.Log("Processing 1: " + todo_inventory.IsProcessingTodoid(this.Item.todoid,1));
				GameobjectPlaceUtil.SetLayerRecursively(this.unlockBtn1.transform,0);
			}
			else
			{
				this.unlockBtn1.Data = invenitem;
				
				if(AccountDataStore.accountData.Star < invenitem.UnlockPrice(1))
				{
					this.unlockBtn1.spriteText.color = MagicConstants.DisableColor;
				}				
			
				this.unlockBtn1.Text = "" + invenitem.UnlockPrice(1);
			
			
				// The conditional operator binds looser than the ORs, so the whole chain is the
				// test. Any of a running scenario, a completed check, no complete type or a zero
				// price gives layer 0, and otherwise the button goes to layer 8.
				GameobjectPlaceUtil.SetLayerRecursively(this.unlockBtn1.transform,
														IsNpcControllMotion 			|| 
														invenitem.IsCheckTypeCompleted(1) 		|| 										
														invenitem.item.CompleteType(1) == TodoCompleteType.None	||
														invenitem.UnlockPrice(1) == 0 ? 0 : 8);
												
			
			
				if(this.goMarketBtn1 != null)
				{
					// Example: a slot with its market flag on, not completed, with a complete type
					// and a nonzero CheckItem gets layer 8. It drops to layer 0 if the village is
					// not the player's own, a scenario is running or redesign mode is on.
					bool set_to_disable = !invenitem.item.GoMarketFlag(1) || 
													invenitem.IsCheckTypeCompleted(1)	||
														invenitem.item.CompleteType(1) == TodoCompleteType.None ||
														invenitem.item.CheckItem(1) == 0;
					
					if(!VillageObjectManager.instance.IsMyVillage)
						set_to_disable = true;
					
					if(FriendHelpScenarioHandler.instance.IsPlaying)
						set_to_disable = true;
					
					if(PlaceableObject.IsRedesignMode)
						set_to_disable = true;
					
					GameobjectPlaceUtil.SetLayerRecursively(this.goMarketBtn1.transform,set_to_disable ? 0 : 8);
																    	
					// Data is set to the CheckItem id even when the button is disabled, and
					// GoMarket_Clicked casts it back to int. The handler is attached only to an
					// enabled button.
					this.goMarketBtn1.Data = invenitem.item.CheckItem(1);																    	
					if(!set_to_disable)
						this.goMarketBtn1.SetValueChangedDelegate(new EZValueChangedDelegate(GoMarket_Clicked));
				}
			
				if(this.goReview != null)
				{
					// Only slot 1 has a review button, and unlike the market buttons it does not
					// check whether this is the player's own village.
					bool set_to_disable = !invenitem.item.GoReviewFlag() ||										
														invenitem.IsCheckTypeCompleted(1);
					
					if(FriendHelpScenarioHandler.instance.IsPlaying)
						set_to_disable = true;
					
					if(PlaceableObject.IsRedesignMode)
						set_to_disable = true;
					
					GameobjectPlaceUtil.SetLayerRecursively(this.goReview.transform,set_to_disable ? 0 : 8);
					
					if(!set_to_disable)
						this.goReview.SetValueChangedDelegate(new EZValueChangedDelegate(GoReview_Clicked));
				}
			}
			
		}
		
		if(this.unlockBtn2 != null)
		{
			
			// Slot 2 repeats slot 1's rules with index 2 and has no review button.
			if(avatar_controller.ReservedTasksNum > 0 || todo_inventory.IsProcessingTodoid(this.Item.todoid,2))
			{
				Debug.Log("Idle : " + avatar_controller.IsIdle);
				Debug.Log("Processing 2: " + todo_inventory.IsProcessingTodoid(this.Item.todoid,2));
				GameobjectPlaceUtil.SetLayerRecursively(this.unlockBtn2.transform,0);
			}
			else
			{
				this.unlockBtn2.Data = invenitem;
				
				if(AccountDataStore.accountData.Star < invenitem.UnlockPrice(2))
				{
					this.unlockBtn2.spriteText.color = MagicConstants.DisableColor;
				}				
			
				this.unlockBtn2.Text = "" + invenitem.UnlockPrice(2);
			
			
				GameobjectPlaceUtil.SetLayerRecursively(this.unlockBtn2.transform,
														IsNpcControllMotion 			|| 
														invenitem.IsCheckTypeCompleted(2) 	|| 										
														invenitem.item.CompleteType(2) == TodoCompleteType.None	||
														invenitem.UnlockPrice(2) == 0 ? 0 : 8);
			
				if(this.goMarketBtn2 != null)
				{
					bool set_to_disable = !invenitem.item.GoMarketFlag(2) || 
													invenitem.IsCheckTypeCompleted(2)	||
														invenitem.item.CompleteType(2) == TodoCompleteType.None ||
														invenitem.item.CheckItem(2) == 0;
					
					if(!VillageObjectManager.instance.IsMyVillage)
						set_to_disable = true;
					
					if(FriendHelpScenarioHandler.instance.IsPlaying)
						set_to_disable = true;
					
					if(PlaceableObject.IsRedesignMode)
						set_to_disable = true;
					
					GameobjectPlaceUtil.SetLayerRecursively(this.goMarketBtn2.transform,set_to_disable ? 0 : 8);
																    	
					this.goMarketBtn2.Data = invenitem.item.CheckItem(2);																    	
					if(!set_to_disable)
						this.goMarketBtn2.SetValueChangedDelegate(new EZValueChangedDelegate(GoMarket_Clicked));
				}
				
			}			
			
			
			
		}
		
		if(this.unlockBtn3 != null)
		{
						
			// Slot 3 repeats the same rules with index 3.
			if(avatar_controller.ReservedTasksNum > 0 || todo_inventory.IsProcessingTodoid(this.Item.todoid,3))
			{
				GameobjectPlaceUtil.SetLayerRecursively(this.unlockBtn3.transform,0);
				Debug.Log("Idle : " + avatar_controller.IsIdle);
				Debug.Log("Processing 3: " + todo_inventory.IsProcessingTodoid(this.Item.todoid,3));
			}
			else
			{
				this.unlockBtn3.Data = invenitem;
				
				if(AccountDataStore.accountData.Star < invenitem.UnlockPrice(3))
				{
					this.unlockBtn3.spriteText.color = MagicConstants.DisableColor;
				}				
			
				this.unlockBtn3.Text = "" + invenitem.UnlockPrice(3);
			
			
				GameobjectPlaceUtil.SetLayerRecursively(this.unlockBtn3.transform,
														IsNpcControllMotion 			|| 
														invenitem.IsCheckTypeCompleted(3) 	|| 										
														invenitem.item.CompleteType(3) == TodoCompleteType.None	||
														invenitem.UnlockPrice(3) == 0 ? 0 : 8);
			
				if(this.goMarketBtn3 != null)
				{
					bool set_to_disable = !invenitem.item.GoMarketFlag(3) || 
													invenitem.IsCheckTypeCompleted(3)	||
														invenitem.item.CompleteType(3) == TodoCompleteType.None ||
														invenitem.item.CheckItem(3) == 0;
					
					if(!VillageObjectManager.instance.IsMyVillage)
						set_to_disable = true;
					
					if(FriendHelpScenarioHandler.instance.IsPlaying)
						set_to_disable = true;
					
					if(PlaceableObject.IsRedesignMode)
						set_to_disable = true;
					
					GameobjectPlaceUtil.SetLayerRecursively(this.goMarketBtn3.transform,set_to_disable ? 0 : 8);
																    	
					this.goMarketBtn3.Data = invenitem.item.CheckItem(3);																    	
					if(!set_to_disable)
						this.goMarketBtn3.SetValueChangedDelegate(new EZValueChangedDelegate(GoMarket_Clicked));
				}
				
			}
						
		}
		
		if(this.checkComplete1 != null)
			this.checkComplete1.gameObject.layer = invenitem.IsCheckTypeCompleted(1) ? 8 : 0;
		
		if(this.checkComplete2 != null)
			this.checkComplete2.gameObject.layer = invenitem.IsCheckTypeCompleted(2) ? 8 : 0;
		
		if(this.checkComplete3 != null)
			this.checkComplete3.gameObject.layer = invenitem.IsCheckTypeCompleted(3) ? 8 : 0;						
		

		if(title_ != null)
			title_.Text = LanguagePack.Lang.Todo_MissionTitle(invenitem.item.iid);
		
		
		if(info != null)
			info.SetItem(invenitem);
		
		GeneralItem rewarditem = null;
		if(this.rewardItem != null)
		{
			// ItemRefID must parse as an int, or int.Parse throws.
			rewarditem = MarketDataInterface.GetGeneralItem(int.Parse(invenitem.item.database("ItemRefID")));
			rewardItem.SetItem(rewarditem);
		}
				
		if(this.budgetCoin != null)
			this.budgetCoin.Text = invenitem.item.database("Gold");
		if(this.budgetExp != null)
			this.budgetExp.Text = invenitem.item.database("UserExp");
		
		if(this.budgetItem != null)
		{
			if(rewarditem != null)
			{
				this.budgetItem.Text = rewarditem.name;
			}
			else
			{
				this.budgetItem.Text = string.Empty;
			}
		}
						
		if(this.rewardMsg != null)
			this.rewardMsg.Text = LanguagePack.Lang.Todo_FinishMessage(invenitem.item.iid);
				
	}
			
	public override void RefreshDisplay()
	{
		Refresh(Item);
	}
	
	public void CompleteDismiss()
	{
	}
	
	void GoMarket_Clicked(IUIObject obj)
	{
		// Data holds the int item id set in Refresh, and an id with no market item ends the click
		// without closing the dialog.
		int iid = (int)((UIButton)obj).Data;
		MarketItem marketitem = MarketDataInterface.GetItem(iid);
		if(null == marketitem)
			return;
		
		Debug.Log("GoMarket_Clicked : " + iid);
		
		// The dialog closes first, then the market opens on that item's category with its id.
		OnClose();
		
		EventBroadCaster.instance.RefMainUI.OpenMarket_WaitCloseConfirm(marketitem.marketCategory,iid);
	}
	
	void GoReview_Clicked(IUIObject obj)
	{
		GalrarexHub.DeviceInstructionReviews();
		// Progress for the review task is recorded right after the review request, with no check
		// of its outcome here.
		TodoInventory.instance.CheckProgress(TodoCompleteType.WriteReview);
	}
	
	
}
