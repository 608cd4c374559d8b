// Stand-in for com.galrarex.module.activeuser.unityplugin.ActiveUserUnityPlugin, the active-user module's Java side: calls are taken, no agreement is shown and no callback is sent; the device id is made from the device.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.activeuser.unityplugin.ActiveUserUnityPlugin")]
	public class ActiveUserUnityPlugin
	{
		public ActiveUserUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void setLogged(bool b) { }
		public void setEnableUserAgreeUI() { }
		public void setUserAgreeCallback(string unityObjName, string unityFuncName) { }
		public void start() { }

		public string getDID()
		{
			return MainActivity.Hex(MainActivity.Hash("active-user/" + MainActivity.androidId_)).Substring(0, 16);
		}

		public void showUserAgreeTerms()
		{
			Debug.Log("Active-user stand-in: user agreement not shown");
		}
	}
}
