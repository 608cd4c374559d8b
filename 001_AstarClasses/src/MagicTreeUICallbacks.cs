/*
 * Drives a magic-tree screen with three jobs: mixing three seeds, binding two trees, and opening
 * the illustrated-book and recipe tabs. EzLoaderOpen is the entry point; it stores the page loader
 * that OnClick_Close later uses, and it starts the coroutines that wait for the village to finish
 * loading before they fill the scroll lists. Picking an item from a list moves one unit of its
 * budget into a linker slot, and the delete buttons move it back. Shake and bind then send the
 * slotted ids to the inventory or the server and rebuild the lists from the reply. containerMap,
 * keyed by item id, is shared by the seed list and the binding list. Long steps hold an input
 * block key that they release when they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MagicTreeUICallbacks : MonoBehaviour {

	//---------------------------------------------------------------------//
	//---------------------------------------------------------------------//
	//---------------------------------------------------------------------//

	public GameObject		 handler;

	public MagicTree_illtab	 illtab_callbacks;	
	
	public UIListItemContainer seedCon;
	public UIListItemContainer treeCon;
	public UIListItemContainer illCon;
	
	public GameObject		 mixEff_prefab;
	public GameObject		 magicEff_prefab;
	
	public UIPanelManager	tabManager;
	public UIPanel 			mix_tab;
	public UIScrollList		mix_list;
	public UIPanel			ill_tab;
	public UIScrollList		ill_list;
	public UIPanel			jackpot_tab;
	public UIScrollList		binding_list;
	public UIPanel			binding_tab;
	
	public RulletMachine	roulette_prefab;

	public UIPanelTab	mix_tabButton;
	public UIPanelTab	ill_tabButton;
	public UIPanelTab	mix_tabButton_k;
	public UIPanelTab	ill_tabButton_k;

	public UIButton shakeButton;
	public UIButton bindButton;
	public UIButton bindButton_shadow;
	public UIButton GoBuyMagicCubeBtn;
	public UIButton FreeCoinBtn;
	public UIImageLabel Result_Magictree;
	public UIImageLabel Result_Magicseed;
	public UIImageLabel Result_Magiccube;

	public UILabelItemLinker[]	seedLinkers;
	public UILabelItemLinker[]	treeLinkers;
	
	public float				autoScrollSpeedPerSec_seed;
	public float				autoScrollSpeedPerSec_magic;

	public RecipeTabCallbacks	recipeTabCallbacks;

	public SpriteText			MagicCube_budget;

	/// <summary>
	/// Maps item id to its list container, for both the mix list and the binding list.
	/// Initialize_seed clears it and Initialize_tree does not, so a tree id that is already present
	/// is not inserted a second time.
	/// </summary>
	Dictionary<int, UIListItemContainer>	containerMap;
	Dictionary<int, UIListItemContainer>	ill_containerMap;

	/// <summary>
	/// Maps a tree item id to the object ids of placed village objects of that id. Tree budgets add
	/// this count to the inventory count, so placed trees can be chosen for binding.
	/// </summary>
	Dictionary<int, List<string>>	magictreeObj_containerMap;

	/// <summary>
	/// True while SpinRoulette runs; OnGUI ignores the back key and ResultMagictree_ waits on it.
	/// </summary>
	bool			rouletteSpinning_;
	public bool		RouletteSpinning
	{
		get { return rouletteSpinning_; }
	}

	/// <summary>
	/// Set after Initialize_tree completes, so the binding list is built only once per open page.
	/// </summary>
	bool			isLoadedBindingList;
	
	bool			magicScrollBackgroundLoading	= true;

	/// <summary>
	/// Item id of the cube that each bind pops from the inventory; the bag inventory, the budget
	/// label and the market call also use it.
	/// </summary>
	int				MagicCube = 402;

	//---------------------------------------------------------------------//
	
	void Awake ()
	{
        // The maps must exist before any open or click handler runs, so they are built here and
        // not lazily.
        containerMap = new Dictionary<int, UIListItemContainer>();
        ill_containerMap = new Dictionary<int, UIListItemContainer>();
		magictreeObj_containerMap = new Dictionary<int, List<string>>();
	}
	
	private EzPageLoader ezPageLoader;
	/// <summary>
	/// Entry point called by the page loader. The loader is kept so that OnClick_Close can close
	/// the same page.
	/// </summary>
	public void EzLoaderOpen(EzPageLoader loader)
	{
		ezPageLoader = loader;
		handler = loader.handler;

		// Puts the shadow behind this page; OnClick_Close destroys it.
		BackgroundShadowManager.instance.ShowShadowTag(gameObject.transform);

		recipeTabCallbacks.Initialize(this);
		recipeTabCallbacks.TabOpen();

        // The free-coin button shows only on these two market names, and only when the hub's
        // switch lock is off.
        if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals("tstore"))
        {
            if (!GalrarexHub.adTapjoySwitchLock) { FreeCoinBtn.gameObject.SetActiveRecursively(true); }
            else { FreeCoinBtn.gameObject.SetActiveRecursively(false); }
        }
        else
        {
            FreeCoinBtn.gameObject.SetActiveRecursively(false);
        }

		// Stopping first by name means a second open does not leave two waiters running.
		StopCoroutine("WaitingOpenPage");
		StartCoroutine("WaitingOpenPage");
		StartCoroutine("Initialize_seed");
	}

	private System.Collections.IEnumerator WaitingOpenPage()
	{
		// Polls each frame until the page has slid to y = 0, then shows the device banner unless a
		// tutorial is running.
		while(gameObject.transform.position.y != 0) {
			yield return 0;
		}

		if(TutorialSequenceManager.instance.IsActive == false) {
			DRATADEXMopubScript.DeviceMoPubIsHidden(false);
		}
	}
	
	/// <summary>
	/// Latches one back-key release, so that repeated OnGUI calls in the same frame handle a
	/// release only once; a key-down clears it.
	/// </summary>
	private bool keyUp;

	// Behaves as only listener
	void OnGUI()
	{
		// OnGUI can run several times per frame. A press only re-arms the latch, and all work
		// happens on the release.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			keyUp = false;
			return;
		}

		if (!Input.GetKeyUp(KeyCode.Escape))
			return;

		// UI 가 붙어 있지 않으므로, 흔들리는 중, 스핀 중, 입력 블록 상태일 때만 무시합니다.

		if (keyUp)
			return;
		keyUp = true;

		if (RouletteSpinning)
			return;

		if (InputDataManagerReal.instance.IsBlocked)
			return;

		// An open confirm dialog takes the back key first: error dialogs stay open, and other
		// dialogs close instead of the page.
		if (ConfirmWidgetManager.instance.IsShowing) {
			if(ConfirmWidgetManager.instance.IsErrorMsg) {
				return;
			}

			Debug.LogWarning ("!!!! Close dialog by magictree UI");

			bool isLevelup = false;
			// The panel name has to be read before ProcessCloseConfirm, because closing changes
			// the current panel; a closed level-up bonus dialog then runs the level-up sequence.
			if(ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus") {
				isLevelup = true;
			}

			Debug.LogWarning ("!!!! isLevelup : " + isLevelup);

			ConfirmWidgetManager.instance.ProcessCloseConfirm(null);

			if(isLevelup) {
				EventSequenceManager.instance.OnLevelUp();
			}
		}
		else 
		{
			Debug.LogWarning ("!!!! Close magictree UI by back key");
			
			// A running tutorial is stopped before the page closes.
			if(TutorialSequenceManager.instance.IsActive) {
				TutorialSequenceManager.instance.StopTutorial(true);
			}

			OnClick_Close();
		}
	}

	//---------------------------------------------------------------------//
	
	public void OnClick_Close()
	{
		// Stops every loader and scroll coroutine of this page before the shadow and the page are
		// removed.
		StopAllCoroutines();
		BackgroundShadowManager.instance.DestroyShadow();
		ezPageLoader.Close();
	}
	
	
	//---------------------------------------------------------------------//
	
	public void SetSeedBudgetChanged(int iid, bool increase)
	{
		CaseController	controller = null;
		UIListItemContainer	con = null;
		GeneralItem		item = null;
		
		if (containerMap.ContainsKey(iid))
		{
			con = containerMap[iid];
			controller = con.gameObject.GetComponent<CaseController>();
			item = controller.Item;
			
			item.budget += increase ? 1 : -1;

			if (item.budget == 0)
			{
				mix_list.RemoveItem(con, true);
				containerMap.Remove(iid);
			}
			else
			{
				// Re-linking the item to its controller and re-setting the click delegate keeps
				// Click_SeedList able to find the controller through item.Data.
				item.Data = controller;
				controller.SetItem(item);
				controller.SetDelegate_main(Click_SeedList);
			}

		}
		else
		{
			if (increase == false)
			{
				Debug.LogWarning("Not exist item : " + iid + ", But U want decrease budget!");
				return;
			}
			
			item = MarketDataInterface.GetGeneralItem(iid);
			item.space = InvSpace.Magic;
			item.budget = 1;
				
			// Each entry is a clone of the seedCon template. ScanChildren runs after SetItem so
			// the container picks up its configured children.
			GameObject	clone = (GameObject)Instantiate(seedCon.gameObject);
			con = clone.GetComponent<UIListItemContainer>();
			controller = con.gameObject.GetComponent<CaseController>();

			containerMap.Add(iid, con);
			item.Data = controller;
			controller.SetItem(item);
			controller.SetDelegate_main(Click_SeedList);
			con.ScanChildren();

			mix_list.InsertItem(con, mix_list.Count);
		}
	}
	
	//---------------------------------------------------------------------//
	
	//---------------------------------------------------------------------//
	
	private IEnumerator Initialize_seed()
	{
		yield return 0;

		containerMap.Clear();

		while (VillageInitializer.instance == null)
		yield return 0;
		
		while(VillageInitializer.instance.Complete == false)
		yield return 0;
		
		
		
		InvItem[]			items = InvenInterface.GetMixList();
		int					index = 0;


		foreach (InvItem invob in items)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem(invob.iid);
			// Items with no market data, or clones missing a container or controller, are skipped
			// without a map entry.
			if (item == null)
				continue;
			
			item.space = InvSpace.Magic;
			item.budget = invob.budget;
			
			GameObject	clone = (GameObject)Instantiate(seedCon.gameObject);
			UIListItemContainer	con = clone.GetComponent<UIListItemContainer>();
			if (con == null)
				continue;
			
			CaseController	controller = con.GetComponent<CaseController>();
			if (controller == null)
				continue;
			
			// Add throws on a duplicate id, so this relies on the mix list holding each id once
			// and on the Clear above.
			containerMap.Add(item.iid, con);
			item.Data = controller;
			controller.SetItem(item);
			controller.SetDelegate_main(Click_SeedList);
			con.ScanChildren();

			mix_list.InsertItem(con, mix_list.Count);
			con.gameObject.name = "seed_" + index++;
			
			yield return 0;
		}

		// The linkers start empty, so this normally leaves the shake button on the default layer.
		CheckShakeEnable (true);
	}
	
	/// <summary>
	/// Sets button layers by slot fill: the default layer makes a button inert, and a clickable or
	/// tutorial layer enables it. Seeds need all three seed linkers filled. Trees need both tree
	/// linkers filled and the cube shadow not on the clickable layer; Initialize_tree and the bind
	/// result put the shadow on the clickable layer when the bag has no cube.
	/// </summary>
	private void	CheckShakeEnable(bool IsSeed)
	{
		if (IsSeed)
		{
			foreach (UILabelItemLinker linker in seedLinkers)
			{
				if (linker.Item == null)
				{
					shakeButton.gameObject.layer = UIConstant.DefaultButtonLayer;
					return;
				}
			}
			if(TutorialSequenceManager.instance.IsActive)
				shakeButton.gameObject.layer = UIConstant.InTutorialButtonLayer;
			else		
				shakeButton.gameObject.layer = UIConstant.ClickableButtonLayer;
		}
		else
		{
			foreach (UILabelItemLinker linker in treeLinkers)
			{
				if (linker.Item == null)
				{
					bindButton.gameObject.layer = UIConstant.DefaultButtonLayer;
					Result_Magiccube.gameObject.layer = UIConstant.DefaultButtonLayer;
					return;
				}
			}

			// The shadow is clickable when no cube is owned, and then bind and the cube result
			// icon stay disabled.
			if (bindButton_shadow.gameObject.layer == UIConstant.ClickableButtonLayer) {
				bindButton.gameObject.layer = UIConstant.DefaultButtonLayer;
				Result_Magiccube.gameObject.layer = UIConstant.DefaultButtonLayer;
				return;
			} else {
				Result_Magiccube.gameObject.layer = UIConstant.ClickableButtonLayer;
				bindButton.gameObject.layer = UIConstant.ClickableButtonLayer;
			}
		}
	}

	//---------------------------------------------------------------------//
	
	// mix seed select
	private void	Click_SeedList(IUIObject obj)
	{
		GeneralItem		item = (GeneralItem)((UIButton)obj).Data;
		Debug.Log("Click seed " + item.iid);
		
		// An item with no budget left, or a click when all three slots are full, changes nothing.
		if (item.budget == 0)
			return;
		
		CaseController	controller = (CaseController)item.Data;
		
		bool			blank = false;
		
		foreach (UILabelItemLinker linker in seedLinkers)
		{
			if (linker.Item == null)
			blank = true;
		}
		
		if (blank == false)
			return;
			
		// One budget unit moves into the first empty slot. The same item can fill several slots
		// while its budget lasts, for example a budget of 2 fills two slots and leaves 0.
		item.budget--;
		controller.SetItem(item);
			
		foreach (UILabelItemLinker linker in seedLinkers)
		{
			if (linker.Item == null)
			{
				linker.SetItem(item);
				break;
			}
		}

		// Check Result

		if (seedLinkers [0].Item != null
		    && seedLinkers [1].Item != null
		    && seedLinkers [2].Item != null) {

			Check_Result ();
		}

		CheckShakeEnable(true);
	}

	/// <summary>
	/// Returns the first slot's seed to its list entry (budget + 1) and clears both result
	/// previews, since the three-seed set is no longer complete.
	/// </summary>
	private void Click_Icon1DelBtn()
	{
		Debug.Log ("[Unity] Click_Icon1DelBtn()");

		if (seedLinkers [0].Item == null) {
			return;
		}

		GeneralItem		item = seedLinkers [0].Item;
		seedLinkers [0].SetItem (null);

		Result_Magicseed.gameObject.layer = UIConstant.DefaultButtonLayer;
		Result_Magictree.gameObject.layer = UIConstant.DefaultButtonLayer;
		CaseController	controller = (CaseController)item.Data;
		item.budget++;
		controller.SetItem (item);

		CheckShakeEnable (true);

	}

	/// <summary>
	/// Same as Click_Icon1DelBtn for the second slot.
	/// </summary>
	private void Click_Icon2DelBtn()
	{

		Debug.Log ("[Unity] Click_Icon2DelBtn()");
		Debug.Log ("[Unity] Click_Icon1DelBtn()");

		if (seedLinkers [1].Item == null) {
			return;
		}
		
		GeneralItem		item = seedLinkers [1].Item;
		seedLinkers [1].SetItem (null);

		Result_Magicseed.gameObject.layer = UIConstant.DefaultButtonLayer;
		Result_Magictree.gameObject.layer = UIConstant.DefaultButtonLayer;
		CaseController	controller = (CaseController)item.Data;
		item.budget++;
		controller.SetItem (item);

		CheckShakeEnable (true);

	}
	/// <summary>
	/// Same as Click_Icon1DelBtn for the third slot.
	/// </summary>
	private void Click_Icon3DelBtn()
	{
		Debug.Log ("[Unity] Click_Icon3DelBtn()");
		Debug.Log ("[Unity] Click_Icon1DelBtn()");
		
		if (seedLinkers [2].Item == null) {
			return;
		}
		
		GeneralItem		item = seedLinkers [2].Item;
		seedLinkers [2].SetItem (null);
		
		Result_Magicseed.gameObject.layer = UIConstant.DefaultButtonLayer;
		Result_Magictree.gameObject.layer = UIConstant.DefaultButtonLayer;
		CaseController	controller = (CaseController)item.Data;
		item.budget++;
		controller.SetItem (item);
		
		CheckShakeEnable (true);

	}


	/// <summary>
	/// Lights one preview icon for the three slotted seeds. A listed id triple, matched in any slot
	/// order, gives a fixed score. Otherwise each seed adds a grade score: 2 → 20, 3 → 40, 4 → 60,
	/// 5 → 80, any other grade → 0. A score of 140 or more lights the tree icon and less lights the
	/// seed icon. For example, grades 3, 3 and 4 give 40+40+60 = 140, which lights the tree, and
	/// grades 2, 2 and 5 give 120, which lights the seed.
	/// </summary>
	void Check_Result()
	{
		int num = 0;

		GeneralItem g1 = seedLinkers [0].Item;
		GeneralItem g2 = seedLinkers [1].Item;
		GeneralItem g3 = seedLinkers [2].Item;

		if (g1 == null || g2 == null || g3 == null) 
			return;

		List<int> seedLi = new List<int> ();
		seedLi.Add (g1.iid);
		seedLi.Add (g2.iid);
		seedLi.Add (g3.iid);

		// The fixed triples score 141 or 139, which fall on the two sides of the 140 threshold
		// below.
		if (seedLi.Contains (3004)
		    && seedLi.Contains (3001)
		    && seedLi.Contains (3008)) {
			num = 141;
		}
			else if (seedLi.Contains (3003)
		         && seedLi.Contains (3010)
		         && seedLi.Contains (3009)) {
			num = 141;
		}else if (seedLi.Contains (3006)
		          && seedLi.Contains (3011)
		          && seedLi.Contains (3014)) {
			num = 141;
		}else if (seedLi.Contains (3023)
		          && seedLi.Contains (3027)
		          && seedLi.Contains (3028)) {
			num = 141;
		}else if (seedLi.Contains (3044)
		          && seedLi.Contains (3025)
		          && seedLi.Contains (3043)) {
			num = 141;
		}else if (seedLi.Contains (3035)
		          && seedLi.Contains (3030)
		          && seedLi.Contains (3032)) {
			num = 141;
		}else if (seedLi.Contains (3015)
		          && seedLi.Contains (3016)
		          && seedLi.Contains (3028)) {
			num = 141;
		}else if (seedLi.Contains (3028)
		          && seedLi.Contains (3043)
		          && seedLi.Contains (3038)) {
			num = 141;
		}else if (seedLi.Contains (3050)
		          && seedLi.Contains (3052)
		          && seedLi.Contains (3025)) {
			num = 141;
		}else if (seedLi.Contains (3029)
		          && seedLi.Contains (3038)
		          && seedLi.Contains (3013)) {
			num = 139;
		}else if (seedLi.Contains (3041)
		          && seedLi.Contains (3040)
		          && seedLi.Contains (3026)) {
			num = 139;
		}else if (seedLi.Contains (3016)
		          && seedLi.Contains (3037)
		          && seedLi.Contains (3042)) {
			num = 139;
		}else if (seedLi.Contains (3030)
		          && seedLi.Contains (3031)
		          && seedLi.Contains (3034)) {
			num = 139;
		}else if (seedLi.Contains (3017)
		          && seedLi.Contains (3020)
		          && seedLi.Contains (3033)) {
			num = 139;
		}else if (seedLi.Contains (3045)
		          && seedLi.Contains (3047)
		          && seedLi.Contains (3048)) {
			num = 139;
		}else if (seedLi.Contains (3057)
		          && seedLi.Contains (3047)
		          && seedLi.Contains (3021)) {
			num = 139;
		}
		else {
			// Each grade chain adds at most one term per seed, so the result runs from 0 to 240.
			if(g1.database("Grade") == "2")
			       num = 20;
			else if (g1.database("Grade") == "3")
				num = 40;
			else if (g1.database("Grade") == "4")
				num = 60;
			else if (g1.database("Grade") == "5")
				num = 80;


			if(g2.database("Grade") == "2")
				num += 20;
			else if (g2.database("Grade") == "3")
				num += 40;
			else if (g2.database("Grade") == "4")
				num += 60;
			else if (g2.database("Grade") == "5")
				num += 80;

			if(g3.database("Grade") == "2")
				num += 20;
			else if (g3.database("Grade") == "3")
				num += 40;
			else if (g3.database("Grade") == "4")
				num += 60;
			else if (g3.database("Grade") == "5")
				num += 80;

		}

		// Only one icon is raised here; the delete and shake handlers set both back to the default
		// layer.
		if (num >= 140) {
			Result_Magictree.gameObject.layer = UIConstant.ClickableButtonLayer;
		} else {
			Result_Magicseed.gameObject.layer = UIConstant.ClickableButtonLayer;
		}

	}

	/// <summary>
	/// Lets another tab shake a given seed set. It first returns any slotted seeds to their
	/// entries, then takes one unit from each given seed's entry, so all three ids must already be
	/// in containerMap. The two paths then meet in ShakeWait_.
	/// </summary>
	public void	OnShakeFromOtherTab(GeneralItem seed1, GeneralItem seed2, GeneralItem seed3)
	{
		// remove seeds on linkers
		for(int i=0;i<3;i++)
		{
			if (seedLinkers[i].Item == null)
				continue;

			GeneralItem		linkedItem = seedLinkers[i].Item;
			seedLinkers[i].SetItem(null);
			
			CaseController	linkedController = (CaseController)linkedItem.Data;
			linkedItem.budget++;
			linkedController.SetItem(linkedItem);
		}
		
		// notice to view
		
		GeneralItem 	item = null;
		UIListItemContainer	con;
		CaseController	controller = null;

        con = containerMap[seed1.iid];
        controller = con.gameObject.GetComponent<CaseController>();
        item = controller.Item;
        item.budget--;
        controller.SetItem(item);

        con = containerMap[seed2.iid];
        controller = con.gameObject.GetComponent<CaseController>();
        item = controller.Item;
        item.budget--;
        controller.SetItem(item);

        con = containerMap[seed3.iid];
        controller = con.gameObject.GetComponent<CaseController>();
        item = controller.Item;
        item.budget--;
        controller.SetItem(item);
		
		// Blocks the event sequence until the result coroutines release it.
		EventSequenceManager.instance.SetBlock(true);
		
		SoundPoolManager.instance.SoundOneShot("UI_Mix_ShakeOn");
		
		MixResult		res = InvenInterface.RunMix(seed1.iid, seed2.iid, seed3.iid);
		
		StartCoroutine_Auto(ShakeWait_(res));
	}

	/// <summary>
	/// The slotted seeds already had their budgets lowered when they were picked, so the mix
	/// request uses the slot ids as they are.
	/// </summary>
	private void	Click_ShakeBtn()
	{
		EventSequenceManager.instance.SetBlock(true);
		
		Result_Magicseed.gameObject.layer = UIConstant.DefaultButtonLayer;
		Result_Magictree.gameObject.layer = UIConstant.DefaultButtonLayer;
		Debug.Log ("[Unity] Click_ShakeBtn()");
		SoundPoolManager.instance.SoundOneShot("UI_Mix_ShakeOn");
		
		MixResult		res = InvenInterface.RunMix(seedLinkers[0].Item.iid, seedLinkers[1].Item.iid, seedLinkers[2].Item.iid);
		
		StartCoroutine_Auto(ShakeWait_(res));
	}

	/// <summary>
	/// Waits for the mix reply and for the inventory to unblock, holding a touch block meanwhile. A
	/// result id of 0 means no item: the blocks are released and the slots stay filled. Otherwise
	/// the slots are cleared, entries left at budget 0 are removed, and control passes to the seed
	/// or tree result path.
	/// </summary>
	private IEnumerator	ShakeWait_(MixResult res)
	{					
		int	key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		while (res.isValid == false)
		yield return 0;

		while(MagicsInventory.instance.Blocked)
		yield return 0;
		
		// fail!! notice...
		if (res.MixedItem == 0)
		{
			EventSequenceManager.instance.SetBlock(false);
			
			InputDataManagerReal.instance.UnBlockInput(key);
			
			yield break;
		}

		GeneralItem resItem = MarketDataInterface.GetGeneralItem (res.MixedItem);

		foreach (UILabelItemLinker linker in seedLinkers)
		{
			linker.SetItem(null);
		}

		// Ids are gathered first and removed after the loop, because removing from a Dictionary
		// while enumerating its Values throws.
		List<int> delList = new List<int>();
		foreach (UIListItemContainer con in containerMap.Values)
		{
			CaseController	cc = con.gameObject.GetComponent<CaseController>();
			
			if (cc.Item.budget == 0)
			{
				delList.Add(cc.Item.iid);
				mix_list.RemoveItem(containerMap[cc.Item.iid], true);
			}
		}

		foreach (int delkey in delList)
			containerMap.Remove(delkey);

		shakeButton.gameObject.layer = UIConstant.DefaultButtonLayer;

		// The result's budget is taken from the inventory, so it reflects the count after the mix.
		InvItem currentItem = MagicsInventory.instance.GetInvItem (resItem.iid);
		resItem.budget = currentItem.budget;

		if (resItem.type == MainType.MagicSeed) {
			ResultSeed(resItem);
		} else if (resItem.type == MainType.MagicTree) {
			ResultMagictree(resItem);
		}

Debug.LogError ("Fucking ");

		InputDataManagerReal.instance.UnBlockInput(key);
Debug.LogError ("Fucking 2");
	}
	
	
	//---------------------------------------------------------------------//
	//---------------------------------------------------------------------//
	
	private void		ResultSeed(GeneralItem item)
	{
		int	key = InputDataManagerReal.instance.BlockInput();
		
		CaseController	controller = null;
		UIListItemContainer	con = null;
		
		item.space = InvSpace.Magic;
		
		if (containerMap.ContainsKey(item.iid))
		{
			con = containerMap[item.iid];
			controller = con.gameObject.GetComponent<CaseController>();
			
			item.Data = controller;
			controller.SetItem(item);
			controller.SetDelegate_main(Click_SeedList);
		}
		else
		{
			GameObject	clone = (GameObject)Instantiate(seedCon.gameObject);
			con = clone.GetComponent<UIListItemContainer>();
			controller = con.gameObject.GetComponent<CaseController>();
			
			containerMap.Add(item.iid, con);
			item.Data = controller;
			controller.SetItem(item);
			controller.SetDelegate_main(Click_SeedList);

			con.ScanChildren();

			mix_list.InsertItem(con, mix_list.Count);
		}

		InputDataManagerReal.instance.UnBlockInput(key);
		StartCoroutine_Auto(AutoScrollMagicSeed_(con, controller));

	}

	/// <summary>
	/// Brings the mix tab in, waits a frame for layout, and scrolls the list at 0.3 s per full list
	/// length. For example, going from 0.2 to 0.7 takes 0.15 s. It then spawns the mix effect on
	/// the entry.
	/// </summary>
	private IEnumerator AutoScrollMagicSeed_(UIListItemContainer container, CaseController caseController)
	{
		int	key = InputDataManagerReal.instance.BlockInput();

		yield return 0;
		
		tabManager.BringInImmediate(mix_tab);
		mix_tabButton.Value = true;
		mix_tabButton_k.Value = true;

		yield return 0;

		Debug.LogWarning("ResultSeed_   ");
		float			vel = 0;

		float			currentPosition = mix_list.ScrollPosition;
		// Normalized scroll target in the 0..1 range; for example, item 3 of 7 gives 3/6 = 0.5. A
		// list of one scrolls to 0.
		float			targetPosition = mix_list.Count > 1 ? container.Index / (float)(mix_list.Count - 1) : 0f;

		float startTime = Time.realtimeSinceStartup;
		float scrollTime = 0.3f * Mathf.Abs(currentPosition - targetPosition);
        
        while(Time.realtimeSinceStartup - startTime <= scrollTime)
        {
            float elapsedTime = Time.realtimeSinceStartup - startTime;
            float newPosition = Mathf.Lerp(currentPosition, targetPosition, elapsedTime / scrollTime);
            Debug.LogWarning("Fuck : " + (elapsedTime / scrollTime));
            newPosition = Mathf.Clamp(newPosition, 0f, 1f);

			mix_list.ScrollPosition = newPosition;
			
			yield return 0;
		}
		// Setting the clamped target after the loop makes the list finish exactly on the entry,
		// whatever the last frame's fraction was.
		mix_list.ScrollPosition = Mathf.Clamp(targetPosition, 0f, 1f);
		
		
		GameObject	eff = (GameObject)Instantiate(mixEff_prefab);
		
		eff.transform.position = container.gameObject.transform.position;
		
		// The effect object removes itself after 1.3 seconds.
		Destroy(eff, 1.3f);
		
		caseController.Trigger_BudgetScaler();
		
		InputDataManagerReal.instance.UnBlockInput(key);
		
		EventSequenceManager.instance.SetBlock(false);
	}

	private void		ResultMagictree(GeneralItem item)
	{
		StartCoroutine("ResultMagictree_", item);
	}
	
	/// <summary>
	/// Handles a mixed tree. When the inventory has no recipe for it, a roulette spins first while
	/// the book tab comes forward. After the roulette ends, the book opens on the tree and the
	/// binding list entry is refreshed or added, with the budget set to the inventory count plus
	/// the placed count. Then the achievement is sent and the blocks are released.
	/// </summary>
	private IEnumerator	ResultMagictree_(GeneralItem item)
	{
		Debug.Log ("Earn MagicTree   " + item.iid + "    " + item.name);

		int	key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		if ( MagicsInventory.instance.FindRecipe(item.iid) == null )
			StartCoroutine("SpinRoulette", item);
		
		Debug.Log ("Bring Ill Panel  _1");

		tabManager.BringInImmediate( ill_tab );
		

		Debug.Log ("Bring Ill Panel  _2");

		ill_tabButton.Value = true;
		ill_tabButton_k.Value = true;
		Debug.Log ("Bring Ill Panel  _3");

		yield return 0;

		Debug.Log ("Bring Ill Panel  _4");

		// The book must not open while the roulette runs; SpinRoulette clears this flag.
		while (RouletteSpinning)
		yield return 0;
		
		Debug.Log ("Bring Ill Panel  _5");

		magicScrollBackgroundLoading = false;
		yield return 0;
		Debug.Log ("Bring Ill Panel  _6");

		illtab_callbacks.TabOpen(item.iid, true);
		Debug.Log ("Bring Ill Panel  _7");

		CaseController	controller = null;
		UIListItemContainer	ListItemcon = null;
		
		InvItem currentItem = MagicsInventory.instance.GetInvItem (item.iid);
		item.budget = currentItem.budget + ( magictreeObj_containerMap.ContainsKey (currentItem.iid) ? magictreeObj_containerMap [currentItem.iid].Count : 0 );
		item.space = InvSpace.Magic;
		
		if (containerMap.ContainsKey(item.iid))
		{
			ListItemcon = containerMap[item.iid];
			controller = ListItemcon.gameObject.GetComponent<CaseController>();
			
			item.Data = controller;
			controller.SetItem(item);
			controller.SetDelegate_main(Click_TreeList);
		}
		else
		{
			GameObject	clone = (GameObject)Instantiate(treeCon.gameObject);
			ListItemcon = clone.GetComponent<UIListItemContainer>();
			controller = ListItemcon.gameObject.GetComponent<CaseController>();
			
			containerMap.Add(item.iid, ListItemcon);
			item.Data = controller;
			controller.SetItem(item);
			controller.SetDelegate_main(Click_TreeList);
			ListItemcon.ScanChildren();
			
			binding_list.InsertItem(ListItemcon, binding_list.Count);
			
		}
		
		// achievement
		GalrarexHub.DeviceSendAchievementToGameCenter(GetAchievementIdFromItemiid(item.iid), LanguagePack.Lang.MsgString(26));

		InputDataManagerReal.instance.UnBlockInput(key);
		EventSequenceManager.instance.SetBlock(false);
			
	}
	
	/// <summary>
	/// Builds a roulette off-screen at x = 2000 and sets RouletteSpinning until the machine reports
	/// IsComplete. Then it destroys the roulette and clears the flag.
	/// </summary>
	private IEnumerator	SpinRoulette(GeneralItem item)
	{
		Debug.LogError("SpinRoulette   " + item.iid);
		
		rouletteSpinning_ = true;
		
		
		GameObject	r = (GameObject)Instantiate(roulette_prefab.gameObject);
		r.transform.position = new Vector3(2000, 0, 0);

		RulletMachine	machine = r.GetComponent<RulletMachine>();
		
		machine.MakeRullet(item, null);
		machine.StartRullet(0);

		while (!machine.IsComplete)
		yield return 0;
		
		Destroy(r);
		
		rouletteSpinning_ = false;
	}
	
	//---------------------------------------------------------------------//
	//---------------------------------------------------------------------//

	public void	Click_MagicPlant(IUIObject obj)
	{
		GeneralItem 	item = (GeneralItem)((UIButton)obj).Data;

        Debug.Log("[Unity] Click_MagicPlant()");

        PlaceableObject.DestroyAllCreatingObjects();

		if (item.budget == 0)
		return;

        Debug.Log("[Unity] Click_MagicPlant() budget " + item.budget);
		
		GameObject	newobj = PlaceableObjectFactory.instance.GetObject(item);
		if (newobj == null)
		return;

        Debug.Log("[Unity] Click_MagicPlant() Item " + item.name);

		PlaceableObject	po = PlaceableObject.RefScript(newobj);
		po.OnCreate(item);

		VillageSceneHandler.instance.InsertPlaceableObject_AutoSet(newobj);


		OnClick_Close();
	}

	
	/// <summary>
	/// Every tab change first returns the tree slots to their entries through ChangedTabPanel.
	/// </summary>
	private void Click_RecipeTab()
	{
		Debug.Log("[Unity] Click_RecipeTab()");

		ChangedTabPanel ();

		recipeTabCallbacks.TabOpen();
	}
	
	private void Click_MixingTab()
	{
		Debug.Log("[Unity] Click_MixingTab()");

		ChangedTabPanel ();
	}
	
	/// <summary>
	/// Opens the book with id 0 and false, the unfocused form of the call ResultMagictree_ makes
	/// with a real id.
	/// </summary>
	private void Click_IllustratedBookTab()
	{
		magicScrollBackgroundLoading = false;
		Debug.Log("[Unity] Click_IllustratedBook()");

		ChangedTabPanel ();

		illtab_callbacks.TabOpen(0, false);
	}
	

	/// <summary>
	/// Enables the buy-cube button, which ChangedTabPanel disables again when another tab is
	/// chosen. The list loads only on the first visit.
	/// </summary>
	private void Click_BindingTab()
	{

		GoBuyMagicCubeBtn.gameObject.layer = UIConstant.ClickableButtonLayer;
		
		if (isLoadedBindingList)
			return;
		
		StartCoroutine("Initialize_tree");
	}

	/// <summary>
	/// Clears both tree slots. The delete methods do nothing on empty slots, so calling them always
	/// is harmless.
	/// </summary>
	private void ChangedTabPanel()
	{
		GoBuyMagicCubeBtn.gameObject.layer = UIConstant.DefaultButtonLayer;
		Click_TreeIcon1DelBtn ();
		Click_TreeIcon2DelBtn ();
	}
	
	//---------------------------------------------------------------------//
	
	private IEnumerator	Initialize_tree()
	{
		yield return 0;
		
		int	key = InputDataManagerReal.instance.BlockInput();
		
		while (VillageInitializer.instance == null)
		yield return 0;
		
		while(VillageInitializer.instance.Complete == false)
		yield return 0;
		
		
		magictreeObj_containerMap.Clear();

		// The shadow button is clickable only when the bag has no cube.
		if (bindButton_shadow != null) {
			bindButton_shadow.gameObject.layer = (BagsInventory.instance.IsHaveItem (MagicCube)) ? UIConstant.DefaultButtonLayer : UIConstant.ClickableButtonLayer;
		}

		if (MagicCube_budget != null) {
			MagicCube_budget.Text = "x" + BagsInventory.instance.IsAmountItem(MagicCube);
		}


		VilObject[] constructed_objs = VillageObjectManager.instance.VillageObjects;
		InvItem[]	items = InvenInterface.GetMagictreeList();
		int			index = 0;
		
		foreach (VilObject contructed_obj in constructed_objs)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem ( contructed_obj.obj_stat.iid );

			if (item == null || item.type != MainType.MagicTree) {
				continue;
			}


			if (magictreeObj_containerMap.ContainsKey (contructed_obj.obj_stat.iid)) {
				List<string> Obj_list = magictreeObj_containerMap[contructed_obj.obj_stat.iid];
				Obj_list.Add (contructed_obj.obj_stat.objid);
			} else {
				List<string> Obj_list = new List<string> ();
				Obj_list.Add (contructed_obj.obj_stat.objid);
				magictreeObj_containerMap.Add (contructed_obj.obj_stat.iid, Obj_list);
			}
		}

		foreach (InvItem invob in items)
		{
			GeneralItem item = MarketDataInterface.GetGeneralItem(invob.iid);

			if (item == null) {
				continue;

			}					
			else 				{
				item.space = InvSpace.Magic;
				item.budget = invob.budget + ( magictreeObj_containerMap.ContainsKey (invob.iid) ? magictreeObj_containerMap [invob.iid].Count : 0 );
			}

			// Trees with no units anywhere, or whose Payment field is not "1", stay off the list.
			if (item.budget < 1 || !item.database("Payment").Equals ("1")) {
				continue;
			}

			GameObject	clone = (GameObject)Instantiate(treeCon.gameObject);
			UIListItemContainer	con = clone.GetComponent<UIListItemContainer>();
			if (con == null)
				continue;
			
			CaseController	controller = con.GetComponent<CaseController>();
			if (controller == null)
				continue;
			
			// An id already mapped, for example from the seed list, gets no second list entry.
			if (!containerMap.ContainsKey(item.iid))
			{
				containerMap.Add(item.iid, con);
				binding_list.InsertItem(con, binding_list.Count);
			}

			item.Data = controller;
			controller.SetItem(item);
			controller.SetDelegate_main(Click_TreeList);
			con.ScanChildren();

			
			con.gameObject.name = "tree_" + index++;
			
			yield return 0;
		}

		CheckShakeEnable (false);
		
		InputDataManagerReal.instance.UnBlockInput(key);

		// Set last, so a page closed mid-load reloads the list on the next visit.
		isLoadedBindingList = true;
	}
	
	// mix Tree select
	private void	Click_TreeList(IUIObject obj)
	{
		GeneralItem		item = (GeneralItem)((UIButton)obj).Data;
		Debug.Log("Click tree " + item.iid);
		
		if (item.budget == 0)
			return;
		
		CaseController	controller = (CaseController)item.Data;
		
		bool			blank = false;
		
		foreach (UILabelItemLinker linker in treeLinkers)
		{
			if (linker.Item == null)
			blank = true;
		}
		
		if (blank == false)
			return;

		item.budget--;
		controller.SetItem(item);

		foreach (UILabelItemLinker linker in treeLinkers)
		{
			if (linker.Item == null)
			{
				linker.SetItem(item);
				break;
			}
		}

		CheckShakeEnable (false);
	}
	
	/// <summary>
	/// Returns the first tree slot's unit to its entry and re-checks the bind button.
	/// </summary>
	private void Click_TreeIcon1DelBtn()
	{
		if (treeLinkers [0].Item == null) {
			return;
		}
		
		GeneralItem		item = treeLinkers [0].Item;
		treeLinkers [0].SetItem (null);

		CaseController	controller = (CaseController)item.Data;
		item.budget++;
		controller.SetItem (item);
		
		CheckShakeEnable (false);
	}
	
	/// <summary>
	/// Same as Click_TreeIcon1DelBtn for the second slot.
	/// </summary>
	private void Click_TreeIcon2DelBtn()
	{
		if (treeLinkers [1].Item == null) {
			return;
		}
		
		GeneralItem		item = treeLinkers [1].Item;
		treeLinkers [1].SetItem (null);

		CaseController	controller = (CaseController)item.Data;
		item.budget++;
		controller.SetItem (item);
		
		CheckShakeEnable (false);
	}
	
	/// <summary>
	/// Asks for confirmation; only the yes button starts the bind.
	/// </summary>
	private void Click_BindBtn_Ex()
	{
		SoundPoolManager.instance.SoundOneShot("UI_Mix_ShakeOn");
		ConfirmController _confirm = ConfirmWidgetManager.instance.ShowConfirm ("Confirm_Ok");
		_confirm.SetMsg (LanguagePack.Lang.MsgString (49), LanguagePack.Lang.MsgString (178));
		_confirm.SetDelegate_yes (Clicked_BindBtn);
	}

	/// <summary>
	/// Touch block held from Clicked_BindBtn until the bind coroutine or the early exit releases
	/// it.
	/// </summary>
	public int block_key;

	/// <summary>
	/// Source for each tree slot: "0" means an inventory unit, a longer string is a placed object
	/// id, and empty means not yet found.
	/// </summary>
	public string[] objs = new string[2];

	/// <summary>
	/// Finds a source for each slotted tree. Inventory units are used first; when both slots hold
	/// the same id and fewer than 2 are in the inventory, the second must be a placed object. The
	/// village objects are then scanned for matching ids. The else-if gives one object to one slot
	/// per pass, so two slots of the same id take two different objects. When both sources are
	/// found the bind starts; otherwise the block is released.
	/// </summary>
	private void 	Clicked_BindBtn(IUIObject obj)
	{

		block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		PlaceableObject[] poList = PlaceableObject.ObjList;

		for (int i = 0; i < 2; i ++) {
			objs [i] = string.Empty;

			if(MagicsInventory.instance.IsAmountItem(treeLinkers[i].Item.iid) > 0)
				objs [i] = "0";
		}

		if (treeLinkers [0].Item.iid == treeLinkers [1].Item.iid	&&
			MagicsInventory.instance.IsAmountItem(treeLinkers[0].Item.iid) < 2)
			objs [1] = string.Empty;

		VilObject[] constructed_objs = VillageObjectManager.instance.VillageObjects;

		foreach (VilObject contructed_obj in constructed_objs)
		{
			Debug.LogError ("Searching objs[0] : " + objs[0] + " objs[1] : " + objs[1]);

			// Checked at the start of each pass, so the scan stops as soon as both slots have a
			// source.
			if(objs[0].Length > 0 && objs[1].Length > 0) {
				StartCoroutine(Clicked_BindBtn_ (objs[0], objs[1]));
				return;
			}

			if(objs[0] != "0" && objs[0].Length < 1 && treeLinkers [0].Item.iid == contructed_obj.obj_stat.iid)
			{
				objs[0] = contructed_obj.obj_stat.objid;
				Debug.LogError ("Tree Linkers [0] Searched");
			}
			else if(objs[1] != "0" && objs[1].Length < 1 && treeLinkers [1].Item.iid == contructed_obj.obj_stat.iid)
			{
				objs[1] = contructed_obj.obj_stat.objid;
				Debug.LogError ("Tree Linkers [1] Searched");
			}
		}

		if(objs[0].Length > 0 && objs[1].Length > 0) {
			StartCoroutine(Clicked_BindBtn_ (objs[0], objs[1]));
			return;
		}

		InputDataManagerReal.instance.UnBlockInput(block_key);
	}

	/// <summary>
	/// Waits for the village id and the server reply. It then adds the reward, pops the used
	/// inventory items, and destroys the deleted village objects while dropping them from the
	/// placed map. Next it refreshes the reward tree's entry, clears the slots, removes zero-budget
	/// entries, pops one cube, and shows the reward dialog.
	/// </summary>
	private IEnumerator	Clicked_BindBtn_(string objid1, string objid2)
	{
		Debug.LogError ("Click_BindBtn_Ex_ objid1 : " + objid1 + " objid2 : " + objid2);
		while (VillageObjectManager.instance.LoadedVillSid == 0)
			yield return 0;

		ServerReply reply = RequestInterface.Req_RunMagictreeMix(treeLinkers[0].Item.iid, treeLinkers[1].Item.iid, objid1, objid2);

		while (reply.packetBundle == null)
			yield return 0;
		
		
		// Only the first reward item is read.
		GeneralItem Item = MarketDataInterface.GetGeneralItem (reply.packetBundle.rewards.items [0]);
		
		// insert in inventory
		Debug.LogError ("Binding Reward : " + reply.packetBundle.rewards.items [0]);
		InvenInterface.InsertItem (reply.packetBundle.rewards.items [0]);
		
		foreach (int useditem in reply.packetBundle.runmagictreemix.useditems) {
			Debug.LogError ("Binding Used Items (Bag) : " + useditem);
			InvenInterface.PopItem (useditem);
		}
		
		foreach (string deletedobj in reply.packetBundle.runmagictreemix.deletedobjs) {

			Debug.LogError ("Binding Used Items (Obj) : " + deletedobj);

			PlaceableObject[] poList = PlaceableObject.ObjList;
			foreach ( PlaceableObject po in poList )
			if( po.FindObjectAndDestory(deletedobj) ) {
				Debug.LogError ("Success Finded OBJ and destroyed");

				for(int i=0; i < 2; i ++) {
					if(magictreeObj_containerMap.ContainsKey(treeLinkers [i].Item.iid) &&
					   magictreeObj_containerMap[treeLinkers [i].Item.iid].Contains (deletedobj)) {
						Debug.LogError ("Remove obj id 1 : " + deletedobj);
						magictreeObj_containerMap[treeLinkers [i].Item.iid].Remove (deletedobj);
					}
				}
			}

		}
		
		// replace
		
		CaseController	controller = null;
		UIListItemContainer	ListItemcon = null;
		
		InvItem currentItem = MagicsInventory.instance.GetInvItem (Item.iid);
		// The budget is computed after the deleted objects leave the placed map, so it counts only
		// what remains.
		Item.budget = currentItem.budget + ( magictreeObj_containerMap.ContainsKey (currentItem.iid) ? magictreeObj_containerMap [currentItem.iid].Count : 0 );
		Item.space = InvSpace.Magic;
		
		if (containerMap.ContainsKey(Item.iid))
		{
			ListItemcon = containerMap[Item.iid];
			controller = ListItemcon.gameObject.GetComponent<CaseController>();
			
			Item.Data = controller;
			controller.SetItem(Item);
			controller.SetDelegate_main(Click_TreeList);
		}
		else
		{
			GameObject	clone = (GameObject)Instantiate(treeCon.gameObject);
			ListItemcon = clone.GetComponent<UIListItemContainer>();
			controller = ListItemcon.gameObject.GetComponent<CaseController>();
			
			containerMap.Add(Item.iid, ListItemcon);
			Item.Data = controller;
			controller.SetItem(Item);
			controller.SetDelegate_main(Click_TreeList);
			ListItemcon.ScanChildren();
			
			binding_list.InsertItem(ListItemcon, binding_list.Count);
			
		}
		
		foreach (UILabelItemLinker linker in treeLinkers)
		{
			linker.SetItem(null);
		}
		
		// Ids are collected first, as in ShakeWait_, so the dictionary is not changed during its
		// own enumeration.
		List<int> delList = new List<int>();
		foreach (UIListItemContainer con in containerMap.Values)
		{
			CaseController	cc = con.gameObject.GetComponent<CaseController>();
			
			if (cc.Item.budget == 0)
			{
				delList.Add(cc.Item.iid);
				binding_list.RemoveItem(containerMap[cc.Item.iid], true);
			}
		}
		
		foreach (int delkey in delList)
		containerMap.Remove(delkey);
		
		InvenInterface.PopItem (MagicCube);



		bindButton.gameObject.layer = UIConstant.DefaultButtonLayer;
		Result_Magiccube.gameObject.layer = UIConstant.DefaultButtonLayer;
		GoBuyMagicCubeBtn.gameObject.layer = UIConstant.DefaultButtonLayer;

		// Refreshed after the cube is popped, so the shadow and the x-count reflect the remaining
		// cubes.
		if (bindButton_shadow != null) {
			bindButton_shadow.gameObject.layer = (BagsInventory.instance.IsHaveItem (MagicCube)) ? UIConstant.DefaultButtonLayer : UIConstant.ClickableButtonLayer;
		}

		if (MagicCube_budget != null) {
			MagicCube_budget.Text = "x" + BagsInventory.instance.IsAmountItem(MagicCube);
		}

		MagicClothRewardConfirmController _confirm;
		_confirm = ConfirmWidgetManager.instance.ShowConfirmMagicClothReward ("Confirm_ResultMixMagicTree");
		_confirm.SetMsg (LanguagePack.Lang.MsgString (49), LanguagePack.Lang.MsgString (157));
		_confirm.SetItem (Item, true);
		// The dialog's yes button opens the book on the new tree through GoMagicTreelib.
		_confirm.SetDelegate_yes (GoMagicTreelib);
		SoundPoolManager.instance.SoundOneShot("UI_Magic_Cloth_01");

		InputDataManagerReal.instance.UnBlockInput(block_key);
	}

	/// <summary>
	/// Reads the item from the pressed button's Data and brings the book tab forward focused on
	/// that item.
	/// </summary>
	private void	GoMagicTreelib(IUIObject obj)
	{
		GeneralItem		item = (GeneralItem)((UIButton)obj).Data;

		tabManager.BringInImmediate(ill_tab);
		ill_tabButton.Value = true;
		ill_tabButton_k.Value = true;
		illtab_callbacks.TabOpen(item.iid, true);
	}

	//---------------------------------------------------------------------//
	//---------------------------------------------------------------------//

	private void		OnClick_Redesign()
	{
		// Random.Range with int bounds excludes the maximum, so the id is from 4000 to 4010.
		StartCoroutine ("SpinRoulette", MarketDataInterface.GetGeneralItem ( Random.Range( 4000, 4011 ) ) );
	}
	
	/// <summary>
	/// Starts the offer wall for the current user id as a string, puts a shadow at x = 1000 just in
	/// front of the page, and lets the coroutine release the touch block and the shadow.
	/// </summary>
	public void OnClick_FreeCoin()
	{
		int userID = GalrarexHub.HubGetUniqueUserID();
		string tmpStr = userID.ToString();
		OfferwallSampleScripts.offerwallPlugin.initialize(tmpStr, false, OfferwallSampleScripts.offerwallCallback);
		OfferwallSampleScripts.offerwallPlugin.show();

		Vector3		pos = new Vector3(1000, 0, gameObject.transform.position.z - 50);
		
		int key = BackgroundShadowManager.instance.ShowShadowAccquire(pos);
		
		StartCoroutine_Auto(OnClick_FreeCoin_(key));
		
	}
	
	private IEnumerator OnClick_FreeCoin_(int key)
	{		
		int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();
		
		// Touch input stays blocked for a fixed 4 seconds, whatever the offer wall does.
		yield return new WaitForSeconds(4);
		
		InputDataManagerReal.instance.UnBlockInput(Block_key);
		
		BackgroundShadowManager.instance.DestroyShadow(key);
	}
	

	/// <summary>
	/// Appends a name suffix for tree ids 4000 to 4024 to a fixed prefix. Any other id returns the
	/// prefix alone.
	/// </summary>
	string GetAchievementIdFromItemiid(int iid)
	{
		string achiIDHead = "com.galrarex.magictree.normal.freefull.apple.global.ios.universal.";
		string achiIDBody = string.Empty;

		if (iid == 4000)
		{
			achiIDBody = "chocofudge" ;
		}
		else if (iid == 4001)
		{
			achiIDBody = "lovely" ;
		}
		else if (iid == 4002)
		{
			achiIDBody = "icecream" ;
		}
		else if (iid == 4003)
		{
			achiIDBody = "lollipop" ;
		}
		else if (iid == 4004)
		{
			achiIDBody = "spiral" ;
		}
		else if (iid == 4005)
		{
			achiIDBody = "vase" ;
		}
		else if (iid == 4006)
		{
			achiIDBody = "twinklebell" ;
		}
		else if (iid == 4007)
		{
			achiIDBody = "snowflake" ;
		}
		else if (iid == 4008)
		{
			achiIDBody = "christmas" ;
		}
		else if (iid == 4009)
		{
			achiIDBody = "butterfly" ;
		}
		else if (iid == 4010)
		{
			achiIDBody = "skull" ;
		}
		else if (iid == 4011)
		{
			achiIDBody = "fairy" ;
		}
		else if (iid == 4012)
		{
			achiIDBody = "wand" ;
		}
		else if (iid == 4013)
		{
			achiIDBody = "angel" ;
		}
		else if (iid == 4014)
		{
			achiIDBody = "devil" ;
		}
		else if (iid == 4015)
		{
			achiIDBody = "red" ;
		}
		else if (iid == 4016)
		{
			achiIDBody = "yellow" ;
		}
		else if (iid == 4017)
		{
			achiIDBody = "tropical" ;
		}
		else if (iid == 4018)
		{
			achiIDBody = "sunflower" ;
		}
		else if (iid == 4019)
		{
			achiIDBody = "sweet" ;
		}
		else if (iid == 4020)
		{
			achiIDBody = "mandrake" ;
		}
		else if (iid == 4021)
		{
			achiIDBody = "jewelry" ;
		}
		else if (iid == 4022)
		{
			achiIDBody = "lightning" ;
		}
		else if (iid == 4023)
		{
			achiIDBody = "volcano" ;
		}
		else if (iid == 4024)
		{
			achiIDBody = "sky" ;
		}
		
		return achiIDHead + achiIDBody;

	}
	
	public void OnClick_GalrarexBanner()
	{
		GalrarexHub.DeviceOpentheSafari("http://m.gamestudio.example");
	}

	/// <summary>
	/// Asks for confirmation before the market opens; the yes delegate goes through the IUIObject
	/// overload to the parameterless one.
	/// </summary>
	public void GoBuyMagicCube ()
	{
		ConfirmController _confirm = ConfirmWidgetManager.instance.ShowConfirm ("Confirm_Ok");
		_confirm.SetMsg (LanguagePack.Lang.MsgString (49), LanguagePack.Lang.MsgString (179));
		_confirm.SetDelegate_yes(GoBuyMagicCube_);


	}

	private void	GoBuyMagicCube_(IUIObject obj)
	{
		GoBuyMagicCube_ ();
	}

	/// <summary>
	/// Opens the special market category on the cube item and waits for the confirm to close.
	/// </summary>
	public void GoBuyMagicCube_ ()
	{
		EventBroadCaster.instance.RefMainUI.OpenMarket_WaitCloseConfirm (MarketCategory.Special, MagicCube);
	}


}
