using UnityEngine;

/// <summary>
/// Bridge to the Java Mercury module, which shows the operator's notices for a player. createPlugin
/// must run before any other member, since every call goes through the Java plugin object.
/// </summary>
public class DRATADEXMercuryPlugin
{
	private AndroidJavaObject mercury_;

	/// <summary>
	/// Builds the Java plugin around the current Unity activity.
	/// </summary>
	public void createPlugin()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		mercury_ = new AndroidJavaObject("com.galrarex.module.mercury.unityplugin.MercuryUnityPlugin", activity);
	}

	public void setLog(bool isLog)
	{
		mercury_.Call("setLog", isLog);
	}

	/// <summary>
	/// true uses the test and QA server, false the live one.
	/// </summary>
	public void setIsUsingStaging(bool isStaging)
	{
		mercury_.Call("setIsUsingStaging", isStaging);
	}

	public void setUid(string uid)
	{
		mercury_.Call("setUid", uid);
	}

	public void setPaused()
	{
		mercury_.Call("setPaused");
	}

	public void setResumed()
	{
		mercury_.Call("setResumed");
	}

	/// <summary>
	/// Shows the notices this player has not dismissed yet.
	/// </summary>
	public void showForNotice(string uid)
	{
		mercury_.Call("showForNotice", uid);
	}

	/// <summary>
	/// Shows the notices even when the player has dismissed them before.
	/// </summary>
	public void forcedShowForNotice(string uid)
	{
		mercury_.Call("forcedShowForNotice", uid);
	}
}
