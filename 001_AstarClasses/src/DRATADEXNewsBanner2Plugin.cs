using System;
using UnityEngine;

/// <summary>
/// Android-only wrapper that forwards each call by name to the Java NewsBannerPlugin, so the Java
/// method names here must match exactly.
/// </summary>
public class DRATADEXNewsBanner2Plugin : DRATADEXNewsBanner2PluginInterface
{
	private AndroidJavaObject newsbanner2;
	
	public DRATADEXNewsBanner2Plugin()
	{	
		// Needs the current Unity activity, so it only works on an Android device and after the
		// player has started.
		AndroidJavaClass	unityPlayer		= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject	currentActivity	= unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");		
		newsbanner2		=  new AndroidJavaObject("com.galrarex.module.newsbanner2.plugin.NewsBannerPlugin", currentActivity);
	}
	
	/// <summary>
	/// String getVersion()
	/// </summary>		
	public override String getVersion()
	{
		return newsbanner2.Call<String>("getVersion");
	}
	
	/// <summary>
	/// void init(int orientation, int position, int offsetVal)
	/// </summary>
	public override void init(int orientation, int position, int offsetVal)
	{
		// Arguments travel as Java ints in this order: orientation, position, offsetVal.
		newsbanner2.Call("newsbannerUnityInit", orientation, position, offsetVal);
	}
	
	/// <summary>
	/// void setNotifier(string unityObjName, string unityFuncName);
	/// </summary>
	public override void setNotifier(string unityObjName, string unityFuncName)
	{
		newsbanner2.Call("setNotifier", unityObjName, unityFuncName);
	}
	
	/// <summary>
	/// void setCPINotifier(string unityObjName, string unityFuncName);
	/// </summary>
	public override void setCPINotifier(string unityObjName, string unityFuncName)
	{
		// The Java method names differ from the C# names, so keep this mapping when renaming.
		newsbanner2.Call("setUnityCPINotifier", unityObjName, unityFuncName);
	}

	/// <summary>
	/// void setHubUID(string uid);
	/// </summary>
	public override void setHubUID(string uid)
	{
		newsbanner2.Call("newsBannerSetHubUID", uid);
	}
	
	/// <summary>
	/// void show();
	/// </summary>	
	public override void show()
	{
		newsbanner2.Call("newsBannerShow");
	}
	
	/// <summary>
	/// void hide();
	/// </summary>	
	public override void hide()
	{
		newsbanner2.Call("newsBannerHide");
	}
	
	/// <summary>
	/// void destroy();
	/// </summary>	
	public override void destroy()
	{
		newsbanner2.Call("newsBannerDestroy");
	}
	
	/// <summary>
	/// void rotate(int orientation);
	/// </summary>	
	public override void rotate(int orientation)
	{
	}
	
	public override void suspend()
	{
		newsbanner2.Call("newsBannerSuspend");
	}
	
	public override void resume()
	{
		newsbanner2.Call("newsBannerResume");
	}
}
