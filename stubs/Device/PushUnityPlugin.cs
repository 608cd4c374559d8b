// Stand-in for com.galrarex.module.push.unityplugin.PushUnityPlugin, the push module's Java side: calls are taken; no notification is shown and no push is delivered.
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.push.unityplugin.PushUnityPlugin")]
	public class PushUnityPlugin
	{
		public PushUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void setPush(int push) { }
		public void registerLocalpush(int pushID, string title, string msg, string ticker, string type, string icon, string sound, string active, long after) { }
		public void unRegisterLocalpush(int pushID) { }
		public void registerUnityCallbackHandler(string objectName) { }
		public void unRegisterUnityCallbackHandler() { }
		public void setOperationOnRunning(bool b) { }
		public void setLogged(bool b) { }
		public void destroy() { }
	}
}
