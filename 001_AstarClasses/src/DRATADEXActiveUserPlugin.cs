using UnityEngine;

/// <summary>
/// Bridge to the Java active-user module, which reports this device as an active player and, where
/// the user agreement applies, shows the agreement first. Its result comes back as a Unity message to
/// the object and method given to setUserAgreeCallback. The Java plugin is built around the current
/// Unity activity, so this works only in the Android player.
/// </summary>
public class DRATADEXActiveUserPlugin
{
	private AndroidJavaObject activeUser_;

	public DRATADEXActiveUserPlugin()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		activeUser_ = new AndroidJavaObject("com.galrarex.module.activeuser.unityplugin.ActiveUserUnityPlugin", activity);
	}

	public string getVersion()
	{
		return activeUser_.Call<string>("getVersion");
	}

	public void setLogged(bool b)
	{
		activeUser_.Call("setLogged", b);
	}

	/// <summary>
	/// Makes start show the user agreement before reporting.
	/// </summary>
	public void setEnableUserAgreeUI()
	{
		activeUser_.Call("setEnableUserAgreeUI");
	}

	public void setUserAgreeCallback(string unityObjName, string unityFuncName)
	{
		activeUser_.Call("setUserAgreeCallback", unityObjName, unityFuncName);
	}

	public void start()
	{
		activeUser_.Call("start");
	}

	/// <summary>
	/// The device id the module registered this device under.
	/// </summary>
	public string getDID()
	{
		return activeUser_.Call<string>("getDID");
	}

	public void showUserAgreeTerms()
	{
		activeUser_.Call("showUserAgreeTerms");
	}
}
