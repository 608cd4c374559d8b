/*
 * Runs one recipe material slot on the mix screen and its unlock purchase. Refresh sets the layers
 * of the slot's cover, effect, button and count label from the owned flag and writes the bag
 * count. OnClick_Material opens a dialog whose no button opens a second dialog. That dialog's yes
 * button starts the Unlock_Material_ coroutine, which checks the balance, sends the buy request,
 * then refreshes this slot and the mix controller. The item kept by Refresh is the one every later
 * step reads, so Refresh must have run with a non-null item before a click.
 */
using UnityEngine;

public class MagicClothMaterialsLinker : MonoBehaviour
{
    public UIImageLabel MaterialCover;
    public UIImageLabel MaterialEffet;
    public UIButton btn;
    public SpriteText Budget;

    /// <summary>
    /// Kept across calls: a null item passed to Refresh leaves the earlier one in place.
    /// </summary>
    GeneralItem item_;

    public void Refresh(bool flag, GeneralItem item)
    {
        if (item != null)
            item_ = item;

        // The cover and button take the opposite layer to the effect and count label: flag true
        // gives cover 0 and effect 8, flag false gives cover 8 and effect 0.
        if (MaterialCover != null)
            MaterialCover.gameObject.layer = flag ? 0 : 8;
        if (MaterialEffet != null)
            MaterialEffet.gameObject.layer = flag ? 8 : 0;
        if (btn != null)
            btn.gameObject.layer = flag ? 0 : 8;
        if (Budget != null)
            GameobjectPlaceUtil.SetLayerRecursively(Budget.transform, flag ? 8 : 0);

        if (Budget != null && flag == true)
        {
            int cnt = BagsInventory.instance.GetBagItem(item.iid).budget;
            // Counts are capped for display: 7 shows "7", 150 shows "99+".
            if (cnt < 100)
                Budget.Text = "" + cnt;
            else
                Budget.Text = "99+";
        }
    }

    public void OnClick_Material()
    {
        // The parent item's id comes from this item's "ParentRef" column, and its name fills the
        // second placeholder.
        GeneralItem copypageItem = MarketDataInterface.GetGeneralItem(int.Parse(item_.database("ParentRef")));

        string message = LanguagePack.Lang.MsgString(161);
        message = message.Replace("[Magic Material Name]", item_.name);
        message = message.Replace("[Magic Tree Name]", copypageItem.name);

        ConfirmController cc = ConfirmWidgetManager.instance.ShowConfirm("Confirm_UnlockMagicMaterial");
        cc.SetHideYesBtn(false);
        cc.SetMsg(LanguagePack.Lang.MsgString(49), message);
        cc.SetItem(int.Parse(item_.database("UnlimitedStarDustPrice")));
        // Unlock_ is wired to this dialog's no delegate, so that button is the one that opens the
        // "Confirm_Unlock" dialog.
        cc.SetDelegate_no(Unlock_);
    }

    private void Unlock_(IUIObject obj)
    {
        ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Unlock");
        con.SetItem(item_);
        con.SetDelegate_yes(Unlock_Material);
    }

    private void Unlock_Material(IUIObject obj)
    {
        // Started by name, so this string must match the coroutine method's name exactly.
        StartCoroutine("Unlock_Material_");
    }

    private System.Collections.IEnumerator Unlock_Material_()
    {
        MarketItem mitem = MarketDataInterface.GetItem(item_.iid);

        UnityEngine.Debug.LogError("Buy magicmaterial : " + mitem.name);

        int ownBudget = 0;
        // Gold-priced items are checked against Coin and every other purchase type against Star; a
        // shortfall shows a dialog and ends before any request.
        if (mitem.purchaseType == PurchaseType.Gold)
        {
            ownBudget = AccountDataStore.accountData.Coin;
            if (ownBudget < mitem.paybudget)
            {
                ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_NotEnoughCoin");
                con.SetItem(item_);
                yield break;
            }
        }
        else
        {
            ownBudget = AccountDataStore.accountData.Star;
            if (ownBudget < mitem.paybudget)
            {
                ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_UnlockWarning");
                con.SetItem(item_);
                con.SetDelegate_yes(Confirm_UnlockWarning);
                yield break;
            }
        }

        int blockKey = InputDataManagerReal.instance.BlockInput();

        ServerReply reply = RequestInterface.Req_BuyItemBag(10, mitem.iid);
        // Polls once per frame until the reply's packetBundle is filled in.
        while (reply.packetBundle == null)
            yield return 0;

        // The local inventory is updated before Refresh asks IsHaveItem, so the slot then shows as
        // owned.
        InvenInterface.InsertItem(mitem.iid);

        AccountDataStore.accountData.Refresh();

        Refresh((BagsInventory.instance.IsHaveItem(item_.iid)) ? true : false, item_);

        // Found by object name, so a "Mix_Controller" object carrying a MagicClothMixController
        // must exist in the scene.
        GameObject go = GameObject.Find("Mix_Controller");
        MagicClothMixController MixController = go.GetComponent<MagicClothMixController>();
        MixController.RefreshMagicMaterials();

        InputDataManagerReal.instance.UnBlockInput(blockKey);
    }

    private void Confirm_UnlockWarning(IUIObject obj)
    {
        UIBtnChangePanel UIBtnGoToBuyGold = (UIBtnChangePanel)obj;
        GeneralItem gitem = (GeneralItem)UIBtnGoToBuyGold.data;

        EventBroadCaster.instance.RefMainUI.OnClick_GoBuyStar();
    }
}
