using UnityEngine;

#if UNITY_ANDROID
public class InAppUnityPlugin : DRATADEXInAppPluginInterface
{
    private static IInAppCallback Icb;
    private static ILicenseCallback Ilicensecb;
    private static ISelectTargetCallback Itargetcb;

    private static ItemList[] itemList;
    private static ErrorStateValue errorStateValue;

    private static string pid;
    private static int quantity;
    private static string uid;
    private static string orderKey;
    private static System.Object stateValue;

    private AndroidJavaClass jc;
    private AndroidJavaObject currentActivity;
    private AndroidJavaObject exClass;

    public InAppUnityPlugin(IInAppCallback IinAppCallback, bool inAppLog, string objectName)
    {
        Icb = IinAppCallback;

        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        exClass = new AndroidJavaObject("com.galrarex.module.inapp.unityplugin.InAppUnityPlugin", currentActivity, objectName);
    }

    public override int iapInitialize(int billingTarget, string[] pids, string appid, bool autoVerify)
    {
        return exClass.Call<int>("iapInitialize", billingTarget, pids, appid, autoVerify);
    }

    public override void iapUninitialize()
    {
        exClass.Call("iapUninitialize");
    }

    public override void iapStoreStart()
    {
        exClass.Call("iapStoreStart");
    }

    public override void iapStoreEnd()
    {
        exClass.Call("iapStoreEnd");
    }

    public override void iapBuyItem(string pid, int quantity, string hubuid, string orderKey)
    {
        exClass.Call("iapBuyItem", pid, quantity, hubuid, orderKey);
    }

    public override void iapUseTestServer()
    {
        exClass.Call("iapUseTestServer");
    }

    public override void iapBuyFinish()
    {
        exClass.Call("iapBuyFinish");
    }

    public override int iapRequestBalance(string uid)
    {
        return exClass.Call<int>("iapRequestBalance", uid);
    }

    public override void iapAuthorizeLicense(ILicenseCallback licenseCallback)
    {
        Ilicensecb = licenseCallback;
        exClass.Call("iapAuthorizeLicense");
    }

    public override void iapSelectTarget(ISelectTargetCallback selectTargetCallback)
    {
        Itargetcb = selectTargetCallback;
        exClass.Call("iapSelectTarget");
    }

    public override void setLogged(bool b)
    {
        exClass.Call("setLogged", b);
    }

    public override void onActivityResumed()
    {
        exClass.Call("onActivityResumed");
    }

    public override void onActivityPaused()
    {
        exClass.Call("onActivityPaused");
    }

    public override string getVersion()
    {
        return exClass.Call<string>("getVersion");
    }

    private void setPid(string _pid)
    {
        pid = _pid;
    }
    private void setQuantity(string _quantity)
    {
        if (_quantity != null)
        {
            quantity = int.Parse(_quantity);
        }
        else
        {
            quantity = -1;
        }
        Debug.Log("setQuantity : "+_quantity);
    }
    private void setUid(string _uid)
    {
        uid = _uid;
        if (uid == null)
        {
            uid = "null";
        }
        Debug.Log("setUid : "+uid);
    }
    private void setOrderKey(string _orderKey)
    {
        orderKey = _orderKey;
        if (orderKey == null)
        {
            orderKey = "null";
        }
        Debug.Log("setOrderKey : "+orderKey);
    }
    private void setStateValue(string _stateValue)
    {
        stateValue = _stateValue;
        if (stateValue == null)
        {
            stateValue = "null";
        }
        Debug.Log("setStateValue : " + stateValue);
    }

    private void sendCallback(string state)
    {
        Debug.Log("dev in sendCallback");
        if ("GET_ITEM_LIST".CompareTo(state) == 0)
        {
            string[] itemInfo = ((string)stateValue).Split(new char[] { '\t' });
            itemList = new ItemList[(itemInfo.Length / 4)];
            int itemListIndex = 0;
            int memberIndex = 0;
            foreach (string memberString in itemInfo)
            {
                switch (memberIndex%4)
                {
                    case 0:
                        itemList[itemListIndex] = new ItemList();
                        itemList[itemListIndex].productID = memberString;
                        memberIndex++;
                        break;
                    case 1:
                        itemList[itemListIndex].formattedString = memberString;
                        memberIndex++;
                        break;
                    case 2:
                        itemList[itemListIndex].localizedTitle = memberString;
                        memberIndex++;
                        break;
                    case 3:
                        itemList[itemListIndex].localizedDescription = memberString;
                        itemListIndex++;
                        memberIndex++;
                        break;
                    default :
                        break;
                }
            }
            quantity = itemListIndex;
            stateValue = itemList;
            if (stateValue == null)
            {
                stateValue="stateValue null";
            }
            Icb.GET_ITEM_LIST(pid, quantity, uid, orderKey, stateValue);
            resetSetting();
        }
        else if ("BUY_SUCCESS".CompareTo(state) == 0)
        {
            stateValue = ((string)stateValue).Split(new char[] { '\t' });
            Icb.BUY_SUCCESS(pid, quantity, uid, orderKey, stateValue);
            resetSetting();
        }
        else if ("BUY_FAILED".CompareTo(state) == 0)
        {
            string[] errorInfo = ((string)stateValue).Split(new char[] { '\t' });
            errorStateValue = new ErrorStateValue();
            int index = 0;
            foreach (string errorString in errorInfo)
            {
                switch (index)
                {
                    case 0:
                        errorStateValue.errorCode = errorString;
                        index++;
                        break;
                    case 1:
                        errorStateValue.errorValue = errorString;
                        index++;
                        break;
                    case 2:
                        errorStateValue.errorMsg = errorString;
                        index++;
                        break;
                    default :
                        break;
                }
            }
            stateValue = errorStateValue;
            if (stateValue == null)
            {
                stateValue = "stateValue null";
            }
            Icb.BUY_FAILED(pid, quantity, uid, orderKey, stateValue);
            resetSetting();
        }
        else if ("BUY_CANCELED".CompareTo(state) == 0)
        {
            Icb.BUY_CANCELED(pid, quantity, uid, orderKey, stateValue);
            resetSetting();
            Debug.Log("dev buy canceled then resetSetting = pid, orderkey, statevalue are null, quantity is zero(0)");
        }
        else if ("RESTORE_SUCCESS".CompareTo(state) == 0)
        {
            stateValue = ((string)stateValue).Split(new char[] { '\t' });
            Icb.RESTORE_SUCCESS(pid, quantity, uid, orderKey, stateValue);
            resetSetting();
        }
        else
        {
            resetSetting();
        }
    }

    private void resetSetting()
    {
        pid = null;
        quantity = 0;
        uid = null;
        orderKey = null;
        stateValue = null;
    }
    private void setAUTHORIZE_LICENSE_SUCCESS(string stateValue)
    {
        Ilicensecb.AUTHORIZE_LICENSE_SUCCESS(stateValue);
    }

    private void setAUTHORIZE_LICENSE_FAILED(string stateValue)
    {
        Ilicensecb.AUTHORIZE_LICENSE_FAILED(stateValue);
    }

    private void setTARGETING_SUCCESS(string target)
    {
        Itargetcb.TARGETING_SUCCESS(int.Parse(target));
    }

    private void setTARGETING_FAILED(string error)
    {
        Itargetcb.TARGETING_FAILED(int.Parse(error));
    }

}
#endif
