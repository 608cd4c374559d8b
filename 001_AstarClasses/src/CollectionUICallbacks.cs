/*
 * Runs a paged screen for trading item collections. It is opened through an EzPageLoader and waits
 * for the village to finish loading. It then builds a map of the collect tables the user owns and
 * the ordered list of all collection ids, and shows one collection at a time by index.
 * RefreshTable reads the current item's database fields to fill icons, reward text and slot
 * counts, and moves wish buttons, count labels and the trade button between layers 0 and 8. A
 * trade blocks input, waits for the result, shows a popup, redraws the page and unblocks input;
 * the back key closes an open dialog first, otherwise the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanguagePack;

public class CollectionUICallbacks : MonoBehaviour {
	public GameObject handler;

	public WishListManager wishListManager;
	
	public GameObject Collection_Base_View;
	
	public UILabelItemLinker[] iconPos;
	
	public SpriteText[] budgets;
	
	public UIButton[] wishBtns;
	
	public UILabelItemLinker trophy;
	
	public SpriteText trophyName;
	
	public SpriteText collectionName;
	
	public SpriteText pageNum;
	
	public UIButton FreeCoinBtn;
	
	public GameObject tradeButton;
	
	public SpriteText CollectionExp;
	
	public SpriteText CollectionMoney;
	
	public UILabelItemLinker BonusIcon;
	
	public SpriteText BonusNum;
	
	public GameObject trophyCover;

	private int currentIndex;

	/// <summary>
	/// Reads TotalColls at currentIndex, so it is only usable after Initialize has filled
	/// TotalColls with at least one entry.
	/// </summary>
	private int CurrentTableIID
	{
		get
		{
			return TotalColls[currentIndex];
		}
	}

	/// <summary>
	/// Holds the user's own collect tables keyed by iid; only a collection found here can be traded
	/// or show slot counts.
	/// </summary>
	private Dictionary<int, CollectTable> myCollects;

	/// <summary>
	/// Lists every collection id in page order; currentIndex always points into this array.
	/// </summary>
	private int[] TotalColls;

	/// <summary>
	/// Makes the Escape release act once per press: the first key-up sets it and later key-ups are
	/// ignored until a key-down clears it, since OnGUI can run several times per frame.
	/// </summary>
	private bool keyUp;
	
	private EzPageLoader ezPageLoader;

	public void EzLoaderOpen(EzPageLoader loader)
	{
		this.ezPageLoader = loader;
		this.handler = loader.handler;
		
		// The passed table is read once and cleared on the loader; if it is not null, Initialize
		// uses it to choose the starting page.
		CollectTable data = (CollectTable)loader.Data;
		loader.Data = null;
		
		// The free-coin button shows only for these two market names, and only while the switch
		// lock is off.
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) 
		{
			if (!GalrarexHub.adTapjoySwitchLock)
				FreeCoinBtn.gameObject.SetActiveRecursively(true);
			else
				FreeCoinBtn.gameObject.SetActiveRecursively(false);
		} 
		else
		{
			FreeCoinBtn.gameObject.SetActiveRecursively(false);
		} 

		BackgroundShadowManager.instance.ShowShadowTag(gameObject.transform);


		// Stops any waiter started by an earlier open before starting a new one, so only one runs.
		StopCoroutine("WaitingOpenPage");
		StartCoroutine("WaitingOpenPage");

		StartCoroutine(Initialize(data));
	}

	/// <summary>
	/// Polls every frame until the page has moved to y 0 and is active, then unhides the ad unless
	/// a tutorial is running.
	/// </summary>
	private IEnumerator WaitingOpenPage()
	{
		while(gameObject.transform.position.y != 0f)
		{
			yield return 0;
		}
		
		while(!gameObject.active)
		{
			yield return 0;
		}
		
		if (!TutorialSequenceManager.instance.IsActive)
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
	}

	void OnGUI()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			keyUp = false;
			return;
		}
		else if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (keyUp == true)
				return;
			
			keyUp = true;
			
			if (InputDataManagerReal.instance.IsBlocked)
				return;
			
			
			// With a dialog open, back closes the dialog instead of the screen; error messages
			// ignore back. The level-up panel is checked before closing so that OnLevelUp can run
			// after the dialog is gone.
			if(ConfirmWidgetManager.instance.IsShowing)
			{
				if (ConfirmWidgetManager.instance.IsErrorMsg)
				{
					return;
				}
				
				Debug.LogWarning("!!!! Close dialog by collection UI");
				
				bool isLevelup = false;
				if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
				{
					isLevelup = true;
				}
				Debug.LogWarning("!!!! isLevelup : " + isLevelup);
				
				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);

				if (isLevelup)
				{
					EventSequenceManager.instance.OnLevelUp();
				}
			}
			else
			{
				Debug.LogWarning("!!!! Close collection UI by back key");
				
				if (TutorialSequenceManager.instance.IsActive)
				{
					TutorialSequenceManager.instance.StopTutorial(true);
				}

				OnClick_Close();
			}
		}
	}

	/// <summary>
	/// Stops every coroutine on this object, removes the background shadow and hands closing to the
	/// loader.
	/// </summary>
	public void OnClick_Close()
	{
		StopAllCoroutines();
				
		BackgroundShadowManager.instance.DestroyShadow();
		
		ezPageLoader.Close();
	}
	
	void Awake()
	{
		myCollects = new Dictionary<int, CollectTable>();
	}

	/// <summary>
	/// The ad is hidden and refreshed when the screen is destroyed, undoing the unhide in
	/// WaitingOpenPage.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log("On Destory CollectionUICallbacks");
		
		GalrarexHub.DeviceMoPubIsHidden(true);
		GalrarexHub.DeviceMoPubForceRefreshAD();
	}

	IEnumerator Initialize(CollectTable made_table)
	{
		// Collection data is read only after VillageInitializer exists and reports Complete.
		while(VillageInitializer.instance == null)
		{
			yield return 0;
		}

		while(!VillageInitializer.instance.Complete)
		{
			yield return 0;
		}

		
		wishListManager.Initialize(BagsInventory.instance.WishList);

		foreach(UIButton btn in wishBtns)
		{
			btn.SetValueChangedDelegate(Click_WishBtn);
		}
        
		CollectTable[] tables = InvenInterface.GetCollectList();
		// Dictionary.Add throws if two tables share an iid.
		foreach(CollectTable table in tables)
		{
			myCollects.Add(table.iid, table);
		}

		TotalColls = InvenInterface.GetTotalCollectionList();
		
		

		currentIndex = 0;
		
		TodoInvenItem Todo = TutorialSequenceManager.instance.CurrentTodo;
		
		TutorialSequenceManager.instance.CurrentTodoChecked();
		
		if (Todo != null)
		{
			for (int i = 1; i <= 3; ++i)
			{
				if (Todo.item.CompleteType(i) == TodoCompleteType.CollectionTrade)
				{
					Debug.LogError("Todo : " + Todo.item.iid + "  ");
					Debug.LogError("CheckItem : " + Todo.item.CheckItem(i));
					
					for (int j = 0; j < tables.Length; ++j)
					{
					Debug.LogError("TotalColls : " + TotalColls[j]);
						if (tables[j].collectid == Todo.item.CheckItem(i))
						{
							made_table = tables[j];
							Debug.LogError("zzz : " + j);
							
							break;
						}
					}
				}
			}
		}

		// Turns the chosen table into a page index; if its iid is not in TotalColls the page stays
		// 0. Example: TotalColls {501, 502, 503} and iid 503 give index 2, shown as "3/3".
		if(made_table != null)
		{
			
			for(int i = 0; i < TotalColls.Length; i++)
			{
				if(TotalColls[i] == made_table.iid)
				{
					currentIndex = i;
					break;
				}
			}
		}
        Debug.Log("Colls : " + TotalColls.Length);
		RefreshTable();
	}

	private void RefreshTable()
	{
		// Returns without drawing when there are no collections or the current item is unknown.
		if (TotalColls.Length == 0)
			return;
		
		Debug.Log("RefreshTable : " + CurrentTableIID);
		//Table Item 얻어오기
		GeneralItem tableItem = MarketDataInterface.GetGeneralItem(CurrentTableIID);

		if(tableItem == null)
			return;

		GeneralItem trophyItem = MarketDataInterface.GetGeneralItem(int.Parse(tableItem.database("Bonus1")));

		//트로피 셋팅
		GeneralItem item = MarketDataInterface.GetGeneralItem(int.Parse(tableItem.database("Trophy")));
		trophyName.Text = trophyItem.name;


		//Page number
		pageNum.Text = string.Empty + (currentIndex + 1) + "/" + TotalColls.Length;

		collectionName.Text = LanguagePack.Lang.Item_Name(item.iid);

		//Item Icon
		AttachLabel(iconPos[0], int.Parse(tableItem.database("Collection1")));
		AttachLabel(iconPos[1], int.Parse(tableItem.database("Collection2")));
		AttachLabel(iconPos[2], int.Parse(tableItem.database("Collection3")));
		AttachLabel(iconPos[3], int.Parse(tableItem.database("Collection4")));
		AttachLabel(iconPos[4], int.Parse(tableItem.database("Collection5")));

		CollectionExp.Text = tableItem.database("CollectionExp");
		CollectionMoney.Text = tableItem.database("CollectionMoney");
		//Bonus Item Icon
		AttachLabel(BonusIcon, int.Parse(tableItem.database("Bonus1")));
		// The rate is parsed with the invariant culture, so a "." decimal works on any device
		// locale. Example: 0.25 becomes 25 and, with Bonus1Num 3, shows "3(25%)"; the int cast
		// truncates, so 0.125 shows 12.
		float bonusrate = float.Parse(tableItem.database("Bonus1Rate"), System.Globalization.CultureInfo.InvariantCulture);


		bonusrate = bonusrate * 100f ;
		
		BonusNum.Text = tableItem.database("Bonus1Num") + "(" + (int)bonusrate + "%)";


		// Resets all five slots first: count labels go to layer 0, wish buttons to layer 8, and
		// each button's Data gets its slot item for Click_WishBtn.
		for(int i = 0 ; i < 5 ; ++i)
		{
			budgets[i].gameObject.layer = 0;
			GameobjectPlaceUtil.SetLayerRecursively(wishBtns[i].gameObject.transform, 8);

			string key = "Collection" + (i + 1);
			wishBtns[i].Data = MarketDataInterface.GetGeneralItem(int.Parse(tableItem.database(key)));
		}

		// For a collection the user does not own, the trade button is put on layer 0 and the slots
		// stay reset.
		if (!myCollects.ContainsKey(CurrentTableIID))
		{
			tradeButton.layer = 0;

			return;
		}
		
		CollectTable userTable = myCollects[CurrentTableIID];

		bool ready = true;

		// Each slot with a positive count swaps the button and label layers and shows text such as
		// "x2"; the trade button moves to layer 8 only if all five counts are positive.
		for(int i = 0 ; i < 5; ++ i)
		{
			if(userTable.slotBudget[i] > 0)
			{
				GameobjectPlaceUtil.SetLayerRecursively(wishBtns[i].gameObject.transform, 0);
				budgets[i].gameObject.layer = 8;
				budgets[i].Text = "x" + userTable.slotBudget[i];
			}
			else
				ready = false;
		}

		if(ready)
			tradeButton.layer = 8;
		else
			tradeButton.layer = 0;
	}

	private void AttachLabel(UILabelItemLinker linker, int iid)
	{
		GeneralItem item = MarketDataInterface.GetGeneralItem(iid);

         linker.SetItem(item);
	}

	private void Click_NextPageBtn()
	{
		Debug.Log("[Unity] Click_NextPageBtn()");
		
		// Wraps forward: with 3 pages, index 2 goes to 0.
		currentIndex = (++currentIndex) % TotalColls.Length;
		RefreshTable();
	}

	private void Click_PreviousPageBtn()
	{
		Debug.Log("[Unity] CLick_PreviousPageBtn()");

		// Wraps backward from the first page to the last.
		--currentIndex;
		if(currentIndex < 0 )
		{
			currentIndex = TotalColls.Length - 1;
		}
		RefreshTable();
	}

	private void Click_TradeBtn()
	{
		Debug.Log("[Unity] Click_TradeBtn()");

		if(!myCollects.ContainsKey(CurrentTableIID))
			return;

		// The input block key is passed on so that TradeResult can release this same block when it
		// finishes.
		int key = InputDataManagerReal.instance.BlockInput();
		StartCoroutine(TradeResult(myCollects[CurrentTableIID], key));
	}

	IEnumerator TradeResult(CollectTable table, int blockkey)
	{
		Debug.Log("[Unity] TradeResult()");

		// Polls each frame until the trade result is valid, then fills the popup with the traded
		// table.
		TradeResult _result = InvenInterface.RunTrade(table);

		while(!_result.isValid)
		{
			yield return 0;
		}

		ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Trade_CompletePopup");
		GeneralItem tableItem = MarketDataInterface.GetGeneralItem(table.iid);
		con.SetGroup("TradeCollectTable", tableItem);

		// A result iid of 0 means no reward item; the popup gets a null reward group and nothing
		// is inserted into the inventory.
		if(_result.iid != 0)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem(_result.iid);

			con.SetGroup("RewardCollectItem", item);
	
			InvenInterface.InsertItem(_result.iid);

								
		}
		else
		{
			con.SetGroup("RewardCollectItem", null);
		}


		// Account data is refreshed before the page is redrawn, and input is unblocked last.
		AccountDataStore.accountData.Refresh();

		RefreshTable();

		InputDataManagerReal.instance.UnBlockInput(blockkey);
	}


	private void Click_WishListBtn()
	{
		Debug.Log("[Unity] Click_WishListBtn()");
	}

	private void Click_WishBtn(IUIObject obj)
	{
		// Data was set to the slot's GeneralItem in RefreshTable.
		GeneralItem item = (GeneralItem) ((UIButton) obj).Data;

		Debug.Log("[Unity] CLick_WishListBtn()");

		wishListManager.AddWish(item);
	}

	private void Click_ReDesignBtn()
	{
		Debug.Log("[Unity] Click_ReDesignBtn()");
	}

	private void Click_WishIcon1()
	{
		Debug.Log("[Unity] Click_WishIcon1()");
	}

	private void Click_WishIcon2()
	{
		Debug.Log("[Unity] Click_WishIcon2()");
	}

	private void Click_WishIcon3()
	{
		Debug.Log("[Unity] Click_WishIcon3()");
	}

	private void Click_WishIcon4()
	{
		Debug.Log("[Unity] Click_WishIcon4()");
	}

	private void Click_WishIcon5()
	{
		Debug.Log("[Unity] Click_WishIcon5()");
	}

	public void OnClick_FreeCoin() {
		int accountUID = GalrarexHub.HubGetUniqueUserID();
		string strAccUID = accountUID.ToString();
	
		// The offerwall is started with the user's numeric id as a string, then shown.
		OfferwallSampleScripts.offerwallPlugin.initialize(strAccUID, false, OfferwallSampleScripts.offerwallCallback);
		OfferwallSampleScripts.offerwallPlugin.show();
		
		// The shadow is placed at x 1000, 50 units closer than this page on z.
		Vector3 shadowPos = new Vector3(1000f, 0f, gameObject.transform.position.z - 50f);
		
		
		int shadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(shadowPos);
		
		StartCoroutine_Auto(OnClick_FreeCoin_(shadowKey));
	}


	/// <summary>
	/// Blocks touch input for four seconds, then unblocks it and removes the shadow created for the
	/// offerwall.
	/// </summary>
	IEnumerator OnClick_FreeCoin_(int key)
	{
		int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();	
		yield return new WaitForSeconds(4f);
		InputDataManagerReal.instance.UnBlockInput(Block_key);
		
		BackgroundShadowManager.instance.DestroyShadow(key);
	}
	
	public void OnClick_GalrarexBanner() {
		// Opens the publisher page in the device browser.
		GalrarexHub.DeviceOpentheSafari("http://m.publisher.example");
	}
}
