/*
 * Shows the three seeds of an item's magic recipe in three slots, with how many of each the player
 * owns, and lets the player pick a seed to read its description, wish for it or buy it. SetItem
 * clears the selection and fills the slots from MagicsInventory. Touching a seed button records
 * lastSelectedIndex, which the wish and buy handlers then read. Buying takes two coroutine steps:
 * a currency check opens a confirm dialog, and its yes callback starts the server purchase. After
 * the purchase, SetItem runs again to refresh the counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicRecipeLinker : ItemLinkerBase
{
	public MagicTreeUICallbacks	magicUICallbacks;
	GeneralItem item_;
	
	public UIButton wishBtn;
	
	public PaymentLinker seedPayment;
	public UIButton seedBuyBtn;
	public UIButton[] seedBtns;
	public UILabelItemLinker[] seeds;
	public SpriteText[] seedBudget;
	public GameObject[] seedCover;
	public GameObject[] seedSelected;
	
	Color[] initCol;
	
	public SpriteText fuckingHint;
	public UIButton shakeBtn;
	/// <summary>
	/// -1 means no seed has been touched since the last SetItem; the wish and buy handlers do
	/// nothing while it holds.
	/// </summary>
	int lastSelectedIndex = -1;
	
	public GeneralItem Item{
		get{return item_;}
	}
	
	void Awake()
	{
		if( seedBtns == null )
			return;
		
		// Holds three colours, while the loop below uses the index i of seedBtns to index
		// seedBudget and initCol as well, so seedBudget needs at least as many entries as
		// seedBtns.
		initCol = new Color[ 3 ];
		
		for( int i = 0 ; i < seedBtns.Length ; i ++ )
		{
			UIButton b = seedBtns[i];
			// The button keeps its slot index, so the one shared click handler can tell which seed
			// was touched.
			b.Data = i;
			b.SetValueChangedDelegate( Click_FuckingHint );
			// The label's starting colour is saved so that a slot greyed out for an empty budget
			// can later get its colour back.
			initCol[i] = seedBudget[i].color;
		}
		if( seedBuyBtn != null )
			seedBuyBtn.SetValueChangedDelegate( Click_BuySeed );
		
		if(wishBtn != null)
			wishBtn.SetValueChangedDelegate( Click_WishSeed );
	}
	
	public override void SetItem(GeneralItem item)
	{
		// Clearing the selection and hiding the buy and wish buttons means each new item starts
		// with no seed picked.
		lastSelectedIndex = -1;
		if( seedSelected != null && seedSelected.Length == 3 )
		{
			foreach(GameObject u in seedSelected)
				u.SetActiveRecursively( false );
		}
		if( fuckingHint != null )
			fuckingHint.Text = "Touch Magic Seed Icon";
		if( seedBuyBtn != null )
			seedBuyBtn.gameObject.SetActiveRecursively( false );
		if(wishBtn != null)
			wishBtn.gameObject.SetActiveRecursively( false );
		
		MagicRecipe recipe = MagicsInventory.instance.FindRecipe( item.iid );
		// With no recipe, every seed slot is emptied and the budget labels and shake button are
		// left as they were.
		if( recipe == null )
		{
			foreach(UILabelItemLinker u in seeds)
			{
				u.SetItem( null );
			}
		}
		else
		{
			seeds[0].SetItem( recipe.seed1 );
			seeds[1].SetItem( recipe.seed2 );
			seeds[2].SetItem( recipe.seed3 );
			if( seedBudget != null && seedBudget.Length == 3 &&
				seedCover != null && seedCover.Length == 3 )
			{
				// _enable stays true only when all three seeds have a nonzero budget; for example,
				// budgets 2, 0 and 1 show "2/1", "0/1" and "1/1", grey the middle slot and disable
				// the shake button.
				bool _enable = true;
				int _bud = MagicsInventory.instance.GetInvItem( recipe.seed1.iid ).budget;
				seedBudget[0].Text = "" + _bud + "/1";
				if( _bud == 0 )
				{
					seedBudget[0].SetColor( MagicConstants.DisableColor );
					// A zero budget moves the slot cover to the disable layer; a nonzero budget
					// puts it back on the default layer.
					seedCover[0].layer = (int)MagicConstants.Layer.MAGICTREE_DISABLE;
					_enable = false;
				}
				else
				{
					seedBudget[0].SetColor( initCol[0] );
					seedCover[0].layer = (int)MagicConstants.Layer.DEFAULT;
				}
				
				_bud = MagicsInventory.instance.GetInvItem( recipe.seed2.iid ).budget;
				seedBudget[1].Text = "" + _bud + "/1";
				if( _bud == 0 )
				{
					seedBudget[1].SetColor( MagicConstants.DisableColor );
					seedCover[1].layer = (int)MagicConstants.Layer.MAGICTREE_DISABLE;
					_enable = false;
				}
				else
				{
					seedBudget[1].SetColor( initCol[1] );
					seedCover[1].layer = (int)MagicConstants.Layer.DEFAULT;
				}
				
				_bud = MagicsInventory.instance.GetInvItem( recipe.seed3.iid ).budget;
				seedBudget[2].Text = "" + _bud + "/1";
				if( _bud == 0 )
				{
					seedBudget[2].SetColor( MagicConstants.DisableColor );
					seedCover[2].layer = (int)MagicConstants.Layer.MAGICTREE_DISABLE;
					_enable = false;
				}
				else
				{
					seedBudget[2].SetColor( initCol[2] );
					seedCover[2].layer = (int)MagicConstants.Layer.DEFAULT;
				}
				
				shakeBtn.controlIsEnabled = _enable;
			}
		}
		
		// item_ is set only after the slots are filled, so Item still returns the previous item
		// during the fill.
		item_ = item;
	}
	
	void Click_FuckingHint(IUIObject obj)
	{
		UIButton b = (UIButton)obj;
		int index = (int)b.Data;
		lastSelectedIndex = index;
		GeneralItem item = seeds[ index ].Item;
		fuckingHint.Text = LanguagePack.Lang.Item_Desc( item.iid );
		
		int _b = MagicsInventory.instance.GetInvItem( item.iid ).budget;
		// The buy button appears only for a seed the player owns none of, and the payment linker
		// then shows that seed's price.
		if( _b == 0 )
		{
			if( seedBuyBtn != null )
				seedBuyBtn.gameObject.SetActiveRecursively( true );
			
			if( seedPayment != null  )
				seedPayment.SetItem( item );
		}
		else
		{
			if( seedBuyBtn != null )
				seedBuyBtn.gameObject.SetActiveRecursively( false );
		}
		
		if( seedSelected != null && seedSelected.Length == 3 )
		{
			foreach(GameObject u in seedSelected)
				u.SetActiveRecursively( false );
			
			seedSelected[ index ].SetActiveRecursively( true );
		}
		
		if( wishBtn != null )
		{
			// The wish button is hidden when the seed is already on the wish list.
			if( BagsInventory.instance.ContainsWish( item.iid ) )
				wishBtn.gameObject.SetActiveRecursively( false );
			else
				wishBtn.gameObject.SetActiveRecursively( true );
		}
	}
	
	void Click_WishSeed( IUIObject obj )
	{
		if( lastSelectedIndex == -1 )
			return;
		
		int iid = seeds[lastSelectedIndex].Item.iid;
		
		// When the call returns -1, the wish button stays visible so the player can try again.
		int ret = BagsInventory.instance.SetWish( iid );
		if( ret == -1 ) // 실패
			return;
		
		wishBtn.gameObject.SetActiveRecursively( false );
	}
	
	void Click_BuySeed(IUIObject obj)
	{
		if( lastSelectedIndex == -1 )
			return;
		
		// The slot index is passed in now, so the price check works on the seed selected at click
		// time.
		StartCoroutine_Auto( Click_BuySeed_( lastSelectedIndex ) );
	}
	
	IEnumerator Click_BuySeed_( int index )
	{
		MarketItem mitem = MarketDataInterface.GetItem( seeds[ index ].Item.iid );
		int ownBudget = 0;
		ConfirmController con = null;
		// A Gold purchase is checked against coins; every other purchase type is checked against
		// stars.
		if( mitem.purchaseType == PurchaseType.Gold )
		{
			ownBudget = AccountDataStore.accountData.Coin;
			if(ownBudget < mitem.paybudget)
			{
				con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughCoin");
				con.SetItem(seeds[ index ].Item);
				yield break;
			}
		}
		else
		{
			ownBudget = AccountDataStore.accountData.Star;
			if(ownBudget < mitem.paybudget)
			{
				// When stars are short, the yes button runs Confirm_UnlockWarning, which opens the
				// star-buying screen.
				con = ConfirmWidgetManager.instance.ShowConfirm( "Confirm_UnlockWarning" );
				con.SetItem(seeds[ index ].Item);
				con.SetDelegate_yes(Confirm_UnlockWarning);
				yield break;
			}
		}
		
		// Success!
		con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
		// With enough currency, only a confirmation is shown, and the purchase happens only if yes
		// runs Processing_BuySeed.
		con.SetMsg( mitem.name, LanguagePack.Lang.MsgString(197));
		con.SetDelegate_yes(Processing_BuySeed);
	}
	
	void Processing_BuySeed(IUIObject obj)
	{
		if( lastSelectedIndex == -1 )
			return;
		
		// The coroutine uses lastSelectedIndex as it stands when yes is pressed.
		StartCoroutine( "Processing_BuySeed_", lastSelectedIndex );
	}
	
	IEnumerator Processing_BuySeed_( int index )
	{
		// Input stays blocked for the whole server round trip, and the same key must be passed to
		// unblock it.
		int key = InputDataManagerReal.instance.BlockInput();
		
		MarketItem mitem = MarketDataInterface.GetItem( seeds[index].Item.iid );
		// buy(server)
		ServerReply reply = RequestInterface.Req_BuyItemBag( (int)mitem.marketCategory, mitem.iid );
		// Waits one frame at a time until the server reply's packet bundle arrives.
		while( reply.packetBundle == null )
			yield return 0;
		
		// buy
		InvenInterface.InsertItem( mitem.iid );
		
		// apply
		SetItem( Item );
		magicUICallbacks.SetSeedBudgetChanged( mitem.iid, true );
		
		AccountDataStore.accountData.Refresh();

		InputDataManagerReal.instance.UnBlockInput( key );
	}
	
	void Confirm_UnlockWarning( IUIObject obj )
	{
		UIBtnChangePanel btn = (UIBtnChangePanel)obj;
		GeneralItem itm = (GeneralItem)btn.data;
		EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
	}
}
