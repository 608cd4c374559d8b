/*
 * Wraps a Java push plugin object on Android, forwarding settings, local push scheduling and
 * callback registration to it by method name. createPlugin builds the Java object from Unity's
 * current activity and must run first, since every other method calls through the pushPlugin
 * field. After registerUnityCallbackHandler stores a C# callback and hands the Java side this
 * GameObject's name, the two setOnReceived methods parse tab-separated strings and pass the IDs
 * and badge counts to that callback.
 */
using UnityEngine;

public class DRATADEXPushPlugin : MonoBehaviour
{
    public const int GCMPush = 1;
    public const int LocalPush = 2;
    
    /// <summary>
    /// setPush, setSound and setVib take plain ints and the getters return them; this class does no
    /// mapping to or from these codes.
    /// </summary>
    public const int DEFAULT_FALSE = 0;
    public const int DEFAULT_TRUE = 1;
    public const int USER_FALSE = 2;
    public const int USER_TRUE = 3;
    
    DRATADEXPushCallback pushCB;
    
    private AndroidJavaObject pushPlugin;

    /// <summary>
    /// Until this runs, pushPlugin is null and every other call throws a NullReferenceException;
    /// calling it again replaces the Java object.
    /// </summary>
    public void createPlugin(){
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        pushPlugin = new AndroidJavaObject("com.galrarex.module.push.unityplugin.PushUnityPlugin", activity);
    }
    
    public string getVersion()
    {
        return pushPlugin.Call<string>("getVersion");
    }
    
    public void setPush(int push)
    {
        pushPlugin.Call("setPush", push);
    }
    
    public void setSound(int sound)
    {
        pushPlugin.Call("setSound", sound);
    }

    public void setVib(int vib)
    {
        pushPlugin.Call("setVib", vib);
    }

    public int getPush()
    {
        return pushPlugin.Call<int>("getPush");
    }

    public int getSound()
    {
        return pushPlugin.Call<int>("getSound");
    }

    public int getVib()
    {
        return pushPlugin.Call<int>("getVib");
    }
    
    public void registerLocalpush(int pushID, string title, string msg, string ticker, string type, string icon, string sound, string active, long after)
    {
        pushPlugin.Call("registerLocalpush", pushID, title, msg, ticker, type, icon, sound, active, after);
    }
    
    /// <summary>
    /// Same as the nine-argument overload plus broadcastAction, passed as a tenth argument so the
    /// Java side receives a different argument list.
    /// </summary>
    public void registerLocalpush(int pushID, string title, string msg, string ticker, string type, string icon, string sound, string active, long after, string broadcastAction)
    {
        pushPlugin.Call("registerLocalpush", pushID, title, msg, ticker, type, icon, sound, active, after, broadcastAction);
    }
    
    public void unRegisterLocalpush(int pushID)
    {
        pushPlugin.Call("unRegisterLocalpush", pushID);
    }

    /// <summary>
    /// The callback is kept in C# while only this GameObject's name goes to Java; the setOnReceived
    /// methods depend on pushCB being set here first.
    /// </summary>
    public void registerUnityCallbackHandler(DRATADEXPushCallback pushCallback)
    {
        pushCB = pushCallback;
        pushPlugin.Call("registerUnityCallbackHandler", gameObject.name);
    }
    
    /// <summary>
    /// pushCB is left as it was, so a later setOnReceived call would still reach the old callback.
    /// </summary>
    public void unRegisterUnityCallbackHandler()
    {
        pushPlugin.Call("unRegisterUnityCallbackHandler");
    }

    public void setOperationOnRunning(bool b)
    {
        pushPlugin.Call("setOperationOnRunning", b);
    }

    public void setLogged(bool b)
    {
        pushPlugin.Call("setLogged", b);
    }

    public void setAppIdForIdentity(string _appid)
    {
        pushPlugin.Call("setAppIdForIdentity", _appid);
    }

    public void destroy()
    {
        pushPlugin.Call("destroy");
    }
    
    /// <summary>
    /// Expects "pushID\tbadgeCount", for example "7\t3" giving pushID 7 and badgeCount 3; extra
    /// fields are ignored, fewer than two throw IndexOutOfRangeException and non-numeric fields
    /// throw FormatException.
    /// </summary>
    public void setOnReceivedGCMPush(string pushGCMCallbackMsg)
    {
        string[] pushGCMCallback = pushGCMCallbackMsg.Split('\t');
        int pushID = int.Parse(pushGCMCallback[0]);
        int badgeCount = int.Parse(pushGCMCallback[1]);
        
        pushCB.onReceivedGCMPush(pushID, badgeCount);
    }
    
    /// <summary>
    /// Same tab-separated format and failure cases as the GCM handler, but delivered to
    /// onReceivedLocalPush.
    /// </summary>
    public void setOnReceivedLocalPush(string pushLocalCallbackMsg)
    {
        string[] pushLocalCallback = pushLocalCallbackMsg.Split('\t');
        int pushID = int.Parse(pushLocalCallback[0]);
        int badgeCount = int.Parse(pushLocalCallback[1]);
        
        pushCB.onReceivedLocalPush(pushID, badgeCount);
    }
	
}
