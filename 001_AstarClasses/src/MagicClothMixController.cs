/*
 * Runs the magic cloth mixing screen: choosing a part tab, finding the recipe that rewards that
 * part, showing its three or five materials, choosing a sewing tool and sending the mix request.
 * SetMagicCloth or OnClick_Tab picks the part item, then ClearMagicMaterials resets the tool and
 * SetMagicMaterials matches a recipe row and sets possible_, reciperef_ and rewarditemref_.
 * Selected_Basic or Selected_Golden sets toolref_, OnClick_Mix checks toolref_ and possible_, and
 * a confirm dialog starts the Mixing_ coroutine. That coroutine sends the request, shows the
 * result, removes used items and reloads the tab through OnClick_Tab. MagicClothMaterialsLinker
 * calls RefreshMagicMaterials after a purchase so ownership is read again.
 */
using UnityEngine;



public class MagicClothMixController : MonoBehaviour
{
    public UIPanelManager SelectToolPanelManager;
    public UIPanel SelectToolPanel;
    public UIPanelManager MixPanelManager;
    public UIPanel Mix3Panel;
    public UIPanel Mix5Panel;
    public UIPanelTab hat;
    public UIPanelTab cloth;
    public UIPanelTab acc1;
    public UIPanelTab acc2;
    public UILabelItemLinker partsIcon;
    public SpriteTextItemLinker partsName;
    public GameObject Eff_prefab;
    public GameObject Eff_FX_Particle;
    public GameObject Eff_FX;
    public UIImageLabel Mix3Cover;
    public UIImageLabel Mix5Cover;
    public UIImageLabel SelectedIconCover1;
    public UIImageLabel SelectedIconCover2;
    public SpriteText SelectedProbability1;
    public SpriteText SelectedProbability2;
    public UIButton MakeBtn;
    public UILabelItemLinker Mix3_sewingthing;
    public UILabelItemLinker Mix5_sewingthing;
    public UILabelItemLinker[] Mix3_materials;
    public UILabelItemLinker[] Mix5_materials;
    public UILabelItemLinker BasicSewing;
    public UILabelItemLinker GoldenSewing;
    public SpriteTextItemLinker HeartText;

    public MagicClothMaterialsLinker[] Mix3_MaterialLinkers;
    public MagicClothMaterialsLinker[] Mix5_MaterialLinkers;
    public MagicClothEffecter[] Mix3_MaterialEffecters;
    public MagicClothEffecter[] Mix5_MaterialEffecters;

    /// <summary>
    /// Item id of the chosen sewing tool, 0 when none: ClearMagicMaterials resets it,
    /// Selected_Basic sets 400 and Selected_Golden sets 401.
    /// </summary>
    private int toolref_ = 0;
    /// <summary>
    /// Key of the matched recipe row, sent with the mix request.
    /// </summary>
    private int reciperef_ = 0;
    /// <summary>
    /// Iid of the part that matched the recipe; Mixing_ looks it up to show in the result dialog.
    /// </summary>
    private int rewarditemref_ = 0;

    private MagicClothItem mcitem_ = null;
    /// <summary>
    /// Key returned by ShowShadowAccquire when the tool panel opens; the close paths pass it to
    /// DestroyShadow.
    /// </summary>
    private int shadowkey_ = 0;

    /// <summary>
    /// True only when a recipe row matched and every material item found for it is in the bag.
    /// </summary>
    private bool possible_ = false;

    /// <summary>
    /// ClearMagicMaterials and SelectTool destroy the existing instance before another is made by
    /// the Selected_ methods.
    /// </summary>
    private GameObject fx_effect1;
    private GameObject fx_effect2;

    private bool isSelectToolOpened = false;
    public bool IsSelectToolOpened { get { return isSelectToolOpened; } }

    /// <summary>
    /// A field rather than a local, so when no tab is on, OnClick_Tab keeps working with the part
    /// it chose last time.
    /// </summary>
    GeneralItem gitem = null;
    /// <summary>
    /// The cloth tab is turned on first; tab 2 then turns the hat tab on and uses Component_Hat,
    /// while any other tab value uses Component_Cloth.
    /// </summary>
    public void SetMagicCloth(MagicClothItem mcitem, int tab)
    {
        mcitem_ = mcitem;
        cloth.Value = true;

        GeneralItem partItem = MarketDataInterface.GetGeneralItem(mcitem.Component_Cloth);
        if (tab == 2)
        {
            hat.Value = true;
            partItem = MarketDataInterface.GetGeneralItem(mcitem_.Component_Hat);
            // A missing part only clears the icon and name, leaving the earlier materials, tool
            // and possible_ as they were.
            if (partItem == null)
            {
                partsIcon.SetItem(null);
                partsName.SetItem(null);
                return;
            }

            partsIcon.SetItem(partItem);
            partsName.SetItem(partItem);

            ClearMagicMaterials();
            SetMagicMaterials(partItem);
            return;
        }

        if (partItem == null)
        {
            partsIcon.SetItem(null);
            partsName.SetItem(null);
            return;
        }

        partsIcon.SetItem(partItem);
        partsName.SetItem(partItem);

        ClearMagicMaterials();
        SetMagicMaterials(partItem);
    }

    /// <summary>
    /// Tabs are checked in the order cloth, hat, acc1, acc2, and the first one that is on decides
    /// the part.
    /// </summary>
    public void OnClick_Tab()
    {
        SelectToolPanelManager.DismissImmediate();
        isSelectToolOpened = false;
        if (cloth.Value)
        {
            gitem = MarketDataInterface.GetGeneralItem(mcitem_.Component_Cloth);
        }
        else if (hat.Value)
        {
            gitem = MarketDataInterface.GetGeneralItem(mcitem_.Component_Hat);
        }
        else if (acc1.Value)
        {
            gitem = MarketDataInterface.GetGeneralItem(mcitem_.Component_Acc1);
        }
        else if (acc2.Value)
        {
            gitem = MarketDataInterface.GetGeneralItem(mcitem_.Component_Acc2);
        }

        // Returns before ClearMagicMaterials, so a missing part leaves the previous material
        // display and toolref_ in place.
        if (gitem == null)
        {
            partsIcon.SetItem(null);
            partsName.SetItem(null);
            return;
        }

        partsIcon.SetItem(gitem);
        partsName.SetItem(gitem);

        ClearMagicMaterials();
        SetMagicMaterials(gitem);
    }


    /// <summary>
    /// Scans every row of the "MagicClothRecipe" table and takes the first, in dictionary
    /// enumeration order, whose RewardItemRef1 or RewardItemRef2 equals the part's iid. Columns are
    /// read with int.Parse, so a non-numeric value throws.
    /// </summary>
    private void SetMagicMaterials(GeneralItem gitem)
    {
        DatabaseHolder recipe = GlobalDataStore.instance.GetDatabaseHolder("MagicClothRecipe");

        // With no matching row, possible_ stays false, and reciperef_ and rewarditemref_ keep
        // their earlier values.
        possible_ = false;
        foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.Dictionary<string, string>> row in recipe._database)
        {
            if (gitem.iid == int.Parse(row.Value["RewardItemRef1"]) || gitem.iid == int.Parse(row.Value["RewardItemRef2"]))
            {
                possible_ = true;

                reciperef_ = row.Key;
                rewarditemref_ = gitem.iid;

                // A row Probability of "30" shows "30%" for the first tool; the second tool always
                // shows "100%". SelectTool and the Selected_ methods treat "0%" as unusable.
                SelectedProbability1.Text = int.Parse(row.Value["Probability"]) + "%";
                SelectedProbability2.Text = "100%";

                HeartText.SetItem(gitem);

                // A MaterialCnt of 3 selects the three-slot panel; any other value takes the
                // five-slot branch.
                if (int.Parse(row.Value["MaterialCnt"]) == 3)
                {
                    MixPanelManager.BringInImmediate(Mix3Panel);

                    Mix3Cover.gameObject.layer = 8;
                    Mix3Cover.transform.localPosition = new Vector3(0f, 0f, 10f);

                    for (int i = 0; i < 3; ++i)
                    {
                        // The column read is the GameObject name of the slot, so each slot's name
                        // must match a column of the recipe table. An item not found clears the
                        // slot and leaves possible_ unchanged for it.
                        GeneralItem item = MarketDataInterface.GetGeneralItem(int.Parse(row.Value[Mix3_materials[i].name]));
                        if (item == null)
                        {
                            Mix3_materials[i].SetItem(null);
                            continue;
                        }
                        Mix3_materials[i].SetItem(item);

                        if (BagsInventory.instance.IsHaveItem(item.iid))
                        {
                            Mix3_MaterialLinkers[i].Refresh(true, item);
                        }
                        else
                        {
                            // One material missing from the bag is enough to make the whole recipe
                            // impossible.
                            possible_ = false;
                            Mix3_MaterialLinkers[i].Refresh(false, item);
                        }
                    }

                    // Effecters are refreshed only after every linker has its owned state.
                    foreach (MagicClothEffecter eachEffecter in Mix3_MaterialEffecters)
                    {
                        eachEffecter.Refresh();
                    }
                }
                else // 5
                {
                    MixPanelManager.BringInImmediate(Mix5Panel);

                    Mix5Cover.gameObject.layer = 8;
                    Mix5Cover.transform.localPosition = new Vector3(0f, 0f, 10f);

                    for (int i = 0; i < 5; ++i)
                    {
                        GeneralItem item = MarketDataInterface.GetGeneralItem(int.Parse(row.Value[Mix5_materials[i].name]));
                        if (item == null)
                        {
                            Mix5_materials[i].SetItem(null);
                            continue;
                        }
                        Mix5_materials[i].SetItem(item);

                        if (BagsInventory.instance.IsHaveItem(item.iid))
                        {
                            Mix5_MaterialLinkers[i].Refresh(true, item);
                        }
                        else
                        {
                            possible_ = false;
                            Mix5_MaterialLinkers[i].Refresh(false, item);
                        }
                    }

                    foreach (MagicClothEffecter eachEffecter in Mix5_MaterialEffecters)
                    {
                        eachEffecter.Refresh();
                    }
                }

                // Stops at the first matching row, so later rows for the same part are never used.
                break;
            }
        }
    }

    /// <summary>
    /// Called by MagicClothMaterialsLinker after a purchase; it reruns the whole tab selection,
    /// including ClearMagicMaterials.
    /// </summary>
    public void RefreshMagicMaterials()
    {
        OnClick_Tab();
    }

    /// <summary>
    /// Clears the tool choice, its slot icons and its particle, so after any part change a tool
    /// must be chosen again.
    /// </summary>
    public void ClearMagicMaterials()
    {
        toolref_ = 0;
        Mix3_sewingthing.SetItem(null);
        Mix5_sewingthing.SetItem(null);

        if (fx_effect1 != null)
            Destroy(fx_effect1);

        foreach (UILabelItemLinker linker in Mix3_materials)
        {
            // A slot whose local z is not -5 moves 2 units along z on every call, while a slot at
            // exactly -5 stays put.
            if (linker.transform.localPosition.z != -5)
                linker.transform.Translate(new Vector3(0f, 0f, 2f));
        }
        foreach (UILabelItemLinker linker in Mix5_materials)
        {
            if (linker.transform.localPosition.z != -5)
                linker.transform.Translate(new Vector3(0f, 0f, 2f));
        }

        // Layer 0 is the same value the Selected_ methods give the button when mixing is not
        // ready.
        MakeBtn.gameObject.layer = 0;
    }

    public void OnClick_Mix()
    {
        // The first check fails with no tool chosen or the tool gone from the bag, the second with
        // a recipe that is not possible; both show the same message.
        if (toolref_ == 0 || false == BagsInventory.instance.IsHaveItem(toolref_))
        {
            ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
            cc.SetHideYesBtn(false);
            cc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(151));
            return;
        }

        if (possible_ == false)
        {
            ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
            cc.SetHideYesBtn(false);
            cc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(151));
            return;
        }

        Mix();
    }

    private void Mix()
    {
        // Tool 401 gets its own confirmation message and every other tool gets another; both yes
        // buttons start Mixing.
        if (toolref_ == 401)
        {
            ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
            cc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(154));
            cc.SetDelegate_yes(Mixing);
        }
        else
        {
            ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
            cc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(152));
            cc.SetDelegate_yes(Mixing);
        }
    }

    private void Mixing(IUIObject obj)
    {
        StartCoroutine("Mixing_");
    }

    private System.Collections.IEnumerator Mixing_()
    {
        // Input is fully blocked until the reply arrives, then swapped for OnlyTouchBlockInput
        // during the effect and dialogs and released at the end.
        int blockKey = InputDataManagerReal.instance.BlockInput();
        ServerReply reply = RequestInterface.Req_MagicMaterialMix(reciperef_, toolref_);
        while (reply.packetBundle == null)
            yield return 0;

        InputDataManagerReal.instance.UnBlockInput(blockKey);

        int blockKey_only = InputDataManagerReal.instance.OnlyTouchBlockInput();
        // The reward part is fetched before the branch so both result dialogs can show it.
        GeneralItem item = MarketDataInterface.GetGeneralItem(rewarditemref_);

        // A mixresult of 1 takes the success branch and any other value the failure branch. Both
        // play the same 1.3 second effect and wait for it before opening the result dialog.
        if (reply.packetBundle.magicmaterialmix.mixresult == 1)
        {
            GameObject eff = (GameObject)GameObject.Instantiate(Eff_prefab);
            eff.transform.position = partsIcon.transform.position;
            eff.transform.localScale = new Vector3(1.0f, 0.82f, 1.0f);
            eff.transform.Translate(new Vector3(0f, 0f, 1f));
            Destroy(eff, 1.3f);

            SoundPoolManager.instance.SoundOneShot("UI_Mix_GetMagicTree");

            yield return new WaitForSeconds(1.3f);

            DatabaseHolder recipe = GlobalDataStore.instance.GetDatabaseHolder("MagicClothRecipe");
            if (reply.packetBundle.rewards.items[0] == 7500 || reply.packetBundle.rewards.items[0] == 7504)
            {
                GeneralItem rewarditem = MarketDataInterface.GetGeneralItem(7500);

                TodoInventory.instance.CheckProgress(TodoCompleteType.GetItem, rewarditem);
                TodoInventory.instance.CheckProgress(TodoCompleteType.HaveItem, rewarditem);
            }
            // The reward goes into the local inventory only on the success branch.
            InvenInterface.InsertItem(reply.packetBundle.rewards.items[0]);

            MagicClothRewardConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirmMagicClothReward("Confirm_ResultMixMaterial");
            confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(157));
            confirm.SetItem(item, true);

            SoundPoolManager.instance.SoundOneShot("UI_Magic_Cloth_01");
        }
        else
        {
            GameObject eff = (GameObject)GameObject.Instantiate(Eff_prefab);
            eff.transform.position = partsIcon.transform.position;
            eff.transform.localScale = new Vector3(1.0f, 0.82f, 1.0f);
            eff.transform.Translate(new Vector3(0f, 0f, 1f));
            Destroy(eff, 1.3f);

            SoundPoolManager.instance.SoundOneShot("UI_Mix_GetMagicTree");

            yield return new WaitForSeconds(1.3f);

            MagicClothRewardConfirmController confirm = ConfirmWidgetManager.instance.ShowConfirmMagicClothReward("Confirm_ResultMixMaterial");
            confirm.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(158));
            // The failure dialog also receives the list of items the server reports as used.
            confirm.SetItem(item, false, reply.packetBundle.magicmaterialmix.useditems);

            SoundPoolManager.instance.SoundOneShot("UI_Magic_Cloth_02");
        }

        // On either branch, the tool and every item the server reports as used are removed from
        // the local inventory before the tab is reloaded.
        InvenInterface.PopItem(toolref_);
        foreach (int usedItem in reply.packetBundle.magicmaterialmix.useditems)
        {
            InvenInterface.PopItem(usedItem);
        }

        // This rereads ownership and possible_ and, through ClearMagicMaterials, resets the tool
        // choice after every mix.
        OnClick_Tab();

        InputDataManagerReal.instance.UnBlockInput(blockKey_only);
    }

    public void CloseSelectToolPanel()
    {
        SelectToolPanelManager.DismissImmediate();
        BackgroundShadowManager.instance.DestroyShadow(shadowkey_);

        isSelectToolOpened = false;
    }

    /// <summary>
    /// Each tool cover gets layer 8 when that tool is not owned or its probability shows "0%",
    /// otherwise 0; owning 400 with "30%" shown gives the first cover layer 0.
    /// </summary>
    public void SelectTool()
    {
        SelectedIconCover1.gameObject.layer = ((BagsInventory.instance.IsHaveItem(400) == false) || SelectedProbability1.Text.Equals("0%")) ? 8 : 0;
        SelectedIconCover2.gameObject.layer = ((BagsInventory.instance.IsHaveItem(401) == false) || SelectedProbability2.Text.Equals("0%")) ? 8 : 0;

        BasicSewing.SetItem(MarketDataInterface.GetGeneralItem(400));
        GoldenSewing.SetItem(MarketDataInterface.GetGeneralItem(401));

        if (fx_effect1 != null)
            Destroy(fx_effect1);


        SelectToolPanelManager.BringInImmediate(SelectToolPanel);
        // The returned key is stored so every close path removes this same shadow.
        shadowkey_ = BackgroundShadowManager.instance.ShowShadowAccquire(SelectToolPanel.transform.position);

        isSelectToolOpened = true;
    }

    public void Selected_Basic()
    {
        // Returns with nothing changed when the recipe gives the first tool 0%.
        if (SelectedProbability1.Text.Equals("0%"))
            return;

        // toolref_ is set before the ownership check, so it stays 400 even when that check returns early.
        toolref_ = 400;

        Vector3 position;

        // When the tool is not owned, a purchase offer opens: yes goes to GoBuySewingTool and no
        // to OnClick_Cancle, and the tool panel stays open until then.
        if (false == BagsInventory.instance.IsHaveItem(400))
        {
            GeneralItem item = MarketDataInterface.GetGeneralItem(400);
            string message = LanguagePack.Lang.MsgString(160);
            message = message.Replace("[Item Name]", item.name);

            ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
            cc.SetMsg(LanguagePack.Lang.MsgString(49), message);
            cc.SetDelegate_yes(GoBuySewingTool);
            cc.SetDelegate_no(OnClick_Cancle);
            return;
        }

        // The cover of whichever mix panel is current moves to z -1 and shows the tool in its
        // sewing slot; its position anchors the particle.
        if (MixPanelManager.CurrentPanel == Mix3Panel)
        {
            Mix3Cover.transform.localPosition = new Vector3(0f, 0f, -1f);
            Mix3Cover.gameObject.layer = BagsInventory.instance.IsHaveItem(400) ? 0 : 8;
            Mix3_sewingthing.SetItem(MarketDataInterface.GetGeneralItem(toolref_));
            position = Mix3Cover.transform.position;

            foreach (MagicClothEffecter eachEffecter in Mix3_MaterialEffecters)
            {
                eachEffecter.Refresh();
            }
        }
        else
        {
            Mix5Cover.transform.localPosition = new Vector3(0f, 0f, -1f);
            Mix5Cover.gameObject.layer = BagsInventory.instance.IsHaveItem(400) ? 0 : 8;
            Mix5_sewingthing.SetItem(MarketDataInterface.GetGeneralItem(toolref_));
            position = Mix5Cover.transform.position;

            foreach (MagicClothEffecter eachEffecter in Mix5_MaterialEffecters)
            {
                eachEffecter.Refresh();
            }
        }

        // The particle appears only for a possible recipe, placed at the cover and moved 2 units
        // along z.
        if (possible_ && BagsInventory.instance.IsHaveItem(400))
        {
            fx_effect1 = (GameObject)GameObject.Instantiate(Eff_FX_Particle);
            fx_effect1.transform.position = position;
            fx_effect1.transform.Translate(new Vector3(0f, 0f, 2f));
        }

        // The button gets layer 8 only when the recipe is possible and the chosen tool is owned;
        // possible_ false gives 0.
        MakeBtn.gameObject.layer = (possible_ && toolref_ != 0 && BagsInventory.instance.IsHaveItem(toolref_)) ? 8 : 0;

        SelectToolPanelManager.DismissImmediate();
        BackgroundShadowManager.instance.DestroyShadow(shadowkey_);

        isSelectToolOpened = false;
    }

    /// <summary>
    /// Unlike Selected_Basic, toolref_ becomes 401 before the "0%" check, so it changes even when
    /// that check returns.
    /// </summary>
    public void Selected_Golden()
    {
        toolref_ = 401;

        // SetMagicMaterials writes "100%" here on every recipe match, so this return fires only
        // while the text holds some other value.
        if (SelectedProbability2.Text.Equals("0%"))
            return;

        Vector3 position;

        if (false == BagsInventory.instance.IsHaveItem(401))
        {
            GeneralItem item = MarketDataInterface.GetGeneralItem(401);
            string message = LanguagePack.Lang.MsgString(160);
            message = message.Replace("[Item Name]", item.name);

            ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Ok");
            cc.SetMsg(LanguagePack.Lang.MsgString(49), message);
            cc.SetDelegate_yes(GoBuySewingTool);
            cc.SetDelegate_no(OnClick_Cancle);
            return;
        }

        if (MixPanelManager.CurrentPanel == Mix3Panel)
        {
            Mix3Cover.transform.localPosition = new Vector3(0f, 0f, -1f);
            Mix3Cover.gameObject.layer = BagsInventory.instance.IsHaveItem(401) ? 0 : 8;
            Mix3_sewingthing.SetItem(MarketDataInterface.GetGeneralItem(toolref_));
            position = Mix3Cover.transform.position;

            foreach (MagicClothEffecter eachEffecter in Mix3_MaterialEffecters)
            {
                eachEffecter.Refresh();
            }
        }
        else
        {
            Mix5Cover.transform.localPosition = new Vector3(0f, 0f, -1f);
            Mix5Cover.gameObject.layer = BagsInventory.instance.IsHaveItem(401) ? 0 : 8;
            Mix5_sewingthing.SetItem(MarketDataInterface.GetGeneralItem(toolref_));
            position = Mix5Cover.transform.position;

            foreach (MagicClothEffecter eachEffecter in Mix5_MaterialEffecters)
            {
                eachEffecter.Refresh();
            }
        }

        if (possible_ && BagsInventory.instance.IsHaveItem(401))
        {
            fx_effect1 = (GameObject)GameObject.Instantiate(Eff_FX_Particle);
            fx_effect1.transform.position = position;
            fx_effect1.transform.Translate(new Vector3(0f, 0f, 2f));
        }

        MakeBtn.gameObject.layer = (possible_ && toolref_ != 0 && BagsInventory.instance.IsHaveItem(toolref_)) ? 8 : 0;

        SelectToolPanelManager.DismissImmediate();
        BackgroundShadowManager.instance.DestroyShadow(shadowkey_);

        isSelectToolOpened = false;
    }

    /// <summary>
    /// No button of the purchase offer: closes the panel and shadow, and toolref_ keeps the tool
    /// set just before.
    /// </summary>
    private void OnClick_Cancle(IUIObject obj)
    {
        SelectToolPanelManager.DismissImmediate();
        BackgroundShadowManager.instance.DestroyShadow(shadowkey_);

        isSelectToolOpened = false;
    }

    /// <summary>
    /// Opens the gold sewing purchase screen and removes the shadow, leaving the panel and
    /// isSelectToolOpened as they were.
    /// </summary>
    private void GoBuySewingTool(IUIObject obj)
    {
        EventBroadCaster.instance.RefMainUI.OnClick_GoBuyGoldSewing();

        BackgroundShadowManager.instance.DestroyShadow(shadowkey_);
    }

    /// <summary>
    /// Shows the same information message as a failed OnClick_Mix check and sends no request.
    /// </summary>
    public void OnClick_MakeDown()
    {
        ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
        cc.SetHideYesBtn(false);
        cc.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(151));
    }
}
