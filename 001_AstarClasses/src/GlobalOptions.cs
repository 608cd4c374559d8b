using UnityEngine;
using LanguagePack;

/// <summary>
/// The player's options, kept in PlayerPrefs so they last between runs: the game language and
/// whether music, sound effects and push notifications are on. Until the player chooses, the
/// language is Korean (the Korean market cannot change it) and music, sounds and push are on.
/// </summary>
public static class GlobalOptions
{
	const string LanguageKey = "GlobalOptions.Language";
	const string MusicKey = "GlobalOptions.Music";
	const string SoundsKey = "GlobalOptions.Sounds";
	const string PushKey = "GlobalOptions.Push";

	public static LanguageType SelectedLanguage
	{
		get
		{
			int stored = PlayerPrefs.GetInt(LanguageKey, (int)LanguageType.KO);
			if (!IsLanguage((LanguageType)stored))
				return LanguageType.KO;
			return (LanguageType)stored;
		}
	}

	/// <summary>
	/// The language's key as the server's notice texts name it (msg_ko, msg_en, ...); also the
	/// folder of its string tables.
	/// </summary>
	public static string SelectedLanguageCode
	{
		get { return LanguageCode(SelectedLanguage); }
	}

	public static bool MusicOption
	{
		get { return PlayerPrefs.GetInt(MusicKey, 1) == 1; }
	}

	public static bool SoundsOption
	{
		get { return PlayerPrefs.GetInt(SoundsKey, 1) == 1; }
	}

	public static bool PushOption
	{
		get { return PlayerPrefs.GetInt(PushKey, 1) == 1; }
	}

	public static void Select_Language(LanguageType lang)
	{
		if (!IsLanguage(lang))
		{
			Debug.LogError("GlobalOptions : " + lang + " is not a language");
			return;
		}
		PlayerPrefs.SetInt(LanguageKey, (int)lang);
		PlayerPrefs.Save();
	}

	public static void SetMusicOption(bool on)
	{
		PlayerPrefs.SetInt(MusicKey, on ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SetSoundsOption(bool on)
	{
		PlayerPrefs.SetInt(SoundsKey, on ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SetPushOption(bool on)
	{
		PlayerPrefs.SetInt(PushKey, on ? 1 : 0);
		PlayerPrefs.Save();
	}

	static bool IsLanguage(LanguageType lang)
	{
		return lang >= LanguageType.KO && lang <= LanguageType.CHS;
	}

	static string LanguageCode(LanguageType lang)
	{
		switch (lang)
		{
		case LanguageType.EN: return "en";
		case LanguageType.DE: return "de";
		case LanguageType.FR: return "fr";
		case LanguageType.JP: return "jp";
		case LanguageType.CHH: return "chh";
		case LanguageType.CHS: return "chs";
		default: return "ko";
		}
	}
}
