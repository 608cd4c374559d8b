using UnityEngine;

/// <summary>
/// One row of the building-complete screen: a material the building needs, how many are owned of
/// how many, and the ways to get the rest. Every button's Data is the BuildNeedItem. Layer 8 shows,
/// layer 0 hides: a material still short shows the ways to get it and its unlock price, a complete
/// one its done mark and the buttons to share it.
/// </summary>
public class CaseController_BldComplete : MonoBehaviour
{
	public UIButton mainBtn;
	public UIButton unlockBtn;
	public UIButton requestBtn;
	public UIButton askBtn;
	public UIButton getBtn;
	public UIButton publishBtn;
	public UIButton shareBtn;
	public UIButton wishBtn;

	public SpriteText countText;
	public SpriteText unlockPriceText;
	public GameObject completedMark;

	public ItemLinkerBase[] refreshs;

	void Awake()
	{
		if (refreshs == null || refreshs.Length == 0)
		{
			refreshs = GetComponentsInChildren<ItemLinkerBase>(true);
		}
	}

	public void SetItem(BuildNeedItem bnitem)
	{
		SetData_(mainBtn, bnitem);
		SetData_(unlockBtn, bnitem);
		SetData_(requestBtn, bnitem);
		SetData_(askBtn, bnitem);
		SetData_(getBtn, bnitem);
		SetData_(publishBtn, bnitem);
		SetData_(shareBtn, bnitem);
		SetData_(wishBtn, bnitem);

		UIListItemContainer container = GetComponent<UIListItemContainer>();
		foreach (ItemLinkerBase link in refreshs)
		{
			if (link != null)
			{
				link.SetItem(bnitem != null ? bnitem.item : null, container);
			}
		}

		if (bnitem == null)
			return;

		bool completed = bnitem.Completed;

		if (countText != null)
		{
			countText.Text = Mathf.Min(bnitem.haveNum, bnitem.needNum) + "/" + bnitem.needNum;
		}
		if (unlockPriceText != null)
		{
			unlockPriceText.Text = completed ? string.Empty : string.Empty + bnitem.unlockStarPrice;
		}

		Show_(completedMark, completed);
		Show_(unlockBtn, !completed);
		Show_(requestBtn, !completed);
		Show_(askBtn, !completed);
		Show_(getBtn, !completed);
		Show_(wishBtn, !completed && ItemLimitRules.IsWishEnable(bnitem.item));
		Show_(publishBtn, completed);
		Show_(shareBtn, completed);
	}

	public void SetDelegate_main(EZValueChangedDelegate del) { SetDelegate_(mainBtn, del); }
	public void SetDelegate_unlock(EZValueChangedDelegate del) { SetDelegate_(unlockBtn, del); }
	public void SetDelegate_request(EZValueChangedDelegate del) { SetDelegate_(requestBtn, del); }
	public void SetDelegate_ask(EZValueChangedDelegate del) { SetDelegate_(askBtn, del); }
	public void SetDelegate_get(EZValueChangedDelegate del) { SetDelegate_(getBtn, del); }
	public void SetDelegate_publish(EZValueChangedDelegate del) { SetDelegate_(publishBtn, del); }
	public void SetDelegate_share(EZValueChangedDelegate del) { SetDelegate_(shareBtn, del); }
	public void SetDelegate_wish(EZValueChangedDelegate del) { SetDelegate_(wishBtn, del); }

	void SetDelegate_(UIButton btn, EZValueChangedDelegate del)
	{
		if (btn != null)
		{
			btn.SetValueChangedDelegate(del);
		}
	}

	void SetData_(UIButton btn, BuildNeedItem bnitem)
	{
		if (btn != null)
		{
			btn.Data = bnitem;
		}
	}

	void Show_(UIButton btn, bool shown)
	{
		if (btn != null)
		{
			Show_(btn.gameObject, shown);
		}
	}

	void Show_(GameObject go, bool shown)
	{
		if (go != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(go.transform, shown ? 8 : 0);
		}
	}
}
