// Stand-in for com.galrarex.cpi.chartboost.plugin.ChartboostUnityPlugin, the Chartboost ad module's Java side: calls are taken, no ad is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.cpi.chartboost.plugin.ChartboostUnityPlugin")]
	public class ChartboostUnityPlugin
	{
		internal bool log_;
		internal bool enabled_;
		internal bool paused_;
		internal bool loaded_;
		internal string appId_;
		internal string notifyObject_;
		internal string notifyMethod_;

		public ChartboostUnityPlugin(MainActivity activity) { }

		public void setLog(bool isLog) { log_ = isLog; }
		public void setEnable(bool isEnable) { enabled_ = isEnable; }
		public void install(string appID, string appSignature) { appId_ = appID; }

		public void setNotifier(string unityObjName, string unityFuncName)
		{
			notifyObject_ = unityObjName;
			notifyMethod_ = unityFuncName;
		}

		public void loadInterstitial() { loaded_ = enabled_; }

		public void showInterstitial()
		{
			Debug.Log("Chartboost stand-in: interstitial not shown");
		}

		public void pause() { paused_ = true; }
		public void resume() { paused_ = false; }
	}
}
