using UnityEngine;
using System.Collections;

/// <summary>
/// One row of an item list (bag, store, costumes, market, magic trees and seeds, gifts). It hands
/// its item to the row's linkers and to every button's Data, and shows each button and mark only
/// where the item allows it: layer 8 shows, layer 0 hides. Rows are pooled, so every SetItem
/// redraws the whole row.
/// </summary>
public class CaseController : MonoBehaviour
{
	public UIButton mainBtn;
	public UIButton giftBtn;
	public UIButton sellBtn;
	public UIButton wishBtn;
	public UIButton unlockBtn;
	public UIButton buyBtn;
	public UIButton reviewBtn;
	public UIButton placeBtn;
	public UIButton plantBtn;

	public GameObject lockMark;
	public GameObject purchasedMark;
	public GameObject emptySlotMark;
	public GameObject selectMark;

	public Scaler budgetScaler;

	public ItemLinkerBase[] refreshs;

	GeneralItem item_ = null;
	object data_ = null;
	MagicClothItem magicCloth_ = null;
	bool pending_ = false;

	public GeneralItem Item { get { return item_; } }

	void Awake()
	{
		if (refreshs == null || refreshs.Length == 0)
		{
			refreshs = GetComponentsInChildren<ItemLinkerBase>(true);
		}
	}

	public void SetItem(GeneralItem item)
	{
		item_ = item;
		data_ = item;
		magicCloth_ = null;
		ShowMark_(selectMark, false);
		Redraw_();
	}

	/// <summary>
	/// Magic cloth sets: the buttons carry the set, the linkers get the item of the same iid.
	/// </summary>
	public void SetItem(MagicClothItem item)
	{
		item_ = (item != null) ? MarketDataInterface.GetGeneralItem(item.iid) : null;
		data_ = item;
		magicCloth_ = item;
		ShowMark_(selectMark, false);
		Redraw_();
	}

	/// <summary>
	/// Takes the item and the buttons' Data now and draws the row later: on the next frame it is
	/// active, or at once through ForcedEnable.
	/// </summary>
	public void JustSetItem(GeneralItem item)
	{
		item_ = item;
		data_ = item;
		magicCloth_ = null;
		ShowMark_(selectMark, false);
		SetButtonData_();
		pending_ = true;
		enabled = true;
	}

	/// <summary>
	/// Draws the row again for the item, e.g. after its count changed.
	/// </summary>
	public void Refresh(GeneralItem item)
	{
		item_ = item;
		data_ = item;
		magicCloth_ = null;
		Redraw_();
	}

	/// <summary>
	/// Shows the row now, with any drawing that JustSetItem left for later.
	/// </summary>
	public void ForcedEnable()
	{
		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActiveRecursively(true);
		}
		if (pending_)
		{
			Redraw_();
		}
	}

	void Update()
	{
		if (pending_)
		{
			Redraw_();
		}
		enabled = false;
	}

	/// <summary>
	/// A store slot with nothing in it: only the empty-slot mark shows.
	/// </summary>
	public void SetEmptySlot()
	{
		ShowButton_(mainBtn, false);
		ShowButton_(giftBtn, false);
		ShowButton_(sellBtn, false);
		ShowButton_(wishBtn, false);
		ShowButton_(unlockBtn, false);
		ShowButton_(buyBtn, false);
		ShowButton_(reviewBtn, false);
		ShowButton_(placeBtn, false);
		ShowButton_(plantBtn, false);
		ShowMark_(lockMark, false);
		ShowMark_(purchasedMark, false);
		ShowMark_(emptySlotMark, true);
		PushToLinkers_(null);
	}

	/// <summary>
	/// A tool bought just now shows as purchased before the inventory tells so.
	/// </summary>
	public void RefreshForPurchasedToolItem()
	{
		ShowMark_(purchasedMark, true);
		ShowButton_(buyBtn, false);
		ShowButton_(unlockBtn, false);
		ShowMark_(lockMark, false);
		PushToLinkers_(item_);
	}

	/// <summary>
	/// While the list closes, taps on the row's buttons do nothing; ReviveClicker takes them back.
	/// </summary>
	public void RemoveClicker()
	{
		SetClickable_(false);
	}

	public void ReviveClicker()
	{
		SetClickable_(true);
	}

	public void SetSelectBtn()
	{
		ShowMark_(selectMark, true);
	}

	public void RemoveSelectBtn()
	{
		ShowMark_(selectMark, false);
	}

	/// <summary>
	/// Pops the count: budgetScaler grows and shrinks back.
	/// </summary>
	public void Trigger_BudgetScaler()
	{
		if (budgetScaler == null)
			return;

		if (!gameObject.activeInHierarchy)
		{
			budgetScaler.OnScale(false);
			return;
		}
		StopCoroutine("BudgetPop_");
		StartCoroutine("BudgetPop_");
	}

	IEnumerator BudgetPop_()
	{
		budgetScaler.OnScale(true);
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < budgetScaler.duration)
			yield return 0;
		budgetScaler.OnScale(false);
	}

	public void SetDelegate_main(EZValueChangedDelegate del) { SetDelegate_(mainBtn, del); }
	public void SetDelegate_gift(EZValueChangedDelegate del) { SetDelegate_(giftBtn, del); }
	public void SetDelegate_sell(EZValueChangedDelegate del) { SetDelegate_(sellBtn, del); }
	public void SetDelegate_wish(EZValueChangedDelegate del) { SetDelegate_(wishBtn, del); }
	public void SetDelegate_unlock(EZValueChangedDelegate del) { SetDelegate_(unlockBtn, del); }
	public void SetDelegate_buy(EZValueChangedDelegate del) { SetDelegate_(buyBtn, del); }
	public void SetDelegate_review(EZValueChangedDelegate del) { SetDelegate_(reviewBtn, del); }
	public void SetDelegate_place(EZValueChangedDelegate del) { SetDelegate_(placeBtn, del); }
	public void SetDelegate_plant(EZValueChangedDelegate del) { SetDelegate_(plantBtn, del); }

	void SetDelegate_(UIButton btn, EZValueChangedDelegate del)
	{
		if (btn != null)
		{
			btn.SetValueChangedDelegate(del);
		}
	}

	void Redraw_()
	{
		pending_ = false;
		SetButtonData_();
		ShowMark_(emptySlotMark, false);

		// A blank item (iid 0) has no data rows, so no rule can be asked about it, and its
		// linkers, which expect an item, are left as they are.
		bool real = item_ != null && item_.iid != 0 && item_.database_ != null;
		if (real)
			PushToLinkers_(item_);

		bool hasItem = real || magicCloth_ != null;
		ShowButton_(mainBtn, hasItem);

		if (magicCloth_ != null)
		{
			bool clothLocked = ItemLimitRules.IsLocked(AccountDataStore.accountData, magicCloth_);
			ShowMark_(lockMark, clothLocked);
			ShowButton_(unlockBtn, clothLocked);
			ShowMark_(purchasedMark, false);
			ShowButton_(giftBtn, false);
			ShowButton_(sellBtn, false);
			ShowButton_(wishBtn, false);
			ShowButton_(buyBtn, false);
			ShowButton_(reviewBtn, false);
			ShowButton_(placeBtn, false);
			ShowButton_(plantBtn, false);
			return;
		}

		if (!real)
		{
			ShowMark_(lockMark, false);
			ShowMark_(purchasedMark, false);
			ShowButton_(giftBtn, false);
			ShowButton_(sellBtn, false);
			ShowButton_(wishBtn, false);
			ShowButton_(unlockBtn, false);
			ShowButton_(buyBtn, false);
			ShowButton_(reviewBtn, false);
			ShowButton_(placeBtn, false);
			ShowButton_(plantBtn, false);
			return;
		}

		bool locked = ItemLimitRules.IsLockEnable(item_);
		bool purchased = ItemLimitRules.IsPurchased(item_);

		ShowMark_(lockMark, locked);
		ShowButton_(unlockBtn, locked);
		ShowMark_(purchasedMark, purchased);
		ShowButton_(buyBtn, item_.space == InvSpace.Market && !locked && !purchased);
		ShowButton_(giftBtn, ItemLimitRules.IsGiftEnable(item_));
		ShowButton_(wishBtn, ItemLimitRules.IsWishEnable(item_));
		ShowButton_(sellBtn, ItemLimitRules.IsSellEnable(item_));
		ShowButton_(reviewBtn, item_.space == InvSpace.Market && ItemLimitRules.IsReviewEnable(item_));
		ShowButton_(placeBtn, item_.space == InvSpace.Store && item_.budget > 0);
		ShowButton_(plantBtn, item_.space == InvSpace.Magic && item_.budget > 0);
	}

	void SetButtonData_()
	{
		SetData_(mainBtn);
		SetData_(giftBtn);
		SetData_(sellBtn);
		SetData_(wishBtn);
		SetData_(unlockBtn);
		SetData_(buyBtn);
		SetData_(reviewBtn);
		SetData_(placeBtn);
		SetData_(plantBtn);
	}

	void SetData_(UIButton btn)
	{
		if (btn != null)
		{
			btn.Data = data_;
		}
	}

	void PushToLinkers_(GeneralItem item)
	{
		if (refreshs == null)
			return;

		UIListItemContainer container = GetComponent<UIListItemContainer>();
		foreach (ItemLinkerBase link in refreshs)
		{
			if (link != null)
			{
				link.SetItem(item, container);
			}
		}
	}

	void SetClickable_(bool b)
	{
		SetClickable_(mainBtn, b);
		SetClickable_(giftBtn, b);
		SetClickable_(sellBtn, b);
		SetClickable_(wishBtn, b);
		SetClickable_(unlockBtn, b);
		SetClickable_(buyBtn, b);
		SetClickable_(reviewBtn, b);
		SetClickable_(placeBtn, b);
		SetClickable_(plantBtn, b);
	}

	void SetClickable_(UIButton btn, bool b)
	{
		if (btn != null)
		{
			btn.controlIsEnabled = b;
		}
	}

	void ShowButton_(UIButton btn, bool shown)
	{
		if (btn != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(btn.transform, shown ? 8 : 0);
		}
	}

	void ShowMark_(GameObject mark, bool shown)
	{
		if (mark != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(mark.transform, shown ? 8 : 0);
		}
	}
}
