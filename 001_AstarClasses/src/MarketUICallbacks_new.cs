/*
 * Drives a market panel: it fills scroll lists with item containers for the chosen category, wires
 * their buttons to purchase, unlock, wish and gift handlers, and sends confirmed actions to the
 * server or to the village. EzLoaderOpen picks the starting tab from loader data and tutorial
 * progress. RefreshScroll_ then restarts a coroutine that clears the lists and containerMap and
 * calls AddMainItem for each item to show. AddMainItem clones a template, toggles child widgets by
 * layer, writes texts and prices, and records the container by item id so later handlers can
 * update it. Button handlers read either an int id or a GeneralItem from the button data and open
 * a confirm dialog, whose yes callbacks start coroutines that poll for a server reply;
 * OnClick_Close stops pending work, empties the lists and closes the loader.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarketUICallbacks_new : MonoBehaviour
{

    /// <summary>
    /// Receives the MarketItemToVillage message when a placeable item is picked. EzLoaderOpen
    /// replaces the inspector value with the loader's handler, and when it is null the list is
    /// still cleared but nothing is sent and the page stays open.
    /// </summary>
    public GameObject handler;
    public VillageInitializer villageInitializer;
    public ConfirmWidgetManager confirmManager;

    /// <summary>
    /// Clothing subtabs; RefreshScroll_coroutine sets the matching one's Value to true when lastTab
    /// is Body, Hat, Acc1 or Acc2.
    /// </summary>
    public UIPanelTab body_tab;
    public UIPanelTab hat_tab;
    public UIPanelTab acc1_tab;
    public UIPanelTab acc2_tab;
    /// <summary>
    /// Overlays raised to layer 8 when a shop is not enabled and lowered to layer 0 at the start of
    /// each clothing refresh. Hat shares body_disable and Acc2 shares acc1_disable, while
    /// animal_disable is raised for the Animal tab when the farm is not enabled.
    /// </summary>
    public GameObject body_disable;
    public GameObject acc1_disable;
    public GameObject animal_disable;

    public WishListManager wishListManager;
    /// <summary>
    /// TakeIt is called on each clothing refresh and ThrowAway on close; its previewAvatar is the
    /// avatar that CostumeClicked dresses.
    /// </summary>
    public ClothTabPreviewAvatar clothAvatarPreview;

    public UIPanelManager tabManager;
    /// <summary>
    /// mainScrollList receives most containers, clothScrollList those whose raw MainType value is
    /// 9, and decoScrollList the Decoration and FunctionalityDeco entries built through
    /// CaseController.
    /// </summary>
    public UIScrollList mainScrollList;
    public UIScrollList clothScrollList;
    public UIScrollList decoScrollList;

    /// <summary>
    /// Templates that AddMainItem clones into the scroll lists, chosen by the item's MainType; for
    /// clothing the Gender field picks between ClothMCon and ClothFCon.
    /// </summary>
    public UIListItemContainer AnimalCon;
    public UIListItemContainer BuildingCon;
    public UIListItemContainer ClothFCon;
    public UIListItemContainer ClothMCon;
    public UIListItemContainer CropCon;
    public UIListItemContainer DecoCon;
    public UIListItemContainer FoodCon;
    public UIListItemContainer EtcCon;
    public UIListItemContainer TreeCon;
    public UIListItemContainer WishCon;

    /// <summary>
    /// Fetched by name in EzLoaderOpen and released as a whole in OnClick_Close.
    /// </summary>
    ContainerPool DecoConPool;

    public UIPanelManager tab_manager;

    /// <summary>
    /// Id of the last item whose base or unlock button was pressed; read back in the unlock confirm
    /// log messages.
    /// </summary>
    int lastClickedUID = 0;


    /// <summary>
    /// Maps an item id to its container in the current listing. AddMainItem fills it, UnlockWait
    /// and Confirm_Buy look containers up in it, and it is cleared whenever the lists are cleared,
    /// so Add never meets an id from a previous listing.
    /// </summary>
    Dictionary<int , IUIObject> containerMap;
    Dictionary<int , IUIObject> wishMap;
    EzPageLoader ezPageLoader;


    /// <summary>
    /// Current category and, for decorations, subcategory. Categories whose integer value is above
    /// 10 take the clothing path in RefreshScroll_coroutine, with lastClothTab as the PrefabName
    /// part to match.
    /// </summary>
    MarketCategory lastTab;
    MarketSubCategory lastSubTab;

    string lastClothTab;

    /// <summary>
    /// Runs when the page opens: takes the singletons and the loader's handler, resets the
    /// subcategory, chooses lastTab, then loads the wish list and starts the first refresh.
    /// </summary>
    public void EzLoaderOpen(EzPageLoader loader)
    {
        ezPageLoader = loader;

        villageInitializer = VillageInitializer.instance;
        confirmManager = ConfirmWidgetManager.instance;
        handler = loader.handler;

        lastSubTab = MarketSubCategory.None;

        // Loader data, when present, is the category to open; above 10 it also sets the clothing
        // filter string, so the refresh lists the matching subtab.
        if (loader.Data != null)
        {
            MarketCategory category = (MarketCategory)loader.Data;
            if ((int)category > 10)
            {
                lastTab = category;
                if (category == MarketCategory.Body) lastClothTab = @"body";
                if (category == MarketCategory.Hat) lastClothTab = @"hat";
                if (category == MarketCategory.Acc1) lastClothTab = @"acc1";
                if (category == MarketCategory.Acc2) lastClothTab = @"acc2";
            }
            else
            {
                lastTab = category;
            }
        }

        // Tutorial checks come after the loader data, so an active tutorial step overrides the
        // requested tab; RefreshScroll_coroutine checks the same steps to list a single item.
        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step1_3)
        {
            lastTab = MarketCategory.Crop;
        }

        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step2_3)
        {
            lastTab = MarketCategory.Tree;
        }

        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step3_3)
        {
            lastTab = MarketCategory.Special;
        }


        DecoConPool = ScrollContainerPools.instance.GetPool(@"DecoConPool");

        wishListManager.Initialize(BagsInventory.instance.WishList);
        RefreshScroll_();
    }

    /// <summary>
    /// Tears the page down. The tutorial is advanced first when it waits at Step3_5, then pooled
    /// and preview objects are released and coroutines stopped before the lists and containerMap
    /// are emptied, so no pending refresh adds containers after the clear.
    /// </summary>
    public void OnClick_Close()
    {
        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step3_5)
        {
            TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step3_5);
        }

        DecoConPool.ReleaseAll();
        clothAvatarPreview.ThrowAway();
        StopAllCoroutines();

        mainScrollList.ClearList(true);
        mainScrollList.ScrollPosition = 0;

        clothScrollList.ClearList(true);
        clothScrollList.ScrollPosition = 0;

        containerMap.Clear();
        ezPageLoader.Close();
    }

    /// <summary>
    /// Creates the id maps and sets the default tab state, the Special category with the body
    /// clothing filter, used until EzLoaderOpen or a tab handler changes it.
    /// </summary>
    void Awake() {
        containerMap = new Dictionary<int , IUIObject>();
        wishMap = new Dictionary<int, IUIObject>();

        lastTab = MarketCategory.Special;
        lastClothTab = @"body";
    }

    /// <summary>
    /// Parents an icon under the named child of root, placed slightly in front at z -1 and at half
    /// size. A missing child or a null icon leaves everything unchanged.
    /// </summary>
    void AddIcon ( GameObject root , string iconRootName , UIImageLabel icon )
    {
        Transform cObj = GameobjectPlaceUtil.FindChildRecursively(root.transform , iconRootName);
        if (cObj == null)
        {
            return;
        }

        if (icon != null)
        {
            icon.gameObject.transform.parent = cObj.gameObject.transform;
            icon.gameObject.transform.localPosition = new Vector3(0 , 0 , -1);
            icon.gameObject.transform.localScale = new Vector3(0.5f , 0.5f , 1.0f);
        }
    }

    /// <summary>
    /// Places the pooled icon in the container: the icon takes the IconPos1 marker's parent,
    /// position and scale, and the marker moves to layer 0. A copy is then made at IconPos2 on
    /// layer 0. Either step is skipped when its marker is absent or the icon is null.
    /// </summary>
    void MakeContainer ( UIListItemContainer con , UIImageLabel icon )
    {
        Transform cObj = GameobjectPlaceUtil.FindChildRecursively(con.gameObject.transform, "IconPos1");
        if (cObj != null && icon != null)
        {
            icon.gameObject.transform.parent = cObj.parent;
            icon.gameObject.transform.localPosition = cObj.localPosition;
            icon.gameObject.transform.localScale = cObj.localScale;
            cObj.gameObject.layer = 0;
        }

        cObj = GameobjectPlaceUtil.FindChildRecursively(con.gameObject.transform, "IconPos2");
        if (cObj != null && icon != null)
        {
            // IconPos2 gets a fresh instance because the single icon from the pool already sits at
            // IconPos1.
            GameObject go = (GameObject)Instantiate(icon.gameObject);
            go.transform.parent = cObj.parent;
            go.transform.localPosition = cObj.localPosition;
            go.transform.localScale = cObj.localScale;
            go.layer = 0;
        }
   }

    
    /// <summary>
    /// Builds one listing entry: picks a template by MainType, clones it into a scroll list, fills
    /// widgets by child name, wires buttons with the item id in their data and records the
    /// container in containerMap. Adding the same iid twice before a clear makes Dictionary.Add
    /// throw.
    /// </summary>
    void AddMainItem(MarketItem item)
    {
        // The GeneralItem is tagged with the Market space; the decoration branch is the one that
        // hands it on, to CaseController.
        GeneralItem gitem = MarketDataInterface.GetGeneralItem(item.iid);
        gitem.space = InvSpace.Market;
        GameObject cont = null;

        // A missing MainType key is only logged; the parse on the next line still runs.
        if (!item.database_.ContainsKey(@"MainType"))
        {
            Debug.LogWarning(@"MainType not exist : " + item.iid);
        }

        // Each case only chooses a template, except decorations, which are built on their own path
        // and return early.
        switch ((MainType)int.Parse(item.database(@"MainType")))
        {
            case MainType.Tree: 
                cont = TreeCon.gameObject; 
                break;
            case MainType.Crop: 
                cont = CropCon.gameObject; 
                break;
            case MainType.Animal: 
                cont = AnimalCon.gameObject; 
                break;
            case MainType.Cloth:
                if (int.Parse(item.database(@"Gender")) == 1) cont = ClothMCon.gameObject;
                else cont = ClothFCon.gameObject;
                break;
            // Decoration entries are driven by CaseController. The handlers registered here cast
            // the button data to GeneralItem, while the Main_ handlers wired further down cast it
            // to an int id.
            case MainType.Decoration:
            case MainType.FunctionalityDeco:
                cont = DecoCon.gameObject;
                UIListItemContainer NCon = (UIListItemContainer)decoScrollList.CreateItem(cont);
                // Keyed by the same iid as other entries so UnlockWait can find this container
                // after an unlock.
                containerMap.Add(gitem.iid, NCon);
                CaseController controller = NCon.GetComponent<CaseController>();
                controller.SetItem(gitem);
                controller.SetDelegate_main(BaseClicked_Deco);
                controller.SetDelegate_unlock(UnlockClicked);
                controller.SetDelegate_wish(WishClicked);
                controller.SetDelegate_gift(GiftClicked);
                return;
            case MainType.Food:
                cont = FoodCon.gameObject;
                break;
            case MainType.Building:
                cont = BuildingCon.gameObject;
                break;
            default : 
                cont = EtcCon.gameObject; 
                break;
        }


        UIListItemContainer Con = null;
        // The target list is chosen by comparing the raw MainType value with 9, separately from
        // the enum switch above.
        if (int.Parse(item.database(@"MainType")) == 9)
        {
            Con = (UIListItemContainer)clothScrollList.CreateItem(cont);
        }
        else
        {
            Con = (UIListItemContainer)mainScrollList.CreateItem(cont);
        }

        MakeContainer(Con , IconPool.instance.GetIcon(item.iid));

        int needStar = 0;
        int needFriend = 0;
        Debug.LogWarning(@"Add Item " + item.iid);

        // IsLocked fills needStar and needFriend; each positive value produces its explanation
        // line, otherwise the line is blanked. For example needStar 3 and needFriend 0 give "Need
        // more'3' Level" and two empty lines.
        if (ItemLimitRules.IsLocked(AccountDataStore.accountData, item, ref needStar, ref needFriend))
        {
            ShowWidget(Con.gameObject , @"Item_Data_UnLock");
            ShowWidget(Con.gameObject , @"Item_Data_NotBuy");

            if (needStar > 0)
            {
                SetText(Con.gameObject , @"UnLockExplain1" , @"Need more'" + needStar + @"' Level"); 
            }
            else
            {
                SetText(Con.gameObject , @"UnLockExplain1" , string.Empty); 
            }

            if (needFriend > 0)
            {
                SetText(Con.gameObject , @"UnLockExplain2" , @"Require more'" + needFriend + @"' Friends"); 
            }
            else
            {
                SetText(Con.gameObject , @"UnLockExplain2" , string.Empty); 
            }
            
            SetText(Con.gameObject , @"UnLockExplain3" , string.Empty); 
        }
        else if (item.type == MainType.Tool && BagsInventory.instance.IsPurchased(item.iid))
        {
            // Purchased tools show the purchased marker, hidden instead during tutorial Step3_3;
            // purchased buildings show it in the next branch.
            Debug.LogWarning(@"Item : " + item.name + @" Purchased");
            if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step3_3)
            {
                HideWidget(Con.gameObject , @"Item_Data_Purchased");
            }
            else
            {
                ShowWidget(Con.gameObject , @"Item_Data_Purchased");
            }
        }
        else if (item.type == MainType.Building && BagsInventory.instance.IsPurchased(item.iid))
        {
            ShowWidget(Con.gameObject , @"Item_Data_Purchased");
        }

        Debug.LogWarning(@"asfasdf");

        // The lock test is repeated so wish and gift buttons appear only on unlocked entries, each
        // also gated by its own flag on the item.
        if ( ! ItemLimitRules.IsLocked(AccountDataStore.accountData, item, ref needStar, ref needFriend)  )
        {
            if (item.wishAvailable == WishAvailable.Enable)
            {
                ShowWidget(Con.gameObject , @"Market_Wish_Btn");
            }

            if (item.giftAvailable == GiftAvailable.Enable)
            {
                ShowWidget(Con.gameObject , @"Market_Gift_Btn");
            }

        }

        // Star dust pricing hides the gold widget here; the price is written again further down
        // with its affordability colour.
        if (item.purchaseType == PurchaseType.StarDust)
        {
            HideWidget(Con.gameObject , @"Gold");
            ShowWidget(Con.gameObject , @"Market_Price_StarDust");
            SetText(Con.gameObject , @"StarDust" , string.Empty + item.paybudget);
        }
        
        SetText(Con.gameObject , @"ItemName" , item.name);

        SetText(Con.gameObject , @"RewardExp" , item.database(@"UserExp"));
        SetText(Con.gameObject , @"RewardGold" , item.database(@"RewardMoney"));
        SetText(Con.gameObject , @"Description" , item.database(@"Description")); 

        // Crops show GrowingTime and every other type CollectTime, both parsed to an integer and
        // formatted by CalcDayTimeString.
        if (item.type == MainType.Crop)
        {
            SetText(Con.gameObject , @"Time" , GameobjectPlaceUtil.CalcDayTimeString(int.Parse(item.database(@"GrowingTime"))));
        }
        else
        {
            SetText(Con.gameObject , @"Time" , GameobjectPlaceUtil.CalcDayTimeString(int.Parse(item.database(@"CollectTime"))));
        }


        // A price is shown in red when IsPurchasable fails for the current account.
        if (item.purchaseType == PurchaseType.Gold)
        {
            ShowWidget(Con.gameObject , @"Gold");
            if (ItemLimitRules.IsPurchasable(AccountDataStore.accountData, item))
            {
                SetText(Con.gameObject , @"Gold" , string.Empty + item.paybudget);                
            }
            else
            {
                SetText(Con.gameObject , @"Gold" , string.Empty + item.paybudget , Color.red); 
            }
        }

        if (item.purchaseType == PurchaseType.StarDust)
        {
            ShowWidget(Con.gameObject , @"Market_Price_StarDust");

            if (ItemLimitRules.IsPurchasable(AccountDataStore.accountData, item))
            {
                SetText(Con.gameObject , @"StarDust" , string.Empty + item.paybudget);                
            }
            else
            {
                SetText(Con.gameObject , @"StarDust" , string.Empty + item.paybudget , Color.red); 
            }
        }

        // Each handler is attached to both the Market_ and Bag_ named buttons; SetDelegate skips
        // names the template lacks, so one call list serves every template.
        SetDelegate(Con.gameObject , @"Item_Data_Base" , Main_BaseClicked , item.iid);
        SetDelegate(Con.gameObject , @"Item_Data_UnLockBtn" , Main_UnlockClicked , item.iid);

        SetDelegate(Con.gameObject , @"Market_Wish_Btn" , Main_WishClicked , item.iid);
        SetDelegate(Con.gameObject , @"Bag_Wish_Btn" , Main_WishClicked , item.iid);
        SetDelegate(Con.gameObject , @"Market_Gift_Btn" , Main_GiftClicked , item.iid);
        SetDelegate(Con.gameObject , @"Bag_Gift_Btn" , Main_GiftClicked , item.iid);
        SetDelegate(Con.gameObject , @"Market_Buy_Btn" , Main_BuyClicked , item.iid);
        SetDelegate(Con.gameObject , @"Bag_Buy_Btn" , Main_BuyClicked , item.iid);
        
        
        // Non-decoration entries are recorded here at the end; the decoration branch recorded its
        // container before returning.
        containerMap.Add(item.iid , Con);
    }


    void WishDel_Clicked(IUIObject obj)
    {

    }
    

    /// <summary>
    /// Writes data into the SpriteText on the named child; a missing child or text component leaves
    /// the container unchanged.
    /// </summary>
    void SetText ( GameObject root , string labelName , string data )
    {
        Transform cObj = GameobjectPlaceUtil.FindChildRecursively(root.transform , labelName);
        if (cObj == null)
        {
            return;
        }

        GameObject go = cObj.gameObject;
        SpriteText text = go.GetComponent<SpriteText>();
        if (text == null)
        {
            return;
        }

        text.Text = data;
    }

    /// <summary>
    /// Same as the three-argument overload, then tints the text, which AddMainItem uses for
    /// unaffordable prices.
    /// </summary>
    void SetText ( GameObject root , string labelName , string data , Color col )
    {
        Transform cObj = GameobjectPlaceUtil.FindChildRecursively(root.transform , labelName);
        if (cObj == null)
        {
            return;
        }

        GameObject go = cObj.gameObject;
        SpriteText text = go.GetComponent<SpriteText>();
        if (text == null)
        {
            return;
        }

        text.Text = data;
        text.SetColor(col);
    }

    /// <summary>
    /// Widgets are shown and hidden by layer: this moves the named child and its descendants to
    /// layer 0, which ShowWidget undoes with layer 8.
    /// </summary>
    void HideWidget ( GameObject root , string name )
    {
        Transform cObj = GameobjectPlaceUtil.FindChildRecursively(root.transform , name);
        if (cObj == null)
        {
            return;
        }

        GameobjectPlaceUtil.SetLayerRecursively(cObj , 0);
    }

    /// <summary>
    /// Moves the named child and its descendants to layer 8 and returns it, or returns null when no
    /// child has that name.
    /// </summary>
    GameObject ShowWidget (GameObject root , string name)
    {
        Transform cObj = GameobjectPlaceUtil.FindChildRecursively(root.transform , name);
        if (cObj == null)
        {
            return null;
        }

        GameobjectPlaceUtil.SetLayerRecursively(cObj , 8);
        return cObj.gameObject;
    }

    /// <summary>
    /// Attaches del to whichever of UIListItem, UIButton and UIBtnChangePanel the named child
    /// carries, storing uid in each one's data; a child with several of these gets all of them set.
    /// </summary>
    void SetDelegate ( GameObject root , string name , EZValueChangedDelegate del , int uid )
    {
        Transform cObj = GameobjectPlaceUtil.FindChildRecursively(root.transform , name);
        if (cObj == null)
        {
            return;
        }

        GameObject go = cObj.gameObject;
        UIListItem btn = go.GetComponent<UIListItem>();
        UIButton uibtn = go.GetComponent<UIButton>();
        UIBtnChangePanel panelchangebtn = go.GetComponent<UIBtnChangePanel>();

        if (btn != null)
        {
            btn.SetValueChangedDelegate (del);
            btn.data = uid;
        }

        if (uibtn != null)
        {
            uibtn.SetValueChangedDelegate (del);
            uibtn.data = uid;
        }

        if (panelchangebtn != null)
        {
            panelchangebtn.SetValueChangedDelegate (del);
            panelchangebtn.data = uid;
        }
    }

    /// <summary>
    /// Stopping every coroutine first cancels a refresh still adding items for a previous tab, so
    /// two listings never interleave; it also cancels pending ClothMotion and UnlockWait coroutines
    /// on this component.
    /// </summary>
    void RefreshScroll_()
    {
        StopAllCoroutines();
        StartCoroutine(RefreshScroll_coroutine());
    }
    IEnumerator RefreshScroll_coroutine()
    {
        // Clearing happens one frame after the call, not during it.
        yield return 0;

        // The map is cleared together with the lists so ids of removed containers cannot collide
        // with the new listing's Add calls.
        containerMap.Clear ();

        mainScrollList.ClearList (true);
        mainScrollList.ScrollPosition = 0;

        clothScrollList.ClearList (true);
        clothScrollList.ScrollPosition = 0;

        decoScrollList.ClearList(true);
        decoScrollList.ScrollPosition = 0;

        // Categories up to 10 map to tab panel lastTab - 1, so a category with integer value 3
        // brings in panel 2; larger values open panel 7 with the avatar preview.
        if((int)lastTab <= 10)
        {
            tabManager.BringIn ((int)lastTab - 1);
        }
        else
        {
            clothAvatarPreview.TakeIt();
            Debug.LogWarning(@"TakeIt");
            // Both overlays are lowered first; the checks below raise one and stop the refresh,
            // leaving the list empty, when the needed shop is not enabled.
            body_disable.layer = 0;
            acc1_disable.layer = 0;
            tabManager.BringIn (7);

            if (lastTab == MarketCategory.Body)
            {
                body_tab.Value = true;
                if ( ! BagsInventory.instance.IsEnable_CostumeShop())
                {
                    body_disable.layer = 8;
                    yield break;
                }
            }
            if (lastTab == MarketCategory.Hat)
            {
                hat_tab.Value = true;
                if (! BagsInventory.instance.IsEnable_CostumeShop())
                {
                    body_disable.layer = 8;
                    yield break;
                }
            }
            if (lastTab == MarketCategory.Acc1)
            {
                acc1_tab.Value = true;
                if (! BagsInventory.instance.IsEnable_JewelryShop())
                {
                    acc1_disable.layer = 8;
                    yield break;
                }
            }
            if (lastTab == MarketCategory.Acc2)
            {
                acc2_tab.Value = true;
                if (! BagsInventory.instance.IsEnable_JewelryShop())
                {
                    acc1_disable.layer = 8;
                    yield break;
                }
            }
        }

        // Clothing is listed in two passes over the same sorted array: first the items whose
        // Gender matches the selected avatar, then the rest, so matching items come first. Each
        // pass yields a frame per item.
        if ((int)lastTab > 10)
        {
            Debug.LogWarning(@"LastClothTab " + lastClothTab);
            MarketItem[] items = (MarketItem[])MarketDataInterface.GetItems_sorted(MarketCategory.Cloth);
            List<MarketItem> filtered = new List<MarketItem>();
            foreach (MarketItem item in items)
            {
                string name = item.database(@"PrefabName");
                // The filter is the second part of PrefabName split at '_' or '-', so a name such
                // as a_hat-b gives hat; each clothing PrefabName needs at least one separator for
                // index 1 to exist.
                string[] name_sub = name.Split(new char[] { '_', '-' });
                string cat = name_sub[1];
                int gen = int.Parse(item.database(@"Gender"));
                Debug.LogWarning(@"Cloth Item : "+name+@", cat : "+cat+@", gender : "+gen+ @"      server gen " + AvatarDataStore.SelectedAvatar.gender);

                if (cat == lastClothTab && (int)AvatarDataStore.SelectedAvatar.gender == gen)
                {
                    AddMainItem(item);
                }

                yield return 0;
            }

            foreach (MarketItem item in items)
            {
                string name = item.database(@"PrefabName");
                string[] name_sub = name.Split(new char[] { '_', '-' });
                string cat = name_sub[1];
                int gen = int.Parse(item.database(@"Gender"));
                Debug.LogWarning(@"Cloth Item : "+name+@", cat : "+cat+@", gender : "+gen+ @"      server gen " + AvatarDataStore.SelectedAvatar.gender);

                if (cat == lastClothTab && (int)AvatarDataStore.SelectedAvatar.gender != gen)
                {
                    AddMainItem(item);
                }

                yield return 0;
            }
        }
        else if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step1_3)
        {
            // During these tutorial steps a single fixed item is fetched by category and id and
            // listed instead of the whole category.
            MarketItem item = MarketDataInterface.GetItem(MarketCategory.Crop , 5000);
            AddMainItem(item);
        }
        else if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step2_3)
        {
            MarketItem item = MarketDataInterface.GetItem(MarketCategory.Tree , 2000);
            AddMainItem(item);
        }
        else if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step3_3)
        {
            MarketItem item = MarketDataInterface.GetItem(MarketCategory.Special , 17000);
            AddMainItem(item);
        }
        else if (lastTab == MarketCategory.Animal && !BagsInventory.instance.IsEnable_Farm())
        {
            // Animals are not listed while the farm is not enabled; the overlay is raised instead.
            animal_disable.layer = 8;
            yield break;
        }
        else if (lastTab == MarketCategory.Decoration)
        {
            // Decorations come from MarketDataList filtered by lastSubTab and are all added within
            // one frame, with no yields between items.
            MarketItem[] mitems = MarketDataList.instance.GetMarketList(MarketCategory.Decoration , lastSubTab);
            Debug.LogWarning(@"Tab " + lastTab + @"  subTab " + lastSubTab + @"  num " + mitems.Length);
            foreach (MarketItem item in mitems)
            {
                AddMainItem(item);
            }

            yield break;
        }
        else
        {
            // Other categories yield before each item, spreading container creation over frames.
            MarketItem[] items = (MarketItem[])MarketDataInterface.GetItems_sorted(lastTab);
            foreach (MarketItem item in items)
            {
                yield return 0;
                AddMainItem(item);
            }
        }
    }

    /// <summary>
    /// Top-level tab handlers return early when their category is already current, so a repeated
    /// click does not restart the listing.
    /// </summary>
    public void SpecialTab()
    {
        if (lastTab == MarketCategory.Special)
        {
            return;
        }

        lastTab = MarketCategory.Special;
        RefreshScroll_();
    }

    public void CropTab ()
    {
        if (lastTab == MarketCategory.Crop)
        {
            return;
        }

        lastTab = MarketCategory.Crop;
        RefreshScroll_();
    }

    public void TreeTab ()
    {
        if (lastTab == MarketCategory.Tree)
        {
            return;
        }

        lastTab = MarketCategory.Tree;
        RefreshScroll_();
    }

    public void AnimalTab ()
    {
        if (lastTab == MarketCategory.Animal)
        {
            return;
        }

        lastTab = MarketCategory.Animal;
        RefreshScroll_();
    }

    public void BuildingTab()
    {
        if (lastTab == MarketCategory.Building)
        {
            return;
        }

        lastTab = MarketCategory.Building;
        RefreshScroll_();
    }

    /// <summary>
    /// Entering decorations resets the subcategory to Rural, which the refresh then lists.
    /// </summary>
    public void DecoTab ()
    {
        if (lastTab == MarketCategory.Decoration)
        {
            return;
        }

        lastTab = MarketCategory.Decoration;
        lastSubTab = MarketSubCategory.Rural;
        RefreshScroll_();
    }

    public void FoodTab ()
    {
        if (lastTab == MarketCategory.Food)
        {
            return;
        }

        lastTab = MarketCategory.Food;
        RefreshScroll_();
    }

    /// <summary>
    /// Compares with Cloth but sets Body with the body filter, so opening clothing shows the body
    /// subtab.
    /// </summary>
    public void ClothTab()
    {
        if (lastTab == MarketCategory.Cloth)
        {
            return;
        }

        lastTab = MarketCategory.Body;
        lastClothTab = @"body";
        RefreshScroll_();
    }

    /// <summary>
    /// Subtab handlers have no early return, so selecting the current subtab reloads it.
    /// </summary>
    public void Cloth_bodyTab()
    {
        Debug.LogWarning(@"Cloth_bodyTab");
        lastTab = MarketCategory.Body;
        lastClothTab = @"body";
        RefreshScroll_();
    }
    public void Cloth_hatTab()
    {
        lastTab = MarketCategory.Hat;
        lastClothTab = @"hat";
        RefreshScroll_();
    }
    public void Cloth_acc1Tab()
    {
        lastTab = MarketCategory.Acc1;
        lastClothTab = @"acc1";
        RefreshScroll_();
    }
    public void Cloth_acc2Tab()
    {
        lastTab = MarketCategory.Acc2;
        lastClothTab = @"acc2";
        RefreshScroll_();
    }

    /// <summary>
    /// Decoration subtabs keep lastTab on Decoration and change only lastSubTab before reloading.
    /// </summary>
    public void Deco_ruralTab()
    {
        Debug.Log(@"Deco_ruralTab");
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
    /// Base click on a decoration entry. When purchasable it stops the listing, clears the main
    /// list, sends a fresh market-tagged GeneralItem to the handler and closes the page; when not
    /// purchasable nothing happens.
    /// </summary>
    void BaseClicked_Deco(IUIObject obj)
    {
        UIButton b = (UIButton)obj;
        var item = (GeneralItem)b.data;
        Debug.Log(@"BaseClicked " + item.name);

        if (ItemLimitRules.IsPurchasable(AccountDataStore.accountData, item))
        {
            Debug.Log(@"purchasable " + item.name);

            StopAllCoroutines();

            mainScrollList.ClearList(true);
            mainScrollList.ScrollPosition = 0;
            containerMap.Clear();

            if (handler != null)
            {
                GeneralItem gitem = MarketDataInterface.GetGeneralItem(item.iid);
                gitem.space = InvSpace.Market;
                handler.SendMessage(@"MarketItemToVillage" , gitem , SendMessageOptions.DontRequireReceiver);
                OnClick_Close();
            }
        }
    }

    /// <summary>
    /// Base click on a non-decoration entry, with the item id in the button data. Clothing of the
    /// avatar's gender is tried on the preview, placeable types are sent to the village, and other
    /// purchasable items not yet bought open the buy confirmation.
    /// </summary>
    void Main_BaseClicked(IUIObject obj)
    {
        UIButton b = (UIButton)obj;
        int uid = (int)b.data;
        Debug.Log(@"Main_BaseClicked " + uid + @"   " + Time.time);

        // In tutorial Step3_3 the step is advanced and a buy confirmation opened, and the normal
        // handling below still runs afterwards.
        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step3_3)
        {
            TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step3_3);


            var item = MarketDataInterface.GetGeneralItem(uid);

            ConfirmController cc = confirmManager.ShowConfirm(@"Confirm_Buy");

            cc.SetItem(item);
            cc.SetDelegate_yes(Confirm_Buy);
        }


        // The MarketItem is looked up in the current tab, so the id has to belong to lastTab.
        MarketItem gitem = MarketDataInterface.GetItem(lastTab , uid);

        lastClickedUID = uid;

        if (gitem.type == MainType.Cloth)
        {
            // Clothing of the other gender is listed in the second pass but is not tried on.
            if (int.Parse(gitem.database(@"Gender")) != (int)AvatarDataStore.SelectedAvatar.gender)
            {
                return;
            }

            if (handler != null)
            {
                GeneralItem item = MarketDataInterface.GetGeneralItem(uid);

                Debug.LogWarning(@"Cloth Clicked : " + uid);

                CostumeClicked(item, clothAvatarPreview.previewAvatar);
            }
        }
        else
        {
            if (ItemLimitRules.IsPurchasable(AccountDataStore.accountData, gitem))
            {
                if (gitem.type == MainType.Tree || 
                    gitem.type == MainType.Crop ||
                    gitem.type == MainType.Animal ||
                    gitem.type == MainType.Decoration ||
                    gitem.type == MainType.FunctionalityDeco ||
                    gitem.type == MainType.Building)
                {
                    // Buildings already bought are not placed again.
                    if (gitem.type == MainType.Building || gitem.type == MainType.Tool)
                    {
                        if (BagsInventory.instance.IsPurchased(gitem.iid))
                        {
                            Debug.LogWarning(gitem.name + @"  is purchased already");
                            return;
                        }
                    }

                    // The listing is stopped and cleared before the hand-off; OnClick_Close then
                    // clears again and closes the page.
                    StopAllCoroutines();

                    mainScrollList.ClearList(true);
                    mainScrollList.ScrollPosition = 0;
                    containerMap.Clear();

                    if (handler != null)
                    {
                        GeneralItem item = MarketDataInterface.GetGeneralItem(uid);
                        item.space = InvSpace.Market;
                        handler.SendMessage(@"MarketItemToVillage" , item , SendMessageOptions.DontRequireReceiver);
                        OnClick_Close();
                    }
                }
                else
                {
                    // Remaining purchasable types open a buy confirmation only when not yet
                    // purchased.
                    if ( ! BagsInventory.instance.IsPurchased(gitem.iid))
                    {
                        GeneralItem item = MarketDataInterface.GetGeneralItem(uid);
                        item.space = InvSpace.Market;

                        ConfirmController cc = confirmManager.ShowConfirm(@"Confirm_Buy");

                        cc.SetItem(item);
                        cc.SetDelegate_yes(Confirm_Buy);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps the preview avatar's part to the item's prefab and reloads its parts, then starts a
    /// motion chosen by which of body, hat, acc1 or acc2 the prefab name contains; a name
    /// containing none starts no motion.
    /// </summary>
    void CostumeClicked (GeneralItem item , AvatarObject avatarObject )
    {
        string prefabName = item.database("PrefabName");
        avatarObject.ChangePart(prefabName);
        avatarObject.RefreshParts(true);

        StopCoroutine(@"ClothMotion");

        if (prefabName.Contains("body"))
        {
            StartCoroutine_Auto(ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopBody));
        }

        if (prefabName.Contains("hat"))
        {
            StartCoroutine_Auto(ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopHat));
        }

        if (prefabName.Contains("acc1"))
        {
            StartCoroutine_Auto(ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopAcc1));
        }

        if (prefabName.Contains("acc2"))
        {
            StartCoroutine_Auto(ClothMotion(avatarObject, AvatarMotion.MotionType.Event_ShopAcc2));
        }
    }

    /// <summary>
    /// Waits until the avatar finishes loading plus one more frame, then sends Stand followed by
    /// the requested motion to the avatar and its children.
    /// </summary>
    IEnumerator ClothMotion ( AvatarObject avatarObject , AvatarMotion.MotionType motionType )
    {
        while (avatarObject.Loading)
        {
            yield return 0;
        }

        yield return 0;
        
        avatarObject.BroadcastMessage ("StartMotion", AvatarMotion.MotionType.Stand);
        avatarObject.BroadcastMessage ("StartMotion", motionType);
    }

    /// <summary>
    /// Opens the unlock confirmation when IsUnlockable passes, otherwise the warning confirmation;
    /// both receive the GeneralItem, and their yes callbacks cast the button data to GeneralItem.
    /// </summary>
    void Main_UnlockClicked(IUIObject obj)
    {
        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        int uid = (int)b.data;
        Debug.Log(@"Main_UnlockClicked " + uid + @"   " + Time.time);

        MarketItem item = (MarketItem)MarketDataInterface.GetItem(lastTab , uid);

        GeneralItem gitem = MarketDataInterface.GetGeneralItem(uid);
        int needStar = 0;

        lastClickedUID = uid;

        if (ItemLimitRules.IsUnlockable(AccountDataStore.accountData, item, ref needStar))
        {
            ConfirmController cc = confirmManager.ShowConfirm(@"Confirm_Unlock");
            cc.SetItem(gitem);
            cc.SetDelegate_yes(Confirm_Unlock);
        }
        else
        {
            ConfirmController cc = confirmManager.ShowConfirm(@"Confirm_UnlockWarning");
            cc.SetItem(gitem);
            cc.SetDelegate_yes(Confirm_UnlockWarning);
        }
    }

    /// <summary>
    /// CaseController counterpart of Main_UnlockClicked: the button data holds a GeneralItem, whose
    /// iid finds the MarketItem in the current tab.
    /// </summary>
    void UnlockClicked(IUIObject obj)
    {
        UIButton b = (UIButton)obj;
        var item = (GeneralItem)b.data;

        MarketItem mi = (MarketItem)MarketDataInterface.GetItem (lastTab, item.iid);
        int needStar = 0;

        if (ItemLimitRules.IsUnlockable(AccountDataStore.accountData, mi, ref needStar))
        {
            ConfirmController cc = confirmManager.ShowConfirm(@"Confirm_Unlock");
            cc.SetItem(item);
            cc.SetDelegate_yes(Confirm_Unlock);
        }
        else
        {
            ConfirmController cc = confirmManager.ShowConfirm(@"Confirm_UnlockWarning");
            cc.SetItem(item);
            cc.SetDelegate_yes(Confirm_UnlockWarning);
        }
    }

    /// <summary>
    /// Adds the item to the wish list through wishListManager; WishClicked does the same for
    /// decoration entries, reading a GeneralItem instead of an id.
    /// </summary>
    void Main_WishClicked(IUIObject obj)
    {
        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        int uid = (int)b.data;

        GeneralItem gitem = MarketDataInterface.GetGeneralItem(uid);
        wishListManager.AddWish(gitem);
    }
    void WishClicked(IUIObject obj)
    {
        UIButton b = (UIButton)obj;
        var gitem = (GeneralItem)b.data;

        wishListManager.AddWish (gitem);
    }


    void Main_GiftClicked(IUIObject obj)
    {
        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        int uid = (int)b.data;
        Debug.Log(@"Gift Clicked " + uid);
    }

    void GiftClicked(IUIObject obj)
    {
        UIButton b = (UIButton)obj;
        var gitem = (GeneralItem)b.data;
    }

    /// <summary>
    /// Checks affordability against the MarketItem of the current tab and returns silently when it
    /// fails; otherwise opens the buy confirmation with a market-tagged GeneralItem.
    /// </summary>
    void Main_BuyClicked(IUIObject obj)
    {
        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        int uid = (int)b.data;
        Debug.Log(@"Buy Clicked " + uid);

        GeneralItem gitem = MarketDataInterface.GetGeneralItem(uid);
        gitem.space = InvSpace.Market;

        MarketItem mitem = MarketDataInterface.GetItem(lastTab, uid);

        if ( ! ItemLimitRules.IsPurchasable(AccountDataStore.accountData, mitem))
        {
            return;
        }

        ConfirmController cc = confirmManager.ShowConfirm(@"Confirm_Buy");
        cc.SetItem(gitem);
        cc.SetDelegate_yes(Confirm_Buy);
    }


    /// <summary>
    /// Same steps as Main_WishClicked: the int id in the button data is turned into a GeneralItem
    /// and added to the wish list.
    /// </summary>
    void Cloth_WishClicked(IUIObject obj)
    {
        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        int uid = (int)b.data;

        GeneralItem gitem = MarketDataInterface.GetGeneralItem(uid);
        wishListManager.AddWish(gitem);
    }

    /// <summary>
    /// Yes callback of the unlock confirmation. The work runs in UnlockWait on this component, so a
    /// tab change or close stops it while the server reply is pending.
    /// </summary>
    public void Confirm_Unlock(IUIObject obj)
    {
        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        GeneralItem gitem = (GeneralItem)b.data;
        StartCoroutine_Auto(UnlockWait(gitem));
    }

    /// <summary>
    /// Re-checks unlockability, which also yields needStar for the request, sends the unlock, polls
    /// each frame until the reply's packetBundle is set, then updates the entry.
    /// </summary>
    IEnumerator UnlockWait ( GeneralItem gitem )
    {
        MarketItem item = MarketDataInterface.GetItem(lastTab, gitem.iid);
        // The container is looked up before anything else; the id must still be in containerMap,
        // meaning the entry is in the current listing, or the indexer throws.
        UIListItemContainer container = (UIListItemContainer)containerMap[item.iid];

        int needStar = 0;
        if ( ! ItemLimitRules.IsUnlockable(AccountDataStore.accountData, item, ref needStar))
        {
            yield break;
        }



        ServerReply reply = BagsInventory.instance.UnlockMarketItem(gitem.iid , needStar);

        while (reply.packetBundle == null)
        {
            yield return 0;
        }

        // Decoration entries refresh through their CaseController; other entries lose the lock
        // widgets and gain wish and gift buttons as their flags allow.
        if (gitem.type == MainType.Decoration || gitem.type == MainType.FunctionalityDeco)
        {
            CaseController controller = container.GetComponent<CaseController>();
            controller.SetItem(gitem);
            yield break;
        }


        HideWidget(container.gameObject , @"Item_Data_UnLock");
        HideWidget(container.gameObject , @"Item_Data_NotBuy");
        Debug.Log(@"fff " + item.name);
        if (item.wishAvailable == WishAvailable.Enable)
        {
            ShowWidget(container.gameObject , @"Market_Wish_Btn");
        }

        if (item.giftAvailable == GiftAvailable.Enable)
        {
            ShowWidget(container.gameObject , @"Market_Gift_Btn");
        }

        Debug.Log(@"Confirm_Unlock : " + lastClickedUID);
    }

    /// <summary>
    /// Yes callback of the unlock warning: switches to the Special tab and reloads it.
    /// </summary>
    public void Confirm_UnlockWarning(IUIObject obj)
    {
        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        int uid = ((GeneralItem)b.data).iid;

        GeneralItem gitem = MarketDataInterface.GetGeneralItem(uid);

        lastTab = MarketCategory.Special;
        RefreshScroll_();
        Debug.Log(@"Confirm_UnlockWarning : " + lastClickedUID);
    }

    /// <summary>
    /// Yes callback of the buy confirmation. In tutorial Step3_4 it only advances the tutorial and
    /// buys nothing. Otherwise the entry has to be in containerMap, and tools are marked purchased
    /// at once, before any reply arrives.
    /// </summary>
    public void Confirm_Buy(IUIObject obj)
    {
        if (TutorScenarioManager.instance.CurrentProgress == TutorScenarioManager.TutorStep.Step3_4)
        {
            TutorScenarioManager.instance.DoStep(TutorScenarioManager.TutorStep.Step3_4);
            return;
        }


        UIBtnChangePanel b = (UIBtnChangePanel)obj;
        GeneralItem gitem = (GeneralItem)b.data;
        UIListItemContainer con = (UIListItemContainer)containerMap[gitem.iid];

        if (gitem.type == MainType.Tool)
        {
            Debug.LogWarning(@"Item : " + gitem.name + @" Purchased");
            ShowWidget(con.gameObject , @"Item_Data_Purchased");
        }


        Debug.Log(@"Confirm Buy Clicked " + gitem.iid);

        MarketItem mitem = MarketDataInterface.GetItem(lastTab, gitem.iid);
        // The request category comes from the item's own MarketCategory field, not from lastTab.
        // The coroutine runs on villageInitializer, so StopAllCoroutines here and closing the page
        // do not cancel it.
        villageInitializer.StartCoroutine(Confirm_Buy_(int.Parse(gitem.database(@"MarketCategory")) , gitem.iid));
    }

    /// <summary>
    /// Sends the bag purchase, waits frame by frame until the reply's packetBundle is set, then
    /// inserts the item into the inventory.
    /// </summary>
    IEnumerator Confirm_Buy_ ( int cat , int iid )
    { 
        ServerReply reply = RequestInterface.Req_BuyItemBag(cat , iid);
        while (reply.packetBundle == null)
        {
            yield return 0;
        }

        InvenInterface.InsertItem(iid);
    }

    public void OnRedesignWarn ( IUIObject obj )
    {
    }

    public void Redesign()
    {
    }

    public void RedesignComplete()
    {
    }
}
