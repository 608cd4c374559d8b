using UnityEngine;

/// <summary>
/// The front card of the magic cloth coverflow: frames[type] is the look shown (layer 8, the others
/// layer 0), with the set's name and the icons of its hat, cloth and two accessories.
/// </summary>
public class CoverflowItem : MonoBehaviour
{
	public GameObject[] frames;
	public SpriteText nameText;
	public UILabelItemLinker hatIcon;
	public UILabelItemLinker clothIcon;
	public UILabelItemLinker acc1Icon;
	public UILabelItemLinker acc2Icon;

	public void SetType(int type, MagicClothItem item)
	{
		if (frames != null)
		{
			for (int i = 0; i < frames.Length; ++i)
			{
				if (frames[i] != null)
				{
					GameobjectPlaceUtil.SetLayerRecursively(frames[i].transform, (i == type) ? 8 : 0);
				}
			}
		}

		if (nameText != null)
		{
			nameText.Text = (item != null) ? item.name : string.Empty;
		}

		SetPart_(hatIcon, item != null ? item.Component_Hat : 0);
		SetPart_(clothIcon, item != null ? item.Component_Cloth : 0);
		SetPart_(acc1Icon, item != null ? item.Component_Acc1 : 0);
		SetPart_(acc2Icon, item != null ? item.Component_Acc2 : 0);
	}

	void SetPart_(UILabelItemLinker icon, int iid)
	{
		if (icon == null)
			return;
		icon.SetItem(iid != 0 ? MarketDataInterface.GetGeneralItem(iid) : null);
	}
}
