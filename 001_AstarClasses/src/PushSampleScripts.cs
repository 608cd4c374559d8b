/*
 * Test screen whose six buttons each drive one call on a DRATADEXPushPlugin component added to
 * this GameObject. The calls schedule and cancel local push 1, register and remove a callback that
 * only logs, toggle the running-operation setting, and destroy the plugin before quitting.
 */
using UnityEngine;

public class PushSampleScripts : MonoBehaviour 
{	
	const int btnNum = 6;
	
	private static int screenW = Screen.width > Screen.height ? Screen.width : Screen.height;
	private static int screenH = Screen.height > Screen.width ? Screen.height : Screen.width;
	private static int btnWidth = 150;
	private static int btnHeight = 50;
	
	int btnX = screenW / 2 - (btnWidth / 2);
	/// <summary>
	/// Integer division: on a 1280 by 720 screen, screenH is 1280, so btnY = 1280 / 6 - 50 = 213 -
	/// 50 = 163.
	/// </summary>
	int btnY = screenH / btnNum - btnHeight;
	
	private DRATADEXPushPlugin pushPlugin;
	private PushCallback pushCallback;
	
	private bool testOperationOnRunningFlag = true;
	
	private int computePosY(int i)
	{
		// Rows step by exactly btnHeight, so the buttons touch with no gap, at y = 163, 213, 263
		// and so on for i = 0, 1, 2.
		return btnY + btnHeight * i;
	}
	
	void Start() 
	{
		pushCallback = new PushCallback();
		
		pushPlugin = gameObject.AddComponent<DRATADEXPushPlugin>();
		
		//If you don't call a createPlugin, than createPlugin call every function itself.
		pushPlugin.createPlugin();
		
		pushPlugin.setLogged(true);
		
		Debug.Log(pushPlugin.getVersion());
	}

	void OnGUI() 
	{
		int count = 0;
		
		// count++ passes the old value, so the first button sits at row 0 and each later button
		// one row lower.
		if (GUI.Button(new Rect(btnX, computePosY(count++), btnWidth, btnHeight), "registerLocalpush")) 
		{
			Debug.Log("registerLocalpush");
			
			// Uses ID 1, the same ID the unRegisterLocalpush button cancels, with a delay value of
			// 5.
			pushPlugin.registerLocalpush(1, "I'mTitle", "thisis MSG", "that's Ticker", "bar,popup", string.Empty, string.Empty, "app", 5L);
		}
		
		if (GUI.Button(new Rect(btnX, computePosY(count++), btnWidth, btnHeight), "unRegisterLocalpush")) 
		{
			Debug.Log("unRegisterLocalpush");
			pushPlugin.unRegisterLocalpush(1);
		}
		
		if (GUI.Button(new Rect(btnX, computePosY(count++), btnWidth, btnHeight), "registerUnityCallbackHandler")) 
		{
			Debug.Log("registerUnityCallbackHandler");
			pushPlugin.registerUnityCallbackHandler(pushCallback);
		}
		
		if (GUI.Button(new Rect(btnX, computePosY(count++), btnWidth, btnHeight), "unRegisterUnityCallbackHandler")) 
		{
			Debug.Log("unRegisterUnityCallbackHandler");
			pushPlugin.unRegisterUnityCallbackHandler();
		}
		
		if (GUI.Button(new Rect(btnX, computePosY(count++), btnWidth, btnHeight), "setOperationOnRunning")) 
		{
			Debug.Log("setOperationOnRunning");
			Debug.Log("testOperationOnRunningFlag : " + testOperationOnRunningFlag);
			
			// The flag is sent before it flips, so the first press sends true, the next sends
			// false, and presses alternate from there.
			pushPlugin.setOperationOnRunning(testOperationOnRunningFlag);
			testOperationOnRunningFlag = !testOperationOnRunningFlag;
		}
		
		if (GUI.Button(new Rect(btnX, computePosY(count++), btnWidth, btnHeight), "Exit")) 
		{
			Debug.Log("Exit");
			pushPlugin.destroy();
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Its methods only log, and this instance reaches the plugin only when the
	/// registerUnityCallbackHandler button is pressed.
	/// </summary>
	private class PushCallback : DRATADEXPushCallback
	{
		// GCM 푸쉬 수신 시 호출.
		public void onReceivedGCMPush(int pushID, int remainPushCallback)
		{
			Debug.Log ("onReceivedGCMPush pushID : " + pushID + ", remainPushCallback : " + remainPushCallback);
		}
		
		// 로컬 푸쉬 수신 시 호출.
		public void onReceivedLocalPush(int pushID, int remainPushCallback)
		{
			Debug.Log ("onReceivedLocalPush pushID : " + pushID + ", remainPushCallback : " + remainPushCallback);
		}
	}
}
