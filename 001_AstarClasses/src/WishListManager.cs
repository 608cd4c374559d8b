/*
 * Shows the player's five wish slots and keeps them in step with BagsInventory. Initialize fills
 * the slots from item ids, and AddWish asks the inventory for a slot and fills it. AddWishTimed
 * does the same and also dismisses the panel about one second later. Each removeN deletes wish N
 * and empties slot N only if the inventory reports success.
 */
using UnityEngine;
using System.Collections;

public class WishListManager : MonoBehaviour
{
	public UIPanelManager panelManager;
	public UIPanel panel;
	public UILabelItemLinker[] slots;

	private float wishTimedEndTick;

	public void Initialize(int[] wlist)
	{
		// Exactly five entries are read, so both wlist and slots need at least five.
		for (int i = 0; i < 5; i++)
		{
			GeneralItem item = null;

			// An id of 0 empties its slot; a nonzero id whose lookup gives null leaves the slot
			// unchanged.
			if (wlist[i] != 0)
			{
				item = MarketDataInterface.GetGeneralItem(wlist[i]);
			}
			else
			{
				AddWishSlot(i, null);
			}

			if (item != null)
			{
				AddWishSlot(i, item);
			}
		}
	}

	public void Clear()
	{
		foreach (UILabelItemLinker slot in slots)
		{
			slot.SetItem(null);
		}
	}

	public void AddWishTimed(GeneralItem item)
	{
		// The coroutine is restarted on each call, so repeated calls push the dismissal to one
		// second after the last one.
		wishTimedEndTick = Time.realtimeSinceStartup + 1;

		AddWish(item);

		StopCoroutine("AddWishTimed_");
		StartCoroutine("AddWishTimed_");
	}

	public void HideWish()
	{
		if (panelManager != null && panel != null)
		{
			panelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
		}
	}

	private IEnumerator AddWishTimed_()
	{
		while (Time.realtimeSinceStartup < wishTimedEndTick)
		{
			yield return 0;
		}

		if (panelManager != null && panel != null)
		{
			panelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
		}
	}

	public void AddWish(GeneralItem item)
	{
		if (panelManager != null && panel != null)
		{
			panelManager.BringInImmediate(panel);
		}

		// The panel has already been brought in at this point, even if the item turns out to be on
		// the list already.
		int slot = BagsInventory.instance.SetWish(item.iid);

		if (slot == -1)
			return; //already in wishlist.

		AddWishSlot(slot, item);
	}

	private void AddWishSlot(int slot, GeneralItem item)
	{
		slots[slot].gameObject.layer = SceneLayerEtcMask.Index;
		slots[slot].SetItem(item);
	}

	private void remove0()
	{
		bool success = BagsInventory.instance.DelWish(0);

		if (success)
		{
			playCancelSound();
			slots[0].SetItem(null);
		}
	}

	private void remove1()
	{
		bool success = BagsInventory.instance.DelWish(1);

		if (success)
		{
			playCancelSound();
			slots[1].SetItem(null);
		}
	}

	private void remove2()
	{
		bool success = BagsInventory.instance.DelWish(2);

		if (success)
		{
			playCancelSound();
			slots[2].SetItem(null);
		}
	}

	private void remove3()
	{
		bool success = BagsInventory.instance.DelWish(3);

		if (success)
		{
			playCancelSound();
			slots[3].SetItem(null);
		}
	}

	private void remove4()
	{
		bool success = BagsInventory.instance.DelWish(4);

		if (success)
		{
			playCancelSound();
			slots[4].SetItem(null);
		}
	}

	private void playCancelSound()
	{
		SoundPoolManager.instance.SoundOneShot("UI_Cancel");
	}
}
