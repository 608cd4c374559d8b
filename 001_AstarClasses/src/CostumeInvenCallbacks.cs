/*
 * Runs a costume inventory page. On open it sorts the player's costume items into four category
 * lists (body, hat, acc1, acc2), marks the equipped item of each slot, and fills a pooled scroll
 * list for the selected tab. Clicking a row tries the item on a preview avatar and updates the
 * selected avatar data and the slot labels. On close, if the preview's config differs from the
 * main avatar's, the new look is sent to the server and applied before the pooled rows are
 * released. Gift and sell first push any pending avatar change and then open confirm dialogs. Most
 * steps take an input-block key and release it when done.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

using C5;
using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

using C5;
using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

using C5;
using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

using C5;



public class CostumeInvenCallbacks : MonoBehaviour
{
    private AvatarObject mainAvatar;
    private ContainerPool CostumeBagConPool;
    public UIButton FreeCoinBtn;
    public GameObject emptySentence;

    public ClothTabPreviewAvatar avatar;
    public UIScrollList mainScrollList;
    public UILabelItemLinker BodyEquip;
    public UILabelItemLinker HatEquip;
    public UILabelItemLinker Acc1Equip;
    public UILabelItemLinker Acc2Equip;
    /// <summary>
    /// Name of the tab whose items RefreshScroll_coroutine shows. It starts as "body" in Awake and
    /// is set by the four Cloth_ tab handlers; it is compared against the same category strings
    /// that Initialize takes from prefab names.
    /// </summary>
    private string lastClothTab;	

    /// <summary>
    /// Per-category lists filled by Initialize from the second token of each item's prefab name.
    /// They are cleared on every open, so they hold only the inventory read during the last
    /// Initialize.
    /// </summary>
    private List<GeneralItem> bodyItem;
    private List<GeneralItem> hatItem;
    private List<GeneralItem> acc1Item;
    private List<GeneralItem> acc2Item;

    /// <summary>
    /// Set once an Escape key-up has been handled and cleared on key-down. OnGUI can run several
    /// times per frame, so without this flag one press could close twice.
    /// </summary>
    private bool keyUp = false;

    /// <summary>
    /// Maps an item iid to the row showing it, so RefreshContainer can update or remove one row. It
    /// is cleared at the start of every tab refresh, so only rows of the current tab are in it.
    /// </summary>
    private Dictionary<int, UIListItemContainer> containerMap;

    /// <summary>
    /// The item argument is unused. Each call takes a fresh container from the pool, and CloseWait
    /// returns them all at once with ReleaseAll.
    /// </summary>
    private UIListItemContainer MakeContainer(GeneralItem item)
    {
        return CostumeBagConPool.Accquire().GetComponent<UIListItemContainer>();
    }
      
    private EzPageLoader ezPageLoader;
    /// <summary>
    /// Called by the page loader when the page opens. The input-block key taken here is handed to
    /// Initialize, which releases it once the inventory is loaded and the first refresh has
    /// started.
    /// </summary>
    public void EzLoaderOpen(EzPageLoader loader)
    {     
        ezPageLoader = loader;

        mainAvatar = CharacterMoveHandler.instance.avatarController.avatarObject;
        avatar.TakeIt();

        CostumeBagConPool = ScrollContainerPools.instance.GetPool("CostumeBagConPool");
        
        // The free-coin button is shown only for these two market names, and only when the hub's
        // lock flag is off.
        if ((DRATADEXHubAndroid.MARKET_NAME.Equals("google.global") || DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) && !GalrarexHub.adTapjoySwitchLock )
        {
            FreeCoinBtn.gameObject.SetActiveRecursively(true);
        }
        else
        {
            FreeCoinBtn.gameObject.SetActiveRecursively(false);
        }
        
        int key = InputDataManagerReal.instance.BlockInput();

        BackgroundShadowManager.instance.ShowShadowTag(gameObject.transform);

        // Stopping by name before starting means a reopen restarts the wait instead of running two
        // copies.
        StopCoroutine("WaitingOpenPage");
        StartCoroutine("WaitingOpenPage");

        StartCoroutine_Auto(Initialize(key));
    }

    /// <summary>
    /// Polls every frame until the page's y position is exactly 0. Then, unless a tutorial is
    /// running, it calls the hub script's hidden setter with false.
    /// </summary>
    IEnumerator WaitingOpenPage()
    {
        while (gameObject.transform.position.y != 0)
            yield return 0;
        
        if (TutorialSequenceManager.instance.IsActive == false)
            DRATADEXMopubScript.DeviceMoPubIsHidden(false);
    }
    private void OnGUI()
	{
        // A key-down clears keyUp, so the next key-up is handled once.
        if (Input.GetKeyDown (KeyCode.Escape))
        {
			keyUp = false;
            return;
        }

		if (Input.GetKeyUp (KeyCode.Escape)) {
			if(keyUp)
				return;

			keyUp = true;

			if(InputDataManagerReal.instance.IsBlocked)
				return;

            // While a confirm dialog is open, Back closes the dialog instead of the page, except
            // for error messages, which stay up. The level-up panel's name is read before
            // ProcessCloseConfirm so that OnLevelUp can be called after a level-up bonus dialog is
            // dismissed.
            if (ConfirmWidgetManager.instance.IsShowing)
            {
                if (ConfirmWidgetManager.instance.IsErrorMsg)
                    return;

                Debug.LogWarning("!!!! Close dialog by costume UI");

                bool isLevelup = false;
                if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
                    isLevelup = true;
                Debug.LogWarning("!!!! isLevelup : " + isLevelup);

                ConfirmWidgetManager.instance.ProcessCloseConfirm(null);

                if (isLevelup)
                    EventSequenceManager.instance.OnLevelUp();
            }
            else
            {
                Debug.LogWarning("!!!! Close costume UI by back key");

                // Any running tutorial is stopped before the page closes.
                if (TutorialSequenceManager.instance.IsActive == true)
                    TutorialSequenceManager.instance.StopTutorial(true);

                OnClick_Close();
            }
		}
	}

    private bool Isclosed;
    /// <summary>
    /// StopAllCoroutines cancels pending refreshes, motions and waits on this component. Isclosed
    /// stays false until CloseWait finishes, and UseConfirm_ polls it.
    /// </summary>
    public void OnClick_Close()
    {    
        StopAllCoroutines();

        Isclosed = false;
        StartCoroutine_Auto(CloseWait());        
    }

    /// <summary>
    /// The server round trip runs only when the preview's config string differs from the main
    /// avatar's. The reply is polled each frame until packetBundle is set, and SetSync is called
    /// only after that.
    /// </summary>
    IEnumerator CloseWait()
    {
        int key = InputDataManagerReal.instance.BlockInput();


        string equipConfig = avatar.previewAvatar.GetConfig();
        if (mainAvatar.GetConfig() != equipConfig)
        {
            // Synchronize AvatarDataStore by setting avatar
            mainAvatar.SetAvatarForcedDontRefresh(equipConfig);

            // The four slot items are passed to the store before the request, so SelectedAvatar is
            // sent together with the equipped state.
            AvatarDataStore.SetDirtySync(BodyEquip.Item, HatEquip.Item, Acc1Equip.Item, Acc2Equip.Item);

            ServerReply reply = RequestInterface.Req_SetAvatar(AvatarDataStore.SelectedAvatar);
            while (reply.packetBundle == null)
            {
                yield return 0;
            }

            AvatarDataStore.SetSync();

          
            // Refresh avatar
            AvatarController ac = CharacterMoveHandler.instance.avatarController;
            // The main avatar is given the new config without a refresh first; the controller is
            // refreshed only after the server confirms.
            ac.SetFuckingWaitRefreshAvatar();
            ac.RefreshMotion();

        }

        // Teardown order: release the preview avatar, clear the list, return the pooled rows,
        // remove the shadow, close the page, and finally unblock input.
        avatar.ThrowAway();

        mainScrollList.ClearList_blindfly();
        CostumeBagConPool.ReleaseAll();

        BackgroundShadowManager.instance.DestroyShadow();
     
        ezPageLoader.Close();

        InputDataManagerReal.instance.UnBlockInput(key);

        Isclosed = true;
    }

    /// <summary>
    /// Returns null when SetDirtySync reports false, and no request is sent then. Otherwise it
    /// returns the set-avatar reply, which callers poll until packetBundle is set before they call
    /// SetSync.
    /// </summary>
    private ServerReply SyncServerAvatarInfo()
    {
        bool a = AvatarDataStore.SetDirtySync(BodyEquip.Item, HatEquip.Item, Acc1Equip.Item, Acc2Equip.Item);
		if(!a)
            return null;

        ServerReply reply = RequestInterface.Req_SetAvatar(AvatarDataStore.SelectedAvatar);
        return reply;
    }

    // Use this for initialization
    private void Awake()
    {      
        lastClothTab = "body";

        bodyItem = new List<GeneralItem>(); 
        hatItem = new List<GeneralItem>();
        acc1Item = new List<GeneralItem>();
        acc2Item = new List<GeneralItem>(); 
        containerMap = new Dictionary<int, UIListItemContainer>();
    }

    /// <summary>
    /// Waits until the village initializer exists and reports Complete before it reads the
    /// inventory.
    /// </summary>
    IEnumerator Initialize(int block_key)
    {
        bodyItem.Clear();
        hatItem.Clear();
        acc1Item.Clear();
        acc2Item.Clear();

        while (VillageInitializer.instance == null)
            yield return 0;
        while (VillageInitializer.instance.Complete == false)
            yield return 0;

        InvItem[] costumeList = InvenInterface.GetCostumeList();

        GeneralItem item_acc1 = null;
        GeneralItem item_acc2 = null;
        GeneralItem item_body = null;
        GeneralItem item_hat = null;

        AvatarData avat = AvatarDataStore.SelectedAvatar;

        foreach (InvItem invitem in costumeList)
        {
            // Empty inventory slots and entries without an item are skipped.
            if (invitem == null || invitem.item == null)
                continue;

            // Hardcoded invisible body for men and woman
            if (invitem.iid == 7058 || invitem.iid == 7049)
                continue;

            string name = invitem.item.database("PrefabName");
            // The category is the second token after splitting on '_' and '-'. For example
            // "male_hat-0" gives male, hat, 0, so cat is "hat". Every PrefabName needs at least
            // one separator, or splited[1] is out of range.
            string[] splited = name.Split(new char[2] { '_', '-' });
            string cat = splited[1];

            int gen = int.Parse(invitem.item.database("Gender"));

            GeneralItem item = invitem.item;
            // budget is the owned count; RefreshScroll_coroutine hides rows whose budget is 0, and
            // RefreshContainer removes them.
            item.space = InvSpace.Costume;
            item.budget = invitem.budget;

            if (cat == "body")
                bodyItem.Add(item);
            if (cat == "hat")
                hatItem.Add(item);
            if (cat == "acc1")
                acc1Item.Add(item);
            if (cat == "acc2")
                acc2Item.Add(item);

            // Each of the avatar's four equipped ids is matched against every item, so a slot
            // stays null when its id is not in the inventory.
            if (invitem.iid == avat.acc1)
                item_acc1 = item;
            if (invitem.iid == avat.acc2)
                item_acc2 = item;
            if (invitem.iid == avat.body)
                item_body = item;
            if (invitem.iid == avat.hat)
                item_hat = item;
        }

        // Equip init
        Acc1Equip.SetItem(item_acc1);
        Acc2Equip.SetItem(item_acc2);
        BodyEquip.SetItem(item_body);
        HatEquip.SetItem(item_hat);

        // The open-time block is released before the first refresh, which takes its own key.
        InputDataManagerReal.instance.UnBlockInput(block_key);

        RefreshScroll_();
    }

    public void Cloth_bodyTab()
    {
        lastClothTab = "body";
        RefreshScroll_();
    }

    public void Cloth_hatTab()
    {
        lastClothTab = "hat";
        RefreshScroll_();
    }

    public void Cloth_acc1Tab()
    {
        lastClothTab = "acc1";
        RefreshScroll_();
    }

    public void Cloth_acc2Tab()
    {
        lastClothTab = "acc2";
        RefreshScroll_();
    }

    /// <summary>
    /// Stopping by name before starting keeps one fill running. A tab switch during a fill cancels
    /// the old one, which then never reaches its own UnBlockInput.
    /// </summary>
    private void RefreshScroll_()
    {
        StopCoroutine("RefreshScroll_coroutine");

        StartCoroutine("RefreshScroll_coroutine");
    }


    /// <summary>
    /// Adds one row per frame and holds an input block until every row is in.
    /// </summary>
    IEnumerator RefreshScroll_coroutine()
    {
        int block_key = InputDataManagerReal.instance.BlockInput();

        containerMap.Clear();
        mainScrollList.ClearList(false);

        mainScrollList.ScrollPosition = 0;

        GeneralItem[] items = null;

        if (lastClothTab == "body")
            items = bodyItem.ToArray();

        if (lastClothTab == "hat")
            items = hatItem.ToArray();

        if (lastClothTab == "acc1")
            items = acc1Item.ToArray();

        if (lastClothTab == "acc2")
            items = acc2Item.ToArray();

        // The empty-sentence object's layer is 8 when the tab has no items and 0 otherwise. A tab
        // whose items all have budget 0 still counts as non-empty here.
        if (items.Length == 0)
            emptySentence.layer = 8;
        else
            emptySentence.layer = 0;

        foreach (GeneralItem item in items)
        {
            if (item == null)
                continue;

            // 0개인 경우는 디스플레이 하지 않는다
            if (item.budget == 0)
                continue;
            Debug.LogWarning("RefreshScroll_coroutine Item Budget : " + item.budget);
            UIListItemContainer con = MakeContainer(item);

            if (con == null)
                continue;
						
            CaseController controller = con.GetComponent<CaseController>();

            if (controller == null)
                continue;

            // Dictionary.Add throws on a duplicate key, so each iid must appear at most once in a
            // tab's list.
            containerMap.Add(item.iid, con);

            controller.SetItem(item);
            // Every row routes its four buttons to this component. Each handler reads the
            // GeneralItem back from the button's data.
            controller.SetDelegate_main(Main_Clicked);
            controller.SetDelegate_wish(Wish_Clicked);
            controller.SetDelegate_gift(Gift_Clicked);
            controller.SetDelegate_sell(Sell_Clicked);

            con.ScanChildren();

            mainScrollList.AddItem(con);

            yield return 0;
        }

        foreach (int test in containerMap.Keys)
        {
            Debug.LogWarning("refresh map : " + test);
        }

        InputDataManagerReal.instance.UnBlockInput(block_key);
    }

    /// <summary>
    /// iid of the last item tried on through Main_Clicked. Clicking it again is ignored; the
    /// UnEquip methods reset it to 0 when they remove that item.
    /// </summary>
    private int lastEquipIID = 0;

    /// <summary>
    /// Ignored while input is blocked, while the preview is loading, when the item's gender differs
    /// from the selected avatar, or when the item is already the last try-on or the slot's current
    /// item.
    /// </summary>
    private void Main_Clicked(IUIObject obj)
    {
        Debug.LogWarning("MainClicked___1");
        if (InputDataManagerReal.instance.IsBlocked)
            return;
        Debug.LogWarning("MainClicked___2");
        if (avatar.previewAvatar.Loading)
            return;
        Debug.LogWarning("MainClicked___3");
        UIButton itemBtn = (UIButton)obj;
        GeneralItem item = (GeneralItem)itemBtn.Data;

        // The gender is different
        if (AvatarDataStore.SelectedAvatar.gender != (Gender)int.Parse(item.database("Gender")))
            return;
        Debug.LogWarning("MainClicked___4");
        if (lastEquipIID == item.iid)
            return;
        Debug.LogWarning("MainClicked___5");

        string prefabName = item.database("PrefabName");

        Debug.Log("Main Clicked " + item.iid);
        StopCoroutine("ClothMotion");


        // Slots are matched by substring of the prefab name. When no body is equipped, clicking
        // either skipped body id does nothing.
        if (prefabName.Contains("body"))
        {
            if (BodyEquip.Item == null)
            {
                if (item.iid == 7058 || item.iid == 7049)
                    return;
            }
            if (BodyEquip.Item == item)
                return;
        }

        if (prefabName.Contains("hat"))
            if (HatEquip.Item == item)
                return;

        if (prefabName.Contains("acc1"))
            if (Acc1Equip.Item == item)
                return;

        if (prefabName.Contains("acc2"))
            if (Acc2Equip.Item == item)
                return;

        // The key goes into a field, and ClothMotion releases it after the motion starts. A later
        // click overwrites it.
        goodkey = InputDataManagerReal.instance.BlockInput();

        avatar.previewAvatar.ChangePart(prefabName);
        avatar.previewAvatar.RefreshParts(true);

        lastEquipIID = item.iid;

        if (prefabName.Contains("body"))
        {
            AvatarDataStore.SelectedAvatar.body = item.iid;

            // RefreshContainer runs with the old slot item before SetItem and with the new one
            // after, so both rows are redrawn. For the two skipped body ids the slot becomes null,
            // and the second call returns early.
            RefreshContainer(BodyEquip.Item);
            if (item.iid != 7058 && item.iid != 7049)
            {
                BodyEquip.SetItem(item);
            }
            else
            {
                BodyEquip.SetItem(null);
            }
            RefreshContainer(BodyEquip.Item);

            StartCoroutine_Auto(ClothMotion(avatar.previewAvatar, AvatarMotion.MotionType.Event_ShopBody));
        }
        if (prefabName.Contains("hat"))
        {
            AvatarDataStore.SelectedAvatar.hat = item.iid;

            RefreshContainer(HatEquip.Item);
            HatEquip.SetItem(item);
            RefreshContainer(HatEquip.Item);
            StartCoroutine_Auto(ClothMotion(avatar.previewAvatar, AvatarMotion.MotionType.Event_ShopHat));
        }
        if (prefabName.Contains("acc1"))
        {
            AvatarDataStore.SelectedAvatar.acc1 = item.iid;

            RefreshContainer(Acc1Equip.Item);
            Acc1Equip.SetItem(item);
            RefreshContainer(Acc1Equip.Item);
            StartCoroutine_Auto(ClothMotion(avatar.previewAvatar, AvatarMotion.MotionType.Event_ShopAcc1));
        }
        if (prefabName.Contains("acc2"))
        {
            AvatarDataStore.SelectedAvatar.acc2 = item.iid;

            RefreshContainer(Acc2Equip.Item);
            Acc2Equip.SetItem(item);
            RefreshContainer(Acc2Equip.Item);
            StartCoroutine_Auto(ClothMotion(avatar.previewAvatar, AvatarMotion.MotionType.Event_ShopAcc2));
        }
    }

    private int goodkey;
    /// <summary>
    /// Waits until the avatar finishes loading plus one frame. Then it broadcasts Stand followed by
    /// the slot motion and releases goodkey.
    /// </summary>
    IEnumerator ClothMotion(AvatarObject avatarObject, AvatarMotion.MotionType motionType)
    {
        while (avatarObject.Loading)
            yield return 0;

        yield return 0;

        avatarObject.BroadcastMessage("StartMotion", AvatarMotion.MotionType.Stand);
        avatarObject.BroadcastMessage("StartMotion", motionType);

        InputDataManagerReal.instance.UnBlockInput(goodkey);
    }

    /// <summary>
    /// Only logs the item id.
    /// </summary>
    private void Wish_Clicked(IUIObject obj)
    {
        UIButton itemBtn = (UIButton)obj;
        GeneralItem item = (GeneralItem)itemBtn.Data;

        Debug.Log("Wish Clicked " + item.iid);
    }

    private void Gift_Clicked(IUIObject obj)
    {
        StartCoroutine_Auto(Gift_Clicked_(obj));
    }
    /// <summary>
    /// Pending avatar changes are pushed to the server before the gift dialog opens, and input
    /// stays blocked until then.
    /// </summary>
    IEnumerator Gift_Clicked_(IUIObject obj)
    {
        int key = InputDataManagerReal.instance.BlockInput();

        UIButton itemBtn = (UIButton)obj;
        GeneralItem item = (GeneralItem)itemBtn.Data;

        Debug.Log("Gift Clicked " + item.iid);

        ServerReply syncReply = SyncServerAvatarInfo();
        if (syncReply != null)
        {
            while (syncReply.packetBundle == null)
            {
                yield return 0;
            }
            AvatarDataStore.SetSync();
        }

        ConfirmController controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Gift");
        controller.SetDelegate_yes(UseConfirm);
        controller.SetItem(item);

        InputDataManagerReal.instance.UnBlockInput(key);
    }

    /// <summary>
    /// OnClick_Close runs first because it calls StopAllCoroutines; UseConfirm_ is started
    /// afterward so it is not cancelled.
    /// </summary>
    private void UseConfirm(IUIObject obj)
    {
        UIButton itemBtn = (UIButton)obj;
        GeneralItem item = (GeneralItem)itemBtn.Data;

        OnClick_Close();

        StartCoroutine("UseConfirm_", item);
    }

    /// <summary>
    /// Polls until CloseWait sets Isclosed. Then it finds the main UI callbacks object and calls
    /// OnClick_Msg with the item and 0.
    /// </summary>
    IEnumerator UseConfirm_(GeneralItem item)
    {
        while (Isclosed == false)
        {
            Debug.Log("Isclosed");
            yield return 0;
        }

        GameObject go_Callbacks = GameObject.Find("_Main_Callbacks");
        VillageMainUICallbacks villageMainUi = go_Callbacks.GetComponent<VillageMainUICallbacks>();

        villageMainUi.OnClick_Msg(item, 0);
    }

    private void Sell_Clicked(IUIObject obj)
    {
        StartCoroutine_Auto(Sell_Clicked_(obj));
    }
    /// <summary>
    /// Same sync-then-dialog sequence as the gift flow, but with the sell dialog and Sell_Confirm
    /// as its yes handler.
    /// </summary>
    IEnumerator Sell_Clicked_(IUIObject obj)
    {
        int key = InputDataManagerReal.instance.BlockInput();


        UIButton itemBtn = (UIButton)obj;
        GeneralItem item = (GeneralItem)itemBtn.Data;

        Debug.Log("Sell Clicked " + item.iid);

        ServerReply syncReply = SyncServerAvatarInfo();
        if (syncReply != null)
        {
            while (syncReply.packetBundle == null)
            {
                yield return 0;
            }
            AvatarDataStore.SetSync();
        }

        ConfirmController controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Sell");
        controller.SetItem(item);
        controller.SetDelegate_yes(Sell_Confirm);

        InputDataManagerReal.instance.UnBlockInput(key);
    }

    private void Sell_Confirm(IUIObject obj)
    {
        // The yes button here is a UIBtnChangePanel, and its data field carries the item.
        UIBtnChangePanel btn = (UIBtnChangePanel)obj;
        GeneralItem item = (GeneralItem)btn.data;

        StartCoroutine_Auto(Sell_Confirm_(item));
    }
    IEnumerator Sell_Confirm_(GeneralItem item)
    {
        int key = InputDataManagerReal.instance.BlockInput();



        // A null reply means no request was made; the block is released and the coroutine ends.
        ServerReply reply = InvenInterface.SellClothItem(item.iid, item.sellCount);

        if (reply == null)
        {
            InputDataManagerReal.instance.UnBlockInput(key);
            yield break;
        }
        while (reply.packetBundle == null)
        {
            yield return 0;
        }

        Debug.Log("Sell Complete");
        // The item's count becomes the server's returned count, and RefreshContainer then redraws
        // the row or removes it at 0.
        item.budget = reply.packetBundle.item.ct;
        RefreshContainer(item);

        InputDataManagerReal.instance.UnBlockInput(key);
    }

    /// <summary>
    /// Null items and items with no row in the current tab are ignored. With budget 0 the row
    /// leaves both the scroll list and containerMap; otherwise the row's controller is given the
    /// item again to redraw.
    /// </summary>
    private void RefreshContainer(GeneralItem item)
    {
        if (item == null)
            return;

        foreach (int test in containerMap.Keys)
        {
            Debug.LogWarning("map : " + test);
        }
        Debug.LogWarning("RefreshContainer : " + item.name + "   " + item.iid);
        if (!containerMap.ContainsKey(item.iid))
            return;

        Debug.LogWarning("RefreshContainer : ItemBudget " + item.budget);
        if (item.budget == 0)
        {
            //  로컬에 삭제한다
            mainScrollList.RemoveItem(containerMap[item.iid], false);
            Debug.LogWarning("RefreshContainer : Remove " + item.iid);
            // Container map에서 Remove한다
            containerMap.Remove(item.iid);
        }
        else
        {
            CaseController c_ = containerMap[item.iid].GetComponent<CaseController>();

            Debug.LogWarning("RefreshContainer : SetItem " + item.iid);
            c_.SetItem(item);
        }
    }

    /// <summary>
    /// Same as the item overload, but it looks the row up by iid and uses the item already stored
    /// on its controller.
    /// </summary>
    private void RefreshContainer(int iid)
    {
        if (!containerMap.ContainsKey(iid))
            return;

        CaseController c_ = containerMap[iid].GetComponent<CaseController>();
        GeneralItem item = c_.Item;

        foreach (int test in containerMap.Keys)
        {
            Debug.LogWarning("map : " + test);
        }
        Debug.LogWarning("RefreshContainer : " + item.name + "   " + item.iid);

        if (item.budget == 0)
        {
            //  로컬에 삭제한다
            mainScrollList.RemoveItem(containerMap[iid], false);
            Debug.LogWarning("RefreshContainer : Remove " + item.iid);
            // Container map에서 Remove한다
            containerMap.Remove(iid);
        }
        else
        {
            c_.SetItem(item);
            Debug.LogWarning("RefreshContainer : SetItem " + item.iid);
        }
    }

    /// <summary>
    /// The main callbacks object is looked up before this page closes, then the market opens.
    /// </summary>
    public void OnClick_GoMarket()
    {
        GameObject go_Callbacks = GameObject.Find("_Main_Callbacks");
        VillageMainUICallbacks villageMainUi = go_Callbacks.GetComponent<VillageMainUICallbacks>();

        OnClick_Close();
        villageMainUi.OnClick_Market();
    }

    /// <summary>
    /// The hub's unique user id, as a string, initialises the offerwall plugin before it is shown.
    /// A shadow is placed at x 1000 and 50 units lower in z than this page.
    /// </summary>
    public void OnClick_FreeCoin()
    {
        // 공짜코인 받기..
        int userNo = GalrarexHub.HubGetUniqueUserID();

        string tmp = userNo.ToString();
        OfferwallSampleScripts.offerwallPlugin.initialize(tmp,false,OfferwallSampleScripts.offerwallCallback);
        OfferwallSampleScripts.offerwallPlugin.show();
   
        // Adscreen 표시
        Vector3 pos = new Vector3(1000, 0, gameObject.transform.position.z - 50);

        int key = BackgroundShadowManager.instance.ShowShadowAccquire(pos);       
            
        StartCoroutine_Auto(OnClick_FreeCoin_(key));  
    }
    /// <summary>
    /// Blocks touch input only, for four seconds, then releases it and removes the shadow by the
    /// key it was given.
    /// </summary>
    IEnumerator OnClick_FreeCoin_(int key)
    {
        
        int Block_key = InputDataManagerReal.instance.OnlyTouchBlockInput();

        yield return new WaitForSeconds(4f);  

        InputDataManagerReal.instance.UnBlockInput(Block_key);

        BackgroundShadowManager.instance.DestroyShadow(key);        
    }

    #region "UnEquip"
    /// <summary>
    /// Each UnEquip follows the same steps: reset lastEquipIID if it matches, clear the avatar
    /// field, redraw the row, load the gender-prefixed default part (for example "male_hat-0"),
    /// clear the slot label and play the slot motion.
    /// </summary>
    public void UnEquip_hat()
    {
        if (HatEquip.Item == null)
            return;

        if (lastEquipIID == HatEquip.Item.iid)
            lastEquipIID = 0;

        AvatarDataStore.SelectedAvatar.hat = 0;

        RefreshContainer(HatEquip.Item);
        
        string prefabName = "female_";
        if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
            prefabName = "male_";
        prefabName += "hat-0";

        avatar.previewAvatar.ChangePart(prefabName);
        avatar.previewAvatar.RefreshParts(true);

        HatEquip.SetItem(null);

        StartCoroutine_Auto(ClothMotion(avatar.previewAvatar,AvatarMotion.MotionType.Event_ShopHat));
    }

    public void UnEquip_body()
    {
        if (BodyEquip.Item == null)
            return;

        if (lastEquipIID == BodyEquip.Item.iid)
            lastEquipIID = 0;

        // The body field is never cleared to 0. It gets 7049 for male and 7058 for female, the
        // same two ids Initialize skips, and the preview loads "body-1". This method also plays
        // the Event_ShopHat motion.
        AvatarDataStore.SelectedAvatar.body = (AvatarDataStore.SelectedAvatar.gender == Gender.Male) ? 7049 : 7058;

        RefreshContainer(BodyEquip.Item);

        string prefabName = "female_";
        if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
            prefabName = "male_";
        prefabName += "body-1";

        avatar.previewAvatar.ChangePart(prefabName);
        avatar.previewAvatar.RefreshParts(true);

        BodyEquip.SetItem(null);

        StartCoroutine_Auto(ClothMotion(avatar.previewAvatar, AvatarMotion.MotionType.Event_ShopHat));
    }

    public void UnEquip_acc1()
    {
        if (Acc1Equip.Item == null)
            return;

        if (lastEquipIID == Acc1Equip.Item.iid)
            lastEquipIID = 0;
        
        AvatarDataStore.SelectedAvatar.acc1 = 0;

        RefreshContainer(Acc1Equip.Item);

        string prefabName = "female_";
        if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
            prefabName = "male_";
        prefabName += "acc1-0";

        avatar.previewAvatar.ChangePart(prefabName);
        avatar.previewAvatar.RefreshParts(true);

        Acc1Equip.SetItem(null);

        StartCoroutine_Auto(ClothMotion(avatar.previewAvatar, AvatarMotion.MotionType.Event_ShopAcc1));
    }

    public void UnEquip_acc2()
    {
        if (Acc2Equip.Item == null)
            return;

        if (lastEquipIID == Acc2Equip.Item.iid)
            lastEquipIID = 0;
        
        AvatarDataStore.SelectedAvatar.acc2 = 0;

        RefreshContainer(Acc2Equip.Item);

        string prefabName = "female_";
        if (AvatarDataStore.SelectedAvatar.gender == Gender.Male)
            prefabName = "male_";
        prefabName += "acc2-0";

        avatar.previewAvatar.ChangePart(prefabName);
        avatar.previewAvatar.RefreshParts(true);

        Acc2Equip.SetItem(null);

        StartCoroutine_Auto(ClothMotion(avatar.previewAvatar, AvatarMotion.MotionType.Event_ShopAcc2));
    }
    #endregion "UnEquip"

    /// <summary>
    /// Opens a fixed web address through the hub's browser call.
    /// </summary>
    public void OnClick_GalrarexBanner()
    {
        GalrarexHub.DeviceOpentheSafari("http://m.gamestudio.example");
    }

}
