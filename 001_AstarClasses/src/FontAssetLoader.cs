/*
 * Keeps one instantiated copy of each language's font prefab as a child of this persistent object
 * and activates only the chosen one. Initialize restarts a coroutine that destroys the current
 * copies, loads the seven packs one per frame through ResourcesBundle, then marks loading done and
 * shows the language held in selected_, or GlobalOptions.SelectedLanguage when none has been
 * picked. SelectLanguagePack loads a pack it lacks and then toggles every child, so only the
 * selected copy is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanguagePack;

/// <summary>
/// Keeps the font pack of each language (the Font_LanguagePack.* bundles the Patcher installs)
/// under this object and shows only the selected language's pack, so text finds its glyphs.
/// Initialize loads every pack anew, one a frame, so packs updated by a patch are the ones used.
/// </summary>
public class FontAssetLoader : MonoBehaviour
{
	static FontAssetLoader s_Instance = null;
	public static FontAssetLoader instance
	{
		get { return s_Instance; }
	}

	static readonly LanguageType[] languages_ = new LanguageType[] {
		LanguageType.KO, LanguageType.EN, LanguageType.DE, LanguageType.FR,
		LanguageType.JP, LanguageType.CHH, LanguageType.CHS };

	Dictionary<LanguageType, GameObject> packs_ = new Dictionary<LanguageType, GameObject>();
	LanguageType selected_ = LanguageType.NotSelection;
	bool initialized_ = false;

	public bool Initialized
	{
		get { return initialized_; }
	}

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void Initialize()
	{
		initialized_ = false;
		// Stopping by the same name first makes a second call restart the load instead of running
		// two loads over the same dictionary.
		StopCoroutine("Initialize_");
		StartCoroutine("Initialize_");
	}

	IEnumerator Initialize_()
	{
		foreach (GameObject pack in packs_.Values)
		{
			if (pack != null)
				Destroy(pack);
		}
		// Clearing also drops the null entries left by packs that failed to load, so every
		// language is tried again below.
		packs_.Clear();

		foreach (LanguageType lang in languages_)
		{
			LoadPack(lang);
			// Waits one frame between packs so the instantiation cost is spread out, and
			// Initialized stays false until all seven are done.
			yield return 0;
		}

		initialized_ = true;
		// A language picked before or during the load wins over the saved option: after
		// SelectLanguagePack(EN), EN is the pack shown here.
		SelectLanguagePack(selected_ == LanguageType.NotSelection ? GlobalOptions.SelectedLanguage : selected_);
	}

	public void SelectLanguagePack(LanguageType lang)
	{
		// A pack that failed to load is stored as null, so its key exists and it is not retried
		// here; only Initialize loads it again.
		if (!packs_.ContainsKey(lang))
			LoadPack(lang);

		selected_ = lang;
		foreach (KeyValuePair<LanguageType, GameObject> pair in packs_)
		{
			if (pair.Value != null)
				pair.Value.SetActive(pair.Key == lang);
		}
		Debug.Log("FontAssetLoader : language pack " + PackName(lang));
	}

	void LoadPack(LanguageType lang)
	{
		GameObject asset = ResourcesBundle.Load(PackName(lang), typeof(GameObject)) as GameObject;
		if (asset == null)
		{
			Debug.LogError("FontAssetLoader : " + PackName(lang) + " not found");
			// The key is kept with a null value so the activation loops skip it.
			packs_[lang] = null;
			return;
		}

		GameObject pack = Instantiate(asset) as GameObject;
		pack.name = PackName(lang);
		pack.transform.parent = transform;
		// A new copy starts inactive unless its language is already selected, so a load never
		// shows two packs at once.
		pack.SetActive(lang == selected_);
		packs_[lang] = pack;
	}

	static string PackName(LanguageType lang)
	{
		switch (lang)
		{
		case LanguageType.EN: return "Font_LanguagePack.eng";
		case LanguageType.DE: return "Font_LanguagePack.ger";
		case LanguageType.FR: return "Font_LanguagePack.fr";
		case LanguageType.JP: return "Font_LanguagePack.jpn";
		case LanguageType.CHH: return "Font_LanguagePack.chh";
		case LanguageType.CHS: return "Font_LanguagePack.chs";
		// Korean is also the answer for NotSelection and for any other value.
		default: return "Font_LanguagePack.kor";
		}
	}
}
