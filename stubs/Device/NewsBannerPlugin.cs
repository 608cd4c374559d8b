// Stand-in for com.galrarex.module.newsbanner2.plugin.NewsBannerPlugin, the news banner module's Java side: calls are taken, no banner is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.newsbanner2.plugin.NewsBannerPlugin")]
	public class NewsBannerPlugin
	{
		public NewsBannerPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void newsbannerUnityInit(int orientation, int position, int offsetVal) { }
		public void setNotifier(string unityObjName, string unityFuncName) { }
		public void newsBannerSuspend() { }
		public void newsBannerResume() { }
	}
}
