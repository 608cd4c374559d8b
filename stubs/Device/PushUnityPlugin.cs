// Stand-in for com.galrarex.module.push.unityplugin.PushUnityPlugin, the push module's Java side: settings and scheduled local pushes are kept; no notification is shown and no push is delivered.
using System.Collections.Generic;
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.push.unityplugin.PushUnityPlugin")]
	public class PushUnityPlugin
	{
		internal class LocalPush
		{
			public string title, message, ticker, type, icon, sound, active;
			public long after;
		}

		internal readonly Dictionary<int, LocalPush> localPushes_ = new Dictionary<int, LocalPush>();
		internal int push_ = 1;
		internal string handlerObject_;
		internal bool operationOnRunning_;
		internal bool logged_;
		internal bool destroyed_;

		public PushUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		/// <summary>DEFAULT_FALSE 0, DEFAULT_TRUE 1, USER_FALSE 2, USER_TRUE 3.</summary>
		public void setPush(int push) { push_ = push; }

		/// <summary>A push id already scheduled is replaced.</summary>
		public void registerLocalpush(int pushID, string title, string msg, string ticker, string type, string icon, string sound, string active, long after)
		{
			localPushes_[pushID] = new LocalPush { title = title, message = msg, ticker = ticker, type = type, icon = icon, sound = sound, active = active, after = after };
		}

		public void unRegisterLocalpush(int pushID) { localPushes_.Remove(pushID); }

		public void registerUnityCallbackHandler(string objectName) { handlerObject_ = objectName; }
		public void unRegisterUnityCallbackHandler() { handlerObject_ = null; }
		public void setOperationOnRunning(bool b) { operationOnRunning_ = b; }
		public void setLogged(bool b) { logged_ = b; }

		public void destroy()
		{
			destroyed_ = true;
			handlerObject_ = null;
		}
	}
}
