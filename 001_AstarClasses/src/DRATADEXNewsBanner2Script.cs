/*
 * Drives the news banner from a MonoBehaviour: Start creates the plugin, names this GameObject's
 * NewsBanner2Callback as the message receiver, initialises the banner and logs its version;
 * OnApplicationPause suspends or resumes it, and each callback string is parsed to a code and
 * logged.
 */
using System;

using UnityEngine;

public class DRATADEXNewsBanner2Script : MonoBehaviour
{
	private	int startPosY	= 80;
	private	int offsetY		= 10;
	private int height		= 70;
	private int width		= 320;
	private string message	= string.Empty;
	
	/// <summary>
	/// Static, so every instance of this script shares it; each Start replaces it with a new
	/// plugin.
	/// </summary>
	public	static	DRATADEXNewsBanner2Plugin	newsbanner2 = null;
	
	// Use this for initialization
	void Start()
	{
		newsbanner2 = new DRATADEXNewsBanner2Plugin();
		
		// The handler is named by string, so renaming NewsBanner2Callback stops delivery to it.
		newsbanner2.setNotifier(this.gameObject.name, "NewsBanner2Callback");		
		
		// orientation = 3(NEWSBANNER_ORIENTATION_90)
		// position = 2(DRATADEXNewsBanner2PluginInterface.NewsBannerPosition_GroundCenter)
		// offsetVal = 0(default)
		newsbanner2.init(3, 2, 0);
		
		Debug.Log("News Banner 2 Version : " + newsbanner2.getVersion());
	}

	// Update is called once per frame
	void Update()
	{

	}
	
	private void OnApplicationPause(bool isPause)
	{
		Debug.Log("isPause : " + isPause);
		
		if (isPause)
		{
			newsbanner2.suspend();
		}
		else
		{
			newsbanner2.resume();
		}
	}

	private void NewsBanner2Callback(string callbackMsg)
	{
		// Throws on text that is not an integer; a message such as "-4" becomes -4 and matches
		// FAIL_NO_BANNER below.
		int	callback = System.Convert.ToInt32(callbackMsg); 
		
		switch(callback)
		{
		case DRATADEXNewsBanner2PluginInterface.POST_NEWSBANNER_SUCCESS_READY:
		{
			Debug.Log("NewsBanner2 callback : POST_NEWSBANNER_SUCCESS_READY");
		}
		break;
		
		case DRATADEXNewsBanner2PluginInterface.POST_NEWSBANNER_FAIL_HTTP_ERROR:
		{
			Debug.Log("NewsBanner2 callback : POST_NEWSBANNER_FAIL_HTTP_ERROR");
		}
		break;
		
		case DRATADEXNewsBanner2PluginInterface.POST_NEWSBANNER_FAIL_CONNECT_ERROR:
		{
			Debug.Log("NewsBanner2 callback : POST_NEWSBANNER_FAIL_CONNECT_ERROR");
		}
		break;
		
		case DRATADEXNewsBanner2PluginInterface.POST_NEWSBANNER_FAIL_BACKOFFICE:
		{
			Debug.Log("NewsBanner2 callback : POST_NEWSBANNER_FAIL_BACKOFFICE");
		}
		break;
		
		case DRATADEXNewsBanner2PluginInterface.POST_NEWSBANNER_FAIL_NO_BANNER:
		{
			Debug.Log("NewsBanner2 callback : POST_NEWSBANNER_FAIL_NO_BANNER");
		}
		break;
		}
	}
}
