// Stand-in for com.galrarex.module.mercury.unityplugin.MercuryUnityPlugin, the Mercury notice module's Java side: calls are taken, no notice is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.mercury.unityplugin.MercuryUnityPlugin")]
	public class MercuryUnityPlugin
	{
		internal bool log_;
		internal bool staging_;
		internal bool paused_;
		internal string uid_;

		public MercuryUnityPlugin(MainActivity activity) { }

		public void setLog(bool isLog) { log_ = isLog; }
		public void setIsUsingStaging(bool isStaging) { staging_ = isStaging; }
		public void setUid(string uid) { uid_ = uid; }
		public void setPaused() { paused_ = true; }
		public void setResumed() { paused_ = false; }

		public void showForNotice(string uid)
		{
			Debug.Log("Mercury stand-in: no notice shown for " + uid);
		}

		public void forcedShowForNotice(string uid)
		{
			Debug.Log("Mercury stand-in: no notice shown for " + uid);
		}
	}
}
