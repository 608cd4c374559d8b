// Stand-in for com.galrarex.tapjoy.plugin.TapjoyUnityPlugin, the Tapjoy offer module's Java side: calls are taken, no offer wall is shown, no points are earned and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.tapjoy.plugin.TapjoyUnityPlugin")]
	public class TapjoyUnityPlugin
	{
		internal bool log_;
		internal bool video_;
		internal bool connected_;
		internal bool paused_;
		internal string appId_;
		internal string userId_;
		internal string notifyObject_;
		internal string notifyMethod_;

		public TapjoyUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void setLog(bool isLog) { log_ = isLog; }
		public void setVideo(bool isEnable) { video_ = isEnable; }
		public void setUserID(string userID) { userId_ = userID; }

		public void setNotifier(string unityObjName, string unityFuncName)
		{
			notifyObject_ = unityObjName;
			notifyMethod_ = unityFuncName;
		}

		public void setConnectInfo(string appID, string secretKey) { appId_ = appID; }

		public void tapjoyConnect() { connected_ = appId_ != null; }

		public void showOffers()
		{
			Debug.Log("Tapjoy stand-in: offer wall not shown");
		}

		/// <summary>Nothing is earned here; the balance stays as it is and is not reported.</summary>
		public void getPoints() { }

		public void pause() { paused_ = true; }
		public void resume() { paused_ = false; }
	}
}
