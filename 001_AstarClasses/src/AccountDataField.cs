using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's account record: currencies, stamina, friend-help counts and rapport, as the
/// server's replies set them. Level and social level come from the EXP and rapport tables that
/// GlobalDataStore hands over. What the screen shows lags behind: CallDirty publishes one value
/// to its display copy and Refresh publishes them all.
/// </summary>
public class AccountDataField
{
	public enum DirtyType
	{
		Stamina,
		StaminaProgress,
		MaxStamina,
		SocialExpProgress,
		SocialLevel,
	}

	int star_ = 0;
	int coin_ = 0;
	int exp_ = 0;
	int stamina_ = 0;
	int maxStamina_ = 0;
	int maxAdded_ = 0;
	int staminaReserved_ = 0;
	int neighbors_ = 0;
	int remainHelp_ = 0;
	int remainPowder_ = 0;
	int remainSocial_ = 0;
	int rapAct_ = 0;
	int socialExp_ = 0;
	float socialExpShown_ = 0f;
	string name_ = string.Empty;

	List<int> expGrid_ = new List<int>();
	List<int> socialExpGrid_ = new List<int>();

	int[] shown_ = new int[System.Enum.GetValues(typeof(DirtyType)).Length];
	int remainHelpShown_ = 0;

	bool socialLevelUpCheck_ = false;
	int socialLevelBeforeCheck_ = 0;

	// Exp inside the current level and the level's span, for the debug overlay; -1 and 0 after a
	// reset until the next exp arrives.
	public int dbg_exp = -1;
	public int dbg_lastexp = -1;
	public int dbg_exp_max = 0;

	public AccountDataField()
	{
		Refresh();
	}

	public string Name
	{
		get { return name_; }
		set { name_ = value == null ? string.Empty : value; }
	}

	public int Star
	{
		get { return star_; }
		set { star_ = value; }
	}

	public int Coin
	{
		get { return coin_; }
		set { coin_ = value; }
	}

	public int Exp
	{
		get { return exp_; }
		set
		{
			dbg_lastexp = exp_;
			exp_ = value;
			SetDebugExp_();
		}
	}

	public int Level
	{
		get { return LevelOf_(expGrid_, exp_); }
	}

	public int Stamina
	{
		get { return stamina_; }
		set { stamina_ = value; }
	}

	public int MaxStamina
	{
		get { return maxStamina_; }
		set { maxStamina_ = value; }
	}

	/// <summary>
	/// The part of MaxStamina that items and skills added on top of the level's maximum.
	/// </summary>
	public int MaxAdded
	{
		get { return maxAdded_; }
		set { maxAdded_ = value; }
	}

	/// <summary>
	/// Stamina already promised to tasks the avatar has queued; the shown stamina leaves it out.
	/// </summary>
	public int Stamina_reserved
	{
		get { return staminaReserved_; }
		set { staminaReserved_ = value; }
	}

	public int Stamina_display
	{
		get { return shown_[(int)DirtyType.Stamina]; }
	}

	public int Neighbors
	{
		get { return neighbors_; }
		set { neighbors_ = value; }
	}

	public int RemainHelp
	{
		get { return remainHelp_; }
		set { remainHelp_ = value; }
	}

	public int RemainHelp_display
	{
		get { return remainHelpShown_; }
	}

	public int RemainPowder
	{
		get { return remainPowder_; }
		set { remainPowder_ = value; }
	}

	public int RemainSocial
	{
		get { return remainSocial_; }
		set { remainSocial_ = value; }
	}

	/// <summary>
	/// 1 once today's social action has been done in the visited village.
	/// </summary>
	public int RapAct
	{
		get { return rapAct_; }
		set { rapAct_ = value; }
	}

	public int SocialExp
	{
		get { return socialExp_; }
		set
		{
			socialExp_ = value;
			socialExpShown_ = value;
		}
	}

	/// <summary>
	/// The social level on screen, published by CallDirty(SocialLevel) or Refresh.
	/// </summary>
	public int SocialLevel
	{
		get { return shown_[(int)DirtyType.SocialLevel]; }
	}

	public AccountDataGender AvatarGender
	{
		get
		{
			AvatarData avatar = AvatarDataStore.SelectedAvatar;
			if (avatar == null)
				return (AccountDataGender)Gender.None;
			return (AccountDataGender)avatar.gender;
		}
	}

	/// <summary>
	/// Keeps a copy: the caller reuses its list for the next table.
	/// </summary>
	public void SetExpGrid(List<int> grid)
	{
		expGrid_ = new List<int>(grid);
		SetDebugExp_();
	}

	public void SetSocialExpGrid(List<int> grid)
	{
		socialExpGrid_ = new List<int>(grid);
	}

	public int CalcSocialLevel(int rapexp)
	{
		return LevelOf_(socialExpGrid_, rapexp);
	}

	/// <summary>
	/// The rapport shown while a gain is animated; SocialExp keeps the stored value.
	/// </summary>
	public void SetSocialExpFloat(float exp)
	{
		socialExpShown_ = exp;
	}

	/// <summary>
	/// While on, the next published social level above the one shown now counts as a level-up.
	/// </summary>
	public void SocialLevelUpCheck(bool check)
	{
		socialLevelUpCheck_ = check;
		socialLevelBeforeCheck_ = shown_[(int)DirtyType.SocialLevel];
	}

	public void CallDirty(DirtyType type)
	{
		int value = Current_(type);
		shown_[(int)type] = value;

		if (type == DirtyType.SocialLevel && socialLevelUpCheck_ && value > socialLevelBeforeCheck_)
		{
			Debug.Log("Social level up : " + socialLevelBeforeCheck_ + " -> " + value);
			socialLevelUpCheck_ = false;
		}
	}

	public void Refresh()
	{
		foreach (DirtyType type in System.Enum.GetValues(typeof(DirtyType)))
		{
			CallDirty(type);
		}
		remainHelpShown_ = remainHelp_;
	}

	/// <summary>
	/// Clears the record for the next login; the tables' grids stay.
	/// </summary>
	public void Refresh_DK()
	{
		name_ = string.Empty;
		star_ = 0;
		coin_ = 0;
		exp_ = 0;
		stamina_ = 0;
		maxStamina_ = 0;
		maxAdded_ = 0;
		staminaReserved_ = 0;
		neighbors_ = 0;
		remainHelp_ = 0;
		remainPowder_ = 0;
		remainSocial_ = 0;
		rapAct_ = 0;
		socialExp_ = 0;
		socialExpShown_ = 0f;
		socialLevelUpCheck_ = false;
		dbg_exp = -1;
		dbg_lastexp = -1;
		dbg_exp_max = 0;
		Refresh();
	}

	int Current_(DirtyType type)
	{
		switch (type)
		{
			case DirtyType.Stamina:
				return Mathf.Max(0, stamina_ - staminaReserved_);
			case DirtyType.StaminaProgress:
				// Seconds until the next recharged point, -1 when none is due.
				return NetworkHandler.instance == null ? -1 : NetworkHandler.instance.AutoRemainTick;
			case DirtyType.MaxStamina:
				return maxStamina_;
			case DirtyType.SocialExpProgress:
				return (int)socialExpShown_ - LevelStart_(socialExpGrid_, LevelOf_(socialExpGrid_, (int)socialExpShown_));
			case DirtyType.SocialLevel:
				return LevelOf_(socialExpGrid_, (int)socialExpShown_);
		}
		return 0;
	}

	void SetDebugExp_()
	{
		int level = LevelOf_(expGrid_, exp_);
		int start = LevelStart_(expGrid_, level);
		int end = level - 1 < expGrid_.Count ? expGrid_[level - 1] : start;
		dbg_exp = exp_ - start;
		dbg_exp_max = end - start;
	}

	/// <summary>
	/// Row n of a table holds the total exp that ends level n, so a level is 1 plus the rows
	/// reached, up to the last row.
	/// </summary>
	static int LevelOf_(List<int> grid, int exp)
	{
		int level = 1;
		while (level < grid.Count && exp >= grid[level - 1])
		{
			level++;
		}
		return level;
	}

	static int LevelStart_(List<int> grid, int level)
	{
		if (level < 2 || level - 2 >= grid.Count)
			return 0;
		return grid[level - 2];
	}
}
