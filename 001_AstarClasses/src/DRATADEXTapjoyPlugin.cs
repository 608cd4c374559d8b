/*
 * Defines a Tapjoy plugin contract and an Android implementation that forwards each call to a Java
 * object by method name. The constants are the integer status codes that come back through the
 * notifier set with setNotifier: 1 to 5 for completed operations and -1 to -4 for failures. The
 * implementation creates its Java object in the constructor from Unity's current activity, so each
 * instance is bound to the activity current at construction. None of the calls return operation
 * results to C# except getVersion.
 */
using UnityEngine;

public abstract class DRATADEXTapjoyPluginInterface :DRATADEXCommonPluginInterface
{
    public const int TAPJOY_GETPOINTS = 1;
    public const int TAPJOY_FEATUREDAPP = 2;
    public const int TAPJOY_SPENDPOINTS = 3;
    public const int TAPJOY_AWARDPOINTS = 4;
    public const int TAPJOY_CLOSE = 5;

    /// <summary>
    /// Each failure code is the negated success code of the same operation, for example spend
    /// points 3 and -3.
    /// </summary>
    public const int TAPJOY_GETPOINTS_FAILED = -1;
    public const int TAPJOY_FEATUREDAPP_FAILED = -2;
    public const int TAPJOY_SPENDPOINTS_FAILED = -3;
    public const int TAPJOY_AWARDPOINTS_FAILED = -4;
    
    public abstract int getVersion();
    public abstract void setLog(bool isLog);
    public abstract void setNotifier(string unityObjName, string unityFuncName);
    public abstract void setUserID(string userID);
    public abstract void setVideo(bool isEnable);
    public abstract void setActionID(string actionID);
    public abstract void setConnectInfo(string appID, string secretKey);
    public abstract void tapjoyConnect();
    public abstract void showOffers();
    public abstract void showOffersWithCurrencyID(string currencyID, bool enableCurrencySelector);
    public abstract void getFeaturedApp();
    
    public abstract void getPoints();
    public abstract void spendPoints(int pnt);
    public abstract void awardPoints(int pnt);
    
    public abstract void pause();
    public abstract void resume();
}

public class DRATADEXTapjoyPlugin : DRATADEXTapjoyPluginInterface
{
    AndroidJavaObject tapjoy;
    
    /// <summary>
    /// Needs the Android Unity player; the activity is fetched once here and reused for the life of
    /// this instance.
    /// </summary>
    public DRATADEXTapjoyPlugin()
    {
        Debug.Log("DRATADEXTapjoyPlugin()");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        
        tapjoy = new AndroidJavaObject("com.galrarex.tapjoy.plugin.TapjoyUnityPlugin", activity);
    }    
    
    
    /// <summary>
    /// The Java version string only goes to the log; the int returned is always
    /// TAPJOY_GETPOINTS_FAILED, that is -1.
    /// </summary>
    public override int getVersion()
    {
        string ver = tapjoy.Call<string>("getVersion");
        
        Debug.Log("Tapjoy module version : " + ver);
        
        return TAPJOY_GETPOINTS_FAILED;
    }
    
    public override void setLog(bool isLog)
    {
        tapjoy.Call("setLog", isLog);
    }

    /// <summary>
    /// Passes a GameObject name and a method name to Java; the script supplies "AndroidCallback"
    /// and "TapjoyCallback".
    /// </summary>
    public override void setNotifier(string unityObjName, string unityFuncName)
    {
        tapjoy.Call("setNotifier", unityObjName, unityFuncName);
    }

    public override void setUserID(string userID)
    {
        tapjoy.Call("setUserID", userID);
    }    
    
    public override void setVideo(bool isEnable)
    {
        tapjoy.Call("setVideo", isEnable);
    }

    public override void setActionID(string actionID)
    {
        tapjoy.Call("setActionID", actionID);
    }
    
    public override void setConnectInfo(string appID, string secretKey)
    {
        tapjoy.Call("setConnectInfo", appID, secretKey);
    }
    
    public override void tapjoyConnect()
    {
        tapjoy.Call("tapjoyConnect");
    }
    
    public override void showOffers()
    {
        tapjoy.Call("showOffers");
    }
    
    public override void showOffersWithCurrencyID(string currencyID, bool enableCurrencySelector)
    {
        tapjoy.Call("showOffersWithCurrencyID", currencyID, enableCurrencySelector);
    }
    
    public override void getFeaturedApp()
    {
        tapjoy.Call("getFeaturedApp");
    }
    
    public override void getPoints()
    {
        tapjoy.Call("getPoints");
    }
    
    /// <summary>
    /// Returns nothing; TapjoyCallback in the script handles the status codes named after this
    /// operation.
    /// </summary>
    public override void spendPoints(int pnt)
    {
        tapjoy.Call("spendPoints", pnt);
    }
    
    public override void awardPoints(int pnt)
    {
        tapjoy.Call("awardPoints", pnt);
    }
    
    public override void pause()
    {
        tapjoy.Call("pause");
    }
    
    public override void resume()
    {
        tapjoy.Call("resume");    
    }
}
