/*
 * Wraps a Java-side Chartboost plugin object so game code can drive interstitial ads through an
 * abstract interface. The constructor takes the current activity from
 * com.unity3d.player.UnityPlayer and builds the Java plugin with it. Every overriding method then
 * forwards to the Java method of the same name, with the same arguments. The CB_ constants give
 * numeric codes for request, cancel, load, close and click messages. Because it relies on
 * AndroidJavaObject, it works only when running on Android.
 */
using UnityEngine;


public abstract class DRATADEXChartboostPluginInterface		
{
	// Declare extra messages
	public const int CB_REQUEST			= 0;
	public const int CB_CANCEL_SUCCESS			= 1;
	public const int CB_CANCEL_FAILED			= 2;
	public const int CB_LOAD_SUCCESS			= 3;
	public const int CB_LOAD_FAILED				= 4;
	public const int CB_CLOSE					= 5;
	public const int CB_CLICK					= 6;
	
	public abstract int getVersion();
	public abstract void setLog(bool isLog);
	public abstract void setEnable(bool isEnable);
	public abstract void setNotifier(string unityObjName, string unityFuncName);
	public abstract void install(string appID, string appSignature);
	public abstract void loadInterstitial();
	public abstract void showInterstitial();
    public abstract void pause();
    public abstract void resume();
}


public class DRATADEXChartboostPlugin : DRATADEXChartboostPluginInterface
{
	private AndroidJavaObject chartboost;
	
	public DRATADEXChartboostPlugin ()
	{
		Debug.Log("DRATADEXChartboostPlugin()");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// One Java object is created per instance and reused for every later call.
		chartboost = new AndroidJavaObject("com.galrarex.cpi.chartboost.plugin.ChartboostUnityPlugin", jo);
	}


	public override int getVersion()
	{
		return chartboost.Call<int>("getVersion");		
	}
	
	public override void setLog(bool isLog)
	{
		chartboost.Call("setLog", isLog);		
	}

	public override void setEnable(bool isEnable)
	{
		chartboost.Call("setEnable", isEnable);		
	}
		
	public override void setNotifier(string unityObjName, string unityFuncName)
	{
		chartboost.Call("setNotifier", unityObjName, unityFuncName);		
	}
	
	public override void install(string appID, string appSignature)
	{
		chartboost.Call("install", appID, appSignature);		
	}

	public override void loadInterstitial()
	{
		chartboost.Call("loadInterstitial");		
	}

	public override void showInterstitial()
	{
		chartboost.Call("showInterstitial");		
	}
	
	public override void pause()
	{
		chartboost.Call("pause");		
	}
	
	public override void resume()
	{
		chartboost.Call("resume");		
	}
}
