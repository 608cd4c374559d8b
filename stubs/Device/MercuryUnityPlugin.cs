// Stand-in for com.galrarex.module.mercury.unityplugin.MercuryUnityPlugin, the Mercury notice module's Java side: calls are taken, no notice is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.mercury.unityplugin.MercuryUnityPlugin")]
	public class MercuryUnityPlugin
	{
		public MercuryUnityPlugin(MainActivity activity) { }

		public void setLog(bool isLog) { }
		public void setIsUsingStaging(bool isStaging) { }
		public void setUid(string uid) { }
		public void setPaused() { }
		public void setResumed() { }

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
