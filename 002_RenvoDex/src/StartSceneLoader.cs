using UnityEngine;
using System.Collections;

public class StartSceneLoader : MonoBehaviour {
	
	IEnumerator Start() {
		
		yield return 0;
		
		registerAndroidCallback();
		
		Application.LoadLevel("Scene_Base");
	}

	
	void registerAndroidCallback()
	{
		Transform neverDestroyRoot = GameObject.Find("0_NeverDestroyRoot").transform;
		
		GameObject callbackRoot = new GameObject("AndroidCallback");
		callbackRoot.transform.parent = neverDestroyRoot;
		callbackRoot.AddComponent( "JustDontDestroy" );

		callbackRoot.AddComponent( "AndroidHubCallback" );
		
        callbackRoot.AddComponent("InAppUnityPlugin");
        callbackRoot.AddComponent("InAppUnityScript");
  
		#if UNITY_ANDROID
		callbackRoot.AddComponent( "DRATADEXActiveUserScript");
		
		// Mercury
		callbackRoot.AddComponent( "DRATADEXMercuryPlugin");
		callbackRoot.AddComponent( "MercurySample");
		
		// Mopub
		callbackRoot.AddComponent( "DRATADEXMopubScript");
		
		// Push
		callbackRoot.AddComponent( "DRATADEXPushScripts");
		
		if (DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")) {
			// Tapjoy
			callbackRoot.AddComponent( "DRATADEXTapjoySrcipt");
		}

		if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global")) {
			// Chartboost
			callbackRoot.AddComponent( "DRATADEXChartboostScript");

			// Offerwall
			callbackRoot.AddComponent( "DRATADEXOfferwallPlugin");
			callbackRoot.AddComponent( "OfferwallSampleScripts");
		}
		#endif
	}
}
