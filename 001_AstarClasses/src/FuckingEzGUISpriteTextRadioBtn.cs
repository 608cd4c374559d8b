/*
 * Keeps a radio button in step with a global on/off option each time it starts or is enabled. ON
 * types show the option's value and OFF types show its inverse, so MUSIC_OFF is checked when music
 * is off.
 */
using UnityEngine;

public class FuckingEzGUISpriteTextRadioBtn :MonoBehaviour
{
	public enum OptionType
	{
		MUSIC_ON=0,
		SOUNDS_ON=1,
		PUSH_ON=2,
		
		MUSIC_OFF=3,
		SOUNDS_OFF=4,
		PUSH_OFF=5
	};

	public OptionType	type;
	
	private UIRadioBtn	rbtn;
	
	void Awake()
	{
		rbtn = gameObject.GetComponent<UIRadioBtn>();
	}
	
	void Start()
	{
		Refresh();
	}
	
	void OnEnable()
	{
		Refresh();
	}
	
	void Refresh()
	{
		bool val = true;
		
		if(OptionType.MUSIC_ON == type )
			val = GlobalOptions.MusicOption;
		
		if( OptionType.SOUNDS_ON == type )
			val = GlobalOptions.SoundsOption;

		if( OptionType.PUSH_ON == type )
			val = GlobalOptions.PushOption;

		if( OptionType.MUSIC_OFF == type )
			val = GlobalOptions.MusicOption == false;
		
		if( OptionType.SOUNDS_OFF == type )
			val = GlobalOptions.SoundsOption == false;

		if( OptionType.PUSH_OFF == type )
			val = GlobalOptions.PushOption == false;
		
		// Assigns only when the value differs.
		if( rbtn.Value == val ) return;
		
		rbtn.Value = val;
	}
}
