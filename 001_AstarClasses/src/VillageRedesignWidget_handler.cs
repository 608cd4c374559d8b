/*
 * Sets up the redesign menu for the processor's placeable object and turns its buttons into named
 * callbacks. Start uses item type, object state and owned resize items to decide which controls go
 * on the Index layer. ResizeExpand and ResizeContract check that same layer and send nothing when
 * it is set. Storing first checks bag capacity and may offer a slot purchase, whose request runs
 * in a coroutine, or shows a notice for animals and magic trees.
 */
using UnityEngine;
using System.Collections;

public class VillageRedesignWidget_handler : WidgetHandlerBase
{
	public UIButton RedesignStoreBtn;
	public UIImageLabel ResizeExpandLockImg;
	public UIImageLabel ResizeContractLockImg;

	PlaceableObject po;

	void Start()
	{
		po = processor.gameObject.GetComponent<PlaceableObject>();
		Debug.LogError(" Type : " + po.Item.type);
		// Only magic trees, buildings, animals and decorations are configured; other types leave
		// every control as it is.
		if (po.Item.type != MainType.MagicTree && po.Item.type != MainType.Building && po.Item.type != MainType.Animal && po.Item.type != MainType.Decoration) return;

		// Magic trees and animals stop unless cur_st is 4; buildings stop unless cur_st is 3, and
		// on that stop both resize lock images go on Index.
		if (po.Item.type == MainType.MagicTree || po.Item.type == MainType.Animal)
		if (po.vilObject.obj_stat.cur_st != 4) return;

		if (po.Item.type == MainType.Building)
		if (po.vilObject.obj_stat.cur_st != 3) 
		{
			ResizeExpandLockImg.gameObject.layer = SceneLayerEtcMask.Index;
			ResizeContractLockImg.gameObject.layer = SceneLayerEtcMask.Index;
			return;
		}
	

		if (po.Item.type == MainType.Building)
		if (po.Item.iid == int.Parse(po.Item.database("BuildingSmallSizeID"))) RedesignStoreBtn.gameObject.layer = SceneLayerEtcMask.Index;
		if (RedesignStoreBtn != null && po.Item.type != MainType.Building) RedesignStoreBtn.gameObject.layer = SceneLayerEtcMask.Index;

		// The size ids are strings from the item database parsed with int.Parse. At the parent id,
		// expand is locked, and contract is locked too unless the medium size is owned. At the
		// small id this is reversed. At the medium id, only contract is locked, and only when the
		// small size is not owned.
		if (ResizeExpandLockImg != null && po.Item.iid == int.Parse(po.Item.database("BuildingParentID")))
		{
			ResizeExpandLockImg.gameObject.layer = SceneLayerEtcMask.Index;
			if(!BagsInventory.instance.IsPurchasedBuildingResizingItem( int.Parse(po.Item.database("BuildingMediumSizeID"))) )
				ResizeContractLockImg.gameObject.layer = SceneLayerEtcMask.Index;
		}
		else if (ResizeContractLockImg != null && po.Item.iid == int.Parse(po.Item.database("BuildingSmallSizeID")))
		{
			ResizeContractLockImg.gameObject.layer = SceneLayerEtcMask.Index;
			if(!BagsInventory.instance.IsPurchasedBuildingResizingItem( int.Parse(po.Item.database("BuildingMediumSizeID"))) )
				ResizeExpandLockImg.gameObject.layer = SceneLayerEtcMask.Index;
		}
		else if (ResizeExpandLockImg != null && ResizeContractLockImg != null && po.Item.iid == int.Parse(po.Item.database("BuildingMediumSizeID")))
		{
			if (!BagsInventory.instance.IsPurchasedBuildingResizingItem( int.Parse(po.Item.database("BuildingSmallSizeID"))))			
				ResizeContractLockImg.gameObject.layer = SceneLayerEtcMask.Index;
		}
	}

	public void RedesignApply()
	{
		SendCallback("RedesignApply");
	}
	public void RedesignSell()
	{
		RewardEffectHandler.instance.Completed = true;
		SendCallback("RedesignSell");
	}
	public void RedesignRotate()
	{
		SendCallback("RedesignRotate");
	}
	public void RedesignStore()
	{
		int totalSlot = BagsInventory.instance.Slot_Max_Count;
		int curSlot = BagsInventory.instance.Slot_Count;
		bool isSaveItem = BagsInventory.instance.IsSavedStoreItem(po.Item.iid);
		// The slot offer appears only when every slot is used and the item is not already saved in
		// storage.
		if (curSlot == totalSlot && !isSaveItem)
		{
			DatabaseHolder GD = GlobalDataStore.instance.GetBalance();
			// A current maximum of 3 selects balance column 43 and message 214; any other maximum
			// selects column 44 and message 205.
			bool smallSlotIncrease = (totalSlot == 3);
			int cashAmount = (smallSlotIncrease) ?  int.Parse( GD.Column(43).Cell("Constant")) : int.Parse( GD.Column(44).Cell("Constant"));
			string msg = (smallSlotIncrease) ? LanguagePack.Lang.MsgString(214) : LanguagePack.Lang.MsgString(205);

			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetAddInventorySlot(cashAmount, !smallSlotIncrease);
			con.SetMsg("Inventory Full!", msg);
			con.SetDelegate_yes(BuySlot_Clicked);
		}
		else if (po.Item.type == MainType.Animal || po.Item.type == MainType.MagicTree)
		{
			string textAnimal = (po.Item.type == MainType.Animal) ? LanguagePack.Lang.MsgString(209) : LanguagePack.Lang.MsgString(210);
			textAnimal = textAnimal.Replace("[Item Name]", po.Item.name);

			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup();
			con.SetMsg(LanguagePack.Lang.MsgString(49), textAnimal);
			// For animals and magic trees, RedesignStore is sent only after the notice's OK is
			// pressed.
			con.SetDelegate_ok(RedesignStore_Clicked);
		}
		else
		{
			SendCallback("RedesignStore");
		}
	}
	
	public void ResizeExpand()
	{
		if (ResizeExpandLockImg.gameObject.layer == SceneLayerEtcMask.Index)
		{
			return;
		}
		SendCallback("ResizeExpand");
	}
	public void ResizeContract()
	{
		if (ResizeContractLockImg.gameObject.layer == SceneLayerEtcMask.Index)
		{
			return;
		}
		SendCallback("ResizeContract");
	}


	void RedesignStore_Clicked(IUIObject obj)
	{
		SendCallback("RedesignStore");
	}

	void BuySlot_Clicked(IUIObject obj)
	{
		DatabaseHolder GD = GlobalDataStore.instance.GetBalance();
		int curSlot = BagsInventory.instance.Slot_Max_Count;
		// The cap comes from balance column 45; at or above it, no purchase request is sent.
		int maxSlot = int.Parse(GD.Column(45).Cell("Constant"));

		if (curSlot >= maxSlot)
			return;

		StartCoroutine("BuySlot_Clicked_");
	}

	IEnumerator BuySlot_Clicked_()
	{
		ServerReply reply = RequestInterface.Req_InventoryBuySlot();
		while (reply.packetBundle == null)
		{
			yield return 0;
		}

		// An answer of -1 shows message 218; any other value raises the local slot count and shows
		// message 208.
		if (reply.packetBundle.answer.val == -1)
		{
			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk();
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(218));
		}
		else
		{
			BagsInventory.instance.IncreaseSlotCount();

			ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralPopup");
			con.SetInformationPopup_AloneOk();
			con.SetMsg(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(208));

		}
	}
}
