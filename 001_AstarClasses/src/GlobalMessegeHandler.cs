/*
 * Persistent singleton that shows error confirm dialogs, handles what follows them, and retries an
 * unfinished in-app purchase. Each Open...Msg method first unwinds a Loading state and the main
 * UI. It then resets the device message page and input and shows the "Confirm_GeneralError"
 * widget. The yes handler either reloads back to Login, restores the previous page, or reloads the
 * village. The instance is registered in Start, kept across level loads, and reads as null while
 * SceneLoadFunctions.LoadStarted is set or after quit. The purchase retry keeps the receipt and
 * item id in PlayerPrefs, so only one is pending at a time.
 */
using UnityEngine;
using System.Collections;

public class GlobalMessegeHandler : MonoBehaviour
{
    /// <summary>
    /// Page type captured by OpenGeneralMsg before it switches to page 0, and reopened by
    /// CloseGeneralMsg.
    /// </summary>
    public int SaveCurrentMessagePageType = 0;
// 어디서든 피킹할 수 있는 static 인스턴스
	private static GlobalMessegeHandler s_Instance = null;
	/// <summary>
	/// Returns null during a scene load even though s_Instance is still set, so every caller must
	/// null-check.
	/// </summary>
	public static GlobalMessegeHandler instance
	{
		get
		{
            return SceneLoadFunctions.LoadStarted ? null : s_Instance;
		}
	}
// 내부 메서드
	// Start is called just before any of the
	// Update methods is called the first time.
	void Start()
	{
		Debug.Log("GlobalMessegeHandler Created");
		// s_Instance is assigned only here, so instance stays null until Start has run.
		DontDestroyOnLoad(this);
		s_Instance = this;

	}
	void OnLevelWasLoaded()
	{
	}
    void OnApplicationQuit() { s_Instance = null; }

    public ConfirmController OpenCriticalMsg( int error_num )
    {
        // Only in the Loading state: return to the main UI, and clear the block only on Scene_Base
        // or Login; in other scenes the Loading block stays.
        if( ScreenBlocker.instance.CurrentState == ScreenBlocker.LayerState.Loading )
        {
            if( EventBroadCaster.instance != null ) EventBroadCaster.instance.GotoHellMainUI();
            if( Application.loadedLevelName == "Scene_Base" || Application.loadedLevelName == "Login" )
            {
                ScreenBlocker.instance.SetBlockState( ScreenBlocker.LayerState.None );
            }
        }
		
		if( EventBroadCaster.instance != null )
		{
        	EventBroadCaster.instance.RefMainUI.OnClick_Skip();
		}
        ScreenBlocker.instance.SetBackground();
        GalrarexHub.DeviceOpenMessagePage(0);
		GalrarexHub.DeviceClearTextFieldString();
        InputDataManagerReal.instance.ClearAll();
        // Yes leads to Reload_Login, a full reset into Scene_Base, so no page is saved here
        // because nothing is restored.
        ConfirmController msg = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralError");
        ConfirmWidgetManager.instance.IsErrorMsg = true;
        msg.SetHideYesBtn(false);
        msg.SetDelegate_yes(Reload_Login);
        return msg;
    }
    
    public ConfirmController OpenGeneralMsg()
    {
        if( ScreenBlocker.instance.CurrentState == ScreenBlocker.LayerState.Loading )
        {
            if( EventBroadCaster.instance != null ) EventBroadCaster.instance.GotoHellMainUI();
            if( Application.loadedLevelName == "Scene_Base" || Application.loadedLevelName == "Login" )
            {
                ScreenBlocker.instance.SetBlockState( ScreenBlocker.LayerState.None );
            }
        }
		
		if( EventBroadCaster.instance != null )
		{
        	EventBroadCaster.instance.RefMainUI.OnClick_Skip();
		}
        ScreenBlocker.instance.SetBackground();
        // Read the open page type before DeviceOpenMessagePage(0) overwrites it, so
        // CloseGeneralMsg can bring it back.
        SaveCurrentMessagePageType = GalrarexHub.iCurrentOpenMessageType;
        GalrarexHub.DeviceOpenMessagePage(0);
        InputDataManagerReal.instance.ClearAll();
        ConfirmController msg = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralError");
		
		ConfirmWidgetManager.instance.IsErrorMsg = true;
        msg.SetHideYesBtn(false);
        msg.SetDelegate_yes(CloseGeneralMsg);
        return msg;
    }

    /// <summary>
    /// Same unwind as the other two, but it also notifies VillageInitializer and leaves IsErrorMsg
    /// untouched; yes reloads the village instead of going to Login.
    /// </summary>
    public ConfirmController OpenResourceLoadFailMsg()
    {
        if(ScreenBlocker.instance.CurrentState == ScreenBlocker.LayerState.Loading)
        {
            if(EventBroadCaster.instance != null) EventBroadCaster.instance.GotoHellMainUI();
            if(Application.loadedLevelName == "Scene_Base" || Application.loadedLevelName == "Login")
            {
                ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.None);
            }
        }

        if(EventBroadCaster.instance != null)
        {
            EventBroadCaster.instance.RefMainUI.OnClick_Skip();
        }
        VillageInitializer.instance.OpenResourceLoadFailMsg();
        ScreenBlocker.instance.SetBackground();
        GalrarexHub.DeviceOpenMessagePage(0);
        GalrarexHub.DeviceClearTextFieldString();
        InputDataManagerReal.instance.ClearAll();
        ConfirmController msg = ConfirmWidgetManager.instance.ShowConfirm("Confirm_GeneralError");
        msg.SetHideYesBtn(false);
        msg.SetDelegate_yes(Reload_MyVillage);
        return msg;
    }

    /// <summary>
    /// Yes handler for OpenGeneralMsg: unlocks input, calls GotoHellMainUI(false), calls
    /// SetBackRestore after the earlier SetBackground, and reopens the saved page.
    /// </summary>
    private void CloseGeneralMsg( IUIObject obj )
    {
        InputDataManagerReal.instance.IsLocked = false;
        if( EventBroadCaster.instance != null ) EventBroadCaster.instance.GotoHellMainUI( false );
        ScreenBlocker.instance.SetBackRestore();
        GalrarexHub.DeviceOpenMessagePage(SaveCurrentMessagePageType);
    }

    private void Reload_MyVillage( IUIObject obj )
    {
        SceneLoader.instance.MyVillageReload();
    }

    private void Reload_Login( IUIObject obj )
    {
		StartCoroutine_Auto( Reload_Login_() );
    }

    private IEnumerator Reload_Login_()
    {
        ScreenBlocker.instance.SetBlockState( ScreenBlocker.LayerState.Loading );
        ProgressPanelHandler.instance.OpenProgress( string.Empty );
        
        // Yield one frame so the Loading block and progress panel are set before the teardown
        // below runs.
        yield return 0;
        
        // Clear cached state: preloads, treasure objects, the touch listener, avatar processing
        // and dynamic asset bundles; the optional managers are null-checked before use.
        PreLoader.instance.AllClear();
        TreasureObjectManager.instance.OnDestory();
        if( PlaceableTouchManager.instance != null )
        {
            PlaceableTouchManager.instance.ReleaseListener();
        }
        if( CharacterMoveHandler.instance != null )
        {
            AvatarController ac = CharacterMoveHandler.instance.avatarController;
            ac.ClearAllProcessing();
        }

        AssetBundleManager.instance.dynamic_assetbundle_map.Clear();
        
        // Reset both genders' stored hair, face and body to fixed ids, set hat and accessories to
        // 0, then clear the selected avatar.
        AvatarDataStore.SetAvatar_hair( Gender.Male, 7001, 1 );
        AvatarDataStore.SetAvatar_face( Gender.Male, 7017, 1 );
        AvatarDataStore.SetAvatar_body( Gender.Male, 7049 );
        
        AvatarDataStore.SetAvatar_hair( Gender.Female, 7009, 1 );
        AvatarDataStore.SetAvatar_face( Gender.Female, 7025, 1 );
        AvatarDataStore.SetAvatar_body( Gender.Female, 7058 );  
        
        AvatarDataStore.SetAvatar_hat( Gender.Male, 0 );
        AvatarDataStore.SetAvatar_acc1( Gender.Male, 0 );
        AvatarDataStore.SetAvatar_acc2( Gender.Male, 0 );
        
        AvatarDataStore.SetAvatar_hat( Gender.Female, 0 );
        AvatarDataStore.SetAvatar_acc1( Gender.Female, 0 );
        AvatarDataStore.SetAvatar_acc2( Gender.Female, 0 );        
        
        AvatarDataStore.DelectedSelectAvatar();
        
        // These flags and the input unlock are set before LoadLevel, so they are in place when
        // Scene_Base loads.
        EzPageLoader.skipCloseCleanup = true;
        
        GalrarexHub.GameNetworkError = true;
		InputDataManagerReal.instance.IsLocked = false;
		
        Debug.Log("SceneLoadFunctions");
		SceneLoadFunctions.instance.LoadLevel("Scene_Base");
        
        yield return 0;
        

    }
    
    /// <summary>
    /// Stores the receipt and item id once and starts the retry; if a receipt is already saved it
    /// returns without overwriting it or restarting.
    /// </summary>
    public void UnFinished_iAP( int iid )
    {
        Debug.Log("restoreTransaction + " + iid);
        string Receipt = GalrarexHub.DeviceGetiAPReceipt();
        if(PlayerPrefs.HasKey("iAP_Receipt") )
        {
            return;
        }
        PlayerPrefs.SetString("iAP_Receipt", Receipt);
        PlayerPrefs.SetInt("iAP_iid", iid);
        PlayerPrefs.Save();
        // Started by name as a string, so the coroutine's method name must stay UnFinished_iAP_.
        StartCoroutine("UnFinished_iAP_");
    }
    
     private IEnumerator UnFinished_iAP_() 
     {
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0.0f;
        string Receipt = PlayerPrefs.GetString("iAP_Receipt");
        GeneralItem item = MarketDataInterface.GetGeneralItem(PlayerPrefs.GetInt("iAP_iid"));
        // Send the saved receipt and item iid, then poll each frame until packetBundle arrives or
        // 30 s of real time pass; realtimeSinceStartup ignores timeScale.
        ServerReply reply = RequestInterface.Req_ProcPurchase( Receipt, item.iid, 1 );
         Debug.Log("dana is Entered GlobalMessegeHandler 225");
        while( reply.packetBundle == null && elapsedTime < 30.0f )
        {
            elapsedTime = Time.realtimeSinceStartup - startTime;
            yield return 0;
        }
        // On timeout the keys stay saved, so a later UnFinished_iAP call returns early; only
        // answer values 0 or 1 delete them.
        if(elapsedTime >= 30.0f)
            yield break;
        if(PlayerPrefs.HasKey("iAP_Receipt"))
        {
            if(reply.packetBundle.answer.val == 0 || reply.packetBundle.answer.val == 1)
            {
                PlayerPrefs.DeleteKey("iAP_Receipt");
                PlayerPrefs.DeleteKey("iAP_iid");
                PlayerPrefs.Save();
            }
        }
     }

}
