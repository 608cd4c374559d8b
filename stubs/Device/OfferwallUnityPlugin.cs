// Stand-in for com.galrarex.module.offerwall.unityplugin.OfferwallUnityPlugin, the offerwall module's Java side: calls are taken, no wall is shown and no callback is sent.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.offerwall.unityplugin.OfferwallUnityPlugin")]
	public class OfferwallUnityPlugin
	{
		public OfferwallUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void setLogged(bool b) { }
		public void initialize(string uid, bool useTestServer, string objectName) { }

		public void show()
		{
			Debug.Log("Offerwall stand-in: wall not shown");
		}

		public void onActivityPaused() { }
		public void onActivityResumed() { }
	}
}
