// Stand-in for com.galrarex.cpi.chartboost.plugin.ChartboostUnityPlugin, the Chartboost ad module's Java side: calls are taken, no ad is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.cpi.chartboost.plugin.ChartboostUnityPlugin")]
	public class ChartboostUnityPlugin
	{
		public ChartboostUnityPlugin(MainActivity activity) { }

		public void setLog(bool isLog) { }
		public void setEnable(bool isEnable) { }
		public void install(string appID, string appSignature) { }
		public void setNotifier(string unityObjName, string unityFuncName) { }
		public void loadInterstitial() { }

		public void showInterstitial()
		{
			Debug.Log("Chartboost stand-in: interstitial not shown");
		}

		public void pause() { }
		public void resume() { }
	}
}
