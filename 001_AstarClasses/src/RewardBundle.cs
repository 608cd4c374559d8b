/*
 * Spawns a burst of clickable reward buttons and collects them. Each Insert call clones the
 * template and lets RewardBtn build it with RewardClicked as its click handler. It then parents
 * the clone to the next mover slot and registers it in rewardBtnMap by its base button. A click
 * plays the matching collect effect and destroys that reward. After 2.5 seconds, the coroutine
 * started in Awake plays effects for every reward still in the map and destroys the bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardBundle : MonoBehaviour
{
	public RewardBtn rewardBtnTemplate;
	public GameObject[] movers;

	int[] pattern1;
	int[] pattern2;
	int[] pattern3;
	/// <summary>
	/// Sets the order in which mover slots are handed out; AttachMover reads it through index.
	/// </summary>
	int[] usePattern;
	
	int index;

	/// <summary>
	/// Keys each entry by the reward's base button, so the click callback, which receives that
	/// button, can find its RewardBtn.
	/// </summary>
	Dictionary<IUIObject, RewardBtn> rewardBtnMap;
	void Awake()
	{
		index = 0;
		rewardBtnMap = new Dictionary<IUIObject, RewardBtn>();
		pattern1 = new int[]{0,1,2,3,4,5,6,7,8,9};
		
		pattern2 = new int[]{0,1,2,3,4,5,6,7,8,9};

		pattern3 = new int[]{0,1,2,3,4,5,6,7,8,9};

		int r = Random.Range(1,3);
		if(r == 1)
		{
			usePattern = pattern1;
		}
		if(r == 2)
		{
			usePattern = pattern2;
		}
		if(r == 3)
		{
			usePattern = pattern3;
		}
		
	  	StartCoroutine(LifeCycle_());
	}
	
	void AttachMover(RewardBtn reward)
	{
		// Once every mover has been used, further rewards are left unparented and are not added to
		// the map.
		if(index >= movers.Length)
			return;
		GameObject nMover = movers[usePattern[index++]];
		nMover.SetActiveRecursively(true);
		reward.gameObject.transform.parent = nMover.transform;
		reward.gameObject.transform.localRotation = Quaternion.Euler(0,180,0);
		reward.gameObject.transform.localPosition = new Vector3(0,0,0.1f);
		// Dictionary.Add throws if the same base button is already registered.
		rewardBtnMap.Add( reward.BaseButton , reward );
	}
	
	public void InsertItem(GeneralItem item)
	{
		GameObject obj = (GameObject)Instantiate(rewardBtnTemplate.gameObject);
		RewardBtn rewardBtn = obj.GetComponent<RewardBtn>();
		rewardBtn.CreateItem(item, new EZValueChangedDelegate(RewardClicked));
		AttachMover(rewardBtn);
	}

	// 보상, 골드
	public void InsertMoney(int money)
	{
		// A zero amount spawns nothing, so empty gold, star or exp rewards never appear;
		// InsertItem has no such check.
		if(money == 0)
			return;
		GameObject obj = (GameObject)Instantiate(rewardBtnTemplate.gameObject);
		RewardBtn rewardBtn = obj.GetComponent<RewardBtn>();
		rewardBtn.CreateMoney(money, new EZValueChangedDelegate(RewardClicked));
		AttachMover(rewardBtn);
	}
	
	public void InsertStar(int star)
	{
		if(star == 0)
			return;
		GameObject obj = (GameObject)Instantiate(rewardBtnTemplate.gameObject);
		RewardBtn rewardBtn = obj.GetComponent<RewardBtn>();
		rewardBtn.CreateStar(star, new EZValueChangedDelegate(RewardClicked));
		AttachMover(rewardBtn);
	}
	
	public void InsertExp(int exp)
	{
		if(exp == 0)
			return;
		GameObject obj = (GameObject)Instantiate(rewardBtnTemplate.gameObject);
		RewardBtn rewardBtn = obj.GetComponent<RewardBtn>();
		rewardBtn.CreateExp(exp, new EZValueChangedDelegate(RewardClicked));
		AttachMover(rewardBtn);
	}
	
	void RewardClicked(IUIObject obj)
	{
		// The indexer throws if obj is not a registered button, for instance a reward that never
		// got a mover.
		RewardBtn target = rewardBtnMap[obj];
		
		Debug.LogWarning("Clicked ~~~" + target.name);
		
		Vector3 screenPos = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(target.gameObject.transform.position);
		// Effects play only when the reward lies strictly inside the screen. A point at x = -5
		// skips the effect, but the reward is still removed and destroyed below.
		if(screenPos.x > 0 && screenPos.y > 0 && screenPos.x < GlobalCameraReference.instance.UICamera.GetScreenWidth() && screenPos.y < GlobalCameraReference.instance.UICamera.GetScreenHeight())
		{
			if(target.Type == RewardBtn.RewardType.Exp)
			{
				RewardEffectHandler.instance.CopyWorldToScreenPosExp( screenPos );
			}
			else if(target.Type == RewardBtn.RewardType.Money)
			{
				RewardEffectHandler.instance.CopyWorldToScreenPosMoney( screenPos );
			}
			else if(target.Type == RewardBtn.RewardType.Star)
			{
				RewardEffectHandler.instance.CopyWorldToScreenPosStar( screenPos );
			}
			else if(target.Type == RewardBtn.RewardType.Item )
			{
				// Items of type Collection get no effect.
				if(target.Item.type != MainType.Collection)
					RewardEffectHandler.instance.CopyWorldToScreenPosItem( screenPos, target.Item);
			}
		}
		
		rewardBtnMap.Remove( obj );
		DestroyObject(target.gameObject);
	}

	IEnumerator LifeCycle_()
	{
		SoundPoolManager.instance.SoundOneShot("Village_Harvest_ItemDrop");

		// Uses real time since startup, so the 2.5 second wait ignores Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime = 0.0f;
		while(elapsedTime < 2.5f)
		{
			yield return 0;
			elapsedTime = Time.realtimeSinceStartup - startTime;
		}
		
		// Rewards not clicked within the wait get the same effects a click would give. The map is
		// only read here, never changed while iterating.
		foreach(RewardBtn btn in rewardBtnMap.Values)
		{
			Vector3 screenPos = GlobalCameraReference.instance.SpaceCamera.WorldToScreenPoint(btn.gameObject.transform.position);
			if(screenPos.x > 0 && screenPos.y > 0 && screenPos.x < GlobalCameraReference.instance.UICamera.GetScreenWidth() && screenPos.y < GlobalCameraReference.instance.UICamera.GetScreenHeight())
			{
				if(btn.Type == RewardBtn.RewardType.Exp)
				{
					RewardEffectHandler.instance.CopyWorldToScreenPosExp( screenPos );
				}
				else if(btn.Type == RewardBtn.RewardType.Money)
				{
					RewardEffectHandler.instance.CopyWorldToScreenPosMoney( screenPos );
				}
				else if(btn.Type == RewardBtn.RewardType.Star)
				{
					RewardEffectHandler.instance.CopyWorldToScreenPosStar( screenPos );
				}
				else if(btn.Type == RewardBtn.RewardType.Item )
				{
					if(btn.Item.type != MainType.Collection)
					RewardEffectHandler.instance.CopyWorldToScreenPosItem( screenPos, btn.Item);
				}
			}
		}
		
		DestroyObject(gameObject);
	}
}
