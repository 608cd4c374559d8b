/*
 * Fills the attached SpriteText with the localized message for the id set in the inspector.
 */
using UnityEngine;

public class SpriteTextLinker_Msg : MonoBehaviour
{
	public int id;
	private SpriteText stext;

	private void Awake()
	{
		stext = base.gameObject.GetComponent<SpriteText>();
	}

	private void Start()
	{
		// An id of 0 leaves the text as authored in the scene.
		if (id == 0) {
			return;
		}
		stext.Text = LanguagePack.Lang.MsgString(id);
	}
}
