// Stand-in for com.galrarex.module.activeuser.unityplugin.ActiveUserUnityPlugin, the active-user module's Java side: calls are taken, no agreement is shown and no callback is sent; the device id is made from the device.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.activeuser.unityplugin.ActiveUserUnityPlugin")]
	public class ActiveUserUnityPlugin
	{
		internal bool logged_;
		internal bool agreeUI_;
		internal bool started_;
		internal string callbackObject_;
		internal string callbackMethod_;

		public ActiveUserUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void setLogged(bool b) { logged_ = b; }
		public void setEnableUserAgreeUI() { agreeUI_ = true; }

		public void setUserAgreeCallback(string unityObjName, string unityFuncName)
		{
			callbackObject_ = unityObjName;
			callbackMethod_ = unityFuncName;
		}

		public void start() { started_ = true; }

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
