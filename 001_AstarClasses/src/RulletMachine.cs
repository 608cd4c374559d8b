using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The reward roulette: a reel of candidate items runs past the slots, slowing down until the
/// reward the server gave stops in the middle slot. A Make call builds the reel, from the given
/// candidates or, when none are given, from the pool of that kind of reward; StartRullet spins it,
/// and IsComplete turns true once the reward has been shown for resultTime seconds.
/// </summary>
public class RulletMachine : MonoBehaviour
{
	public UILabelItemLinker[] slots;
	public SpriteText resultName;
	public float spinTime = 2.5f;
	public float resultTime = 1.0f;
	public int reelLength = 24;

	List<GeneralItem> reel_ = new List<GeneralItem>();
	GeneralItem result_ = null;
	bool complete_ = false;

	public bool IsComplete { get { return complete_; } }

	/// <summary>
	/// Magic trees.
	/// </summary>
	public void MakeRullet(GeneralItem result, GeneralItem[] candidates = null)
	{
		if (candidates == null && MagicsInventory.instance != null)
			candidates = MagicsInventory.instance.AllMagicTrees;
		Make_(result, candidates);
	}

	public void MakeRulletRandomSeed(GeneralItem result, GeneralItem[] candidates = null)
	{
		if (candidates == null && MagicsInventory.instance != null)
			candidates = MagicsInventory.instance.AllMagicSeeds;
		Make_(result, candidates);
	}

	/// <summary>
	/// The animals that the box boxIid holds.
	/// </summary>
	public void MakeRulletRandomAnimal(GeneralItem result, GeneralItem[] candidates, int boxIid)
	{
		if (candidates == null)
		{
			List<GeneralItem> animals = new List<GeneralItem>();
			foreach (GeneralItem item in BoxItems_(boxIid))
			{
				if (item != null && item.type == MainType.Animal)
					animals.Add(item);
			}
			candidates = animals.ToArray();
		}
		Make_(result, candidates);
	}

	/// <summary>
	/// Everything the box boxIid holds.
	/// </summary>
	public void MakeRulletRandomItem(GeneralItem result, GeneralItem[] candidates, int boxIid)
	{
		if (candidates == null)
			candidates = BoxItems_(boxIid);
		Make_(result, candidates);
	}

	/// <summary>
	/// The free gift boxes of type 1 to 3.
	/// </summary>
	public void MakeRulletFreegiftRandomItem(GeneralItem result, GeneralItem[] candidates, int boxType)
	{
		if (candidates == null && MagicsInventory.instance != null)
		{
			if (boxType == 1)
				candidates = MagicsInventory.instance.AllFreegiftBoxType_1_Items;
			else if (boxType == 2)
				candidates = MagicsInventory.instance.AllFreegiftBoxType_2_Items;
			else if (boxType == 3)
				candidates = MagicsInventory.instance.AllFreegiftBoxType_3_Items;
		}
		Make_(result, candidates);
	}

	/// <summary>
	/// An object that is not active cannot spin; it counts as complete at once.
	/// </summary>
	public void StartRullet(float delay = 0f)
	{
		complete_ = false;
		StopAllCoroutines();
		if (!gameObject.activeInHierarchy || reel_.Count == 0)
		{
			Debug.LogWarning("RulletMachine : nothing to spin");
			complete_ = true;
			return;
		}
		StartCoroutine(Spin_(delay));
	}

	GeneralItem[] BoxItems_(int boxIid)
	{
		if (MagicsInventory.instance == null)
			return new GeneralItem[0];
		return MagicsInventory.instance.GetSpecialBoxItems(boxIid);
	}

	/// <summary>
	/// The reel ends with the reward; the other places hold random candidates, never the same one
	/// twice in a row where there is a choice.
	/// </summary>
	void Make_(GeneralItem result, GeneralItem[] candidates)
	{
		result_ = result;
		reel_.Clear();
		complete_ = false;

		List<GeneralItem> pool = new List<GeneralItem>();
		if (candidates != null)
		{
			foreach (GeneralItem item in candidates)
			{
				if (item != null)
					pool.Add(item);
			}
		}
		if (pool.Count == 0 && result != null)
			pool.Add(result);
		if (pool.Count == 0)
			return;

		int length = Mathf.Max(1, reelLength);
		GeneralItem last = null;
		for (int i = 0; i < length - 1; ++i)
		{
			GeneralItem pick = pool[Random.Range(0, pool.Count)];
			if (pool.Count > 1 && last != null && pick.iid == last.iid)
				pick = pool[(pool.IndexOf(pick) + 1) % pool.Count];
			reel_.Add(pick);
			last = pick;
		}
		reel_.Add(result != null ? result : pool[0]);

		ShowAt_(0);
		if (resultName != null)
			resultName.Text = string.Empty;
	}

	IEnumerator Spin_(float delay)
	{
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < delay)
			yield return 0;

		int lastPos = reel_.Count - 1;
		int shown = -1;
		startTime = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 1f)
		{
			t = (spinTime > 0f) ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / spinTime) : 1f;
			// Eases out: fast at first, slowing into the stop.
			float eased = 1f - (1f - t) * (1f - t);
			int pos = Mathf.Min(lastPos, (int)(eased * lastPos));
			if (pos != shown)
			{
				ShowAt_(pos);
				shown = pos;
			}
			if (t < 1f)
				yield return 0;
		}

		ShowAt_(lastPos);
		if (resultName != null && result_ != null)
			resultName.Text = result_.name;

		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < resultTime)
			yield return 0;

		complete_ = true;
	}

	/// <summary>
	/// The middle slot shows reel place pos, the slots either side the places around it.
	/// </summary>
	void ShowAt_(int pos)
	{
		if (slots == null || slots.Length == 0 || reel_.Count == 0)
			return;

		int center = slots.Length / 2;
		for (int i = 0; i < slots.Length; ++i)
		{
			if (slots[i] == null)
				continue;
			int index = ((pos + i - center) % reel_.Count + reel_.Count) % reel_.Count;
			slots[i].SetItem(reel_[index]);
		}
	}
}
