// Stand-in for com.galrarex.ad.mopub.plugin.MopubUnityPlugin, the MoPub ad module's Java side: calls are taken, no ad is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.ad.mopub.plugin.MopubUnityPlugin")]
	public class MopubUnityPlugin
	{
		public MopubUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void reportAppDownload() { }
		public void setNotifier(string unityObjName, string unityFuncName) { }
		public void setMopubID(int adSize, string mopubID) { }
		public void adCreate(int reserved, int adSize) { }
		public void setUnityGameScreenHeight(int height) { }
		public void setAdProperty(int reserved, int adSize, int screenType, int x, int y, int align, int reserved2) { }
		public void setVisibleAdBanner(int reserved, int visibleType) { }
		public void setVisibleAdPad(int reserved, int visibleType) { }
		public void refreshAdBanner(int adSize) { }
		public void pause() { }
		public void resume() { }
	}
}
