// Stand-in for com.galrarex.tapjoy.plugin.TapjoyUnityPlugin, the Tapjoy offer module's Java side: calls are taken, no offer wall is shown, no points are earned and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.tapjoy.plugin.TapjoyUnityPlugin")]
	public class TapjoyUnityPlugin
	{
		public TapjoyUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void setLog(bool isLog) { }
		public void setVideo(bool isEnable) { }
		public void setUserID(string userID) { }
		public void setNotifier(string unityObjName, string unityFuncName) { }
		public void setConnectInfo(string appID, string secretKey) { }
		public void tapjoyConnect() { }

		public void showOffers()
		{
			Debug.Log("Tapjoy stand-in: offer wall not shown");
		}

		/// <summary>Nothing is earned here; the balance stays as it is and is not reported.</summary>
		public void getPoints() { }

		public void pause() { }
		public void resume() { }
	}
}
