/*
 * Mirrors the saved music, sound and push options onto pairs of on/off radio buttons by marking
 * the matching button as default. It also passes the push setting to the device. Start and
 * OnEnable do the same work, so the buttons are refreshed each time the object is enabled.
 */
using UnityEngine;

public class FuckingEzGUI : MonoBehaviour
{
    public UIRadioBtn music_on;
    public UIRadioBtn music_off;

    public UIRadioBtn sounds_on;
    public UIRadioBtn sounds_off;

    public UIRadioBtn push_on;
    public UIRadioBtn push_off;

    // Use this for initialization
    void Start()
    {
        if (GlobalOptions.MusicOption)
            music_on.defaultValue = true;
        else
            music_off.defaultValue = true;

        if (GlobalOptions.SoundsOption)
            sounds_on.defaultValue = true;
        else
            sounds_off.defaultValue = true;

        if (GlobalOptions.PushOption)
        {
            push_on.defaultValue = true;
			// The device push setting is applied again on every refresh, not only when it changes.
			DRATADEXPushScripts.DeviceSetPushOption(true) ;
        }
        else
        {
            push_off.defaultValue = true;
			DRATADEXPushScripts.DeviceSetPushOption(false) ;
        }
		
    }

    void OnEnable()
    {
        if (GlobalOptions.MusicOption)
            music_on.defaultValue = true;
        else
            music_off.defaultValue = true;

        if (GlobalOptions.SoundsOption)
            sounds_on.defaultValue = true;
        else
            sounds_off.defaultValue = true;

        if (GlobalOptions.PushOption)
        {
            push_on.defaultValue = true;
			DRATADEXPushScripts.DeviceSetPushOption(true) ;
        }
        else
        {
            push_off.defaultValue = true;
			DRATADEXPushScripts.DeviceSetPushOption(false) ;
        }      
    }
}
