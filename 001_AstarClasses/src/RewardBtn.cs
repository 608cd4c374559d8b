using UnityEngine;

/// <summary>
/// One dropped reward the player can tap: an item, money, stars or experience. The matching icon is
/// shown (layer 8, the others layer 0), the amount written, and a tap on BaseButton calls the
/// delegate given at creation with the button, whose Data holds the item or the amount.
/// </summary>
public class RewardBtn : MonoBehaviour
{
	public enum RewardType
	{
		Item,
		Money,
		Star,
		Exp,
	}

	public UIButton baseButton;
	public UILabelItemLinker itemIcon;
	public GameObject moneyIcon;
	public GameObject starIcon;
	public GameObject expIcon;
	public SpriteText amountText;

	RewardType type_;
	GeneralItem item_ = null;

	public RewardType Type { get { return type_; } }
	public GeneralItem Item { get { return item_; } }

	/// <summary>
	/// Without an assigned button, the first button on or under the reward is used.
	/// </summary>
	public UIButton BaseButton
	{
		get
		{
			if (baseButton == null)
			{
				baseButton = GetComponentInChildren<UIButton>();
			}
			return baseButton;
		}
	}

	public void CreateItem(GeneralItem item, EZValueChangedDelegate del)
	{
		item_ = item;
		Create_(RewardType.Item, item, string.Empty, del);
		if (itemIcon != null)
		{
			itemIcon.SetItem(item);
		}
	}

	public void CreateMoney(int money, EZValueChangedDelegate del)
	{
		Create_(RewardType.Money, money, string.Empty + money, del);
	}

	public void CreateStar(int star, EZValueChangedDelegate del)
	{
		Create_(RewardType.Star, star, string.Empty + star, del);
	}

	public void CreateExp(int exp, EZValueChangedDelegate del)
	{
		Create_(RewardType.Exp, exp, string.Empty + exp, del);
	}

	void Create_(RewardType type, object data, string amount, EZValueChangedDelegate del)
	{
		type_ = type;

		ShowIcon_(itemIcon != null ? itemIcon.gameObject : null, type == RewardType.Item);
		ShowIcon_(moneyIcon, type == RewardType.Money);
		ShowIcon_(starIcon, type == RewardType.Star);
		ShowIcon_(expIcon, type == RewardType.Exp);

		if (amountText != null)
		{
			amountText.Text = amount;
		}

		UIButton btn = BaseButton;
		if (btn != null)
		{
			btn.Data = data;
			btn.SetValueChangedDelegate(del);
		}
	}

	void ShowIcon_(GameObject icon, bool shown)
	{
		if (icon != null)
		{
			GameobjectPlaceUtil.SetLayerRecursively(icon.transform, shown ? 8 : 0);
		}
	}
}
