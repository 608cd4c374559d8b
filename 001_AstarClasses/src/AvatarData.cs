/// <summary>
/// One avatar's looks as the server keeps them: gender, name, hair and face with their options,
/// and the worn body, hat and accessories (item ids, 0 for none).
/// </summary>
public class AvatarData
{
	public Gender gender;
	public string name = string.Empty;
	public int hair;
	public int hairOpt;
	public int face;
	public int faceOpt;
	public int body;
	public int acc1;
	public int acc2;
	public int hat;

	public AvatarData(Gender gender)
	{
		this.gender = gender;
	}

	public bool IsEquiped(GeneralItem item)
	{
		if (item == null)
			return false;
		return item.iid == body || item.iid == hat || item.iid == acc1 || item.iid == acc2;
	}

	/// <summary>
	/// The second effect of the magic cloth set whose four pieces are all worn; None without one.
	/// </summary>
	public SkillType skill2
	{
		get
		{
			if (GlobalDataStore.instance == null || GlobalDataStore.instance.GetDatabaseHolder("Set") == null)
				return SkillType.None;

			foreach (MagicClothItem set in MarketDataInterface.GetMagicClothItems(gender, "Set"))
			{
				if (set.gender != gender)
					continue;
				if (set.Component_Cloth == body && set.Component_Hat == hat
					&& set.Component_Acc1 == acc1 && set.Component_Acc2 == acc2)
				{
					return set.effect2;
				}
			}
			return SkillType.None;
		}
	}
}
