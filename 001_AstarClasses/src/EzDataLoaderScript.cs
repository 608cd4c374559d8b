using UnityEngine;

/// <summary>
/// Shows the bag's storage slots as "used/max" on its label; Refresh reads them again after the
/// slot count changes.
/// </summary>
public class EzDataLoaderScript : MonoBehaviour
{
	public SpriteText label;

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (label == null || BagsInventory.instance == null)
			return;
		label.Text = BagsInventory.instance.Slot_Count + "/" + BagsInventory.instance.Slot_Max_Count;
	}
}
