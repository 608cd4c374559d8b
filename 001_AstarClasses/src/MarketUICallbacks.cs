/*
 * Runs the in-game market screen: it opens through an EzPageLoader, fills pooled list slots with
 * items for the selected category tab, and routes slot clicks into try-on, placement, purchase,
 * unlock, gift and wish flows. EzLoaderOpen decides between a full list rebuild (RefreshScroll_
 * starting the RefreshScroll_new coroutine) and a lighter state refresh. Both paths share lastTab,
 * lastSubTab, currentItems, currentIndex and containerMap. Server work runs in coroutines that
 * block input, poll ServerReply.packetBundle until it is set, then unblock with the same key.
 * Closing runs OnClick_Close, then WaitAvatRefresh, then the loader's Close, in that order. It
 * also drives the guest-to-hub account registration popups.
 */
using UnityEngine;
using LanguagePack;
using System.Collections;

public class MarketUICallbacks : MonoBehaviour
{
    /// <summary>
    /// Replaced from the loader on every EzLoaderOpen. It receives the "MarketItemToVillage"
    /// message when a placeable item is chosen. When it is null, the cloth try-on and village
    /// placement paths do nothing.
    /// </summary>
    public GameObject handler;
    /// <summary>
    /// For the non-cloth categories the panel index is the category's integer value minus one. The
    /// cloth views use index 7.
    /// </summary>
    public UIPanel[] mainPanels;
    public UIPanelTab body_tab;
    public UIPanelTab hat_tab;
    public UIPanelTab acc1_tab;
    public UIPanelTab acc2_tab;
	public UIPanelTab rural_tab;
	public UIPanelTab urban_tab;
	public UIPanelTab func_tab;
    public UIPanelTab road_tab;
	/// <summary>
	/// Each overlay is put on layer 8 when its shop or the farm is not enabled for the account. It
	/// goes back to layer 0 before the list is filled.
	/// </summary>
	public GameObject body_disable;
    public GameObject acc1_disable;
	public GameObject animal_disable;
	public WishListManager wishListManager;
	public ClothTabPreviewAvatar clothAvatarPreview;
	public UIPanelManager tabManager;
	public UIScrollList mainScrollList;
	public UIScrollList clothScrollList;
	public UIScrollList decoScrollList;

    private ContainerPool MarketConPool;
    private ContainerPool CostumeConPool;

    public UIPanelManager tab_manager;
	/// <summary>
	/// Indexed 2 through 9 by MarketDataList.TanNewSaleInfo. A value of 1 moves the child "New" to
	/// layer 8, and a value of 2 moves the child "Sale" to layer 8.
	/// </summary>
	public GameObject[] rootNewSale;
    public RulletMachine roulette_prefab;
    
    /// <summary>
    /// Maps item iid to the list container bound to it for the current list. It is cleared at the
    /// start of each rebuild. Handlers that index it need the iid to be in the currently shown
    /// list, or the dictionary indexer throws.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, IUIObject> containerMap;
    private System.Collections.Generic.Dictionary<int, IUIObject> wishMap;
    private float lastScrollPosition;
    /// <summary>
    /// Holds the list that was last loaded by RefreshScroll_new. currentIndex is also the slot
    /// index that AddMainItem fills, so it must be set before each AddMainItem call.
    /// </summary>
    private MarketItem[] currentItems;
    private int currentIndex;
    private int iCurrentShadowKey;
    private int buyingIid;
    /// <summary>
    /// Forces a full rebuild on the first open and resets lastSubTab on that open.
    /// </summary>
    private bool firstTime = true;
    /// <summary>
    /// True while RefreshScroll_new rebuilds the list. The back key and Update_ do nothing while it
    /// is set.
    /// </summary>
    private bool refreshing;
    private bool rouletteSpinning_;
    /// <summary>
    /// The iid to scroll to after a rebuild. Zero means none, and then the tutorial's waiting item
    /// is used instead.
    /// </summary>
    private int autoFocusIID;
    private EzPageLoader ezPageLoader;
    /// <summary>
    /// Starts as NotSelection, so the first comparison in EzLoaderOpen counts as a language change.
    /// </summary>
    private LanguageType lastLangType = LanguageType.NotSelection;

	/// <summary>
	/// Set by BaseClicked. On the next open that needs no rebuild, its slot is re-bound, and then
	/// it is cleared.
	/// </summary>
	private UIListItemContainer lastClickedCon;
    /// <summary>
    /// Set once a back-key release has been handled. It stops OnGUI from acting again on the same
    /// release when it runs more than once in a frame.
    /// </summary>
    private bool keyUp;
    /// <summary>
    /// Shadow key taken in WaitingOpenPage and released in OnClick_Close.
    /// </summary>
    private int shadowKey_;
    /// <summary>
    /// Input-block key held from CostumeClicked until ClothMotion releases it after the avatar
    /// finishes loading.
    /// </summary>
    private int goodkey;

    /// <summary>
    /// The category the last rebuild used. The tab panel is only dismissed when the next non-cloth
    /// rebuild asks for a different one.
    /// </summary>
    private MarketCategory lastRefreshed = MarketCategory.None;
    
    /// <summary>
    /// Read by OnGUI so that the back key is ignored while SpinRoulette runs.
    /// </summary>
    public bool RouletteSpinning
    {
        get { return rouletteSpinning_; }
    }

    /// <summary>
    /// Handles the back key (Escape) only while InAppUnityScript reports the store as open. A
    /// key-down arms the handler, and the matching key-up acts once.
    /// </summary>
    void OnGUI()
    {
		if (!InAppUnityScript.IsOpened())
			return;
		
        // A new press clears keyUp, so the next release is handled again.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            keyUp = false;
            return;
        }
        
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Input.GetKeyUp stays true for the whole frame, and OnGUI can run several times in
            // it. Without this guard, one release would close two things.
            if (keyUp) 
                return;

            keyUp = true;
            // The back key is ignored during a roulette spin, a list rebuild, or a global input
            // block.
            if (RouletteSpinning)
                return;
            if (refreshing)
                return;
			
			if (InputDataManagerReal.instance.IsBlocked)
				return;
			
			// When a confirm dialog is shown, the back key closes that dialog instead of the
			// market. Error messages are left open.
			if (ConfirmWidgetManager.instance.IsShowing) 
			{
				if (ConfirmWidgetManager.instance.IsErrorMsg) return;

				Debug.LogWarning("!!!! Close dialog by market UI");
				
				bool isLevelup = false;

				// The panel name is read before ProcessCloseConfirm, so the flag describes the
				// dialog that is being dismissed. That lets the level-up sequence continue after
				// the dialog is closed.
				if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus") {
					isLevelup = true;
				}

				Debug.LogWarning("!!!! isLevelup : " + isLevelup);

				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);

				if ( isLevelup ) {
					EventSequenceManager.instance.OnLevelUp();
				}
			} 
			else 
			{
				Debug.LogWarning("!!!! Close Market UI by back key");

				// A running tutorial is stopped before the market closes through the back key.
				if (TutorialSequenceManager.instance.IsActive) {
					TutorialSequenceManager.instance.StopTutorial(true);
				}
				OnClick_Close();
			}
        }
    }

    /// <summary>
    /// lastTab values above MagicCloth are the clothing views (Body, Hat, Acc1, Acc2). Values up to
    /// MagicCloth use the main list. lastSubTab picks Decoration and Cloth sub-tabs and is set from
    /// an auto-focus item.
    /// </summary>
    private MarketCategory lastTab;
    private MarketSubCategory lastSubTab;

    /// <summary>
    /// Written by every clothing tab change, but here it is only read in a log line.
    /// </summary>
    private string lastClothTab;

    /// <summary>
    /// Entry point called by the page loader on each open. It takes the requested category from
    /// loader.Data and an optional item to focus from loader.Data2, clearing both once used. It
    /// then either rebuilds the list or refreshes the state of the existing slots, and finally
    /// starts WaitingOpenPage.
    /// </summary>
    public void EzLoaderOpen(EzPageLoader loader)
    {
		GalrarexHub.DeviceCloseTextFieldSearchFriend();
		GalrarexHub.DeviceShowOrHideResetConfirmTextview(false);

		ezPageLoader = loader;

        handler = loader.handler;
        
        // A language change forces a full rebuild, so the item texts are re-bound.
        bool langChanged = lastLangType != GlobalOptions.SelectedLanguage;

        lastLangType = GlobalOptions.SelectedLanguage;
      
        AvatarObject 	avatarObject = CharacterMoveHandler.instance.avatarController.avatarObject;
        // Snapshot of the main avatar's part configuration. WaitAvatRefresh compares against it on
        // close to decide whether the main avatar needs a reload.
        mainAvatConf = avatarObject.GetConfig();

        // On the first open, a sub-tab left over from earlier calls is dropped.
        if (firstTime)
        {
            lastSubTab = MarketSubCategory.None;
        }

        bool categoryChanged = false;

        if (loader.Data != null)
        {
            MarketCategory category = (MarketCategory)loader.Data;
            // Values above MagicCloth are the clothing sub-tabs. They also set lastClothTab so the
            // matching clothing tab is remembered.
            if (category > MarketCategory.MagicCloth)
            {
                if (lastTab != category)
                {
                    categoryChanged = true;
                }
                lastTab = category;
                if (category == MarketCategory.Body)
                {
                    lastClothTab = "body";
                    
                }
                if (category == MarketCategory.Hat)
                {
                    lastClothTab = "hat";
                    
                }
                if (category == MarketCategory.Acc1)
                {
                    lastClothTab = "acc1";
                    
                }
                if (category == MarketCategory.Acc2)
                {
                    lastClothTab = "acc2";
                    
                }
            } 
            else if (category != MarketCategory.None) 
            {
                // Any other category except None switches the tab directly. None leaves lastTab as
                // it was.
                if (lastTab != category)
                {
                    categoryChanged = true;
                }
                lastTab = category;
                
            }
            // Clearing Data means that a later open without a new request keeps the last tab and
            // does not force a rebuild.
            loader.Data = null;
        }

        autoFocusIID = 0;
        // An optional iid to scroll to. Its sub-category becomes lastSubTab, so the right sub-tab
        // is shown. An iid that MarketDataInterface does not know is dropped, by resetting it to
        // 0.
        if (loader.Data2 != null)
        {
            autoFocusIID = (int)loader.Data2;
            
            Debug.LogError("autoFocusIID : " + autoFocusIID);
            
            MarketItem item = MarketDataInterface.GetItem(autoFocusIID);
            if (item != null)
            {
                lastSubTab = item.marketSubCategory;
            }
            else
            {
                autoFocusIID = 0;  
            }
            
            loader.Data2 = null;
        }

        MarketConPool = ScrollContainerPools.instance.GetPool("MarketConPool");
        CostumeConPool = ScrollContainerPools.instance.GetPool("CostumeConPool");
         
        // The wish list view is re-initialised from the inventory on every open.
        wishListManager.Initialize(BagsInventory.instance.WishList);

		int[] infoNewSale = MarketDataList.instance.TanNewSaleInfo;
		// Only entries 2 to 9 of TanNewSaleInfo are read, and both the array and rootNewSale must
		// have at least 10 elements. Example: infoNewSale[4] == 2 moves rootNewSale[4]'s "Sale"
		// child to layer 8.
		for(int i=2; i<10; i++)
		{
			if(infoNewSale[i] == 1)
			{
				Transform findNew = rootNewSale[i].transform.FindChild("New");
				findNew.gameObject.layer = 8;
			}
			if(infoNewSale[i] == 2)
			{
				Transform findSale = rootNewSale[i].transform.FindChild("Sale");
				findSale.gameObject.layer = 8;
			}
		}

        Debug.LogError("Market Opened : " + lastTab + "  "+lastSubTab);

	
		// Resetting the last tried-on item lets the first costume click after reopening apply
		// again.
		lastEquipIID = 0;

        // A full rebuild happens when there is a focus item, on the first open, when the category
        // changed or when the language changed. Example: opening with Data = Hat while lastTab was
        // Body sets categoryChanged, and the list is rebuilt for Hat.
        if (autoFocusIID != 0 || firstTime || categoryChanged || langChanged)
        {
			Debug.LogError("" + autoFocusIID + " " + firstTime + " " + categoryChanged  + " " + langChanged  + " " + lastTab);

            RefreshScroll_();
            firstTime = false;
        }
        else
        { // state refresh
            // Without a rebuild, the existing slots are kept and only their state is refreshed.
            RefreshState();

            // The slot clicked before the market closed is re-bound to its item, because the
            // purchase or placement may have changed its state. For a building, the slot after it
            // in mainScrollList is re-bound as well.
            if (lastClickedCon != null) {
                CaseController cc = lastClickedCon.GetComponent<CaseController>();
                cc.SetItem(cc.Item);
                if(cc.Item.type == MainType.Building)
                {
                    for(int i=0;i<mainScrollList.Count;i++)
                    {
                        if(mainScrollList.GetItem(i) == lastClickedCon)
                        {
                            // refresh the next container as well
                            if(i < mainScrollList.Count-1)
                            {
                                IUIObject cuibuilding = mainScrollList.GetItem(i+1);
                                cc = cuibuilding.gameObject.GetComponent<CaseController>();
                                cc.SetItem(cc.Item);
                            }
                            break;
                        }
                    }
                }
            }

            // Reverses the RemoveClicker calls made in OnClick_Close, so the kept slots respond to
            // clicks again.
            foreach (UIListItemContainer con in containerMap.Values)
            {
                CaseController cc = con.gameObject.GetComponent<CaseController>();
                cc.ReviveClicker();
            }
            
            Debug.LogError("LastTab : " + lastTab);
            // For the clothing views, the preview avatar is taken again, because CloseProcess
            // threw it away on the last close.
            if ((int)lastTab >= (int)MarketCategory.MagicCloth)
            {
                Debug.LogError("TakeIt");
                clothAvatarPreview.TakeIt();
            }
        }

		lastClickedCon = null;
		// Stopping by name before starting prevents two waiters from acquiring two shadows when
		// opens overlap.
		StopCoroutine("WaitingOpenPage");
		StartCoroutine("WaitingOpenPage");


    }
    
	/// <summary>
	/// Waits until the market object reaches y == 0, then acquires the background shadow, toggles
	/// the MoPub banner outside tutorials and repositions the main list.
	/// </summary>
	IEnumerator WaitingOpenPage()
	{
		while( gameObject.transform.position.y != 0 )
		{
			yield return 0;
		}
		
		// The key is kept in shadowKey_ and released in OnClick_Close.
		shadowKey_ = BackgroundShadowManager.instance.ShowShadowAccquire(gameObject.transform.position);
		
		if(!TutorialSequenceManager.instance.IsActive)
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		mainScrollList.FuckU();
		mainScrollList.RepositionItems();
		yield break;
	}
    
    /// <summary>
    /// First half of closing. Input is blocked while the coroutines are stopped, the store session
    /// ends, slot clickers are removed and the open shadow is destroyed. The rest of closing
    /// continues in WaitAvatRefresh.
    /// </summary>
    public void OnClick_Close()
    {
		Debug.Log("Market : OnClick_Close()");
		
		int iBlockingKey = InputDataManagerReal.instance.BlockInput();
		
		// This stops every coroutine on this component, including a running rebuild, purchase poll
		// or roulette. WaitAvatRefresh is started after this call, so it survives.
		StopAllCoroutines();
		
		Debug.Log("InAppUnityScript : iapStoreEnd()");
		InAppUnityScript.StoreEnd();
                
        foreach (UIListItemContainer con in containerMap.Values)
        {
            CaseController cc = con.gameObject.GetComponent<CaseController>();
            cc.RemoveClicker();
        }

		BackgroundShadowManager.instance.DestroyShadow(shadowKey_);

		InputDataManagerReal.instance.UnBlockInput(iBlockingKey);
		// The page is closed by WaitAvatRefresh, not here. That way the main avatar reload can
		// finish first.
		StartCoroutine_Auto(WaitAvatRefresh());
    }
    
    /// <summary>
    /// Releases the clothing preview avatar and hides the wish list. It runs as part of
    /// WaitAvatRefresh.
    /// </summary>
    public void CloseProcess()
    {
        clothAvatarPreview.ThrowAway();
        
        wishListManager.HideWish();
        
    }
	
	string mainAvatConf = "";

	/// <summary>
	/// Compares the main avatar's configuration at close with the snapshot from EzLoaderOpen. It
	/// reloads the avatar's parts only when they differ, and then closes the loader.
	/// </summary>
	IEnumerator WaitAvatRefresh()
	{
		int key = InputDataManagerReal.instance.BlockInput();

		AvatarController 	ac = CharacterMoveHandler.instance.avatarController;
		AvatarObject 		mainAvat = ac.avatarObject;

		string conf = mainAvat.GetConfig();
		Debug.LogWarning("Enter Conf : " + mainAvatConf);
		Debug.LogWarning("Leave Conf : " + conf);

		// Example: a purchased costume applied through CostumeClicked(..., true) changes the
		// configuration, so this branch runs. Browsing alone leaves it unchanged.
		if( conf != mainAvatConf )
		{
			// wait avatar refresh here!
			if( ac.IsIdle )
			{
				mainAvat.RefreshParts(true);
				// After the parts finish loading, one more frame passes before the avatar returns
				// to idle.
				while( mainAvat.Loading ) { yield return 0; }
				yield return 0;
				CharacterMoveHandler.instance.avatarController.ReturnIdle();
			}
			else
			{
				// When the avatar is busy, it is flagged to refresh later instead of being
				// reloaded now.
				ac.SetFuckingWaitRefreshAvatar();
			}
		}

		CloseProcess();

		InputDataManagerReal.instance.UnBlockInput(key);
		
		// Closing the loader is the last step. The input block is already released at this point.
		ezPageLoader.Close();

		yield break;
	}
    
    /// <summary>
    /// The maps are created here, before any open, because EzLoaderOpen and OnClick_Close both
    /// iterate containerMap. The default tab is Special.
    /// </summary>
    void Awake()
    {
        containerMap = new System.Collections.Generic.Dictionary<int, IUIObject>();
        wishMap = new System.Collections.Generic.Dictionary<int, IUIObject>();
        lastTab = MarketCategory.Special;
        lastClothTab = "body";
    }
    
    /// <summary>
    /// Calls ForcedEnable on slots whose item is null or a MagicTree. Every other slot is skipped.
    /// It does nothing when the main list is empty.
    /// </summary>
    private void RefreshState()
    {
        if (mainScrollList.Count <= 0)
            return;
        
        for (int i = 0; i < mainScrollList.Count; i++)
        {
            IUIObject ifc = mainScrollList.GetItem(i + 1);
            if (ifc == null)
                continue;
                
            CaseController cc = ifc.gameObject.GetComponent<CaseController>();
            if (cc.Item != null && cc.Item.type != MainType.MagicTree)
                continue;
            
            cc.ForcedEnable();
        }
    }
    
    /// <summary>
    /// Hides both list holders with SelScroll(0) right away. It then restarts the rebuild coroutine
    /// by name, so only one rebuild runs at a time.
    /// </summary>
    private void RefreshScroll_()
    {
		SelScroll(0);
        StopCoroutine("RefreshScroll_new");
        StartCoroutine("RefreshScroll_new");
    }
    
	public GameObject fuckObject;
	public GameObject fuckObjectCloth;

	/// <summary>
	/// Switches which list holder is visible, by moving holders to a local y of 9000 or back to 0.
	/// Mode 0 moves both away. Mode 1 is used after a main-list rebuild, and mode 2 after a
	/// cloth-list rebuild.
	/// </summary>
	void SelScroll(int i)
	{
		if( i == 0 )
		{
			fuckObjectCloth.transform.localPosition = new Vector3(0,9000,0);
			fuckObject.transform.localPosition = new Vector3(0,9000,0);
		}
		else if( i == 1 )
		{
			fuckObjectCloth.transform.localPosition = new Vector3(0,9000,0);
			fuckObject.transform.localPosition = new Vector3(0,0,0);
		}
		else
		{
			fuckObjectCloth.transform.localPosition = new Vector3(0,0,0);
			fuckObject.transform.localPosition = new Vector3(0,9000,0);
		}
	}

    /// <summary>
    /// Rebuilds the list for lastTab while input is blocked. It brings in the right panel and
    /// sub-tab, stops early for shops that are not enabled, binds items to pooled slots, enables
    /// the first five slots, and scrolls to the focus item. Each exit path releases the block key
    /// and clears refreshing.
    /// </summary>
    private IEnumerator RefreshScroll_new()
    {
		Debug.Log("!!!!RefreshScroll_new()");
		
		int key = InputDataManagerReal.instance.BlockInput();
		
		yield return 0;
        // The tab panel is dismissed only when a non-cloth category differs from the one last
        // rebuilt. Re-opening the same category does not animate.
        if ((int)lastTab <= (int)MarketCategory.MagicCloth)
        {
	        if(lastRefreshed != lastTab)
	            tabManager.DismissImmediate( UIPanelManager.MENU_DIRECTION._RIGHT );
        }
        lastRefreshed = lastTab;

        refreshing = true;
        currentItems = null;
        // The map is cleared before any slot is re-bound. Entries from the old list would make
        // AddMainItem's Add throw on a repeated iid.
        containerMap.Clear();
        
		mainScrollList.ScrollPosition=0;
		clothScrollList.ScrollPosition=0;

        if ((int)lastTab <= (int)MarketCategory.MagicCloth) 
        {
            mainScrollList.FuckU();

            // deco list
            tabManager.BringInImmediate(mainPanels[(int)lastTab-1], UIPanelManager.MENU_DIRECTION._RIGHT);
            // The panel mainPanels[(int)lastTab - 1] was just brought in. This frame wait lets it
            // appear before its sub-tab buttons are set.
            yield return 0;

			Debug.LogError("Open Tab " + lastTab + "   " + lastSubTab + "  "+ ((int)lastTab-1));
			// Setting Value on the sub-tab button that matches lastSubTab marks it as selected.
			if(lastTab == MarketCategory.Decoration)
			{
				if (lastSubTab == MarketSubCategory.Rural)
					rural_tab.Value = true;
				if (lastSubTab == MarketSubCategory.Urban)
					urban_tab.Value = true;
				if (lastSubTab == MarketSubCategory.Functional)
					func_tab.Value = true;
				if (lastSubTab == MarketSubCategory.Road)
					road_tab.Value = true;
			}

			if(lastTab == MarketCategory.Cloth)
			{
				if (lastSubTab == MarketSubCategory.Cloth)
					body_tab.Value = true;
				if (lastSubTab == MarketSubCategory.Hat)
					hat_tab.Value = true;
				if (lastSubTab == MarketSubCategory.Acc1)
					acc1_tab.Value = true;
				if (lastSubTab == MarketSubCategory.Acc2)
					acc2_tab.Value = true;
			}
        } 
        else 
        {
            clothScrollList.FuckU();
            // cloth list

			Debug.LogError("FuckYOU");
			// In the clothing views the preview avatar is shown, and both shop overlays are reset
			// to layer 0 before the shop checks.
			clothAvatarPreview.TakeIt();
			Debug.LogWarning("TakeIt");
			GameobjectPlaceUtil.SetLayerRecursively(body_disable.transform, 0);
			GameobjectPlaceUtil.SetLayerRecursively(acc1_disable.transform, 0);

            tabManager.BringInImmediate(mainPanels[7], UIPanelManager.MENU_DIRECTION._RIGHT);
            
            yield return 0;
            
            // Each clothing sub-tab selects its button. Body and Hat need the costume shop, Acc1
            // and Acc2 need the jewelry shop. When the shop is not enabled, the overlay is raised
            // and the rebuild ends without filling the list.
            if (lastTab == MarketCategory.Body)
            {
                body_tab.Value = true;
				if(!BagsInventory.instance.IsEnable_CostumeShop())
				{
					GameobjectPlaceUtil.SetLayerRecursively(body_disable.transform, 8);
					InputDataManagerReal.instance.UnBlockInput(key);
					refreshing = false;
					yield break;
				}
            }
            
            if (lastTab == MarketCategory.Hat)
            {
                hat_tab.Value = true;
				if(!BagsInventory.instance.IsEnable_CostumeShop())
				{
					GameobjectPlaceUtil.SetLayerRecursively(body_disable.transform, 8);
					InputDataManagerReal.instance.UnBlockInput(key);
					refreshing = false;
					yield break;
				}
            }
            
            if (lastTab == MarketCategory.Acc1)
            {
                acc1_tab.Value = true;
				if(!BagsInventory.instance.IsEnable_JewelryShop())
				{
					GameobjectPlaceUtil.SetLayerRecursively(acc1_disable.transform, 8);
					InputDataManagerReal.instance.UnBlockInput(key);
					refreshing = false;
					yield break;
				}
            }
            
            if (lastTab == MarketCategory.Acc2)
            {
                acc2_tab.Value = true;
				if(!BagsInventory.instance.IsEnable_JewelryShop())
				{
					GameobjectPlaceUtil.SetLayerRecursively(acc1_disable.transform, 8);
					InputDataManagerReal.instance.UnBlockInput(key);
					refreshing = false;
					yield break;
				}
            }
        }

        UIScrollList slist = null;
        // Maps the clothing view to its sub-category and fills clothScrollList. Example: lastTab
        // Acc2 loads GetMarketList(Cloth, Acc2).
        if ((int)lastTab > (int)MarketCategory.MagicCloth)
        {
                MarketSubCategory subCat = MarketSubCategory.None;
                if (lastTab == MarketCategory.Body)
                    subCat = MarketSubCategory.Cloth;
                if (lastTab == MarketCategory.Hat)
                    subCat = MarketSubCategory.Hat;
                if (lastTab == MarketCategory.Acc1)
                    subCat = MarketSubCategory.Acc1;
                if (lastTab == MarketCategory.Acc2)
                    subCat = MarketSubCategory.Acc2;

				Debug.LogWarning("LastClothTab " + lastClothTab);
                currentItems = MarketDataList.instance.GetMarketList(MarketCategory.Cloth, subCat);
                for (currentIndex = 0; currentIndex < currentItems.Length; currentIndex ++)
                {
                    slist = AddMainItem(currentItems[currentIndex]);
                }

				// The list is told the full item count, so its scroll range covers every item.
				slist.SetFakedLength( currentItems.Length );

                // At most the first five slots are force-enabled. With three items, only slots 0
                // to 2 are touched.
                for (int i = 0; i < 5; i ++)
                {
                    if (i >= currentItems.Length)
                        break;
                        
                     UIListItemContainer con = (UIListItemContainer)slist.GetItem(i);
                     CaseController cc = con.gameObject.GetComponent<CaseController>();
                     cc.ForcedEnable();
                }
			
				InputDataManagerReal.instance.UnBlockInput(key);
				refreshing = false;

				SelScroll(2);
			
				yield break;
        }

		// The animal tab needs the farm to be enabled. Otherwise its overlay is raised and the
		// list stays unfilled.
		if(lastTab == MarketCategory.Animal)
		{
			if( !BagsInventory.instance.IsEnable_Farm() )
			{
				GameobjectPlaceUtil.SetLayerRecursively(animal_disable.transform, 8);
				InputDataManagerReal.instance.UnBlockInput(key);
				refreshing = false;
				yield break;
			}

			GameobjectPlaceUtil.SetLayerRecursively(animal_disable.transform, 0);

		  }
		
        currentItems = MarketDataList.instance.GetMarketList(lastTab, lastSubTab);

        // With no explicit focus item, the item the tutorial is waiting on is used.
        if (autoFocusIID == 0)
        {
            autoFocusIID = TutorialSequenceManager.instance.WaitingConBaseNumber;
        }
        
        int meetIndex = -1;
        slist = null;
        // Null entries are skipped when filling and in the focus search below, but the faked
        // length still covers the whole array.
        for (currentIndex = 0; currentIndex < currentItems.Length; currentIndex ++)
        {
            if(currentItems[currentIndex] != null)
			slist =AddMainItem(currentItems[currentIndex]);
        }
		
		slist.SetFakedLength( currentItems.Length );


		for (int i = 0; i < 5; i ++)
		{
			if (i >= currentItems.Length)
				break;
							
			UIListItemContainer con = (UIListItemContainer)slist.GetItem(i);
			CaseController cc = con.gameObject.GetComponent<CaseController>();
			cc.ForcedEnable();
		}

        // The loop does not stop at a match, so if an iid appears more than once, the last index
        // wins.
        for (currentIndex = 0; currentIndex < currentItems.Length; currentIndex ++)
        {
            if (currentItems[currentIndex] != null && currentItems[currentIndex].iid == autoFocusIID)
            {
                meetIndex = currentIndex;
            }
        }
        
        
        if (meetIndex != -1)
        {
            Debug.LogWarning("MeetIndex = " + meetIndex + "    list count : " + currentItems.Length );
			// The target is one slot before the match, clamped at 0, and then scaled by 1.1 over
			// the last index. Example: 20 items with the match at index 10 gives 9 * 1.1 / 19 ≈
			// 0.52. A match at index 0 or 1 gives 0, and a single-item list gives 0.
			meetIndex = meetIndex - 1 > 0 ? meetIndex - 1 : 0;

            float targetPosition = currentItems.Length > 1 ? meetIndex * 1.1f / (currentItems.Length - 1) : 0f;
            
            targetPosition = Mathf.Clamp(targetPosition, 0.0f, 1.0f);
            
            slist.ScrollPosition = targetPosition;
        }

		SelScroll(1);
		
		InputDataManagerReal.instance.UnBlockInput(key);
		refreshing = false;
    }

    /// <summary>
    /// Adds one more item each time the deco or cloth list is scrolled forward past 0.7, until
    /// currentIndex reaches the end of currentItems. It returns early outside the player's own
    /// village and while a rebuild runs.
    /// </summary>
    private void Update_()
    {
        if (!GalrarexHub.IsMyVillage)
            return;
        
        if (currentItems == null)
            return;

        if (currentIndex == currentItems.Length)
            return;
            
        if (refreshing)
        {
			return;
        }

        if (lastTab == MarketCategory.Decoration)
        {
			if(decoScrollList.IsScrolling && currentIndex < currentItems.Length )
			{
				// lastScrollPosition means only forward scrolling loads more. Scrolling back past
				// 0.7 adds nothing.
				if (decoScrollList.ScrollPosition > 0.7f && lastScrollPosition < decoScrollList.ScrollPosition)
				{
				    for (int i = 0; i < 1; i++)
				    {
				        if (currentIndex == currentItems.Length)
				            break;
				            
				        AddMainItem(currentItems[currentIndex]);
				        currentIndex ++;
				    }
				
				    lastScrollPosition = decoScrollList.ScrollPosition;
				}
			}
        }
        else if ((int)lastTab > (int)MarketCategory.MagicCloth)
        {
			if(clothScrollList.IsScrolling && currentIndex < currentItems.Length )
			{
	            if (clothScrollList.ScrollPosition > 0.7f && lastScrollPosition < clothScrollList.ScrollPosition)
	            {
	                for (int i = 0; i < 1; i++)
	                {
	                    if (currentIndex == currentItems.Length)
	                        break;
	                        
	                    AddMainItem(currentItems[currentIndex]);
	                    currentIndex ++;
	                }
	            
	                lastScrollPosition = clothScrollList.ScrollPosition;
	            }
			}
		}
    }


	/// <summary>
	/// Outside a tutorial, choosing the tab that is already shown does nothing. During a tutorial
	/// it rebuilds every time, so tutorial steps can rely on a fresh list.
	/// </summary>
	public void SpecialTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Special) {
				return;
			}
        }
        
        lastTab = MarketCategory.Special;
        RefreshScroll_();
	}
	
	public void CropTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Crop) {
				return;
			}
        }

        lastTab = MarketCategory.Crop;
        RefreshScroll_();
	}
	
	public void TreeTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Tree) {
				return;
			}
        }
        
        lastTab = MarketCategory.Tree;
        RefreshScroll_();
	}
	
	public void AnimalTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Animal) {
				return;
			}
        }

		lastTab = MarketCategory.Animal;
		RefreshScroll_();
	}
	
	public void BuildingTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Building) {
				return;
			}
        }

		lastTab = MarketCategory.Building;
		RefreshScroll_();
	}
	
	public void DecoTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Decoration) {
				return;
			}
        }

		// Opening the decoration tab always starts on its Rural sub-tab.
		lastTab = MarketCategory.Decoration;
		lastSubTab = MarketSubCategory.Rural;
		RefreshScroll_();
	}
	
	public void FoodTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Food) {
				return;
			}
        }

		lastTab = MarketCategory.Food;
		RefreshScroll_();
	}
	
	public void ClothTab()
	{
        if (!TutorialSequenceManager.instance.IsActive)
        {
			if (lastTab == MarketCategory.Cloth) {
				return;
			}
        }

		// The generic clothing tab opens the Body view with the Cloth sub-category.
		lastTab = MarketCategory.Body;
		lastSubTab = MarketSubCategory.Cloth;
		
		lastClothTab = "body";

		RefreshScroll_();
	}

    /// <summary>
    /// The clothing and decoration sub-tab handlers have no same-tab guard, so each click rebuilds
    /// the list.
    /// </summary>
    public void Cloth_bodyTab()
    {
		Debug.LogWarning("Cloth_bodyTab");
        lastTab = MarketCategory.Body;
        lastClothTab = "body";
        RefreshScroll_();
    }

    public void Cloth_hatTab()
    {
        lastTab = MarketCategory.Hat;
        lastClothTab = "hat";
        RefreshScroll_();
    }

    public void Cloth_acc1Tab()
    {
        lastTab = MarketCategory.Acc1;
        lastClothTab = "acc1";
        RefreshScroll_();
    }

    public void Cloth_acc2Tab()
    {
        lastTab = MarketCategory.Acc2;
        lastClothTab = "acc2";
        RefreshScroll_();
    }
    
    public void Deco_ruralTab()
    {
        Debug.Log("Deco_ruralTab");
        lastTab = MarketCategory.Decoration;
        lastSubTab = MarketSubCategory.Rural;
        RefreshScroll_();
    }


    public void Deco_urbanTab()
    {
        lastTab = MarketCategory.Decoration;
        lastSubTab = MarketSubCategory.Urban;
        RefreshScroll_();
    }
    
    public void Deco_functionalTab()
    {
        lastTab = MarketCategory.Decoration;
        lastSubTab = MarketSubCategory.Functional;
        RefreshScroll_();
    }
    
    public void Deco_roadTab()
    {
        lastTab = MarketCategory.Decoration;
        lastSubTab = MarketSubCategory.Road;
        RefreshScroll_();
    }
    
    
    /// <summary>
    /// Binds an item to the pooled slot at currentIndex in the list chosen by item type. Decoration
    /// types and other main types share mainScrollList but resize and move it differently, and
    /// clothes go to clothScrollList. If the pool has no slot at that index, the list is returned
    /// with nothing bound.
    /// </summary>
    private UIScrollList AddMainItem(MarketItem item)
    {
        Debug.Log("AddMainItem() - item.iid : " + item.iid);
        
        GeneralItem gitem = MarketDataInterface.GetGeneralItem(item.iid);
        if(gitem==null)
        	Debug.Log("AddMainItem() - gitem is null");
        gitem.space = InvSpace.Market;
        
        UIScrollList slist=null;

		if( gitem.type == MainType.Decoration 
			|| gitem.type == MainType.FunctionalityDeco )
		{
			slist = mainScrollList;
			slist.SetViewableAreaPixelDimensionsFuck(416,170);
		    slist.transform.localPosition = new Vector3(32,-14,-4);
		    
		} else if ( gitem.type == MainType.Cloth ) {
			slist = clothScrollList;
		} else {
			slist = mainScrollList;
			slist.SetViewableAreaPixelDimensionsFuck(480,170);
		    slist.transform.localPosition = new Vector3(0,-14,-1);
		}

		// The slot comes from the shared currentIndex, not from a parameter, so callers must set
		// currentIndex first.
		IUIObject obj = slist.GetItem(currentIndex);
		if(obj==null)return slist;
		
        CaseController cc = obj.gameObject.GetComponent<CaseController>();
        UIListItemContainer con = (UIListItemContainer)obj;
        
        cc.JustSetItem(gitem);
		cc.SetDelegate_main(BaseClicked);
		cc.SetDelegate_unlock(UnlockClicked);
        cc.SetDelegate_wish(WishClicked);
        cc.SetDelegate_gift(GiftClicked);
        cc.SetDelegate_buy(CostumeBuyClicked);
        cc.SetDelegate_review(InstructionReviews);
        // Add throws on a repeated iid, so a list must not contain the same iid twice between
        // clears of containerMap.
        containerMap.Add(gitem.iid, con);
        return slist;
    }

    /// <summary>
    /// Confirm callback for the not-enough-star dialog. It sets a fixed focus iid and switches to
    /// the Special tab.
    /// </summary>
    private void GoBuyStar(IUIObject obj)
    {
        autoFocusIID = 20003;
        SpecialTab();
    }

    /// <summary>
    /// Buy button on a clothing slot. An item that is not purchasable gets the not-enough-coin or
    /// not-enough-star dialog, chosen by its purchase type. Otherwise a buy confirm is shown: the
    /// descriptive version with message 30 when a copy is already held with a nonzero budget, or
    /// the plain version. Its yes goes to Confirm_Buy.
    /// </summary>
    private void CostumeBuyClicked(IUIObject obj)
    {
        
        UIButton uibutton = (UIButton)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;

	  	MarketItem item = null;
		// IsPurchasable fills item through the ref parameter, and that value is what the purchase
		// type is read from.
		if( !ItemLimitRules.IsPurchasable(AccountDataStore.accountData, gitem, ref item) )
		{
			if( item.purchaseType == PurchaseType.Gold )
			{
				ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughCoin");
				confirm.SetItem(gitem);
				return;
			}
			else if( item.purchaseType == PurchaseType.StarDust )
			{
				ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughStar");
				confirm.SetDelegate_yes(GoBuyStar);
				confirm.SetItem(gitem);
				return;
			}
		}

		ConfirmController confirm_ = null;

	  	InvItem i = ClothesInventory.instance.GetItem(gitem.iid);

		if( i!= null && i.budget != 0 )
		{
			confirm_ = ConfirmWidgetManager.instance.ShowConfirm("Confirm_BuyDesc");
			confirm_.SetMsg("", LanguagePack.Lang.MsgString(30));
		}
		else
		{
			confirm_ = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Buy");
		}

		confirm_.SetItem(gitem);
		confirm_.SetDelegate_yes(Confirm_Buy);
    }

    /// <summary>
    /// Main click on a slot. It records the slot for the next open, ignores locked items, and then
    /// dispatches by type: clothes are tried on, star dust goes to the payment flow, and placeable
    /// purchasable items go to the village after limit checks. Other items get a buy confirm, or a
    /// not-enough dialog when they are not purchasable.
    /// </summary>
    private void BaseClicked(IUIObject obj)
    {
		if(InputDataManagerReal.instance.IsBlocked) return;

        UIButton uibutton = (UIButton)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;

		MarketItem item = null;
	
		// Recorded before the lock check, so even a locked slot is re-bound on the next open
		// without a rebuild.
		lastClickedCon = (UIListItemContainer)containerMap[gitem.iid];

		if( ItemLimitRules.IsLocked(AccountDataStore.accountData, gitem) ) return;
		
		Debug.Log("BaseClicked " + gitem.name + "   Item iid = " + gitem.iid);
        // Clothes of the other gender are not tried on. Matching clothes change only the preview
        // avatar, because changeMain is false.
        if (gitem.type == MainType.Cloth)
        {
            // outfit

			// 성별이 다르면 입혀보지도 못한다.
			if( int.Parse(gitem.database("Gender")) != (int) AvatarDataStore.SelectedAvatar.gender )
				return;

            if (handler != null)
            {
                Debug.LogWarning("Cloth Clicked : " + gitem.iid);
                CostumeClicked(gitem, clothAvatarPreview.previewAvatar, false);
			}
        }
        else if(gitem.type == MainType.StarDust)
        {
            // With the Lebi payment type, temporary users are sent to hub registration first, and
            // a negative balance reported by requestLebiBalance shows an error instead of a buy
            // confirm.
            int lebi_balance = 0;
            
            if (InAppUnityScript.GetPaymentType() == Constant.LEBI_TYPE)
            {
                
                if (GalrarexHub.HubIsLoginTempUser())
                {
                    OpenHubGuidePopup();
					return;
                }
                lebi_balance = InAppUnityScript.requestLebiBalance();

                if (lebi_balance < 0)
                {
                    ConfirmController content = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
                    content.SetHideYesBtn(false);
                    content.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(163));
                    return;
                }
            }

            ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Buy");
            confirm.SetItem(gitem);
            confirm.SetDelegate_yes(PurchaseStarDust);

            // Only for the KRW currency, "[Price]" in message 159 is replaced with the item's
            // UnlimitedCashPrice column.
            if (DRATADEXHubAndroid.CURRENCY == "KRW")
            {
                string msgStr = LanguagePack.Lang.MsgString(159);
                msgStr = msgStr.Replace("[Price]", gitem.database("UnlimitedCashPrice"));
                confirm.SetMsg(gitem.name, msgStr);
            }

            // For Lebi, this message is set last and replaces the KRW text. It shows the item
            // description and the current balance.
            if (InAppUnityScript.GetPaymentType() == Constant.LEBI_TYPE)
            {
                string itemDesc = LanguagePack.Lang.Item_Desc(gitem.iid);
                itemDesc = itemDesc + "\nLebi balance : " + lebi_balance;
                confirm.SetMsg(gitem.name, itemDesc);
            }

        }
        else if( ItemLimitRules.IsPurchasable(AccountDataStore.accountData, gitem, ref item) )
        {
            // These types are placed in the village instead of being bought into the inventory,
            // once the limit and payment checks below pass.
            if(gitem.type == MainType.Tree ||
               gitem.type == MainType.Crop ||
               gitem.type == MainType.Animal ||
               gitem.type == MainType.Decoration ||
               gitem.type == MainType.FunctionalityDeco ||
               gitem.type == MainType.Building ||
               gitem.type == MainType.MagicTree)
            {
                if (gitem.type == MainType.Animal)
                {
                    // Counts tagged animal objects that are not in Create mode. The limit dialog
                    // appears when that count is exactly six.
                    GameObject[] animals = GameObject.FindGameObjectsWithTag("PlaceableObjectAnimal");
                    int aniiCnt = 0;
                    foreach (GameObject par in animals)
                    {
                        PlaceableObjectAnimal po = par.GetComponent<PlaceableObjectAnimal>();
                        if (po != null && po.mode != PlaceableObject.Mode.Create)
                        {
                            aniiCnt ++;
                        }
                    }
                    
                    if (aniiCnt == 6)
                    {
                        ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_AnimalLimit");
                        confirm.SetItem(gitem);
                        
                        
                        return;
                    }
                }
				// MagicTrees whose Payment column is not "1" are limited by a count from the
				// balance table. The click is ignored when the village or the bag already holds
				// that many.
				if (gitem.type == MainType.MagicTree && 
					!gitem.database("Payment").Equals("1"))
				{
					DatabaseHolder db = GlobalDataStore.instance.GetBalance();
					int limitNumberOfTree = int.Parse(db.Column(42).Cell("Constant"));

					if (VillageObjectManager.instance.ExistObject(gitem.iid, limitNumberOfTree) == true)
						return;
					if (BagsInventory.instance.IsAmountStoredItem(gitem.iid) >= limitNumberOfTree)
						return;
				}

                // Buildings already bought are not offered again.
                if (gitem.type == MainType.Building ||
                   gitem.type == MainType.Tool)
                {
                    if (BagsInventory.instance.IsPurchased(gitem.iid))
                    {
                        Debug.LogWarning(gitem.name + "  is purchased already");
                        return;
                    }
                }
                
                // Payment "3" items first ask for agreement. AgreeToPurchaseProducts then repeats
                // the limit checks and does the placement.
                if (gitem.database("Payment") == "3")
                {
                    ConfirmController content = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
                    content.SetItem(gitem);
                    content.SetMsg(gitem.name, LanguagePack.Lang.MsgString(199));
                    content.SetDelegate_yes(AgreeToPurchaseProducts);
                    return;
                }
                
                // The crop and tree caps fill the maximum count into message 133 or 132 and show
                // it with the yes button hidden.
                if (gitem.type == MainType.Crop && PlaceableObject.IsMaximumPlaceableObjectCrop())
                {
                    string content = LanguagePack.Lang.MsgString(133);
                    Debug.Log(content);
                    content = content.Replace("[Crop Count]", "" + PlaceableObject.MaximumPlaceableObjectCrop);
                    Debug.Log(content);
                    ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
                    confirm.SetHideYesBtn(false);
                    confirm.SetMsg(LanguagePack.Lang.MsgString(49), content);
                    
                    return;
                }
                
                if (gitem.type == MainType.Tree && PlaceableObject.IsMaximumPlaceableObjectTree())
                {
                    string content = LanguagePack.Lang.MsgString(132);
                    Debug.Log(content);
                    content = content.Replace("[Tree Count]", "" + PlaceableObject.MaximumPlaceableObjectTree);
                    Debug.Log(content);
                    ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
                    confirm.SetHideYesBtn(false);
                    confirm.SetMsg(LanguagePack.Lang.MsgString(49), content);
                    
                    return;
                }
                
                // The item is handed to the village handler for placement, and the market closes.
                if (handler != null)
                {
                    gitem.space = InvSpace.Market;
                    
                    handler.SendMessage("MarketItemToVillage", gitem, SendMessageOptions.DontRequireReceiver);
                    
                    OnClick_Close();
                }
            } 
            else if (!BagsInventory.instance.IsPurchased(gitem.iid))
            {
                // Non-placeable items that are not yet owned get a buy confirm that leads to
                // Confirm_Buy.
                gitem.space = InvSpace.Market;
                 
                ConfirmController confirm_ = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Buy");
                confirm_.SetItem(gitem);
                confirm_.SetDelegate_yes(Confirm_Buy);
            }
        }
		else
		{
		    // Not purchasable and not yet owned: the dialog depends on the purchase type that
		    // IsPurchasable reported.
		    if (!BagsInventory.instance.IsPurchased(gitem.iid))
		    {
		        gitem.space = InvSpace.Market;
		        
		        // not enough cash
				if( item.purchaseType == PurchaseType.Gold )
				{
					ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughCoin");
					confirm.SetItem(gitem);
				}
				else if( item.purchaseType == PurchaseType.StarDust )
				{
					ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughStar");
					confirm.SetDelegate_yes(GoBuyStar);
					confirm.SetItem(gitem);
				}
				
		    }
		}
    }

    /// <summary>
    /// Yes callback for the Payment "3" agreement. It re-checks the crop and tree caps, which could
    /// have changed while the dialog was open, and then hands the item to the village as
    /// BaseClicked does.
    /// </summary>
    private void AgreeToPurchaseProducts(IUIObject obj)
    {
        UIButton uibutton = (UIButton)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;
        
        
        if (gitem.type == MainType.Crop && PlaceableObject.IsMaximumPlaceableObjectCrop())
        {
            string content = LanguagePack.Lang.MsgString(133);
            Debug.Log(content);
            content = content.Replace("[Crop Count]", "" + PlaceableObject.MaximumPlaceableObjectCrop);
            Debug.Log(content);
            ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
            confirm.SetHideYesBtn(false);
            confirm.SetMsg(LanguagePack.Lang.MsgString(49), content);
            
            return;
        }
        
        if (gitem.type == MainType.Tree && PlaceableObject.IsMaximumPlaceableObjectTree())
        {
            string content = LanguagePack.Lang.MsgString(132);
            Debug.Log(content);
            content = content.Replace("[Tree Count]", "" + PlaceableObject.MaximumPlaceableObjectTree);
            Debug.Log(content);
            ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
            confirm.SetHideYesBtn(false);
            confirm.SetMsg(LanguagePack.Lang.MsgString(49), content);
            
            return;
        }
        
        if (handler != null)
        {
            gitem.space = InvSpace.Market;
            
            handler.SendMessage("MarketItemToVillage", gitem, SendMessageOptions.DontRequireReceiver);
            
            OnClick_Close();
        }
    }

	/// <summary>
	/// iid of the costume last applied to the preview. A repeated click on the same item skips
	/// reloading.
	/// </summary>
	int lastEquipIID = 0;



    /// <summary>
    /// Applies a costume's PrefabName part to the given avatar, and also to the main avatar when
    /// changeMain is set. Input stays blocked under goodkey until ClothMotion sees loading finish.
    /// It returns at once while input is blocked, on a gender mismatch, or while the avatar is
    /// still loading.
    /// </summary>
    private void CostumeClicked(GeneralItem item, AvatarObject avatarObject, bool changeMain)
    {
		if(InputDataManagerReal.instance.IsBlocked) return;
		if( AvatarDataStore.SelectedAvatar.gender != (Gender)int.Parse(item.database("Gender")) ) return;
		if( avatarObject.Loading ) return;

		// Clicking the same costume again does not reload the preview. It only applies the part to
		// the main avatar when changeMain is set, for example after a purchase.
		if( lastEquipIID == item.iid )
		{
			if( changeMain )
			{
				string conf = item.database("PrefabName");
                AvatarObject 	avatarObject2 = CharacterMoveHandler.instance.avatarController.avatarObject;
				avatarObject2.ChangePart(conf);
			}
			return;
		}
        
        Debug.LogError("CostumeClicked_5 : " + item.FileName);
    
		goodkey = InputDataManagerReal.instance.BlockInput();
                
		string conf_2 = item.database ("PrefabName");

		if ( changeMain )
		{
			AvatarObject 	avatarObject2 = CharacterMoveHandler.instance.avatarController.avatarObject;
            avatarObject2.ChangePart (conf_2);
		}
        
        avatarObject.ChangePart(conf_2);
		avatarObject.RefreshParts(true);

		lastEquipIID = item.iid;

		// The motion is chosen by substrings of the prefab name. Example: a name containing "hat"
		// plays Event_ShopHat. A name that matches several of the substrings starts several motion
		// coroutines.
		StopCoroutine("ClothMotion");

		// 재생
		if( conf_2.Contains("body") )
			StartCoroutine_Auto( ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopBody) );
		if( conf_2.Contains("hat") )
			StartCoroutine_Auto( ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopHat) );
		if( conf_2.Contains("acc1") )
			StartCoroutine_Auto( ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopAcc1) );
		if( conf_2.Contains("acc2") )
			StartCoroutine_Auto( ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopAcc2) );
    }
	
	// 아바타가 로딩하고 나서 재생.

	IEnumerator ClothMotion(AvatarObject avatarObject, AvatarMotion.MotionType motionType)
	{
		// Waits for the parts to load plus one frame. It then releases goodkey and plays Stand
		// before the shop motion, so the shop motion starts from a standing pose.
		while( avatarObject.Loading )
		{
			yield return 0;
		}

		yield return 0;
		
		InputDataManagerReal.instance.UnBlockInput(goodkey);
		avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Stand);
		avatarObject.BroadcastMessage("StartMotion", motionType);
	}

    /// <summary>
    /// Unlock button. When IsUnlockable allows it (it also reports the stars needed), the unlock
    /// confirm is shown. Otherwise a warning whose yes leads to the Special tab is shown.
    /// </summary>
    private void UnlockClicked(IUIObject obj)
    {
        UIButton uibutton = (UIButton)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;
        
        MarketItem item = MarketDataInterface.GetItem(lastTab, gitem.iid);
        
        int needStar = 0;
        if (ItemLimitRules.IsUnlockable(AccountDataStore.accountData, item, ref needStar))
        {
            ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Unlock");
            confirm.SetItem(gitem);
            confirm.SetDelegate_yes(Confirm_Unlock);
        }
        else
        {
            ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_UnlockWarning");
            confirm.SetItem(gitem);
            confirm.SetDelegate_yes(Confirm_UnlockWarning);
        }
    }

    private void WishClicked(IUIObject obj)
    {
        UIButton uibutton = (UIButton)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;
        
        wishListManager.AddWish(gitem);
    }

    /// <summary>
    /// Gift button. Its confirm leads to UseConfirm with the same item.
    /// </summary>
    private void GiftClicked(IUIObject obj)
    {
        GeneralItem gitem = (GeneralItem)((UIButton)obj).Data;
        
        ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Gift");
        confirm.SetDelegate_yes(UseConfirm);
        confirm.SetItem(gitem);
    }

    /// <summary>
    /// Checks coins for Payment "2" and stars for Payment "3" against the market price, closes the
    /// market, and asks the village main UI to open its message flow for the item. It needs an
    /// object named "_Main_Callbacks" in the scene.
    /// </summary>
    private void UseConfirm(IUIObject obj)
    {
        GeneralItem gitem = (GeneralItem)((UIButton)obj).Data;
        
        string payment = gitem.database("Payment");
        MarketItem item = MarketDataInterface.GetItem(gitem.iid);
        
        if (payment == "2" && AccountDataStore.accountData.Coin < item.paybudget)
        {
            ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
            confirm.SetHideYesBtn(false);
            confirm.SetMsg(LanguagePack.Lang.MsgString(40), LanguagePack.Lang.MsgString(37));
            return;
        }
        
        if (payment == "3" && AccountDataStore.accountData.Star < item.paybudget)
        {
            ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
            confirm.SetHideYesBtn(false);
            confirm.SetMsg(LanguagePack.Lang.MsgString(40), LanguagePack.Lang.MsgString(36));
            return;
        }
        
        GameObject go_Callbacks = GameObject.Find("_Main_Callbacks");
        VillageMainUICallbacks villageMainUi = go_Callbacks.GetComponent<VillageMainUICallbacks>();
        
        OnClick_Close();
        villageMainUi.OnClick_Msg(gitem, 1);
    }
    
    /// <summary>
    /// Yes callback of the unlock confirm. The unlock itself runs in UnlockWait.
    /// </summary>
    public void Confirm_Unlock(IUIObject obj)
    {
        UIBtnChangePanel uibutton = (UIBtnChangePanel)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;
        
        StartCoroutine_Auto(UnlockWait(gitem));
    }

    /// <summary>
    /// Re-checks unlockability, sends the unlock request with the star count, and waits for the
    /// reply. It then re-binds the item's slot and rescans its children, so the unlocked state
    /// shows. The item must be in the current list's containerMap.
    /// </summary>
    IEnumerator UnlockWait(GeneralItem gitem)
    {
        int key = InputDataManagerReal.instance.BlockInput();
        
        MarketItem item = MarketDataInterface.GetItem(lastTab, gitem.iid);
        UIListItemContainer container = (UIListItemContainer)containerMap[item.iid];
        
        int needStar = 0;
        if( !ItemLimitRules.IsUnlockable(AccountDataStore.accountData, item, ref needStar ) ) 
        {
		    InputDataManagerReal.instance.UnBlockInput(key);
		    yield break;
        }

        ServerReply reply = BagsInventory.instance.UnlockMarketItem(gitem.iid, needStar);

        // Like every request here, this polls each frame until the reply's packetBundle is set.
        // There is no timeout.
        while (reply.packetBundle == null)
        {
            yield return 0;   
        }
        
        CaseController con = container.GetComponent<CaseController>();
        con.SetItem(gitem);
        container.ScanChildren();
        InputDataManagerReal.instance.UnBlockInput(key);
    }
    
    /// <summary>
    /// Yes callback of the unlock warning. It sets the Special tab directly, skipping SpecialTab's
    /// same-tab guard, and focuses the iid given by DRATADEXHubAndroid.AUTOFOCUS_IID.
    /// </summary>
    public void Confirm_UnlockWarning(IUIObject obj)
    {
        UIBtnChangePanel uibutton = (UIBtnChangePanel)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;
        
        lastTab = MarketCategory.Special;
        
        autoFocusIID = DRATADEXHubAndroid.AUTOFOCUS_IID;
        RefreshScroll_();
    }

    /// <summary>
    /// Yes callback of the buy confirms. It sends the item's MarketCategory column as the category
    /// for the bag purchase request.
    /// </summary>
    public void Confirm_Buy(IUIObject obj)
    {
        UIBtnChangePanel uibutton = (UIBtnChangePanel)obj;
        
        GeneralItem gitem = (GeneralItem)uibutton.data;
        UIListItemContainer container = (UIListItemContainer)containerMap[gitem.iid];
        
        Debug.Log("Confirm Buy Clicked " + gitem.iid);
        
        MarketItem item = MarketDataInterface.GetItem(lastTab, gitem.iid);
        
        StartCoroutine_Auto(Confirm_Buy_(int.Parse(gitem.database("MarketCategory")), gitem));
        
        
    }

    /// <summary>
    /// Sends the purchase and waits for the reply. Boxes spin a roulette for the first reward item.
    /// Packages insert up to five components. Other items are inserted, except food, which inserts
    /// nothing here. Bought clothes are also applied to the main avatar. Account data is refreshed
    /// at the end.
    /// </summary>
    IEnumerator Confirm_Buy_(int cat, GeneralItem item)
    {
	  	int key = InputDataManagerReal.instance.BlockInput();
        ServerReply reply = RequestInterface.Req_BuyItemBag(cat, item.iid);

        while (reply.packetBundle == null)
        {
            yield return 0;   
        }

	  	InputDataManagerReal.instance.UnBlockInput(key);

        // The box reward is read from the first entry of the reply's rewards, and the shadow key
        // taken here is released by SpinRoulette.
        if (item.type == MainType.Box) {

            int newiid = reply.packetBundle.rewards.items[0];
            
            GeneralItem newItem = MarketDataInterface.GetGeneralItem(newiid);
            
            Vector3 vecTemp = new Vector3(0,0,250);
            
            iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);
            
            StartCoroutine_Auto(SpinRoulette(newItem, item));
        }
        else {
        
	        // Each of the five component columns holds an iid and a count. An iid of 0 means the
	        // slot is empty. Tool components also refresh their own slot in the list.
	        if( item.type == MainType.Package )
	        {
				int compIid;
				int count;
				compIid = int.Parse(item.database("Component1"));
				if( compIid != 0 )
				{
					count = int.Parse(item.database("Component1Count"));
					InvenInterface.InsertItem( compIid, true, false, count);
					GeneralItem gitem = MarketDataInterface.GetGeneralItem(compIid);
					if( gitem.type == MainType.Tool ) PurchasedToolItemContainer(gitem.iid);
				}
				compIid = int.Parse(item.database("Component2"));
				if( compIid != 0 )
				{
					count = int.Parse(item.database("Component2Count"));
					InvenInterface.InsertItem( compIid, true, false, count);
					GeneralItem gitem = MarketDataInterface.GetGeneralItem(compIid);
					if( gitem.type == MainType.Tool ) PurchasedToolItemContainer(gitem.iid);
				}
				compIid = int.Parse(item.database("Component3"));
				if( compIid != 0 )
				{
					count = int.Parse(item.database("Component3Count"));
					InvenInterface.InsertItem( compIid, true, false, count);
					GeneralItem gitem = MarketDataInterface.GetGeneralItem(compIid);
					if( gitem.type == MainType.Tool ) PurchasedToolItemContainer(gitem.iid);
				}
				compIid = int.Parse(item.database("Component4"));
				if( compIid != 0 )
				{
					count = int.Parse(item.database("Component4Count"));
					InvenInterface.InsertItem( compIid, true, false, count);
					GeneralItem gitem = MarketDataInterface.GetGeneralItem(compIid);
					if( gitem.type == MainType.Tool ) PurchasedToolItemContainer(gitem.iid);
				}
				compIid = int.Parse(item.database("Component5"));
				if( compIid != 0 )
				{
					count = int.Parse(item.database("Component5Count"));
					InvenInterface.InsertItem( compIid, true, false, count);
					GeneralItem gitem = MarketDataInterface.GetGeneralItem(compIid);
					if( gitem.type == MainType.Tool ) PurchasedToolItemContainer(gitem.iid);
				}
	        }
			else
			{
		        if (item.type != MainType.Food && item.type != MainType.Cloth)
		            InvenInterface.InsertItem(item.iid);
		        else if (item.type == MainType.Cloth)
		        {
		            CostumeClicked(item, clothAvatarPreview.previewAvatar, true);
					InvenInterface.InsertItem(item.iid);
		        }	
			}

		    // The bought item's slot is re-bound, so it shows the new owned state. A box skips
		    // this step.
		    UIListItemContainer container = (UIListItemContainer)containerMap[item.iid];
		    CaseController con = container.GetComponent<CaseController>();
		    con.SetItem(item);
        }
        
        AccountDataStore.accountData.Refresh();
    }
    
	/// <summary>
	/// Refreshes the slot of a bought tool. The tool's iid must be in containerMap.
	/// </summary>
	void PurchasedToolItemContainer(int iid)
	{
		Debug.LogError("Refresh Item Container");
		UIListItemContainer container = (UIListItemContainer)containerMap[iid];
		CaseController con = container.GetComponent<CaseController>();
		con.RefreshForPurchasedToolItem();
	}

    /// <summary>
    /// Shows a roulette for a box reward under a touch-only input block. It waits until the machine
    /// completes, then removes it, inserts the reward item and reports progress for the box. The
    /// roulette kind follows the reward's type, and the box iid is passed on for animals and
    /// generic items.
    /// </summary>
    private IEnumerator SpinRoulette(GeneralItem item, GeneralItem UseBox)
    {
		int key = InputDataManagerReal.instance.OnlyTouchBlockInput();
        Debug.LogError("SpinRoulette   " + item.iid);
        rouletteSpinning_ = true;
        
		GameObject rulObj = (GameObject)GameObject.Instantiate(roulette_prefab.gameObject);

 		// The roulette object is placed at x 2000, apart from the market view.
 		rulObj.transform.position = new Vector3(2000f, 0f, 0f);
		RulletMachine machine = rulObj.GetComponent<RulletMachine>();
		
		
        if (item.type == MainType.MagicSeed)
            machine.MakeRulletRandomSeed(item, null);
        else if(item.type == MainType.Animal)
        {
            machine.MakeRulletRandomAnimal(item, null, UseBox.iid);
        }
        else if(item.type == MainType.MagicTree)
        {
            machine.MakeRullet(item, null);
        }
        else
            machine.MakeRulletRandomItem(item, null, UseBox.iid);
        machine.StartRullet(0);
        
        while (!machine.IsComplete)
            yield return 0;
		
		// The spinning flag is cleared only after the roulette object is destroyed, so the back
		// key stays ignored until then.
		GameObject.Destroy(rulObj);
        rouletteSpinning_ = false;
		InputDataManagerReal.instance.UnBlockInput( key );
        
        BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
        
        InvenInterface.InsertItem(item.iid);
		TodoInventory.instance.CheckProgress(TodoCompleteType.GetItem, UseBox);
    }

    public void Redesign()
    {
        // Cleanup object, invoked for the mainUI and i dont' know if it's needed for farminUI
        // but i think we should keep the code to maintain consistency
        PlaceableObject.DestroyAllCreatingObjects();
        
        // The market closes only when OnRedesign returns true. The loader is told not to bring the
        // main UI back.
        if (EventBroadCaster.instance.OnRedesign())
        {
            ezPageLoader.dontHaveToBringMainUI = true;
            OnClick_Close();
        }
            
    }
    
    public void RedesignComplete()
    {
    }

	/// <summary>
	/// Review button. It calls the device review action and then claims the review reward.
	/// </summary>
	public void InstructionReviews(IUIObject obj)
	{
		GalrarexHub.DeviceInstructionReviews();
		StartCoroutine_Auto(InstructionReviews_());
	}

	/// <summary>
	/// Sends the special purchase request, inserts items 902 and 15001, and flags the review as
	/// clicked. It then re-binds item 902's slot, so that slot must be in the current list, and
	/// moves to the village event page.
	/// </summary>
	private IEnumerator InstructionReviews_()
	{
		GeneralItem gitem = MarketDataInterface.GetGeneralItem(902);
		ServerReply reply = RequestInterface.Req_BuyItemSpecial(1, 0);
		while(reply.packetBundle == null)
		{
			yield return 0;
		}
        
		InvenInterface.InsertItem(902);
		InvenInterface.InsertItem(15001);
		
		GalrarexHub.ClickedReviewBtn = true;
		
		UIListItemContainer container = (UIListItemContainer)containerMap[gitem.iid];
		CaseController con = container.GetComponent<CaseController>();
		con.SetItem(gitem);

		GameObject go_Callbacks = GameObject.Find("_Main_Callbacks");
		VillageMainUICallbacks villageMainUi = go_Callbacks.GetComponent<VillageMainUICallbacks>();

		OnClick_Close();
		villageMainUi.OpenEvenPage_bag();
	}

	/// <summary>
	/// Star dust purchase after the buy confirm. Lebi checks the price against the balance and
	/// either offers to charge or asks to confirm the purchase. Other payment types call the in-app
	/// handler on the "AndroidCallback" object. On iPhone it then reports a pending receipt, or
	/// starts PurchaseStarDust_.
	/// </summary>
	private void PurchaseStarDust(IUIObject obj)
	{

        UIButton uibutton = (UIButton) obj;
        GeneralItem gitem = (GeneralItem) uibutton.data;

        // ios, android = 1. lebi = 2
        if (InAppUnityScript.GetPaymentType() == Constant.LEBI_TYPE)
        {
            double item_cost = double.Parse(gitem.database("UnlimitedCashPrice"));
            int balance = InAppUnityScript.getLebiBalance();
            if (item_cost > balance)
            {
                Debug.Log("Out of lebi");
                // BRING UP LEBI CHARGE POPUP!
                ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
                confirm.SetHideYesBtn(false);
                confirm.SetDelegate_yes(GoToChargeLebi);
                confirm.SetMsg(LanguagePack.Lang.MsgString(47), LanguagePack.Lang.MsgString(164));

            }
            else //if balance is ok, proceed requestPayment_onestore
            {
                // buyingIid carries the item to GoToBuyItem, which runs when this confirm's yes is
                // pressed.
                buyingIid = gitem.iid;
                ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
                confirm.SetHideYesBtn(false);
                confirm.SetDelegate_yes(GoToBuyItem);
                confirm.SetMsg(LanguagePack.Lang.MsgString(184),
                               LanguagePack.Lang.MsgString(180) + " : " + balance + "\n" +
                               gitem.database("EnglishName") + " : " + item_cost);

            }
        }
        else //if iOS or Android, proceed normally
        {
            GameObject go_AndroidCallback = GameObject.Find("AndroidCallback");
            InAppUnityScript inappHandler = go_AndroidCallback.GetComponent<InAppUnityScript>();
            inappHandler.PurchaseStarDust(gitem.iid);
        }

	// Only iPhone continues to the receipt flow. Other platforms stop here.
	if( Application.platform != RuntimePlatform.IPhonePlayer ) return;

	bool receiptExist = PlayerPrefs.HasKey("iAP_Receipt");

	if( receiptExist )
	{
		ConfirmController ccon = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
        ccon.SetMsg(gitem.name, LanguagePack.Lang.MsgString(33));
		ccon.SetHideYesBtn(false);
        return;
	}
	
	StartCoroutine_Auto( PurchaseStarDust_ ( gitem ) );
	}
    
    /// <summary>
    /// Shows an information dialog with its yes button hidden, and blocks input until the device
    /// store reports a connection. If the purchase completed, the receipt is processed through the
    /// server. Otherwise message 33 is shown. In both cases the yes button is shown again and the
    /// block is released.
    /// </summary>
    private IEnumerator PurchaseStarDust_( GeneralItem item )
    {
        
		ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
		confirm.SetHideYesBtn(true);
		confirm.SetMsg(item.name, LanguagePack.Lang.MsgString(31));
		confirm.SetDelegate_yes(OnClick_PurchaseStarDust);

		int key = InputDataManagerReal.instance.BlockInput();
		while( !GalrarexHub.DeviceConnectedInApp() ) { yield return 0; }
		if (GalrarexHub.DeviceIsCompleteInApp())
		{
			string Receipt = GalrarexHub.DeviceGetiAPReceipt();
			// The receipt and iid are stored before the server request. Until the server accepts
			// it, the "iAP_Receipt" key makes PurchaseStarDust show message 33 instead of starting
			// a new purchase.
			PlayerPrefs.SetString("iAP_Receipt", Receipt);
			PlayerPrefs.SetInt("iAP_iid", item.iid);
			PlayerPrefs.Save();

			ServerReply reply = RequestInterface.Req_ProcPurchase(Receipt, item.iid, 1);

			Debug.Log("tester is Entered MarketUICallbacks 1504");

			while (reply.packetBundle == null)
			{
				yield return 0;
			}

			bool receiptExist = PlayerPrefs.HasKey("iAP_Receipt");
        
			if( receiptExist)
			{
				// The stored receipt is deleted only when the answer value is 0 or 1. For any
				// other answer, it stays stored.
				if( reply.packetBundle.answer.val == 0 || reply.packetBundle.answer.val == 1 )
				{
					PlayerPrefs.DeleteKey("iAP_Receipt");
					PlayerPrefs.DeleteKey("iAP_iid");
					PlayerPrefs.Save();
				}
			}
				
			confirm.SetMsg(item.name, LanguagePack.Lang.MsgString(32));
			confirm.SetHideYesBtn(false);
			
			InputDataManagerReal.instance.UnBlockInput( key );
			
			yield break;	
		}

		// The device store reported no completed purchase.
		confirm.SetMsg(item.name, LanguagePack.Lang.MsgString(33));
		confirm.SetHideYesBtn(false);
				
		InputDataManagerReal.instance.UnBlockInput( key );		
		
		yield break;
    }
    
    /// <summary>
    /// Opens the Lebi charge page for the current hub user id.
    /// </summary>
    private void GoToChargeLebi(IUIObject obj) {
        GalrarexHub.HubGotoChargeLebi(GalrarexHub.HubGetUniqueUserID().ToString());
    }

    /// <summary>
    /// Uses buyingIid from the earlier PurchaseStarDust call, so it only works after that confirm.
    /// </summary>
    private void GoToBuyItem(IUIObject obj) {
        GameObject go_AndroidCallback = GameObject.Find("AndroidCallback");
        InAppUnityScript inappHandler = go_AndroidCallback.GetComponent<InAppUnityScript>();
        inappHandler.PurchaseStarDust(buyingIid);


    }


	/// <summary>
	/// Yes on the purchase result dialog reloads account data, so new star dust shows.
	/// </summary>
	private void OnClick_PurchaseStarDust(IUIObject obj) {
		AccountDataStore.accountData.Refresh();
	}

    /// <summary>
    /// Opens a fixed web address in the device browser.
    /// </summary>
    public void OnClick_GalrarexBanner()
    {
        GalrarexHub.DeviceOpentheSafari("http://m.villagegames.example");
    }

    /// <summary>
    /// Asks a temporary user to register with the hub. Yes starts a new sign-up (NewRegisteHub),
    /// and login links an existing account (OldRegisteHub).
    /// </summary>
    private void OpenHubGuidePopup()
	{
		RegisteHubConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirmRegisteHub("Confirm_NeedHub");
        confirm.SetPopupMsg(165);
		confirm.SetDelegate_yes(NewRegisteHub);
		confirm.SetDelegate_login(OldRegisteHub);
		confirm.SetBid(1);
	}

	/// <summary>
	/// Starts linking an existing hub account. It raises the transfer flag, blocks input, shows a
	/// shadow, records the temporary user id, and logs out before OldRegisteHub_ drives the login.
	/// A temporary id of 0 undoes the block and shadow and stops.
	/// </summary>
	public void OldRegisteHub(IUIObject obj)
	{
        Debug.Log("Old Registe");
        GalrarexHub.transferingFormGuest = true;

		Vector3 vecTemp = new Vector3 (1000.0f, 0, this.gameObject.transform.position.z + 50 );

		int key = InputDataManagerReal.instance.BlockInput();
		iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);

        GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();
        
		if (GalrarexHub.iTempUniqueUserID == 0) {
			InputDataManagerReal.instance.UnBlockInput(key);
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
			return;
		}
        
        GalrarexHub.HubLogout();
        if (GalrarexHub.HubIsLockedTempUser())
        {
            GalrarexHub.HubSetLockedTempUser(false);
        }

		StartCoroutine_Auto(OldRegisteHub_(key));
	}

	/// <summary>
	/// Waits for the logout callback, shows the hub login, and waits again. A new-join result
	/// restores the temporary login and waits for registration or cancel. A cancelled login
	/// restores the temporary login. Otherwise the server is asked about the old id, and the
	/// account change continues, or first asks the player.
	/// </summary>
	private IEnumerator OldRegisteHub_(int block_key)
	{
		// Go to hub main
		bool bWaiting = false;
        while(!bWaiting)
        {
            bWaiting = GalrarexHub.HubCallbackHandler();
            yield return 0;
        }

        // Show login
        GalrarexHub.HubShowLoginView (null);
		// The change-user flag is cleared before waiting, so a value left over from earlier cannot
		// end the later wait.
		GalrarexHub.hubCallbackHandlerChangeUser = false;
        bWaiting = false;
        while(!bWaiting)
        {
            bWaiting = GalrarexHub.HubCallbackHandler();
            yield return 0;
        }
        Debug.Log("Complete Login, Next");

        if (GalrarexHub.HubNewJoinUserCallback()) {
            Debug.Log("Was not Logined, New Join User!!");
            GalrarexHub.HubLoginTempUser();
            bWaiting = false;
            while(!bWaiting)
            {
                bWaiting = GalrarexHub.HubCallbackHandler();
                yield return 0;
            }
			
			while( !GalrarexHub.HubChangeUserCallbackHandler() )
			{
                yield return 0;
			}

			bool IsCancled = GalrarexHub.HubCancledRegisteHub();
			if (IsCancled) {
				Debug.Log("[Unity] Cancled Registe Hub");

				InputDataManagerReal.instance.UnBlockInput(block_key);
						
				BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
				ConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
				confirm.SetHideYesBtn(false);
				confirm.SetMsg(LanguagePack.Lang.MsgString(49), "Please use the 'Sign up' button to Register.");
				GalrarexHub.transferingFormGuest = false;
				yield break;
			}

			while( !GalrarexHub.HubIsLogin() )
			{
				yield return 0;
			}
			
			InputDataManagerReal.instance.UnBlockInput(block_key);
		
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
			GalrarexHub.transferingFormGuest = false;
			yield break;
        } else {
            // The login view closed without a login, so the temporary user is logged back in and
            // everything is undone.
            if (!GalrarexHub.HubIsLogin()) {
                Debug.Log("[Unity] Cancled hub login");
                GalrarexHub.HubLoginTempUser();
                bWaiting = false;
                while(!bWaiting)
                {
                    bWaiting = GalrarexHub.HubCallbackHandler();
                    yield return 0;
                }
				InputDataManagerReal.instance.UnBlockInput(block_key);
                
				BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
				GalrarexHub.transferingFormGuest = false;

				yield break;
            }
			
            // Req_DataUid is asked about the temporary id. An answer of 1 shows a continue or
            // cancel dialog. Any other answer continues directly. The input block is released
            // either way, and ContinueOldRegisteHub_ takes its own.
            int _oldUid = GalrarexHub.iTempUniqueUserID;
            ServerReply reply = RequestInterface.Req_DataUid("" + _oldUid);

            while(reply.packetBundle == null)
            {
                yield return 0;   
            }
			Debug.Log("Req_DataUid = " + reply.packetBundle.answer.val);

			InputDataManagerReal.instance.UnBlockInput(block_key);
			
            if (reply.packetBundle.answer.val == 1) {
                ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
                con.SetHideYesBtn(false);
                con.SetDelegate_yes(ContinueOldRegisteHub);
                con.SetDelegate_no(CancleOldRegsiteHub);
                con.SetMsg(LanguagePack.Lang.MsgString(47), LanguagePack.Lang.MsgString(48));
				GalrarexHub.transferingFormGuest = false;

				yield break;
            }
            ContinueOldRegisteHub();

			yield break;
        }
	}

	/// <summary>
	/// Direct call from OldRegisteHub_. The IUIObject overload below is the dialog's yes callback.
	/// Both start the same coroutine.
	/// </summary>
	public void ContinueOldRegisteHub()
	{
        Debug.Log("Continue Old Registe");
        GalrarexHub.transferingFormGuest = true;

		StartCoroutine_Auto(ContinueOldRegisteHub_());
	}

	public void ContinueOldRegisteHub(IUIObject obj)
	{
		Debug.Log("Continue Old Registe(IUIObject)");
		GalrarexHub.transferingFormGuest = true;
		
		StartCoroutine_Auto(ContinueOldRegisteHub_());
	}

	/// <summary>
	/// Moves the temporary account to the hub user id, stores the hub account info with the
	/// avatar's gender and name, and removes the temporary user. It records Last_Login as 1 and
	/// reloads the account name from the server. It waits up to 10 seconds of real time for the hub
	/// friend list before loading friends, then clears the block, the shadow and the flag.
	/// </summary>
	private IEnumerator ContinueOldRegisteHub_()
	{
		int key = InputDataManagerReal.instance.BlockInput();
        int _oldUid = GalrarexHub.iTempUniqueUserID;
        int newUid = GalrarexHub.HubGetUniqueUserID();
        string newName = GalrarexHub.HubGetUserName();

        ServerReply reply = RequestInterface.Req_LoginChangeHub("" + _oldUid, "" + newUid, newName);

        while(reply.packetBundle == null)
        {
            yield return 0;   
        }
		if(AvatarDataStore.SelectedAvatar.gender == Gender.Male)
		{
			GalrarexHub.HubSetUserAccountInfo(true, AccountDataStore.accountData.Name);
		}
		else if(AvatarDataStore.SelectedAvatar.gender == Gender.Female)
		{
			GalrarexHub.HubSetUserAccountInfo(false, AccountDataStore.accountData.Name);
		}
        GalrarexHub.HubRemoveTempUser();
        BaseLoginHandlerWithHub.instance.iTypeTempUserLogin = 1;
        PlayerPrefs.SetInt("Last_Login", BaseLoginHandlerWithHub.instance.iTypeTempUserLogin);

        reply.packetBundle = null;
        
		reply = RequestInterface.Req_MyAccountInfo();
        while(reply.packetBundle == null)
        {
            yield return 0;   
        }
        PacketBundle pbundle = reply.packetBundle;

        AccountDataStore.accountData.Name = pbundle.account_info.avatarName;
        AccountDataStore.accountData.Refresh();

        PlayerPrefs.Save();

        // realtimeSinceStartup is used, so the 10 second limit does not depend on the game's time
        // scale.
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        while (!GalrarexHub.HubSearchedFriendListCallbackHandler() && elapsedTime < 10f)
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            yield return 0;
        }
        CommunityManager.instance.GetHubFriendData();
        
		InputDataManagerReal.instance.UnBlockInput(key);
        BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);

        Debug.Log("[Unity] Complete Copy User Account");
        GalrarexHub.transferingFormGuest = false;
	}

	/// <summary>
	/// Dialog no-callback. It restores the temporary login through CancleOldRegsiteHub.
	/// </summary>
	public void CancleOldRegsiteHub(IUIObject obj)
	{
		Debug.Log("[Unity] Cancled Registe Hub");
		GalrarexHub.transferingFormGuest = true;
		StartCoroutine_Auto(CancleOldRegsiteHub());
	}
	
	/// <summary>
	/// Logs out of the hub and logs the temporary user back in, waiting for each callback. It then
	/// releases the block and the shadow taken in OldRegisteHub.
	/// </summary>
	private IEnumerator CancleOldRegsiteHub()
	{
		int key = InputDataManagerReal.instance.BlockInput();

		GalrarexHub.HubLogout();
		
		bool bWaiting = false;
		while(!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		
		GalrarexHub.HubLoginTempUser();
		bWaiting = false;
		while(!bWaiting)
		{
			bWaiting = GalrarexHub.HubCallbackHandler();
			yield return 0;
		}
		InputDataManagerReal.instance.UnBlockInput(key);
		BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
		GalrarexHub.transferingFormGuest = false;
	}

	/// <summary>
	/// Starts a new hub sign-up. It blocks input, shows a shadow, records the temporary id, clears
	/// the change-user and wait flags, and unlocks the temporary user before NewRegisteHub_ polls
	/// for the result.
	/// </summary>
	public void NewRegisteHub(IUIObject obj)
	{
		GalrarexHub.transferingFormGuest = true;
        Debug.Log("New Registe");
		Vector3 vecTemp = new Vector3 (1000.0f, 0, this.gameObject.transform.position.z + 50 );
		int key = InputDataManagerReal.instance.BlockInput();
		iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);


        GalrarexHub.iTempUniqueUserID = GalrarexHub.HubGetTempUserUniqueUserID();

        GalrarexHub.HubShowSignUp();

		GalrarexHub.hubCallbackHandlerChangeUser = false;
        if (GalrarexHub.HubIsLockedTempUser()) {
            GalrarexHub.HubSetLockedTempUser(false);
        }
		GalrarexHub.watingRegisteHub = false;
		StartCoroutine_Auto(NewRegisteHub_(key));
	}

	private IEnumerator NewRegisteHub_(int block_key)
	{
		// 기간변동이 되어도 가입을 취소할 수 있도록 수정
		while(!GalrarexHub.watingRegisteHub)
		{
			// The change-user callback result is stored in GalrarexHub.watingRegisteHub. The loop
			// ends once it returns true.
			GalrarexHub.watingRegisteHub = GalrarexHub.HubChangeUserCallbackHandler();
			yield return 0;
		}
		
		bool IsCancled = GalrarexHub.HubCancledRegisteHub();
		if (IsCancled) {
			Debug.Log("[Unity] Cancled Registe Hub");
			
			InputDataManagerReal.instance.UnBlockInput(block_key);

			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
			GalrarexHub.transferingFormGuest = false;
			yield break;
		}
		
		while( !GalrarexHub.HubIsLogin() )
		{
			yield return 0;
		}
		
        int iBeforeUniqueUserID = GalrarexHub.iTempUniqueUserID;
        string HubName = GalrarexHub.HubGetUserName();
        Debug.Log("[Unity] Server Connect For Copy User Account");
        
        // The same id is sent as both old and new, so the account keeps its id and takes the hub
        // user name.
        ServerReply reply = RequestInterface.Req_LoginChangeHub("" + iBeforeUniqueUserID, "" + iBeforeUniqueUserID, HubName);
        
        while (reply.packetBundle == null)
        {
            yield return 0;
        }
        AccountDataStore.accountData.Name = HubName;
        AccountDataStore.accountData.Refresh();
        
        GalrarexHub.HubRemoveTempUser();
        BaseLoginHandlerWithHub.instance.iTypeTempUserLogin = 1;
        PlayerPrefs.SetInt("Last_Login", BaseLoginHandlerWithHub.instance.iTypeTempUserLogin);
        PlayerPrefs.Save();        
        
		InputDataManagerReal.instance.UnBlockInput(block_key);
		BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
        
        
        Debug.Log("[Unity] Complete Copy User Account");
        GalrarexHub.transferingFormGuest = false;
	}
}
