/*
 * Drives an in-game bag and storage screen: it fills two pooled scroll lists from inventory data,
 * answers item buttons with confirm dialogs and server requests, and closes the page when done.
 * EzLoaderOpen is the entry point; it stores the page loader and pools, blocks input and starts
 * Initialize, which waits for the village to finish loading before it builds the bag list and
 * releases the block. The store list is built lazily by Initialize_Store or rebuilt by the sort
 * buttons. Two iid-keyed dictionaries map items to their list containers, so that later use, sell
 * and reward steps can update or remove the right row. Closing stops every coroutine, clears both
 * lists and returns all containers to their pools.
 */
using System;
using C5;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BagPanelCallbacks : MonoBehaviour
{
	/// <summary>
	/// Both maps are created here, before any page-open call, because the coroutines add to them
	/// with Dictionary.Add.
	/// </summary>
	private void Awake()
	{
		containerMap = new Dictionary<int, UIListItemContainer>();
		containerMap_store = new Dictionary<int, UIListItemContainer>();
	}
	
	public bool RouletteSpinning
	{
		get
		{
			// Set to true while a reward roulette from an opened box is running; the back key is
			// ignored during that time.
			return rouletteSpinning_;
		}
	}
	
	/// <summary>
	/// Must run before anything else, since the pools and ezPageLoader it assigns are used by every
	/// list-building and closing path.
	/// </summary>
	public void EzLoaderOpen(EzPageLoader loader)
	{
		ezPageLoader = loader;
		handler = loader.handler;
		
		BagConPool = ScrollContainerPools.instance.GetPool("BagConPool");
		StoreConPool = ScrollContainerPools.instance.GetPool("StoreConPool");
		
		// The free-coin button is shown only for the two listed market names, and only while the
		// hub's ad lock flag is false.
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals ("tstore")) {		
			if (GalrarexHub.adTapjoySwitchLock == false) {
				FreeCoinBtn.gameObject.SetActiveRecursively(true);
			} else {
				FreeCoinBtn.gameObject.SetActiveRecursively(false);
			}
		} else {
			FreeCoinBtn.gameObject.SetActiveRecursively(false);
		}
		
		// The returned key is handed to Initialize, which releases this block once the bag list is
		// built.
		int key = InputDataManagerReal.instance.BlockInput();
		BackgroundShadowManager.instance.ShowShadowTag(gameObject.transform);
		// The coroutine is stopped by name before it is restarted, so opening the page twice never
		// leaves two watchers running.
		StopCoroutine("WaitingOpenPage");
		StartCoroutine("WaitingOpenPage");
		StartCoroutine_Auto(Initialize(key));
	
	}
	
	/// <summary>
	/// Polls once per frame until the panel's world y reaches exactly 0, then un-hides the device
	/// ad view unless a tutorial is running.
	/// </summary>
	IEnumerator WaitingOpenPage()
	{
		while (this.gameObject.transform.position.y != 0) {
			yield return 0;
		}
		
		if (TutorialSequenceManager.instance.IsActive == false) {
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		}
	}
	
	/// <summary>
	/// Handles the Android back key with a down/up pair: key-down clears keyUp, and only the first
	/// key-up after that is acted on. A repeated key-up with no new key-down returns early.
	/// </summary>
	void OnGUI()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) { // Bag Panel #1
			this.keyUp = false;
		}
		else if (Input.GetKeyUp(KeyCode.Escape)) { // Bag Panel #2
			if (this.keyUp == true) {
				return;
			}
			this.keyUp = true;

			// The back key does nothing while the roulette spins, while input is blocked, or while
			// an error dialog is showing.
			if (RouletteSpinning)
				return;
			if (InputDataManagerReal.instance.IsBlocked)
				return;
		   	if (ConfirmWidgetManager.instance.IsShowing) {
				if (ConfirmWidgetManager.instance.IsErrorMsg)
					return;
				
				UnityEngine.Debug.LogWarning("!!!! Close dialog by bag UI");
				bool isLevelup = false;
				// The panel name is read before the dialog is closed, so the level-up follow-up
				// can still run after ProcessCloseConfirm.
				if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus") {
					isLevelup = true;
				}
				UnityEngine.Debug.LogWarning("!!!! isLevelup : " + isLevelup);
				ConfirmWidgetManager.instance.ProcessCloseConfirm(null);
				if (isLevelup) {
					EventSequenceManager.instance.OnLevelUp();
				}
			}
			else {
				UnityEngine.Debug.LogWarning("!!!! Close bag UI by back key");
				// With no dialog open, the back key stops any running tutorial and then closes the
				// whole bag page.
				if (TutorialSequenceManager.instance.IsActive) {
					TutorialSequenceManager.instance.StopTutorial(true);
				}
				OnClick_Close();
			}
		    return;
		}
	}
	
	/// <summary>
	/// Stops all coroutines first, so no half-built list keeps adding containers after the lists
	/// are cleared and the pools released.
	/// </summary>
	public void OnClick_Close()
	{
		StopAllCoroutines();
		UnityEngine.Debug.Log("Bag : OnClick_Close");
		ScrollList_Bag.ClearList_blindfly();
		ScrollList_Store.ClearList_blindfly();
		BagConPool.ReleaseAll();
		StoreConPool.ReleaseAll();
		ezPageLoader.Close();
	}
	
	/// <summary>
	/// Same teardown as OnClick_Close, except that the page loader is not closed and the roulette
	/// shadow tracked by iCurrentShadowKey is destroyed.
	/// </summary>
	public void CloseProcess()
	{
		StopAllCoroutines();
		UnityEngine.Debug.Log("Bag : CloseProcess");
		ScrollList_Bag.ClearList_blindfly();
		ScrollList_Store.ClearList_blindfly();
		BagConPool.ReleaseAll();
		StoreConPool.ReleaseAll();
		BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
	}

	/// <summary>
	/// Waits for VillageInitializer to exist and then report Complete, and only then reads
	/// inventory data.
	/// </summary>
	IEnumerator Initialize(int block_key)
	{					
		while (VillageInitializer.instance == null) {
			yield return 0;
		}
		
		while (!VillageInitializer.instance.Complete) {
			yield return 0;
		}
		
		UIListItemContainer con = null;
		wishlistManager.Initialize(BagsInventory.instance.WishList);
		
		InvItem[] bagList = InvenInterface.GetBagsList();
		UIListItemContainer autoFocusContainer = null;
		// Each shown bag entry gets one pooled container, and the loop yields once per entry, so
		// the list fills over several frames.
		foreach (var invItem in bagList) {
			var item = MarketDataInterface.GetGeneralItem(invItem.iid);
			// Items with no market data and iid 902 are skipped, as are Treasure and MagicMaterial
			// types below.
			if (item == null || item.iid == 902) {	// Hide budget item in bag UI
				continue;
			}
			
			// hide Treasure item
			if (item.type == MainType.Treasure) {
				continue;
			}
			
			// hide MagicMatreial item
			if (item.type == MainType.MagicMaterial) {
				continue;
			}
			
			// The market item is given Bag space and the count held in the bag, so the case
			// controller shows the right count and buttons.
			item.space = InvSpace.Bag;
			item.budget = invItem.budget;
			
			var containerObject = BagConPool.Accquire();
			var uicon = containerObject.GetComponent<UIListItemContainer>();
			var caseCon = containerObject.GetComponent<CaseController>();
			caseCon.SetItem(item);
			caseCon.SetDelegate_main(Main_Clicked);
			caseCon.SetDelegate_gift(Gift_Clicked);
			caseCon.SetDelegate_sell(Sell_Clicked);
			
			uicon.ScanChildren();
			ScrollList_Bag.AddItem(uicon);
			// Remembers the container for iid 15001; it is used below to scroll the list when
			// ClickedReviewBtn is set.
			if (item.iid == 15001) {
				UnityEngine.Debug.LogError("##### 15001 = " + ScrollList_Bag.Count);
				con = uicon;
			}
			
			// A non-zero WaitingConBaseNumber names the iid the tutorial wants shown; its
			// container is kept for the auto-scroll below.
			if (TutorialSequenceManager.instance.WaitingConBaseNumber != 0) {
				if (TutorialSequenceManager.instance.WaitingConBaseNumber == item.iid) {
					autoFocusContainer = uicon;
				}
			}
			
			// The key is the iid, and Dictionary.Add throws if the same iid is added twice.
			containerMap.Add(item.iid, uicon);
			yield return 0;
		}
		
		// With nothing listed, the empty-bag notice is moved to layer 8.
		if (ScrollList_Bag.Count == 0) {
			bagEmptyNoti.layer = 8;
		}
		
		if (autoFocusContainer != null) {
			// Scroll position is normalised 0..1, so the container index is divided by the last
			// index. Example: index 4 in a list of 9 gives 4/8 = 0.5. With a single entry the
			// position is 0; the clamp also keeps the value inside 0..1.
			float targetPosition = ScrollList_Bag.Count > 1 ? (float)autoFocusContainer.Index / (ScrollList_Bag.Count - 1) : 0f;
			targetPosition = Mathf.Clamp(targetPosition, 0f, 1f);
			ScrollList_Bag.ScrollPosition = targetPosition;
			UnityEngine.Debug.LogWarning("Tutorial scrolled : " + targetPosition);
		}

		// con is set only when iid 15001 is present in the bag. If it is absent, con stays null
		// and the scroll is skipped.
		if (GalrarexHub.ClickedReviewBtn && con != null) {
			int meetIndex = con.Index;
			// The review scroll divides by Count - 3 and caps the result at 1. Example: with 11
			// entries and con at index 4, the position is 4 / 8 = 0.5. It then clears
			// ClickedReviewBtn so the jump happens once.
			float targetPosition = 1.0f / (ScrollList_Bag.Count - 3) * meetIndex;
			if (targetPosition > 1.0f) {
				targetPosition = 1.0f;
			}
			ScrollList_Bag.ScrollPosition = targetPosition;
			GalrarexHub.ClickedReviewBtn = false;
		}

		// Releases the block taken in EzLoaderOpen; every path through the coroutine reaches this
		// line.
		InputDataManagerReal.instance.UnBlockInput(block_key);
	}
	
	
	public void OnClick_BagPanel()
	{
		panelManager.BringInImmediate(bag_panel, UIPanelManager.MENU_DIRECTION.Auto);
	}
	
	public void OnClick_StorePanel()
	{
		panelManager.BringInImmediate(store_panel, UIPanelManager.MENU_DIRECTION.Auto);
		Initialize_Store();
	}
	
	public void OnClick_Category()
	{
		// Toggles the category menu between layer 0 and layer 8, setting the whole hierarchy
		// through SetLayerRecursively.
		if (caterogy_obj.gameObject.layer == 0) {
			GameobjectPlaceUtil.SetLayerRecursively(caterogy_obj.transform, 8);
		} else {
			GameobjectPlaceUtil.SetLayerRecursively(caterogy_obj.transform, 0);
		}
	}
	
	/// <summary>
	/// Builds the store list at most once; storeInitCompleted_ is set only when the coroutine
	/// finishes, so a second call during the build starts it again.
	/// </summary>
	public void Initialize_Store()
	{
		if (storeInitCompleted_) {
			return;
		}
		
		StartCoroutine("Initialize_Store_");
	}
	
	IEnumerator Initialize_Store_()
	{						
		while (VillageInitializer.instance == null) {
			yield return 0;
		}
		
		while (!VillageInitializer.instance.Complete) {
			yield return 0;
		}
		
		int key = InputDataManagerReal.instance.BlockInput();
		UIListItemContainer con = null;
		InvItem[] storeList = InvenInterface.GetStoreList();
		
		// There are Slot_Max_Count rows. The first Slot_Count come from storeList and the rest are
		// empty-slot placeholders. Example: max 5, count 3 gives 3 item rows and 2 empty rows.
		int index = BagsInventory.instance.Slot_Max_Count;
		int index_cur = BagsInventory.instance.Slot_Count;
		for (int i=0; i<index; i++) {
			if (index_cur > i) {
				var item = MarketDataInterface.GetGeneralItem(storeList[i].iid);
				// A slot whose iid has no market data produces no row, so the list can be shorter
				// than Slot_Max_Count.
				if (item == null) { // for removed item on healthy zip
					continue;
				}
				item.space = InvSpace.Store;
				item.budget = storeList[i].budget;
				
				var containerObject = StoreConPool.Accquire();
				var uicon = containerObject.GetComponent<UIListItemContainer>();
				var caseCon = containerObject.GetComponent<CaseController>();
				caseCon.SetItem(item);
				caseCon.SetDelegate_place(Place_Clicked);
				
				uicon.ScanChildren();
				ScrollList_Store.AddItem(uicon);
				
				containerMap_store.Add(item.iid, uicon);				
			} 
			else {
				// Placeholder rows use a fresh GeneralItem with budget 0 and are not added to
				// containerMap_store.
				GeneralItem item = new GeneralItem();
				item.space = InvSpace.Store;
				item.budget = 0;
				
				var containerObject = StoreConPool.Accquire();
				var uicon = containerObject.GetComponent<UIListItemContainer>();
				var caseCon = containerObject.GetComponent<CaseController>();
				caseCon.SetItem(item);
				caseCon.SetEmptySlot();
				
				uicon.ScanChildren();
				ScrollList_Store.AddItem(uicon);
			}
			yield return 0;
		}
		storeInitCompleted_ = true;
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	/// <summary>
	/// Food and Box items ask for confirmation before use. Placeable types start placement in the
	/// village, and any other type does nothing.
	/// </summary>
	void Main_Clicked(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		UnityEngine.Debug.Log("Main Clicked " + item.iid);
		
		if (item.type == MainType.Food || item.type == MainType.Box) {
			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
			con.SetDelegate_yes(UseConfirm);
			con.SetItem(item);
		} else if (item.type == MainType.Tree || item.type == MainType.Crop || item.type == MainType.Animal
			|| item.type == MainType.Decoration || item.type == MainType.FunctionalityDeco || item.type == MainType.Building)
		{
			if (item.type == MainType.Animal) {
                GameObject[] animals = GameObject.FindGameObjectsWithTag("PlaceableObjectAnimal");
                // Counts tagged animals whose mode is not Create; when that count is exactly 6, a
                // limit dialog is shown in place of placement.
                var creatingAnimalCount = 0;
                foreach (var animal in animals)
				{
					var placeableAnimal = animal.GetComponent<PlaceableObjectAnimal>();
					if (placeableAnimal != null && placeableAnimal.mode != PlaceableObject.Mode.Create) {
						creatingAnimalCount++;
					}
				}
				
				if (creatingAnimalCount == 6) {
					ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_AnimalLimit");
					con.SetItem(item);
					return;
				}
			}
			
			if (item.type == MainType.Crop && PlaceableObject.IsMaximumPlaceableObjectCrop()) {
				string msg = LanguagePack.Lang.MsgString(133); // Crop limt 
				// The crop and tree limit messages replace a bracketed placeholder in the language
				// string with the current maximum.
				msg = msg.Replace("[Crop Count]", "" + PlaceableObject.MaximumPlaceableObjectCrop );
				
				ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
				con.SetHideYesBtn(false);
				con.SetMsg(LanguagePack.Lang.MsgString(49), msg);
				return;
			}

			if (item.type == MainType.Tree && PlaceableObject.IsMaximumPlaceableObjectTree()) {
				string msg = LanguagePack.Lang.MsgString(132); // Tree limt 
				msg = msg.Replace("[Tree Count]", "" + PlaceableObject.MaximumPlaceableObjectTree);

				ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NPCShow");
				con.SetHideYesBtn(false);
				con.SetMsg(LanguagePack.Lang.MsgString(49), msg);
				return;
			}

            // Any object still being created is destroyed first, so only one placement is in
            // progress at a time; the new object is auto-set in the scene and the bag closes.
            PlaceableObject.DestroyAllCreatingObjects();
			var obj2 = PlaceableObjectFactory.instance.GetObject(item);
			if (obj2 == null)
				return;
			
			var script = PlaceableObject.RefScript(obj2);
			script.OnCreate(item);
			VillageSceneHandler.instance.InsertPlaceableObject_AutoSet(obj2);
			
			OnClick_Close();
		}
	}
	
	/// <summary>
	/// The confirm button carries the item as its Data, and it is cast back here.
	/// </summary>
	void UseConfirm(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		StartCoroutine_Auto(Use_(item));
	}
	
	/// <summary>
	/// Sends a use request by item type and waits for packetBundle. Input stays blocked from the
	/// request until the bag row has been updated.
	/// </summary>
	IEnumerator Use_(GeneralItem item)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		
		ServerReply reply = null;
		if (item.type == MainType.Box) {
			reply = RequestInterface.Req_ItemBoxUse(item.iid);
		}
		else if (item.type == MainType.Food) {
			reply = RequestInterface.Req_ItemFoodUse(item.iid);
		}
		
		while (reply.packetBundle == null) {
			yield return 0;
		}
			
		// The local count goes down by one and one unit is popped from the inventory. At zero the
		// row leaves the scroll list; otherwise its controller is refreshed with the new count.
		item.budget --;			
		BagsInventory.instance.Pop(item.iid);
		
		if (item.budget == 0) {
			ScrollList_Bag.RemoveItem(containerMap[item.iid], false);
		} else {
			CaseController controller = containerMap[item.iid].GetComponent<CaseController>();
			controller.SetItem(item);
		}
		InputDataManagerReal.instance.UnBlockInput(key);
	
		if (item.type == MainType.Box) {
			// A box reply names the reward iid as the first entry of rewards.items, and the
			// roulette is built for that item.
			int newiid = reply.packetBundle.rewards.items[0];
			GeneralItem newItem = MarketDataInterface.GetGeneralItem(newiid);
			
			// Only touch input is blocked during the roulette, and a shadow is shown at z 250. Its
			// key is kept in iCurrentShadowKey so CloseProcess can also remove it.
			int OnlyTouchInputKey = InputDataManagerReal.instance.OnlyTouchBlockInput();			
					
			UnityEngine.Vector3 vecTemp = new Vector3(0,0,250);
			iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);
			
			UnityEngine.Debug.LogError("SpinRoulette   " + newItem.iid);
			rouletteSpinning_ = true;
			GameObject obj = (GameObject)Instantiate(roulette_prefab.gameObject);
			// The roulette instance is placed at x 2000 in world space.
			obj.transform.position = new Vector3(2000, 0, 0);
			RulletMachine machine = obj.GetComponent<RulletMachine>();
			
			if(newItem.type == MainType.MagicSeed)
			{
				machine.MakeRulletRandomSeed(newItem, null);
			}
			else if(newItem.type == MainType.Animal)
			{
				machine.MakeRulletRandomAnimal(newItem, null, item.iid); // set box item number
			}
			else if(newItem.type == MainType.MagicTree)
			{
				machine.MakeRullet(newItem, null);
			}
			else
			{
				machine.MakeRulletRandomItem(newItem, null, item.iid);
			}
			
			machine.StartRullet(0);
			// Waits until the machine reports IsComplete, then destroys it and undoes the spinning
			// flag, touch block and shadow.
			while(!machine.IsComplete)
			{
				yield return 0;
			}
			Destroy(obj);
			rouletteSpinning_ = false;
			InputDataManagerReal.instance.UnBlockInput(OnlyTouchInputKey);
			BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);
			
			AccountDataStore.accountData.Refresh();
			InvenInterface.InsertItem(newItem.iid);
			
			// MagicSeed, Cloth and MagicTree rewards are inserted into the inventory but get no
			// bag row. Others either raise an existing row's count by one or get a new pooled row
			// with budget 1.
			if (newItem.type != MainType.MagicSeed && newItem.type != MainType.Cloth && newItem.type != MainType.MagicTree) {
				if (containerMap.ContainsKey(newiid)) {
					CaseController controller = containerMap[newiid].GetComponent<CaseController>();
					GeneralItem newitem = controller.Item;
					newitem.budget ++;
					controller.SetItem(newitem);
				} else {
					GeneralItem newitem = MarketDataInterface.GetGeneralItem(newiid);
					newitem.space = InvSpace.Bag;
					newitem.budget = 1;
					var containerObject = BagConPool.Accquire();
					var uicon = containerObject.GetComponent<UIListItemContainer>();
					var caseCon = containerObject.GetComponent<CaseController>();
					caseCon.SetItem(newitem);
					caseCon.SetDelegate_main(Main_Clicked);
					caseCon.SetDelegate_gift(Gift_Clicked);
					caseCon.SetDelegate_sell(Sell_Clicked);
					
					uicon.ScanChildren();
					ScrollList_Bag.AddItem(uicon);
					
					containerMap.Add(newitem.iid, uicon);
				}
			}
		}
		// Use progress is reported for the used item, not for the reward.
		TodoInventory.instance.CheckProgress(TodoCompleteType.Use_Bag_Item, item, null);
				
		AccountDataStore.accountData.Refresh();		
		if (ScrollList_Bag.Count == 0) {
			bagEmptyNoti.layer = 8;
		}
	}
	
	/// <summary>
	/// Adds the item carried by the button to the wish list manager.
	/// </summary>
	void Wish_Clicked(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		UnityEngine.Debug.Log("Wish Clicked " + item.iid);
		wishlistManager.AddWish(item);
	}
	
	void Gift_Clicked(IUIObject obj)
	{				
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		
		ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Gift");
		con.SetDelegate_yes(Gift_UseConfirm);
		con.SetItem(item);
	}
	
	/// <summary>
	/// Closes the bag before opening the main UI's message flow for the item; the main callbacks
	/// object is found by name.
	/// </summary>
	void Gift_UseConfirm(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		GameObject cbObj = GameObject.Find("_Main_Callbacks");
		VillageMainUICallbacks cb = cbObj.GetComponent<VillageMainUICallbacks>();
		OnClick_Close();
		cb.OnClick_Msg(item, 0);
	}	
	
	void Sell_Clicked(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		UnityEngine.Debug.Log("Sell Clicked " + item.iid);
				
		ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Sell");
		con.SetItem(item);
		con.SetDelegate_yes(SellConfirm_yes);
	}
	
	/// <summary>
	/// Sends a sell request for item.sellCount units. A null reply starts no wait, so the row stays
	/// unchanged.
	/// </summary>
	void SellConfirm_yes(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		UnityEngine.Debug.Log("SellConfirm Yes " + item.iid);
		
		ServerReply reply = InvenInterface.SellBagItem(item.iid, item.sellCount);
		if (reply != null) {
			StartCoroutine_Auto(Sell_wait(reply, item));
		}
	}
	
	IEnumerator Sell_wait(ServerReply reply, GeneralItem gitem)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		while (reply.packetBundle == null) {
			yield return 0;
		}
		
		UnityEngine.Debug.Log("Sell Complete");		
     	// The row follows the server count ct, not a local decrement: at 0 the row and its map
     	// entry are removed, otherwise the budget is set to ct and the row refreshed.
     	if (reply.packetBundle.item.ct == 0) {
			ScrollList_Bag.RemoveItem(containerMap[reply.packetBundle.item.id], false);
			containerMap.Remove(reply.packetBundle.item.id);
     	} else {
			CaseController controller = containerMap[reply.packetBundle.item.id].GetComponent<CaseController>();
			gitem.budget = reply.packetBundle.item.ct;
			controller.Refresh(gitem);
		}
		
		if (ScrollList_Bag.Count == 0) {
			bagEmptyNoti.layer = 8;
		}
		
		InputDataManagerReal.instance.UnBlockInput(key);
	}
	
	public void OnClick_FreeCoin()
	{
		// The offerwall is set up with the user id as a string and then shown.
		int uid = GalrarexHub.HubGetUniqueUserID();
		string str_uid = uid.ToString();
		
		OfferwallSampleScripts.offerwallPlugin.initialize(str_uid, false, OfferwallSampleScripts.offerwallCallback);
		OfferwallSampleScripts.offerwallPlugin.show();
		
		// The shadow sits at x 1000, 50 units in front of this panel on z.
		UnityEngine.Vector3 temp = new Vector3(1000, 0, gameObject.transform.position.z - 50);
		int shadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(temp);
		StartCoroutine_Auto(OnClick_FreeCoin_(shadowKey));
	}
	
	/// <summary>
	/// Keeps touch input blocked and the shadow up for 4 seconds, then releases both.
	/// </summary>
	IEnumerator OnClick_FreeCoin_(int key)
	{
		int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		yield return new WaitForSeconds(4.0f);
		InputDataManagerReal.instance.UnBlockInput(Block_key);
		BackgroundShadowManager.instance.DestroyShadow(key);
	}
	
	public void OnClick_GalrarexBanner()
	{
		GalrarexHub.DeviceOpentheSafari("http://m.gamestudio.example");
	}

	/// <summary>
	/// The sort buttons pass a MainType; None means no filter.
	/// </summary>
	public void Sort_All()
	{
		Sort_(MainType.None);
	}
	
	public void Sort_MagicTree()
	{
		Sort_(MainType.MagicTree);
	}
	
	public void Sort_Building()
	{
		Sort_(MainType.Building);
	}
	
	public void Sort_Animal()
	{
		Sort_(MainType.Animal);
	}
	
	public void Sort_Decoration()
	{
		Sort_(MainType.Decoration);
	}
	
	/// <summary>
	/// Toggles the category menu, clears the store list and its map, then restarts Sorting_, so a
	/// newer sort replaces one that has not finished.
	/// </summary>
	void Sort_(MainType type)
	{
		OnClick_Category();
		
		ScrollList_Store.ClearList_blindfly();
		containerMap_store.Clear();
		
		StopCoroutine("Sorting_");
		StartCoroutine("Sorting_", type);
	}
	
	/// <summary>
	/// Unlike Initialize_Store_ this never yields inside the loop, so the whole filtered list is
	/// built in one frame.
	/// </summary>
	IEnumerator Sorting_(MainType type)
	{						
		int key = InputDataManagerReal.instance.BlockInput();
		UIListItemContainer con = null;
		InvItem[] storeList = InvenInterface.GetStoreList();
		
		int index = BagsInventory.instance.Slot_Max_Count;
		int index_cur = BagsInventory.instance.Slot_Count;
		for (int i=0; i<index; i++) {
			if (index_cur > i) {
				var item = MarketDataInterface.GetGeneralItem(storeList[i].iid);
				if (item == null) { // for removed item on healthy zip
					continue;
				}
				// With a filter set, items of other types are skipped.
				if (type != MainType.None && item.type != type) {
					continue;
				}
				item.space = InvSpace.Store;
				item.budget = storeList[i].budget;
				
				var containerObject = StoreConPool.Accquire();
				var uicon = containerObject.GetComponent<UIListItemContainer>();
				var caseCon = containerObject.GetComponent<CaseController>();
				caseCon.SetItem(item);
				caseCon.SetDelegate_place(Place_Clicked);
				
				uicon.ScanChildren();
				ScrollList_Store.AddItem(uicon);
				
				containerMap_store.Add(item.iid, uicon);				
			} 
			else {
				// Empty-slot rows appear only in the unfiltered view.
				if (type != MainType.None) {
					continue;
				}
				
				GeneralItem item = new GeneralItem();
				item.space = InvSpace.Store;
				item.budget = 0;
				
				var containerObject = StoreConPool.Accquire();
				var uicon = containerObject.GetComponent<UIListItemContainer>();
				var caseCon = containerObject.GetComponent<CaseController>();
				caseCon.SetItem(item);
				caseCon.SetEmptySlot();
				
				uicon.ScanChildren();
				ScrollList_Store.AddItem(uicon);
			}
		}
		InputDataManagerReal.instance.UnBlockInput(key);
		yield break;
	}
	
	public void OnClick_BuySlot()
	{
		// Prices come from the balance table's Constant cells, parsed with int.Parse.
		DatabaseHolder database = GlobalDataStore.instance.GetBalance();
				
		// Check coin coust enough to buy
		ConfirmController con = null;
		
		int curSlotCount = BagsInventory.instance.Slot_Count;
		int maxSlotCount = BagsInventory.instance.Slot_Max_Count;
		// With exactly 3 max slots the next slot is priced in coins from column 43; otherwise it
		// is priced in stars from column 44.
		bool bCoin = maxSlotCount == 3 ? true : false;
		int price = bCoin ? 
			int.Parse(database.Column(43).Cell("Constant")) : 
			int.Parse(database.Column(44).Cell("Constant"));
		
		var item = new GeneralItem();
		
		// Too few coins shows an info popup only. Too few stars also offers a button that goes to
		// the star purchase.
		if (bCoin && AccountDataStore.accountData.Coin < price) {
			con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk_Price(price, false);
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(37));
			return;
		}
		
		if (!bCoin && AccountDataStore.accountData.Star < price) {
			con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk_Price(price, true);
			con.SetDelegate_alone_ok(GoBuyStar);
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(56));
			return;
		}
		else {		
			string msg1 = bCoin ? LanguagePack.Lang.MsgString(214) : LanguagePack.Lang.MsgString(205);
			con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			// With enough currency, the add-slot dialog shows the price and whether it is in
			// stars, and yes leads to BuySlot_Clicked.
			con.SetAddInventorySlot(price, !bCoin);			// ( price, isStar );
			con.SetMsg("Add Slot", msg1);
			con.SetDelegate_yes(BuySlot_Clicked);
		}
	}
	
	/// <summary>
	/// Max slot count is compared with the constant in balance column 45; at or above it, a notice
	/// is shown and no request is sent.
	/// </summary>
	void BuySlot_Clicked(IUIObject obj)
	{		
		DatabaseHolder database = GlobalDataStore.instance.GetBalance();
		int curSlotCount = BagsInventory.instance.Slot_Max_Count;
		int price = int.Parse(database.Column(45).Cell("Constant"));
		
		if (curSlotCount >= price) {
			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk();
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(219));
			return;
		}	

		StartCoroutine("BuySlot_Clicked_");
	}
	
	/// <summary>
	/// An answer of -1 shows a failure popup. Otherwise the slot count is raised, the data loader
	/// is refreshed, and one empty row is appended to the store list.
	/// </summary>
	IEnumerator BuySlot_Clicked_()
	{
		ServerReply reply = RequestInterface.Req_InventoryBuySlot();
		while (reply.packetBundle == null) {
			yield return 0;
		}
		if (reply.packetBundle.answer.val == -1) {
			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk();	
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(218));
		}
		else {
			BagsInventory.instance.IncreaseSlotCount();
			
			refresh_.Refresh();
			
			GeneralItem item = new GeneralItem();
			item.space = InvSpace.Store;
			item.budget = 0;
			
			var containerObject = StoreConPool.Accquire();
			var uicon = containerObject.GetComponent<UIListItemContainer>();
			var caseCon = containerObject.GetComponent<CaseController>();
			caseCon.SetItem(item);
			caseCon.SetEmptySlot();
			
			uicon.ScanChildren();
			ScrollList_Store.AddItem(uicon);
			
			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk();	
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(208));
		}
	}
	
	/// <summary>
	/// Store items are placed like bag items, with the same animal check, but with Store space, the
	/// space camera enabled, and no crop or tree limit check.
	/// </summary>
	void Place_Clicked(IUIObject obj)
	{
		GeneralItem item = (GeneralItem)((UIButton)obj).Data;
		item.space = InvSpace.Store;
		
		if (item.type == MainType.Animal) {
            GameObject[] animals = GameObject.FindGameObjectsWithTag("PlaceableObjectAnimal");
            var creatingAnimalCount = 0;
            foreach (var animal in animals)
			{
				var placeableAnimal = animal.GetComponent<PlaceableObjectAnimal>();
				if (placeableAnimal != null && placeableAnimal.mode != PlaceableObject.Mode.Create) {
					creatingAnimalCount++;
				}
			}
			
			if (creatingAnimalCount == 6) {
				ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_AnimalLimit");
				con.SetItem(item);
				return;
			}
		}
		
		Camera cam = GlobalCameraReference.instance.SpaceCamera;
		cam.enabled = true;
		
        PlaceableObject.DestroyAllCreatingObjects();
		var obj2 = PlaceableObjectFactory.instance.GetObject(item);
		if (obj2 == null)
			return;
		
		var script = PlaceableObject.RefScript(obj2);
		script.OnCreate(item);
		VillageSceneHandler.instance.InsertPlaceableObject_AutoSet(obj2);
		
		OnClick_Close();
	}
	
	/// <summary>
	/// Hands the star purchase off to the main UI.
	/// </summary>
	void GoBuyStar(IUIObject obj)
	{
		EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
	}
	
	public GameObject handler;
	
	public UIPanelManager panelManager;
	
	public WishListManager wishlistManager;
	
	public UIPanel bag_panel;
	public UIPanel store_panel;
	
	public UIButton FreeCoinBtn;

	public UIScrollList ScrollList_Bag;
	public UIScrollList ScrollList_Store;
	/// <summary>
	/// Pools looked up in EzLoaderOpen; every row comes from them and all rows return on close.
	/// </summary>
	private ContainerPool BagConPool;
	private ContainerPool StoreConPool;
	
	public GameObject bagEmptyNoti;
	
	public GameObject caterogy_obj;
	
	public RulletMachine roulette_prefab;
	public EzDataLoaderScript refresh_;
	
	/// <summary>
	/// Maps a bag iid to its row, for later count updates or removal.
	/// </summary>
	private Dictionary<int, UIListItemContainer> containerMap;
	/// <summary>
	/// Maps a store iid to its row; placeholder rows are not in it.
	/// </summary>
	private Dictionary<int, UIListItemContainer> containerMap_store;
	/// <summary>
	/// Shadow key from the last box roulette, destroyed again in CloseProcess.
	/// </summary>
	private int iCurrentShadowKey;
	bool rouletteSpinning_ = false;
	
	/// <summary>
	/// Set on a back-key press; a key-up while it is true is ignored.
	/// </summary>
	bool keyUp = false;
	/// <summary>
	/// Set once the first full store build ends, so Initialize_Store does nothing after that.
	/// </summary>
	bool storeInitCompleted_ = false;
	
	private EzPageLoader ezPageLoader;
}
