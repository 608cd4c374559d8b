/// <summary>
/// The player's avatars, one per gender, and which of them is the player's. Values set here are
/// the server's; changes made on the selected avatar stay unsynced until SetSync.
/// </summary>
public static class AvatarDataStore
{
	static AvatarData male_ = new AvatarData(Gender.Male);
	static AvatarData female_ = new AvatarData(Gender.Female);
	static AvatarData syncedMale_ = new AvatarData(Gender.Male);
	static AvatarData syncedFemale_ = new AvatarData(Gender.Female);
	static Gender selected_ = Gender.None;

	/// <summary>
	/// Null while no avatar is selected (none created yet, or after DelectedSelectAvatar).
	/// </summary>
	public static AvatarData SelectedAvatar
	{
		get { return Avatar_(selected_); }
	}

	public static void SelectAvatar(Gender gender)
	{
		selected_ = gender;
	}

	public static void DelectedSelectAvatar()
	{
		selected_ = Gender.None;
	}

	public static void SetAvatar_name(Gender gender, string name)
	{
		foreach (AvatarData avatar in Both_(gender))
			avatar.name = name;
	}

	public static void SetAvatar_hair(Gender gender, int hair, int hairOpt)
	{
		foreach (AvatarData avatar in Both_(gender))
		{
			avatar.hair = hair;
			avatar.hairOpt = hairOpt;
		}
	}

	public static void SetAvatar_face(Gender gender, int face, int faceOpt)
	{
		foreach (AvatarData avatar in Both_(gender))
		{
			avatar.face = face;
			avatar.faceOpt = faceOpt;
		}
	}

	public static void SetAvatar_body(Gender gender, int body)
	{
		foreach (AvatarData avatar in Both_(gender))
			avatar.body = body;
	}

	public static void SetAvatar_acc1(Gender gender, int acc1)
	{
		foreach (AvatarData avatar in Both_(gender))
			avatar.acc1 = acc1;
	}

	public static void SetAvatar_acc2(Gender gender, int acc2)
	{
		foreach (AvatarData avatar in Both_(gender))
			avatar.acc2 = acc2;
	}

	public static void SetAvatar_hat(Gender gender, int hat)
	{
		foreach (AvatarData avatar in Both_(gender))
			avatar.hat = hat;
	}

	/// <summary>
	/// Puts the worn pieces on the selected avatar (no body means the gender's invisible body, no
	/// hat or accessory means 0) and tells whether it now differs from what the server has.
	/// </summary>
	public static bool SetDirtySync(GeneralItem body, GeneralItem hat, GeneralItem acc1, GeneralItem acc2)
	{
		AvatarData avatar = SelectedAvatar;
		if (avatar == null)
			return false;

		avatar.body = body != null ? body.iid : (avatar.gender == Gender.Male ? 7049 : 7058);
		avatar.hat = hat != null ? hat.iid : 0;
		avatar.acc1 = acc1 != null ? acc1.iid : 0;
		avatar.acc2 = acc2 != null ? acc2.iid : 0;

		AvatarData synced = Synced_(selected_);
		return avatar.body != synced.body || avatar.hat != synced.hat
			|| avatar.acc1 != synced.acc1 || avatar.acc2 != synced.acc2;
	}

	/// <summary>
	/// The server has taken the selected avatar as it is now.
	/// </summary>
	public static void SetSync()
	{
		AvatarData avatar = SelectedAvatar;
		if (avatar == null)
			return;
		Copy_(avatar, Synced_(selected_));
	}

	static AvatarData Avatar_(Gender gender)
	{
		if (gender == Gender.Male)
			return male_;
		if (gender == Gender.Female)
			return female_;
		return null;
	}

	static AvatarData Synced_(Gender gender)
	{
		return gender == Gender.Male ? syncedMale_ : syncedFemale_;
	}

	/// <summary>
	/// Gender.None means the selected avatar; nothing when none is selected.
	/// </summary>
	static AvatarData[] Both_(Gender gender)
	{
		if (gender == Gender.None)
			gender = selected_;
		AvatarData avatar = Avatar_(gender);
		if (avatar == null)
			return new AvatarData[0];
		return new AvatarData[] { avatar, Synced_(gender) };
	}

	static void Copy_(AvatarData from, AvatarData to)
	{
		to.name = from.name;
		to.hair = from.hair;
		to.hairOpt = from.hairOpt;
		to.face = from.face;
		to.faceOpt = from.faceOpt;
		to.body = from.body;
		to.acc1 = from.acc1;
		to.acc2 = from.acc2;
		to.hat = from.hat;
	}
}
