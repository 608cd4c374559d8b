using UnityEngine;

/// <summary>
/// The glow over one material slot of the mix screen: shown (layer 8) while the slot holds a
/// material the player owns, hidden (layer 0) otherwise.
/// </summary>
public class MagicClothEffecter : MonoBehaviour
{
	public UILabelItemLinker material;
	public GameObject effect;

	public void Refresh()
	{
		GameObject target = (effect != null) ? effect : gameObject;

		bool owned = material != null && material.Item != null
			&& BagsInventory.instance != null && BagsInventory.instance.IsHaveItem(material.Item.iid);

		GameobjectPlaceUtil.SetLayerRecursively(target.transform, owned ? 8 : 0);
	}
}
