/*
 * Sets up the offerwall plugin as a component on this GameObject, turns on its logging, logs its
 * version and forwards app pause and resume to it. OfferwallCallback only logs the result codes it
 * receives.
 */
using UnityEngine;

public class OfferwallSampleScripts : MonoBehaviour 
{	
	const int btnNum = 5;
	
	public static DRATADEXOfferwallPlugin offerwallPlugin = null;
	public static OfferwallCallback offerwallCallback = null;
	
	private static int screenW = Screen.width > Screen.height ? Screen.width : Screen.height;
	private static int screenH = Screen.height > Screen.width ? Screen.height : Screen.width;
	private static int btnWidth = 150;
	private static int btnHeight = 50;
	
	/// <summary>
	/// screenW and screenH both take the larger screen side, so on a 1280 by 720 screen both are
	/// 1280, giving btnX = 640 - 75 = 565 and btnY = 1280 / 5 - 50 = 206.
	/// </summary>
	int btnX = screenW / 2 - (btnWidth / 2);
	int btnY = screenH / btnNum - btnHeight;
	
	private int computePosY(int i)
	{
		return btnY + btnHeight * i;
	}
	
	void Start() 
	{
		offerwallCallback = new OfferwallCallback();
		
		//Create a UnityPluginClass
		offerwallPlugin = gameObject.AddComponent<DRATADEXOfferwallPlugin>();
		offerwallPlugin.createPlugin();
		
		//Call a logging or all operation have logging
		offerwallPlugin.setLogged(true);
		
		//Show a SDK Version
		Debug.Log(offerwallPlugin.getVersion());
	}
	
	void OnApplicationPause(bool isPause) 
	{
		if (isPause) 
			offerwallPlugin.onActivityPaused();
		else 
			offerwallPlugin.onActivityResumed();
	}

	void OnGUI() 
	{
	}
	
	/// <summary>
	/// If you want receive a result message for OfferwallSDK, than impliments DRATADEXOfferwallCallback Interface. :)"
	/// </summary>
	public class OfferwallCallback : DRATADEXOfferwallCallback
	{
		public void onOfferwallCallback(int result)
		{
			//Receive a result 
			switch(result)
			{
				// Only -11 to -13 are named; any other value, including zero and positive ones, is
				// logged as an error.
				case -11:
				Debug.Log("onOfferwallCallback result : OFFERWALL_OPEN " + result);
				break;
				
				case -12:
				Debug.Log("onOfferwallCallback result : OFFERWALL_CLOSE " + result);
				break;
			
				case -13:
				Debug.Log("onOfferwallCallback result : OFFERWALL_NETWORK_DISCONNECT " + result);
				break;
			
				default:
				Debug.Log("onOfferwallCallback result : error " + result);
				break;
			}
		}
	}
}
