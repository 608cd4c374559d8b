// Stand-in for com.galrarex.module.newsbanner2.plugin.NewsBannerPlugin, the news banner module's Java side: calls are taken, no banner is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.newsbanner2.plugin.NewsBannerPlugin")]
	public class NewsBannerPlugin
	{
		internal int orientation_;
		internal int position_;
		internal int offset_;
		internal bool suspended_;
		internal string notifyObject_;
		internal string notifyMethod_;

		public NewsBannerPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void newsbannerUnityInit(int orientation, int position, int offsetVal)
		{
			orientation_ = orientation;
			position_ = position;
			offset_ = offsetVal;
		}

		public void setNotifier(string unityObjName, string unityFuncName)
		{
			notifyObject_ = unityObjName;
			notifyMethod_ = unityFuncName;
		}

		public void newsBannerSuspend() { suspended_ = true; }
		public void newsBannerResume() { suspended_ = false; }
	}
}
