namespace LanguagePack
{
	/// <summary>
	/// The game's languages, in the order of the server's notice texts (msg_ko, msg_en, msg_de,
	/// msg_fr, msg_jp, msg_chh, msg_chs). KOR, ENG, GER, JPN and LT_JAPANESE are the names later
	/// screens use for the same languages. NotSelection marks that no language has been seen yet.
	/// </summary>
	public enum LanguageType
	{
		NotSelection = -1,
		KO = 0,
		EN = 1,
		DE = 2,
		FR = 3,
		JP = 4,
		CHH = 5,
		CHS = 6,

		KOR = KO,
		ENG = EN,
		GER = DE,
		JPN = JP,
		LT_JAPANESE = JP,
	}
}
