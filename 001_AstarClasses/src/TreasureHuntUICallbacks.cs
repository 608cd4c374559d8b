/*
 * Runs a treasure hunt page showing reward items, the note items each reward needs, and a trade of
 * collected notes for a reward. EzLoaderOpen blocks input, starts the open-tween waiter, and
 * starts Initialize. Initialize waits for the village, fills the reward slots, unblocks input and
 * highlights the note button named after the loader's cid. Clicking a reward either previews its
 * needed notes in timed steps or, when a trade reference exists, offers an exchange.
 * ExchangeNotes_ then sends the trade, uses a box or food reward, may spin a roulette for box
 * contents, removes the spent notes and refreshes the page.
 */
using UnityEngine;
using System.Collections;


using System.Collections.Generic;
using System;

/// <summary>
/// Empty virtual implementations of TreasureNote, so subclasses override only what they use.
/// </summary>
public class TreasureNoteLinkerBase : MonoBehaviour, TreasureNote
{
    public virtual void ShowNeeds(GeneralItem[] items)
    {
    }

    public virtual void Refresh()
    {
    }
}


public class TreasureHuntUICallbacks : MonoBehaviour
{
    /// <summary>
    /// The public arrays are indexed by reward slot; Initialize indexes them by position in
    /// RewardItems, so each must be at least as long as that array.
    /// </summary>
    public UILabelItemLinker[] Itemicon;
    public UIImageLabel[] SelectItem;
    public ItemLinkerBase[] Itemname;
    public TreasureNoteLinker[] TreasureNotes;
    public UIButton[] Notes;
    public UIImageLabel[] RewardItemCover;
    public UIButton[] RewardItemBtn;
    /// <summary>
    /// Filled by Initialize; NeedNotes and Refresh read it, so they need Initialize to have run
    /// first.
    /// </summary>
    GeneralItem[] RewardItems;

    public GameObject handler = null;
    private EzPageLoader ezPageLoader = null;

    public RulletMachine roulette_prefab;

    private bool keyUp = false;

    #region tween animation call
    void Punch(GameObject btnObject)
    {
        Debug.LogError("Punch Punch = " + btnObject.name);
        UIButton button = btnObject.GetComponent<UIButton>();
        // Setting NORMAL and then OVER forces the highlighted look even if the button already
        // reported OVER.
        button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        button.SetControlState(UIButton.CONTROL_STATE.OVER);	
        
    }

    #endregion
    /// <summary>
    /// True only while a roulette spins inside ExchangeNotes_; exposed read-only through
    /// RouletteSpinning.
    /// </summary>
    private bool rouletteSpinning_ = false;
    public bool RouletteSpinning
    {
        get
        {
            return this.rouletteSpinning_;
        }
    }

    public void EzLoaderOpen(EzPageLoader loader)
    {
        ezPageLoader = loader;
        handler = loader.handler;

        // block control until loading page open
        int key = InputDataManagerReal.instance.BlockInput();

        // open windows shadow
        BackgroundShadowManager.instance.ShowShadowTag(gameObject.transform);

        StopCoroutine("WaitingOpenPage");
        StartCoroutine("WaitingOpenPage");

        // loader.cid becomes the reward number used to pick which note button to highlight.
        StartCoroutine_Auto(Initialize(key, loader.cid));
    }

    IEnumerator WaitingOpenPage()
    {
        // tween wait
        while (gameObject.transform.position.y != 0.0f)
        {
            yield return 0;
        }

        if (TutorialSequenceManager.instance.IsActive == false)
        {
            DRATADEXMopubScript.DeviceMoPubIsHidden(false);
        }

        yield break;
    }

    void OnGUI()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            keyUp = false;
            return;
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // 입력 처리 
            if (keyUp == true)
            {
                return;
            }

            keyUp = true;

            if (InputDataManagerReal.instance.IsBlocked == true)
            {
                return;
            }

            if (ConfirmWidgetManager.instance.IsShowing == true)
            {
                // 경고창 띄우지 마 제발~!!!
                if (ConfirmWidgetManager.instance.IsErrorMsg == true)
                {
                    return;
                }

                Debug.LogWarning("!!!! Close dialog by treasure UI");

                // 레벨업 체크
                bool isLevelup = false;

                if (ConfirmWidgetManager.instance.panelManager.CurrentPanel.name == "Confirm_LevelupBonus")
                {
                    isLevelup = true;
                }

                Debug.LogWarning("!!!! isLevelup : " + isLevelup);

                // 닫기
                ConfirmWidgetManager.instance.ProcessCloseConfirm();

                if (isLevelup == true)
                {
                    // 레벨업 이벤트 체크
                    EventSequenceManager.instance.OnLevelUp();
                }
            }
            else
            {
                Debug.LogWarning("!!!! Close treasure UI by back key");

                if (TutorialSequenceManager.instance.IsActive == true)
                {
                    TutorialSequenceManager.instance.StopTutorial();
                }

                OnClick_Close();
            }
        }
    }

    public void OnClick_Close()
    {
        StopAllCoroutines();
        Debug.Log("TreasureHunt : OnClick_Close");

        ezPageLoader.Close();
    }

    IEnumerator Initialize(int block_key, int reward)
    {
        while (VillageInitializer.instance == null)
        {
            yield return 0;
        }

        while (VillageInitializer.instance.Complete == false)
        {
            yield return 0;
        }
        RewardItems = MarketDataInterface.GetTreasureHuntRewardItems();

        for (int i = 0; i < RewardItems.Length; i++)
        {
            Itemicon[i].SetItem(RewardItems[i]);
            Itemname[i].SetItem(RewardItems[i]);
            RewardItemBtn[i].Data = RewardItems[i];
            RewardItemBtn[i].SetValueChangedDelegate(OnClick_RewardBtn);
            Itemicon[i].transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
            // The cover goes on layer 0 when CheckTreasureRewardCompleted returns 0 and on layer 8
            // otherwise; Refresh applies the same rule.
            this.RewardItemCover[i].gameObject.layer = TreasureObjectHandler.instance.CheckTreasureRewardCompleted(RewardItems[i].iid) == 0 ? 0 : 8;

        }
   
        InputDataManagerReal.instance.UnBlockInput(block_key);
        yield return new WaitForSeconds(0.1f);
        foreach (UIButton btn in this.Notes)
        {
            // Buttons are matched by name, so reward 3 matches a button named "3".
            if (btn.name == "" + reward)
            {
                this.Punch(btn.gameObject);
            }
        }
    }

    /// <summary>
    /// Resets the first five selection images to layer 0; each OnClick_ButtonN then puts only its
    /// own image on layer 8, so one selection shows at a time.
    /// </summary>
    void ClearL()
    {
        for (int i = 0; i < 5; i++)
        {
            this.SelectItem[i].gameObject.layer = 0;
        }

    }
    public void OnClick_Button1()
    {
        ClearL();
        this.SelectItem[0].gameObject.layer = 8;
    }

    public void OnClick_Button2()
    {
        ClearL();
        this.SelectItem[1].gameObject.layer = 8;
    }

    public void OnClick_Button3()
    {
        ClearL();
        this.SelectItem[2].gameObject.layer = 8;
    }

    public void OnClick_Button4()
    {
        ClearL();
        this.SelectItem[3].gameObject.layer = 8;
    }

    public void OnClick_Button5()
    {
        ClearL();
        this.SelectItem[4].gameObject.layer = 8;
    }


    private void OnClick_RewardBtn(IUIObject obj)
    {
        GeneralItem item = (GeneralItem)((UIButton)obj).Data;

        // A nonzero result is the trade reference used for an exchange, and zero means only the
        // needed notes are previewed.
        int traderef = TreasureObjectHandler.instance.CheckTreasureRewardCompleted(item.iid);
        // Stops any preview still cycling, along with every other coroutine on this component.
        StopAllCoroutines();

        if (traderef == 0)
        { NeedNotes(item); }
        else
        {
            Debug.LogError("traderef = " + traderef);
            ExchangeNotesPopup(item, traderef);
        }
    }
    public void NeedNotes(GeneralItem item)
    {
        // Maps the clicked item to slot 1 to 5 by reference comparison; an item matching none
        // leaves id 0, and NeedNotes_ then only calls Refresh.
        int id = 0;
        if (item == this.RewardItems[0])
        {
            id = 1;

        }
        else if (item == this.RewardItems[1])
        {
            id = 2;
        }
        else if (item == this.RewardItems[2])
        {
            id = 3;
        }
        else if (item == this.RewardItems[3])
        {
            id = 4;

        }
        else if (item == this.RewardItems[4])
        {
            id = 5;

        }
        StartCoroutine("NeedNotes_", id);

    }
    /// <summary>
    /// Each id picks the note-set numbers passed to GetTreasureHuntNotes and shows every set on all
    /// note linkers for 2 seconds; for example, id 4 shows sets 7 and 8 over 4 seconds, and id 5
    /// shows sets 1 through 6 over 12 seconds.
    /// </summary>
    IEnumerator NeedNotes_(int id)
    {
        if (id == 1)
        {
            for (int i = 0; i < this.TreasureNotes.Length; i++)
            {
                this.TreasureNotes[i].ShowNeeds(MarketDataInterface.GetTreasureHuntNotes(11));
            }
            yield return new WaitForSeconds(2.0f);
        }
        else if (id == 2)
        {
            for (int i = 0; i < this.TreasureNotes.Length; i++)
            {
                this.TreasureNotes[i].ShowNeeds(MarketDataInterface.GetTreasureHuntNotes(10));
            }
            yield return new WaitForSeconds(2.0f);
        }
        else if (id == 3)
        {
            for (int i = 0; i < this.TreasureNotes.Length; i++)
            {
                this.TreasureNotes[i].ShowNeeds(MarketDataInterface.GetTreasureHuntNotes(9));
            }
            yield return new WaitForSeconds(2.0f);

        }
        else if (id == 4)
        {
            for (int j = 7; j < 9; j++)
            {
                for (int i = 0; i < this.TreasureNotes.Length; i++)
                {
                    this.TreasureNotes[i].ShowNeeds(MarketDataInterface.GetTreasureHuntNotes(j));
                }
                yield return new WaitForSeconds(2.0f);
            }

        }
        else if (id == 5)
        {
            for (int j = 1; j < 7; j++)
            {
                for (int i = 0; i < this.TreasureNotes.Length; i++)
                {
                    this.TreasureNotes[i].ShowNeeds(MarketDataInterface.GetTreasureHuntNotes(j));
                }
                yield return new WaitForSeconds(2.0f);
            }
        }
        // Restores the normal note view after the preview.
        Refresh();
    }

    public int CollectedTradeRef()
    {
        return 0;
    }

    public void ExchangeNotesPopup(GeneralItem item, int traderef)
    {
        // popup info
        string msg = LanguagePack.Lang.MsgString(139);
        // The placeholder in the message text is replaced by the reward's name.
        msg = msg.Replace("[Reward Item Name]", item.name);

        // show popup
        ConfirmController ctrl = ConfirmWidgetManager.instance.ShowConfirm("Confirm_MootaShow");
        ctrl.SetDelegate_yes(ExchangeNotes);
        ctrl.SetItem(item);
        ctrl.SetMsg(item.name, msg);
        // Kept in a field because the yes delegate receives only the clicked UI object.
        iTradeRef = traderef;
    }

    int				iCurrentShadowKey;
	int				iTradeRef;
	
	void ExchangeNotes(IUIObject obj)
	{
        // Started by name so StopCoroutine("ExchangeNotes_") could cancel it; the stored reference
        // becomes the parameter.
        StartCoroutine("ExchangeNotes_", iTradeRef);
	}

    IEnumerator ExchangeNotes_(int traderef)
    {
        int key = InputDataManagerReal.instance.OnlyTouchBlockInput();
        ServerReply reply = RequestInterface.Req_TreasureTrade(traderef);

        while (reply.packetBundle == null)
        {
            yield return 0;
        }

        // Only the first reward id of the reply is used, and it is added to the inventory straight
        // away.
        int reward = reply.packetBundle.rewards.items[0];
        InvenInterface.InsertItem(reward);

        reply = null;
        GeneralItem item = MarketDataInterface.GetGeneralItem(reward);

        // Box and food rewards are used at once through a second request; other types leave reply
        // null.
        if (item.type == MainType.Box)
        {
            reply = RequestInterface.Req_ItemBoxUse(item.iid);
        }

        if (item.type == MainType.Food)
        {
            reply = RequestInterface.Req_ItemFoodUse(item.iid);
        }

        // reply stays null when the reward is neither a box nor food; such a reward stays in the bag.
        while (reply != null && reply.packetBundle == null)
        {
            yield return 0;
        }

        if (reply != null)
            BagsInventory.instance.Pop(item.iid);

        InputDataManagerReal.instance.UnBlockInput(key);

        // For a box, the first reward of the box-use reply is the item to reveal through the
        // roulette.
        if (item.type == MainType.Box)
        {
            // POP ITEM BOX
            int newiid = reply.packetBundle.rewards.items[0];
            GeneralItem newItem = MarketDataInterface.GetGeneralItem(newiid);

            // block
            int OnlyTouchInputKey = InputDataManagerReal.instance.OnlyTouchBlockInput();

            // shadow
            Vector3 vecTemp = new Vector3(0f, 0f, 250f);
            iCurrentShadowKey = BackgroundShadowManager.instance.ShowShadowAccquire(vecTemp);

            Debug.LogError("SpinRoulette   " + newItem.iid);
            this.rouletteSpinning_ = true;

            // The roulette is created from the prefab and placed at x 2000 with input and a shadow
            // held around the spin.
            GameObject inst = GameObject.Instantiate(this.roulette_prefab.gameObject) as GameObject;
            inst.transform.position = new Vector3(2000f, 0f, 0f);

            RulletMachine machine = inst.GetComponent<RulletMachine>();

            // The roulette setup depends on the revealed item's type, and any type not listed uses
            // the random-item setup.
            if (newItem.type == MainType.MagicSeed)
            {
                machine.MakeRulletRandomSeed(newItem);
            }
            else if (newItem.type == MainType.Animal)
            {

                machine.MakeRulletRandomAnimal(newItem, null, item.iid);
            }
            else if (newItem.type == MainType.MagicTree)
            {
                machine.MakeRullet(newItem);
            }
            else
            {
                machine.MakeRulletRandomItem(newItem, null, item.iid);
            }

            // start
            machine.StartRullet();

            // Polls each frame until the machine reports IsComplete, then tears down the roulette
            // and releases input and shadow before adding the item.
            while (!machine.IsComplete)
            {
                yield return 0;
            }

            UnityEngine.Object.Destroy(inst);
            this.rouletteSpinning_ = false;


            InputDataManagerReal.instance.UnBlockInput(OnlyTouchInputKey);

            // shadow destroy
            BackgroundShadowManager.instance.DestroyShadow(iCurrentShadowKey);

            AccountDataStore.accountData.Refresh();
            InvenInterface.InsertItem(newItem.iid);
        }
        else if (item.type == MainType.Food)
        {
            // POP ITEM
            string msg = LanguagePack.Lang.MsgString(142);
            msg = msg.Replace("[Food Name]", item.name);

            // For food, an information confirm shows the food name in its message.
            ConfirmController controller = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
            controller.SetItem(item);
            controller.SetMsg(item.name, msg);
        }
        // The account refresh runs for every reward type.
        AccountDataStore.accountData.Refresh();

     

        TreasureObjectHandler.instance.PopNotes(MarketDataInterface.GetTreasureHuntNotes(traderef));
        Refresh();
        TodoInventory.instance.CheckProgress(TodoCompleteType.TreasureTrade);
    }
    /// <summary>
    /// Redraws every note linker and recomputes each reward cover from its completion check.
    /// </summary>
    public void Refresh()
    {
        for (int j = 0; j < this.TreasureNotes.Length; j++)
        {
            this.TreasureNotes[j].Refresh();

        }

        for (int i = 0; i < this.RewardItems.Length; i++)
        {

            this.RewardItemCover[i].gameObject.layer = TreasureObjectHandler.instance.CheckTreasureRewardCompleted(RewardItems[i].iid) == 0 ? 0 : 8;

        }
    }

    public void OnClick_GoldEye()
    {
        // The guards return early outside the player's own village, in redesign mode, during a
        // friend-help scenario, or when the current message type is 1; otherwise the page closes
        // and the special market opens with 17006 as given.
        if (!VillageObjectManager.instance.IsMyVillage)
        {
            return;
        }

        if (EventBroadCaster.instance.RedesignMode == true)
        {
            return;
        }

        if (FriendHelpScenarioHandler.instance.IsPlaying)
        {
            return;
        }

        if (GalrarexHub.iCurrentOpenMessageType == 1)
        {
            return;
        }

        OnClick_Close();

        EventBroadCaster.instance.RefMainUI.OpenMarket_WaitCloseConfirm(MarketCategory.Special, 17006);
    }

    public void OnClick_GalrarexBanner()
    {
        GalrarexHub.DeviceOpentheSafari("http://m.galrarex.com");
    }
}
