/*
 * Sets up the Tapjoy plugin when the behaviour starts, relays application pause and resume to it,
 * and turns its numeric callbacks into a status message. Start creates the plugin, stores it in a
 * static field, sets logging and video, registers the notifier, picks connect info by market,
 * connects and then sets the device identifier as user ID. TapjoyCallback reads each callback
 * string as an int: known codes replace the message, and any other value is taken as a point total
 * in hundredths and appended.
 */
using UnityEngine;

public class DRATADEXTapjoySrcipt : MonoBehaviour
{
    /// <summary>
    /// Static and assigned in Start, so it stays null until some instance has started, and a later
    /// Start replaces it.
    /// </summary>
    public static DRATADEXTapjoyPlugin tapjoy = null;
    int point;
    string message = "First click Connect button!";
    
    void Start ()
    {
        tapjoy = new DRATADEXTapjoyPlugin();
        
        // Logging is switched off when URLS.FORSALE is true and on otherwise.
        if ( URLS.FORSALE ){
            tapjoy.setLog(false);
        } else {
            tapjoy.setLog(true);
        }
        
        tapjoy.setVideo(false);
        Debug.Log("Tapjoy ver : " + tapjoy.getVersion());
        tapjoy.setNotifier("AndroidCallback", "TapjoyCallback");
        // Only the market name "google.global" picks the global pair; every other market uses the
        // default pair.
        if ( (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global")) ){
            tapjoy.setConnectInfo("TAPJOY_APP_ID_GLOBAL", "TAPJOY_SECRET_KEY_GLOBAL");
        }else {
            tapjoy.setConnectInfo("TAPJOY_APP_ID_DEFAULT", "TAPJOY_SECRET_KEY_DEFAULT");
        }
        tapjoy.tapjoyConnect();

        // The user ID is set after tapjoyConnect has been called.
        string uuid = GalrarexHub.DeviceCurrentDeviceUniqueIdentifier();
        Debug.Log("Tapjoy Set User ID : " + uuid);
        tapjoy.setUserID(uuid);
    }

    void Update ()
    {
        
    }
    
    void OnApplicationPause (bool isPause)
    {
        Debug.Log("isPause in DRATADEXTapjoyScript OnApplicationPause: "+ isPause );
        if(isPause)
        {
            tapjoy.pause();
        }
        else
        {
            tapjoy.resume();
        }
    }

    void TapjoyCallback(string callbackMsg)
    {
        // Convert.ToInt32 throws FormatException on non-numeric text and returns 0 for null, and 0
        // falls to the default case.
        int status = System.Convert.ToInt32(callbackMsg);
        switch (status) {
        case DRATADEXTapjoyPlugin.TAPJOY_GETPOINTS:                 
            message = "\nTAPJOY_GETPOINTS : ";
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_FEATUREDAPP:               
            message = "\nTAPJOY_FEATUREDAPP";
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_SPENDPOINTS:               
            message = "\nTAPJOY_SPENDPOINTS : ";
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_AWARDPOINTS:               
            message = "\nTAPJOY_AWARDPOINTS : ";
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_CLOSE:                     
            message = "\nTAPJOY_CLOSE";
            // Asks for the balance again once the offer screen closes; the result comes back later
            // as another callback.
            tapjoy.getPoints();
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_GETPOINTS_FAILED:          
            message = "\nTAPJOY_GETPOINTS_FAILED";
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_FEATUREDAPP_FAILED:        
            message = "\nTAPJOY_FEATUREDAPP_FAILED";
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_SPENDPOINTS_FAILED:        
            message = "\nTAPJOY_SPENDPOINTS_FAILED";
            break;
        case DRATADEXTapjoyPlugin.TAPJOY_AWARDPOINTS_FAILED:        
            message = "\nTAPJOY_AWARDPOINTS_FAILED";
            break;
        default :
            // Integer division by 100: "2500" gives 25, so after a GETPOINTS callback the message
            // becomes "\nTAPJOY_GETPOINTS : 25", and "50" gives 0.
            point = status / 100 ;
                Debug.Log("\npoint : " + point);
            message = message + point.ToString ();
            break;
        }
    }
}
