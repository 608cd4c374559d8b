/*
 * Keeps a scene-wide handler that spawns reward bundles. The instance is registered in Start,
 * cleared on quit, and reads as null while a scene load is underway. CreateReward clones the
 * rewardFrame object, fills it, and places it at the given position.
 */
using System;
using UnityEngine;

public class VillageRewardHandler : MonoBehaviour
{
	private static VillageRewardHandler s_Instance;

	public RewardBundle rewardFrame;

	public static VillageRewardHandler instance
	{
		get
		{
			return (!SceneLoadFunctions.LoadStarted) ? VillageRewardHandler.s_Instance : null;
		}
	}

	private void OnApplicationQuit()
	{
		VillageRewardHandler.s_Instance = null;
	}

	private void Start()
	{
		VillageRewardHandler.s_Instance = this;
	}

	public void CreateReward(Vector3 pos, int exp, int money, int star, int[] iids)
	{
		GameObject bundleObject = UnityEngine.Object.Instantiate(this.rewardFrame.gameObject) as GameObject;
		RewardBundle bundle = bundleObject.GetComponent<RewardBundle>();
		bundle.InsertExp(exp);
		bundle.InsertMoney(money);
		// Experience and money are always inserted, even when zero. Stars are skipped when zero.
		if (star != 0)
		{
			bundle.InsertStar(star);
		}
		if (iids != null)
		{
			for (int i = 0; i < iids.Length; i++)
			{
				// Each item id is added to the inventory and shown in the bundle, so duplicate ids
				// are granted once per entry.
				int iid = iids[i];
				GeneralItem generalItem = MarketDataInterface.GetGeneralItem(iid);
				InvenInterface.InsertItem(iid);
				bundle.InsertItem(generalItem);
			}
		}
		bundleObject.transform.position = pos;
	}
}
