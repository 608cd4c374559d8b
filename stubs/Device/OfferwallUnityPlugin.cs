// Stand-in for com.galrarex.module.offerwall.unityplugin.OfferwallUnityPlugin, the offerwall module's Java side: calls are taken, no wall is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.offerwall.unityplugin.OfferwallUnityPlugin")]
	public class OfferwallUnityPlugin
	{
		internal bool logged_;
		internal bool paused_;
		internal bool testServer_;
		internal string uid_;
		internal string callbackObject_;

		public OfferwallUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void setLogged(bool b) { logged_ = b; }

		public void initialize(string uid, bool useTestServer, string objectName)
		{
			uid_ = uid;
			testServer_ = useTestServer;
			callbackObject_ = objectName;
		}

		public void show()
		{
			Debug.Log("Offerwall stand-in: wall not shown for " + uid_);
		}

		public void onActivityPaused() { paused_ = true; }
		public void onActivityResumed() { paused_ = false; }
	}
}
