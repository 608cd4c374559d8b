using UnityEngine;
using System.Collections;
using System;

public class DRATADEXPushScripts : MonoBehaviour 
{	
	/// <summary>
	/// These are the codes that setPush receives. DeviceSetPushOption maps true and false onto
	/// them.
	/// </summary>
	public const int USER_FALSE = 2;
	public const int USER_TRUE = 3;
	
	public static DRATADEXPushPlugin pushPlugin;
	DRATADEXPushScripts.PushCallback pushCallback;
	
	public static AndroidJavaObject ajoPush = null;
	
	/// <summary>
	/// This static list records registered keys for the whole run. DeviceDeleteLocalNotification
	/// removes a key from it, so a deleted key can be scheduled again.
	/// </summary>
	public static ArrayList registeredList = new ArrayList();
	
	void Start() 
	{
		Debug.Log("DRATADEXPushScripts Start()");
		// The static helpers below use pushPlugin, so they need Start to have run.
		pushPlugin = new DRATADEXPushPlugin ();
		
		pushPlugin.createPlugin ();
		
		pushPlugin.setLogged(true);
		
		Debug.Log ("DRATADEX Push Version : " + pushPlugin.getVersion ());
	}
	
	static void setOperationOnRunning(bool b) 
	{
		Debug.Log("setOperationOnRunning : " + b);

		pushPlugin.setOperationOnRunning(b);
	}
	
	public static void DeviceWriteLocalNotification(string _Key, string _Description, int _NotiTime , int _Type ){
		
		// Duplicate keys are skipped. The check is Count > 60, so a call at Count 60 still passes
		// and up to 61 keys are accepted.
		if( registeredList.Contains( _Key ) || registeredList.Count > 60 )
		{
			return;	
		}
		
		registeredList.Add( _Key );
		
		// _Key must be a decimal int, or int.Parse throws after the key is already recorded.
		int key = int.Parse( _Key );
		long delayTime = (long)_NotiTime;
		pushPlugin.registerLocalpush( key, "MagicTree", _Description, _Description, "bar", "icon", string.Empty, "app", delayTime );
	}
	
	public static void DeviceGoodByeLocalNotification( string _Message ){
		
			// The fixed key 99999 bypasses registeredList and its cap. A
			// DeviceWriteLocalNotification key of 99999 would share it.
			int key = 99999;
			long delayTime = 259200;
			pushPlugin.registerLocalpush( key, "MagicTree", _Message ,_Message, "bar", "icon", string.Empty, "app", delayTime );
		
		
	}
	
	public static void DeviceDeleteLocalNotification( string _Key ){
		
		registeredList.Remove( _Key );
		int key = int.Parse( _Key );
		pushPlugin.unRegisterLocalpush( key );
	}
	
	/// <summary>
	/// Android Market Push Off/On 처리 
	/// </summary>
	/// <param name='flag'>
	/// true - 유저가 수신허가 (USER_TRUE), 
	/// false - 유저가 수신거부 (USER_FALSE)
	/// </param>
	public static void DeviceSetPushOption( bool flag ) {
		Debug.Log("DRATADEXPushScripts DeviceSetPushOption(bool flag : " + flag + ")");
		if(flag) {
			pushPlugin.setPush(USER_TRUE);
		}else {
			pushPlugin.setPush(USER_FALSE);			
		}
	}
	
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
