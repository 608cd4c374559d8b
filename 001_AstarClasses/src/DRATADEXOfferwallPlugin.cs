using UnityEngine;

/// <summary>
/// Bridge to the Java offerwall module. createPlugin must run before any other member.
/// </summary>
public class DRATADEXOfferwallPlugin : MonoBehaviour
{
	private AndroidJavaObject offerwall_;

	/// <summary>
	/// Builds the Java plugin around the current Unity activity.
	/// </summary>
	public void createPlugin()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		offerwall_ = new AndroidJavaObject("com.galrarex.module.offerwall.unityplugin.OfferwallUnityPlugin", activity);
	}

	public string getVersion()
	{
		return offerwall_.Call<string>("getVersion");
	}

	public void setLogged(bool b)
	{
		offerwall_.Call("setLogged", b);
	}

	/// <summary>
	/// Sets the player the offers are credited to; show then opens the wall for that player.
	/// </summary>
	public void initialize(string uid, bool useTestServer, DRATADEXOfferwallCallback callback)
	{
		offerwall_.Call("initialize", uid, useTestServer, gameObject.name);
	}

	public void show()
	{
		offerwall_.Call("show");
	}

	public void onActivityPaused()
	{
		offerwall_.Call("onActivityPaused");
	}

	public void onActivityResumed()
	{
		offerwall_.Call("onActivityResumed");
	}
}
