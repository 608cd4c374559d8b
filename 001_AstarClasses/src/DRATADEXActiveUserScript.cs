/*
 * Starts the active-user plugin when the scene begins and logs what it reports back. Start
 * configures the plugin first, setting logged mode when URLS.FORSALE is false, enabling the
 * user-agreement UI for Japanese, and naming ActiveUserCallback on this GameObject as the
 * agreement callback. Only after a short wait does it call start.
 */
using UnityEngine;
using LanguagePack;
using System.Collections;

public class DRATADEXActiveUserScript : MonoBehaviour {

	private DRATADEXActiveUserPlugin	activeUser;

	private string		message = string.Empty;
	// Use this for initialization
	IEnumerator Start () {
	
	activeUser = new DRATADEXActiveUserPlugin();
	if (URLS.FORSALE == false)
		activeUser.setLogged(true);
	
	if (GlobalOptions.SelectedLanguage == LanguageType.LT_JAPANESE)
		activeUser.setEnableUserAgreeUI();
	
	activeUser.setUserAgreeCallback(gameObject.name, "ActiveUserCallback");	
	
	if (GlobalOptions.SelectedLanguage == LanguageType.LT_JAPANESE)
		activeUser.setEnableUserAgreeUI();
	// wait 50ms about *Inspector > Monobehavior > Script Execution Order* is changed.
	yield return new WaitForSeconds(0.05f);
	
	
	activeUser.start();

	//version check example
	Debug.LogWarning("AvtiveUser version : "+activeUser.getVersion());
		
	}
	
	private void OnApplicationPause(bool isPause)
	{
		Debug.Log("isPause : " + isPause);
	}
	
	private void ActiveUserCallback(string msg)
	{
				
		Debug.Log("ActiveUserCallback msg : " + msg);
		
		string did = activeUser.getDID();
		Debug.Log("ActiveUser DID : " + did);
	}
	
	public void ShowUserAgreement()
	{
		activeUser.showUserAgreeTerms();
	}
}
