// Stand-in for com.galrarex.module.inapp.unityplugin.InAppUnityPlugin, the billing module's Java side: nothing is ever paid. A purchase is answered BUY_FAILED (billing unavailable), the licence check is refused, the balance is 0; only a test's own call (SendPaidAnswer) sends a paid answer.
using System;
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.module.inapp.unityplugin.InAppUnityPlugin")]
	public class InAppUnityPlugin
	{
		const int GOOGLE_PLAY_BILLING = 15;
		const int SUCCESS_FIELDS = 37;
		const int GOOGLEPLAY_RECEIPT = 35;
		const int GOOGLEPLAY_SIGNATURE = 36;

		readonly string objectName_;

		public InAppUnityPlugin(MainActivity activity, string objectName)
		{
			objectName_ = objectName;
		}

		public int iapInitialize(int billingTarget, string[] pids, string appid, bool autoVerify) { return 0; }

		public void iapUseTestServer() { }
		public void iapStoreStart() { }
		public void iapStoreEnd() { }
		public void onActivityPaused() { }
		public void onActivityResumed() { }

		/// <summary>No chooser is shown: the build's own store, Google Play, is taken as the target.</summary>
		public void iapSelectTarget()
		{
			UnityPlayer.Post(objectName_, "setTARGETING_SUCCESS", GOOGLE_PLAY_BILLING.ToString());
		}

		/// <summary>No payment can be made: every purchase fails with Google Play's "billing unavailable".</summary>
		public void iapBuyItem(string pid, int quantity, string hubuid, string orderKey)
		{
			Answer(objectName_, pid, quantity, hubuid, orderKey, "3\tBILLING_UNAVAILABLE\tBilling stand-in: no payment can be made", "BUY_FAILED");
		}

		/// <summary>Nothing to consume: nothing is ever bought here.</summary>
		public void iapBuyFinish() { }

		public int iapRequestBalance(string uid) { return 0; }

		public void iapAuthorizeLicense()
		{
			UnityPlayer.Post(objectName_, "setAUTHORIZE_LICENSE_FAILED", "NOT_LICENSED");
		}

		/// <summary>
		/// For tests only: sends a paid Google Play answer (BUY_SUCCESS with the given receipt JSON and
		/// signature) to the object named. No start, setting or other stand-in path reaches it.
		/// </summary>
		internal static void SendPaidAnswer(string objectName, string pid, int quantity, string hubuid, string orderKey, string receipt, string signature)
		{
			string[] fields = new string[SUCCESS_FIELDS];
			for (int i = 0; i < fields.Length; i++) fields[i] = string.Empty;
			fields[0] = GOOGLE_PLAY_BILLING.ToString();
			fields[1] = "google";
			fields[GOOGLEPLAY_RECEIPT] = receipt ?? string.Empty;
			fields[GOOGLEPLAY_SIGNATURE] = signature ?? string.Empty;
			Answer(objectName, pid, quantity, hubuid, orderKey, string.Join("\t", fields), "BUY_SUCCESS");
		}

		// The Java side hands a result over field by field, then names the result.
		static void Answer(string objectName, string pid, int quantity, string hubuid, string orderKey, string stateValue, string state)
		{
			UnityPlayer.Post(objectName, "setPid", pid);
			UnityPlayer.Post(objectName, "setQuantity", quantity.ToString());
			UnityPlayer.Post(objectName, "setUid", hubuid);
			UnityPlayer.Post(objectName, "setOrderKey", orderKey);
			UnityPlayer.Post(objectName, "setStateValue", stateValue);
			UnityPlayer.Post(objectName, "sendCallback", state);
		}
	}
}
