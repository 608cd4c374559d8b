/*
 * Gives the game one static surface of Hub* account calls and Device* platform calls. Each public
 * method forwards to a private underscore-prefixed implementation. On this path that
 * implementation either uses DRATADEXHubAndroid, calls a static method on the Android main
 * activity through AndroidJavaClass, or is an empty or constant stub. Shared static fields carry
 * state between calls: flags that gate the ad and local notification wrappers, and the state of
 * native text inputs, each addressed by one EDITTEXT_INDEX slot and driven in a create, set, read,
 * destroy order. Several boolean getters are meant to be polled until a pending hub request
 * finishes.
 */
using System;
using UnityEngine;

public class GalrarexHub {
	
	
	public static int	iTempUniqueUserID = 0;
	// uid return
	public static int	iUniqueUserID = 0;
	
	/// <summary>
	/// Holds the last type passed to DeviceOpenMessagePage: 0 after the message input is closed,
	/// nonzero while it is open. It is not updated when _deviceSetTextFieldString creates a hidden
	/// input on its own.
	/// </summary>
	public static int iCurrentOpenMessageType = 0;
	public static bool watingRegisteHub = false;
	/// <summary>
	/// Read by _hubShowSignUp: when true the join dashboard opens in its guest-transfer form,
	/// otherwise the plain join form.
	/// </summary>
	public static bool transferingFormGuest = false;
	public static bool adAlreadyInit = false;
	/// <summary>
	/// Written by DeviceMoPubIsFriendVillage before the switch-lock check, so it keeps the
	/// requested state even while forwarding is locked.
	/// </summary>
	public static bool adMoPubOnDisplay = false;
	/// <summary>
	/// While true, DeviceMoPubIsFriendVillage and DeviceMoPubSetHide stop before reaching the
	/// device layer.
	/// </summary>
	public static bool adMoPubSwitchLock = false;
	/// <summary>
	/// The last value DeviceMoPubSetHide forwarded. It starts true, so a first call with true is
	/// dropped and only a change of value is passed on.
	/// </summary>
	public static bool adMoPubIsRestore = true;
	public static bool adTapjoySwitchLock = false;
	public static bool ConnectedApplePushNotificationServer = false;
	public static bool GoodByeLocalNotification = false;
	public static bool ClickedReviewBtn = false;
	public static bool GameNetworkError = false;
	/// <summary>
	/// Gates DeviceWriteLocalNotification and is written by DeviceSetPushOption. It stays false
	/// until that call, so no local notification is written before the push option is switched on.
	/// </summary>
	public static bool LocalPushSwitch = false;
	/// <summary>
	/// While true, both ad visibility wrappers return at once without touching adMoPubOnDisplay or
	/// adMoPubIsRestore.
	/// </summary>
	public static bool BlockBecauseNowLoading = false;	
	public static bool abMopubLockedBecauseShowingPopup = false;
	
	public static bool IsMyVillage = true;
	public static bool bNoticeUserInformation_1 = false;
	
	//For Idiot(Runtime)
	public static bool bIsIdiot = IsIdiot();
	
	/// <summary>
	/// Set to OSXEditor by the static constructor and changed only through SetRunTimePlatformType.
	/// Inside this class only GetRunTimePlatformType reads it.
	/// </summary>
	private static PlatformType RuntimePlatformType;
	
	/// <summary>
	/// Null until setNoticeStr is called; getNoticeStr hands back whatever was stored.
	/// </summary>
	public static string noticeStr;
	
	static GalrarexHub()
	{
		RuntimePlatformType = PlatformType.OSXEditor;
	}
	
	public GalrarexHub ()
	{
	}
	
	public static void SetRunTimePlatformType(PlatformType Type)
	{
		RuntimePlatformType = Type;
	}
	public static PlatformType GetRunTimePlatformType()
	{			
		return RuntimePlatformType;
	}
	
	/// <summary>
	/// Parses DRATADEXHubAndroid.currentUser.uid. It needs a current user with a numeric uid, or
	/// the member access or int.Parse throws. HubGetTempUserUniqueUserID is the variant that yields
	/// 0 when there is no user.
	/// </summary>
	public static int HubGetUniqueUserID()
	{		
		return _hubGetUniqueUserID();
	}
	
	public static int HubGetUniqueDeviceID()
	{		
		return _hubGetUniqueDeviceID();
	}	
	
	public static string HubGetSessionKey()
	{
		return _hubGetSessionKey();
	}
	
	/// <summary>
	/// Returns the text typed into the native login ID input, so DeviceAccountDataInputHide(false)
	/// must have created that input first. HubGetUserPW reads the password slot the same way.
	/// </summary>
	public static string HubGetUserID()
	{
		return _hubGetUserID();
	}
	
	public static string HubGetUserPW()
	{
		return _hubGetUserPW();
	}
	
	public static void HubLSendUserData(string _sEmail, string _sPassword)
	{
		_hubSendUserData(_sEmail, _sPassword);
	}
	
	public static void HubStartLogin()
	{
		_hubStartLogin();
	}
	
	public static void HubUninitialize()
	{
		_hubUninitialize();
	}
	
	/// <summary>
	/// Returns true once no hub request is in flight, being the negation of
	/// DRATADEXHubAndroid.isHubConnecting. Poll it after HubStartLogin or HubAutoLogin, then use
	/// HubIsLogin to learn whether the request ended logged in.
	/// </summary>
	public static bool HubCallbackHandler()
	{
		return _hubCallbackHandler();		
	}
	
	public static bool HubIsLogin()
	{
		return _hubIsLogin();		
	}
	
	public static void HubShowLoginView(string _tag)
	{
		_hubShowLoginView(_tag);
	}
	
	public static void HubLogout()
	{
		_hubLogout();
	}
	
	/// <summary>
	/// On this path the login state is not stored: the setter does nothing and HubGetLoginState
	/// always returns 0.
	/// </summary>
	public static void HubSetLoginState(int _state)
	{
		_hubSetLoginState(_state);
	}
	public static int HubGetLoginState()
	{
		return _hubGetLoginState();
	}
	
	/// <summary>
	/// Routes through _hubShowLoginView, so it opens the same dashboard as HubShowLoginView, and
	/// the tag plays no part in the result.
	/// </summary>
	public static void HubShowMain(string _tag)
	{
		_hubShowLoginView(_tag);
	}
	
	public static void HubShowSignUp()
	{
		_hubShowSignUp();
	}
	
	public static void HubDestoryMain()
	{
		_hubDestoryMain();
	}
	
	public static void HubShowHubIcon()
	{
		_hubShowHubIcon();
	}
	
	public static void HubHideHubIcon()
	{
		_hubHideHubIcon();
	}
	
	/// <summary>
	/// The opposite of HubCallbackHandler: true while a hub request is still pending.
	/// </summary>
	public static bool HubIsLoginConnect()
	{
		return _hubIsLoginConnect();		
	}
	
	public static bool HubIsMainClose()
	{
		return _hubIsMainClose();		
	}
	
	/// <summary>
	/// Always returns true here, whatever side or offset is passed.
	/// </summary>
	public static bool StartProgress(bool isLeft, int offset)
	{
		return _startProgress(isLeft, offset);		
		
	}

	public static void HubAutoLogin()
	{
		_hubAutoLogin();
	}
	
	public static void HubSearchFriend()
	{
		_hubSearchFriend();
	}
	
	public static string HubGetUserPhoto()
	{
		return _hubGetUserPhoto();
	}
	
	public static string HubGetUserFriendPhoto()
	{
		return _hubGetUserFriendPhotoURL();
	}
	
	/// <summary>
	/// Returns 0 when the friend list has not been loaded (null), otherwise the number of entries
	/// in DRATADEXHubAndroid.friends.
	/// </summary>
	public static int HubGetUserFriendNumbers()
	{
		return _hubGetUserFriendNumbers();
	}
	
	/// <summary>
	/// True once the friend search has no request in flight. Poll it after HubSearchFriend, then
	/// read the count, avatar URL and uid.
	/// </summary>
	public static bool HubSearchedFriendListCallbackHandler()
	{
		return _hubCallbackHandlerSearchedFriendList();
	}
	
	public static int HubGetUserFriendUniqueUserID()
	{
		return _hubGetUserFriendUniqueUserID();
	}
	
	/// <summary>
	/// The tick value is formatted by the activity's GetTimeString; the conversion rules live on
	/// the Java side.
	/// </summary>
	public static string HubGetTimeSince1970(long _tick)
	{
		return _hubGetTimeSince1970(_tick);
	}
	
	public static void HubGotoChargeLebi(string uid)
	{
		_hubGoToChargeLebi(uid);
	}

	public static void HubLoginTempUser()
	{
		_hubLoginTempUser();
	}
	
	/// <summary>
	/// On this path HubHasTempUser and HubIsLockedTempUser always return false, and
	/// HubJoinTempUser, HubSetLockedTempUser and HubRemoveTempUser do nothing.
	/// </summary>
	public static bool HubHasTempUser()
	{
		return _hubHasTempUser();
	}
	
	/// <summary>
	/// Reads the public isLoginTempUser field instead of asking the device; it starts false.
	/// </summary>
	public static bool HubIsLoginTempUser()
	{
		return _hubIsLoginTempUser();
	}

	public static void HubJoinTempUser()
	{
		_hubJoinTempUser();
	}

	public static bool HubIsLockedTempUser()
	{
		return _hubIsLockedTempUser();
	}

	public static void HubSetLockedTempUser(bool _lock)
	{
		_hubSetLockedTempUser(_lock);
	}

	public static int HubGetTempUserUniqueUserID()
	{
		return _hubGetTempUserUniqueUserID();
	}

	/// <summary>
	/// These wrappers only read the public flags hubCallbackHandlerChangeUser, hubCancledRegisteHub
	/// and hubGetReturnCallbackError declared further down; each starts false.
	/// </summary>
	public static bool HubChangeUserCallbackHandler()
	{
		return _hubCallbackHandlerChangeUser();
	}
	public static bool HubCancledRegisteHub()
	{
		return _hubCancledRegisteHub();
	}

	public static void HubRemoveTempUser()
	{
		_hubRemoveTempUser();
	}

	public static bool HubGetReturnCallbackError()
	{
		return _hubGetReturnCallbackError();
	}
	/// <summary>
	/// Returns 1 for GENDER_MALE, 2 for GENDER_FEMALE, and 0 for any other gender value or when
	/// there is no current user.
	/// </summary>
	public static int HubGetUserGenderType()
	{
		return _hubGetUserGenderType();
	}
	
	public static string HubGetUserName()
	{
		return _hubGetUserName();
	}
	
	/// <summary>
	/// Chooses GENDER_MALE when _IsMale is true and GENDER_FEMALE otherwise, then passes it to
	/// DRATADEXHubAndroid.ModifyGender.
	/// </summary>
	public static void HubSetUserAccountInfo(bool _IsMale,string _UserName)
	{
		_hubSetUserAccountInfo(_IsMale,_UserName);
	}
	/// <summary>
	/// The uid becomes its decimal string before MessageWrite, e.g. 42 turns into "42".
	/// </summary>
	public static void HubSendMessage(int _Uid,string _Msg)
	{
		_hubSendMessage(_Uid,_Msg);
	}
	
	/// <summary>
	/// Friend requests and accepts do nothing here; the request callback always reports true and
	/// the new-join callback always reports false.
	/// </summary>
	public static void HubRequestMakeFriend(int _FriendUid)
	{
		_hubRequestMakeFriend(_FriendUid);
	}
	
	public static void HubAcceptMakeFriend(int _FriendUid)
	{
		_hubAcceptMakeFriend(_FriendUid);
	}
	
	public static bool HubCallbackHandlerRequestFriend()
	{
		return _hubCallbackHandlerRequestFriend();
	}
	
	public static bool HubNewJoinUserCallback()
	{
		return _hubNewJoinUserCallback();
	}
	
	public static void HubShowNoticeBanner()
	{
		_hubShowNoticeBanner();
	}
	
	/// <summary>
	/// Looks up the find-password address among DRATADEXHubAndroid properties and opens it with
	/// _deviceOpentheSafari.
	/// </summary>
	public static void HubSearchingPassword ()
	{
		_hubSearchingPassword();
	}	
	
	/// <summary>
	/// Joins four native values with underscores. For example, an interval string "X", a GMT offset
	/// of 3600, a first weekday of 1 and a last day of 31 give "X_3600_1_31".
	/// </summary>
	public static string GetDeviceDailyData ()
	{
		// Only device players reach the native helpers. Anywhere else, such as the editor, it logs
		// and returns the fixed string below, so callers still get a value to split.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			string daily_dateWithTimeInterval = _deviceGetDailyData_dateWithTimeInterval ();
			int daily_dateWithSecondGMT = _deviceGetDailyData_dateWithSecondGMT ();
			int daily_dateWithFirstWeekday = _deviceGetDailyData_dateWithFirstWeekday ();
			int daily_dateWithLastDay = _deviceGetDailyData_dateWithLastDay ();
			
			string daily_data = daily_dateWithTimeInterval +"_"+daily_dateWithSecondGMT+"_"+daily_dateWithFirstWeekday+"_"+daily_dateWithLastDay;
			return daily_data;
		}
		Debug.Log ("[Unity] Not Available Platform");
		return "2011_09_23_18_42_32400_5_30";
		
	}
	
	/// <summary>
	/// Unlike GetDeviceDailyData, this calls the native helper with no platform check.
	/// </summary>
	public static string GetDeviceDateWithTimeInterval ()
	{
		return _deviceGetDailyData_dateWithTimeInterval();
	}
	

	
	/// <summary>
	/// Shows the activity's progress bar; the position arguments are not passed on along this path.
	/// </summary>
	public static void DeviceStartIndicator(float _posX, float _posY)
	{
		_deviceStartIndicator(_posX, _posY);
	}
	
	public static void DeviceStopIndicator()
	{
		_deviceStopIndicator();
	}
	
	
	#region LocalNotification
	
	/// <summary>
	/// On this path the goodbye, write and delete local-notification calls end in empty
	/// implementations.
	/// </summary>
	public static void DeviceGoodByeLocalNotification(string _Message)
	{
		_deviceGoodByeLocalNotification(_Message);
	}
	
	/// <summary>
	/// Returns silently unless LocalPushSwitch is true, so DeviceSetPushOption(true) must come
	/// first for a notification to reach the device layer.
	/// </summary>
	public static void DeviceWriteLocalNotification(string _Key,string _Description,int _NotiTime,  int _Type)
    {
		
		if(!GalrarexHub.LocalPushSwitch){
			
			return;
		}
		
		_deviceWriteLocalNotification(_Key, _Description, _NotiTime, _Type);
    }
    
    public static void  DeviceDeleteLocalNotification(string _Key)
    {
        _deviceDeleteLocalNotification (_Key);
    }

    /// <summary>
    /// On this path the token check always reports true and the token is an empty string.
    /// </summary>
    public static bool DeviceIsAPNSDeviceToKen()
    {	
        return _deviceIsAPNSDeviceToKen();
    }

    public static string DeviceGetAPNSDeviceToKen()
    {
        return _deviceGetAPNSDeviceToKen();
    }

	#endregion LocalNotification end
	
	#region Open Page
	/// <summary>
	/// The native call runs before iCurrentOpenMessageType is updated. Type 0 caches the typed text
	/// and destroys the message input; any other value creates it.
	/// </summary>
	public static void DeviceOpenMessagePage(int _Type)
	{
		_deviceOpenMessagePage(_Type);
		iCurrentOpenMessageType = _Type;
	}
	
	/// <summary>
	/// A nonzero type makes the message input untouchable, and 0 makes it touchable again. The
	/// input must already exist.
	/// </summary>
	public static void DeviceODontTouchTextField(int _Type)
	{
		_deviceDontTouchTextField(_Type);
	}
	
	/// <summary>
	/// While the message input exists this reads it live. After DeviceOpenMessagePage(0) it returns
	/// the text cached at close, so it still works once the input is gone.
	/// </summary>
	public static string DeviceGetTextFieldString()
	{	
		return _deviceGetTextFieldString ();
	}
	
	/// <summary>
	/// Creates a hidden message input when none exists, so text can be set before the page is ever
	/// shown.
	/// </summary>
	public static void DeviceSetTextFieldString(string _msg)
	{
		_deviceSetTextFieldString (_msg);
	}
	
	public static void DeviceClearTextFieldString()
	{
		_deviceClearTextFieldString();
	}
	#endregion
	
	#region For Platform Service
	#region Server To Device Request

	/// <summary>
	/// Opens a review page picked by DRATADEXHubAndroid.MARKET_NAME; see _deviceInstructionReviews.
	/// </summary>
	public static void DeviceInstructionReviews()
	{
		_deviceInstructionReviews();
	}

    /// <summary>
    /// Stores the choice in LocalPushSwitch before the device call. That flag alone decides whether
    /// DeviceWriteLocalNotification goes through.
    /// </summary>
    public static void DeviceSetPushOption(bool _OnOff)
    {
		LocalPushSwitch = _OnOff;
        _deviceSetPushOption(_OnOff);
    }


    #endregion
	
    #region For game center

   	public static void DeviceSendScoreToGameCenter(int _LevelScore, string _Msg)
	{
		_deviceSendScoreToGameCenter(_LevelScore, _Msg);
	}

    #endregion    

   	#region For MoPub

   	/// <summary>
   	/// All ad wrappers are skipped on low-memory devices (bIsIdiot). The device-layer calls they
   	/// reach are empty on this path.
   	/// </summary>
   	public static void DeviceMoPubInit()
   	{
		
		if (bIsIdiot)
		{
			return;
		}
		
   		_deviceMoPubInit();
   	}

   	public static void DeviceMoPubIsHidden(bool _Hidden)
   	{
		
		if (bIsIdiot)
		{
			return;
		}
		
		
   		_deviceMoPubIsHidden(_Hidden);
   	}

	/// <summary>
	/// Checks run in order: low-memory device, loading block, then the state is recorded, then the
	/// switch lock. Only when nothing blocks it is the value forwarded.
	/// </summary>
	public static void DeviceMoPubIsFriendVillage(bool _IsFriendVillage)
	{
		
		if (bIsIdiot)
		{
			return;
		}
		
		if(BlockBecauseNowLoading)
		{
			return ;
		}
		
		// Recorded before the lock check so the requested state survives while adMoPubSwitchLock
		// is held.
		adMoPubOnDisplay = _IsFriendVillage;
		
		if (GalrarexHub.adMoPubSwitchLock)
		{
			return;
		}
		
		_deviceMoPubIsFriendVillage(_IsFriendVillage);
	}
	
	/// <summary>
	/// Forwards only real changes. With adMoPubIsRestore true, a call with true does nothing, while
	/// a call with false stores false and forwards false.
	/// </summary>
	public static void DeviceMoPubSetHide(bool _flag)
	{
		if (bIsIdiot)
		{
			return;
		}
		
		if(BlockBecauseNowLoading)
		{
			return ;
		}
			
		if (GalrarexHub.adMoPubSwitchLock)
		{
			return;
		}
		
		// Skips a duplicate request so the same value is never forwarded twice in a row.
		if(GalrarexHub.adMoPubIsRestore == _flag)
		{
			return ;
		}
		
		GalrarexHub.adMoPubIsRestore = _flag;
		
		_deviceMoPubIsFriendVillage(_flag);
	}
	
	public static void DeviceMoPubForceRefreshAD()
	{
		
		if (bIsIdiot)
		{
			return;
		}
		
		_deviceMoPubForceRefreshAD();
	}
	#endregion

	#region For Game Center Achievement
	
	/// <summary>
	/// On this path sending achievements and opening the leaderboard or achievement views do
	/// nothing.
	/// </summary>
	public static void DeviceSendAchievementToGameCenter(string _AchievementID,string _InfoMsg)
	{
		_deviceSendAchievementToGameCenter(_AchievementID, _InfoMsg);
	}
	
	public static void DeviceOpenLeaderBoard()
	{
		_deviceOpenLeaderBoard();
	}
	
	public static void DeviceOpenAchievement()
	{
		_deviceOpenAchievement();
	}	
	
	#endregion
	
	#region For Tapjoy
	
	/// <summary>
	/// Opening a featured app does nothing here, and the completion check always returns false.
	/// </summary>
	public static void DeviceOpenTapjoyFeaturedApp(string _Cid)
	{
		_deviceOpenTapjoyFeaturedApp(_Cid);
	}
	
	public static bool DeviceIsCompleteTapjoyFeaturedApp()
	{
		return _deviceIsCompleteTapjoyFeaturedApp();
	}
	
	#endregion

    #region For Star Dust

    /// <summary>
    /// Purchasing does nothing on this path.
    /// </summary>
    public static void DevicePurchaseStarDust(int iid)
    {
		_devicePurchaseStarDust(iid);
    }


    #endregion

    #region For Chartboost

	public static void DeviceADChartBoostOn()
	{
		_deviceADChartBoostOn();
	}

    #endregion

	/// <summary>
	/// Both ad click checks always return false on this path.
	/// </summary>
	public static bool DeviceADMoPubUserClicked()
	{
		return _deviceADMoPubUserClicked(); 
	}

	public static bool DeviceADChartBoostUserClicked()
    {
        return _deviceADChartBoostUserClicked();
    }
	#endregion

    #region For InApp
    /// <summary>
    /// On this path the in-app connection and completion checks always return true, and the receipt
    /// is an empty string.
    /// </summary>
    public static bool DeviceConnectedInApp()
    {
        return _deviceConnectedInApp();
	}

    public static bool DeviceIsCompleteInApp()
    {
        return _deviceIsCompleteInApp();
    }
    public static string DeviceGetiAPReceipt()
    {
        return _deviceGetiAPReceipt();
    }
    #endregion

	/// <summary>
	/// true creates the reset confirm input in slot EDITTEXT_INDEX_RESET, and false destroys it.
	/// </summary>
	public static void DeviceShowOrHideResetConfirmTextview(bool flag)
	{
		_deviceShowOrHideResetConfirmInput(flag);
	}


	#region For Idiot
	
	/// <summary>
	/// Sets the text of the patch note input, the slot that DevicePatchNoteSwitchHide creates.
	/// </summary>
	public static void DeviceSetPatchNote(string _msg)
	{
		_deviceSetPatchNote(_msg);	
	}
	
	public static void DevicePatchNoteSwitchHide(int _iType)
	{
		_devicePatchNoteSwitchHide(_iType);
	}
	
	#endregion
	
    /// <summary>
    /// Always returns false on this path.
    /// </summary>
    public static bool DeviceCurrentSystemVersionIOOS5()
	{
		return _deviceCurrentSystemVersionIOOS5();
	}
	
	/// <summary>
	/// false creates the ID and password inputs, and true destroys both. The layout comes from
	/// AndroidDevice inside _deviceAccountDataInputHide; the passed positions only go to the log.
	/// </summary>
	public static void DeviceAccountDataInputHide(bool _flag, float _IDposX, float _IDposY, float _PWposX, float _PWposY)
	{
		Debug.Log ("" + 
			_IDposX + " " +
			_IDposY + " " +
			_PWposX + " " +
			_PWposY);
		_deviceAccountDataInputHide(_flag, _IDposX,  _IDposY,  _PWposX,  _PWposY);	
		
	}

	/// <summary>
	/// Returns an empty string when the activity's getUDID yields null.
	/// </summary>
	public static string DeviceCurrentDeviceUniqueIdentifier()
	{
		return _deviceCurrentDeviceUniqueIdentifier();
	}
	
	public static int DeviceGetDayofTheWeek()
	{
		return _deviceGetDayofTheWeek();
	}
	
	public static bool DeviceIsConnectedToNetwork()
	{
		return _deviceIsConnectedToNetwork();
	}
	
	public static void DeviceOpentheSafari(string _url)
	{
		_deviceOpentheSafari (_url);
	}
	
	/// <summary>
	/// Null strings are turned into empty strings before the call, so the Java side always receives
	/// non-null text; the boolean result comes from openDialogWithCallback.
	/// </summary>
	public static bool DeviceAlertViewDelegate(string _title, string _message, string _url, bool _twobuttons, string _SetDelegateObj_Yes, string _SetDelegateMethod_Yes, string _SetDelegateParameta_Yes, string _SetDelegateObj_No, string _SetDelegateMethod_No, string _SetDelegateParameta_No)
	{
		return _deviceAlertViewDelegate(_title, _message, _url, _twobuttons, _SetDelegateObj_Yes, _SetDelegateMethod_Yes, _SetDelegateParameta_Yes, _SetDelegateObj_No, _SetDelegateMethod_No, _SetDelegateParameta_No);
	}
	
	/// <summary>
	/// True on devices whose system memory is 512 MB or less; bIsIdiot caches this result at class
	/// load.
	/// </summary>
	public static bool IsIdiot()
	{
		return _deviceCurrentLowModel();
	}
	
	/// <summary>
	/// Always 1.0 on this path.
	/// </summary>
	public static float DeviceRetinaDisplayScale()
	{
		return _deviceRetinaDisplayScale ();
	}
	
	/// <summary>
	/// Always false on this path, whatever date is passed.
	/// </summary>
	public static bool DeviceLimitedPlayTime(int _year, int _month, int _day)
	{
	
		return _deviceLimitedPlayTime(_year, _month, _day);
	
	}
	
	/// <summary>
	/// Reads the length from the message input slot, so that input must exist.
	/// </summary>
	public static int DeviceMessageTextLength()
	{
		return _deviceMessageTextLength();
	}
	
	public static string DeviceGetMacAddress()
	{
		return _deviceGetMacAddress();
	}
	
	public static string DeviceGetCurrentTimeString() {
		return _deviceGetCurrentTimeString();
	}
	
	#region DEVICE - Android 
	
	private static int		_hubGetUniqueUserID		()
	{	
		// Throws if currentUser is null or its uid is not an integer.
		return int.Parse(DRATADEXHubAndroid.currentUser.uid);
	}

	private static int		_hubGetUniqueDeviceID		()
	{
		return DRATADEXHubAndroid.GetUDID();
	}
	
	private static string	_hubGetSessionKey		()
	{
		return DRATADEXHubAndroid.GetSessionKey();
	}

	private static string	_hubGetUserID		()
	{
		// Each Java call opens its own AndroidJavaClass handle on the main activity, and the using
		// block disposes it as soon as the call returns.
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			// Slot EDITTEXT_INDEX_LOGINSCENE_ID is the ID input created by
			// _deviceAccountDataInputHide.
			return jc.CallStatic<string>("UicGetTextInputProperty_TEXT",EDITTEXT_INDEX_LOGINSCENE_ID);
		}
	}

	private static string	_hubGetUserPW		()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			return jc.CallStatic<string>("UicGetTextInputProperty_TEXT",EDITTEXT_INDEX_LOGINSCENE_PW);
		}
	}

	private static void		_hubSendUserData	(string _sEmail, string _sPassword)
	{
		DRATADEXHubAndroid.SendUserData(_sEmail,_sPassword);
	}

	private static void		_hubStartLogin		()
	{
		DRATADEXHubAndroid.StartLogin();
	}

	private static void		_hubUninitialize	()
	{
	}

	private static bool		_hubCallbackHandler	()
	{
		// True when isHubConnecting is false, meaning the last request has finished or none was
		// started.
		return !DRATADEXHubAndroid.isHubConnecting;
	}

	private static bool		_hubIsLogin			()
	{
		return DRATADEXHubAndroid.isHubLogedined;
	}

	private static void		_hubShowLoginView		(string _tag)
	{
		DRATADEXHubAndroid.DashboardOpen();
	}

	private static void		_hubLogout			()
	{
		DRATADEXHubAndroid.Logout(null,null);
	}

	private static void		_hubSetLoginState	(int _state)
	{
	}

	private static int		_hubGetLoginState	()
	{
		return 0;
	}
	
	private static void		_hubShowMain			()
	{
		DRATADEXHubAndroid.DashboardOpen();
	}

	private static void		_hubShowSignUp		()
	{
		// The guest-transfer form is chosen only while transferingFormGuest is set.
		if(transferingFormGuest){
			DRATADEXHubAndroid.DashBoardOpenForJoinAsGuestTrans();
		}else{
			DRATADEXHubAndroid.DashBoardOpenForJoin();
		}
	}

	private static void		_hubDestoryMain		()
	{
	}

	private static void		_hubShowHubIcon		()
	{
	}

	private static void		_hubHideHubIcon		()
	{
	}

	private static void		_hubAutoLogin		()
	{
		DRATADEXHubAndroid.AutoLogin(null,null);
	}

	private static bool		_hubIsLoginConnect	()
	{
		return DRATADEXHubAndroid.isHubConnecting;
	}

	private static bool		_hubIsMainClose		()
	{
		return false;
	}

	private static bool 	_startProgress		(bool isLeft, int offset)
	{
		return true;
	}

	private static void		_hubSearchFriend				()
	{
		DRATADEXHubAndroid.SearchFriend(null,null);
	}

	private static string	_hubGetUserPhoto				()
	{
		return DRATADEXHubAndroid.currentUser.avatar_url;
	}

	private static string	_hubGetUserFriendPhotoURL		()
	{
		return DRATADEXHubAndroid.GetFriendsAvatarURL();
	}

	private static int		_hubGetUserFriendNumbers		()
	{
		// A null list counts as 0 friends instead of throwing.
		if(DRATADEXHubAndroid.friends == null){
			return 0;
		}
		return DRATADEXHubAndroid.friends.Count;
	}

	private static bool		_hubCallbackHandlerSearchedFriendList()
	{
		return !DRATADEXHubAndroid.isHubFriendListConnecting;
	}

	private static int		_hubGetUserFriendUniqueUserID	()
	{
		return DRATADEXHubAndroid.GetFriendsUDID();
	}

	private static string	_hubGetTimeSince1970			(long _tick)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			return jc.CallStatic<string>("GetTimeString",_tick);
		}
	}
	private static void		_hubGoToChargeLebi				(string uid)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			jc.CallStatic("GotoChargeLebi",uid);
		}
	}

	private static void		_hubLoginTempUser()
	{
		// Guest login goes through DRATADEXHubAndroid.GuestLogin without callbacks.
		// isLoginTempUser is not changed here.
		DRATADEXHubAndroid.GuestLogin(null,null);
	}
	
	private static bool		_hubHasTempUser()
	{
		return false;
	}
	
	public static bool isLoginTempUser = false;
	
	private static bool		_hubIsLoginTempUser()
	{
		return isLoginTempUser;
	}
	
	private static void		_hubJoinTempUser()
	{
	}

	private static bool		_hubIsLockedTempUser()
	{
		return false;
	}

	private static void		_hubSetLockedTempUser(bool _lock)
	{
	}
	
	private static int		_hubGetTempUserUniqueUserID()
	{
		// Unlike _hubGetUniqueUserID, this guards against a missing user and returns 0.
		if(DRATADEXHubAndroid.currentUser != null)
		{
			return int.Parse(DRATADEXHubAndroid.currentUser.uid);
		}
		return 0;
	}
	
	/// <summary>
	/// Public flags read by the change-user, cancel-register and callback-error wrappers. Each
	/// starts false.
	/// </summary>
	public static bool hubCallbackHandlerChangeUser = false;
	public static bool hubCancledRegisteHub = false;
	public static bool hubGetReturnCallbackError = false;
	
	private static bool 	_hubCallbackHandlerChangeUser()
	{
		return hubCallbackHandlerChangeUser;
	}
	
	private static bool 	_hubCancledRegisteHub()
	{
		return hubCancledRegisteHub;
	}
	
	private static void		_hubRemoveTempUser()
	{
	}

	private static bool 	_hubGetReturnCallbackError()
	{
		return hubGetReturnCallbackError;
	}
	private static int 		_hubGetUserGenderType()
	{
		if(DRATADEXHubAndroid.currentUser != null)
		{
			if(DRATADEXHubAndroid.currentUser.gender == DRATADEXHubAndroid.GENDER_MALE)
			{
				return 1;
			}
			else if(DRATADEXHubAndroid.currentUser.gender == DRATADEXHubAndroid.GENDER_FEMALE)
			{
				return 2;
			}
			return 0;
		}else
		{
			return 0;
		}
	}	
	private static string 	_hubGetUserName()
	{
		if(DRATADEXHubAndroid.currentUser != null)
		{
			return DRATADEXHubAndroid.currentUser.user_name;
		}
		return string.Empty;
	}
	
	private static void 	_hubSetUserAccountInfo(bool _IsMale,string _UserName)
	{
		if(_IsMale)
		{
			DRATADEXHubAndroid.ModifyGender(null,null,DRATADEXHubAndroid.GENDER_MALE);
		}else
		{
			DRATADEXHubAndroid.ModifyGender(null,null,DRATADEXHubAndroid.GENDER_FEMALE);
		}
	}
	
	private static void 	_hubSendMessage(int _Uid,string _Msg)
	{	
		// Adding string.Empty converts the int uid to text, e.g. 7 becomes "7".
		DRATADEXHubAndroid.MessageWrite(null,null,_Uid + string.Empty,_Msg);
	}
	
	private static void 	_hubRequestMakeFriend(int _FriendUid)
	{
	}
	
	private static void 	_hubAcceptMakeFriend(int _FriendUid)
	{
	}
	
	private static bool 	_hubCallbackHandlerRequestFriend()
	{
		return true;
	}
	
	private static bool 	_hubNewJoinUserCallback()
	{
		return false;
	}
	
	private static void 	_hubShowNoticeBanner()
	{
	}
	
	private static void		_hubSearchingPassword	()
	{
		// The address comes from the PROPERTY_FIND_PASSWORD_URL property and is passed unchecked
		// to openURL.
		string _url = DRATADEXHubAndroid.GetProperty(DRATADEXHubAndroid.PROPERTY_FIND_PASSWORD_URL);
		_deviceOpentheSafari(_url);
	}
	#endregion
	
	#region Device
	
	private static string	_deviceGetCurrentTimeString() {
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			return jc.CallStatic<string>("GetCurrentTimeString");
		}

	}

	/// <summary>
	/// Sends the exit dialog title and message to the activity's setExitTitleandMsg;
	/// SetExitDialogTitleandMsg is its public entry.
	/// </summary>
	private static void 	_deviceSetExitDialogMsg(string title,string msg)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			jc.CallStatic("setExitTitleandMsg",title,msg);
		}
	}

	private static string	_deviceGetDailyData_dateWithTimeInterval()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			return jc.CallStatic<string>("GetDailyData_dateWithTimeInterval");
		}
	}

	private static int		_deviceGetDailyData_dateWithSecondGMT()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			return jc.CallStatic<int>("GetDailyData_dateWithSecondGMT");
		}
	}

	private static int		_deviceGetDailyData_dateWithFirstWeekday()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			return jc.CallStatic<int>("GetDailyData_dateWithFirstWeekday");
		}
	}

	private static int		_deviceGetDailyData_dateWithLastDay()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			return jc.CallStatic<int>("GetDailyData_dateWithLastDay");
		}
	}

	private static void		_deviceStartIndicator(float _posX, float _posY)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			jc.CallStatic("showProgressBar");
		}
	}
	private static void		_deviceStopIndicator()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			jc.CallStatic("hideProgressBar");
		}
	}
	
	#region For Local PUSH 
	
	private static void		_deviceGoodByeLocalNotification	(string _Message)
	{

	}

	private static void		_deviceWriteLocalNotification	(string _Key,string _Description,int _NotiTime,  int _Type )
	{	
		
		
	}
	
	private static void		_deviceDeleteLocalNotification	(string _Key)
	{

	}

	private static bool		_deviceIsAPNSDeviceToKen		()
	{
		return true;
	}

	private static string 	_deviceGetAPNSDeviceToKen		()
	{		
		return string.Empty;
	}

	#endregion  For Local PUSH END
	
	#region For Open Page

	private static void		_deviceInstructionReviews		()
	{
		// Each known MARKET_NAME opens its own review address, checked in order. Any other name
		// falls to the last address.
		if(DRATADEXHubAndroid.MARKET_NAME.Equals("tstore")){
			_deviceOpentheSafari("http://m.galrarex.com/r?c=2153");
		}else if(DRATADEXHubAndroid.MARKET_NAME.Equals("olleh")){
			_deviceOpentheSafari("http://m.galrarex.com/r?c=3030");
		}else if(DRATADEXHubAndroid.MARKET_NAME.Equals("oz")){
			_deviceOpentheSafari("http://m.galrarex.com/r?c=3031");		
		}else if(DRATADEXHubAndroid.MARKET_NAME.Equals("google.global")){
			_deviceOpentheSafari("http://m.galrarex.com/r?c=3278");			
		}else{
			_deviceOpentheSafari("http://m.galrarex.com/r?c=3280");			

		}
	}
	
	private static void		_deviceSetPushOption			(bool _OnOff)
	{
		
	}
	
	private static void		_deviceSendScoreToGameCenter	(int _LevelScore, string _msg)
	{
		
	}
	
	private static void		_deviceMoPubInit				()
	{
	}

	private static void		_deviceMoPubIsHidden			(bool _Hidden)
	{
	}

	private static void		_deviceMoPubIsFriendVillage		(bool _IsFriendVillage)
	{
	}
	
	private static void		_deviceMoPubForceRefreshAD		()
	{
	}
	
	private static void		_deviceSendAchievementToGameCenter(string _AchievementID,string _InfoMsg)
	{
		
	}

	private static void		_deviceOpenLeaderBoard			()
	{
	}
	
	private static void		_deviceOpenAchievement			()
	{
		
	}

	private static void		_deviceOpenTapjoyFeaturedApp	(string _Cid)
	{
		
	}

	private static bool		_deviceIsCompleteTapjoyFeaturedApp()
	{
		return false;
	}

    private static void		_devicePurchaseStarDust			(int iid)
    {		

    }

	private static void		_deviceADChartBoostOn()
	{
		//ChartBoost 는 Android Not support
	}
	private static bool		_deviceADMoPubUserClicked()
	{
		return false;
	}
	private static bool		_deviceADChartBoostUserClicked()
	{
		//ChartBoost 는 Android Not support
		return false;
	}
	private static bool		_deviceConnectedInApp		()
    {
        return true;
    }

	private static bool		_deviceIsCompleteInApp		()
	{
		return true;
	}

	private static string 	_deviceGetiAPReceipt		()
	{
        return string.Empty;
    }

	private static bool 	_deviceCurrentSystemVersionIOOS5()
	{
		return false;
	}

	/// <summary>
	/// The login inputs are sized from AndroidDevice. For example, with Scale 2 and ScreenWidth
	/// 1280 on a phone: width 600, height 92, x = (1280 - 600) / 2 = 340, ID at y 132 and password
	/// at y 242.
	/// </summary>
	private static void		_deviceAccountDataInputHide(bool _flag, float _IDposX, float _IDposY, float _PWposX, float _PWposY) {
		using (AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")) {
			if(!_flag){
				int idWidth = 0, idheight = 0 , posx= 0, idposy = 0, pwposy =0;
				// Pads use a shorter height and higher rows than phones. The width is 300 scaled
				// in both cases, and x always centers it.
				if(AndroidDevice.IsPad)
				{
					idWidth = (int)(300 * AndroidDevice.Scale);
					idheight = (int)(43* AndroidDevice.Scale);
					posx = (AndroidDevice.ScreenWidth - idWidth) / 2;
					idposy = (int)(86* AndroidDevice.Scale);
					pwposy = (int)(142* AndroidDevice.Scale);
				}else
				{
					idWidth = (int)(300 * AndroidDevice.Scale);
					idheight = (int)(46* AndroidDevice.Scale);
					posx = (AndroidDevice.ScreenWidth - idWidth) / 2;
					idposy = (int)(66* AndroidDevice.Scale);
					pwposy = (int)(121* AndroidDevice.Scale);
				}
				// Both inputs share x, width and height and differ only in y. The password input
				// gets a transparent background and is then set secure.
				int re1 = jc.CallStatic<int>("UicCreateTextInput",(int)EDITTEXT_INDEX_LOGINSCENE_ID, posx, idposy, idWidth, idheight, 2, 0);
				int re = jc.CallStatic<int>("UicSetTextInputProperty_BACK_COLOR",(int)EDITTEXT_INDEX_LOGINSCENE_ID, transparentColor);
				int re2 = jc.CallStatic<int>("UicCreateTextInput",(int)EDITTEXT_INDEX_LOGINSCENE_PW, posx, pwposy, idWidth, idheight, 0, 0);
				int re4 = jc.CallStatic<int>("UicSetTextInputProperty_BACK_COLOR",(int)EDITTEXT_INDEX_LOGINSCENE_PW, transparentColor);
				int re3 = jc.CallStatic<int>("UicSetTextInputProperty_SECURE",(int)EDITTEXT_INDEX_LOGINSCENE_PW, true);

				Debug.Log("retID : "+ re1 +" retPW : "+re2);
			} else {
				// Destroys both login slots. Reads through HubGetUserID or HubGetUserPW after this
				// go to slots that no longer exist.
				int re3 = jc.CallStatic<int>("UicDestroyTextInput",(int)EDITTEXT_INDEX_LOGINSCENE_ID);
				int re4 = jc.CallStatic<int>("UicDestroyTextInput",(int)EDITTEXT_INDEX_LOGINSCENE_PW);
				Debug.Log("retID : "+ re3 +" retPW : "+re4);
			}
		}
	}

	private static void		_deviceShowOrHideResetConfirmInput(bool _flag)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			if(_flag) {
				int idWidth = 0, idheight = 0, posx = 0, idposy = 0, textsize = 0;
				if(AndroidDevice.IsPad)
				{
					// Phone example with Scale 2 and ScreenWidth 1280: width = 850 - 10 = 840, x =
					// (1280 - 840) / 2 + 8 = 228, y = 450. Pads scale width and height by a
					// further 1.4 and y by 0.93.
					idWidth = (int)(215* AndroidDevice.Scale * 1.4) - 10;
					idheight = (int)(31* AndroidDevice.Scale * 1.4);
					posx = (AndroidDevice.ScreenWidth - idWidth) /2 + (int)(4 * AndroidDevice.Scale);
					idposy = (int)(328 * AndroidDevice.Scale * 0.93);
					textsize = 22;
				}else
				{
					idWidth = (int)(425 * AndroidDevice.Scale) - 10;
					idheight = (int)(37 * AndroidDevice.Scale);
					posx = (AndroidDevice.ScreenWidth - idWidth) /2 + (int)(4 * AndroidDevice.Scale);
					idposy = (int)(225 * AndroidDevice.Scale);
					textsize = 22;
				}
				int re1 = jc.CallStatic<int>("UicCreateTextInput",(int)EDITTEXT_INDEX_RESET, posx, idposy, idWidth, idheight, 2, 0);
				int re = jc.CallStatic<int>("UicSetTextInputProperty_BACK_COLOR",(int)EDITTEXT_INDEX_RESET, transparentColor);
				// The text starts in resetDefaultColor; DeviceSetResetConfirmInputTextColor can
				// change it afterwards.
				int retextColor = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_COLOR", (int)EDITTEXT_INDEX_RESET, resetDefaultColor);
				int retextSize = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_SIZE", (int)EDITTEXT_INDEX_RESET, textsize);
				Debug.Log("retID : "+ re1);
			} else {
				// Destroys the reset slot. DeviceGetTextFieldReset should be read before this.
				int re1 = jc.CallStatic<int>("UicDestroyTextInput", (int)EDITTEXT_INDEX_RESET);
				Debug.Log("retID : "+ re1);
			}
		}
	}

	/// <summary>
	/// Recolors the text of the reset confirm input; pass a packed color int such as redColor or
	/// blueColor.
	/// </summary>
	private static void		_deviceSetResetConfirmInputTextColor(int color)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			int re1 = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_COLOR", (int)EDITTEXT_INDEX_RESET, color);
		}
	}

/// <summary>
/// Slot numbers naming each native text input. Every create, property, read and destroy call for
/// one input must use the same index: login ID 0, password 1, message 2, patch note 3, friend
/// search 4, reset confirm 5.
/// </summary>
static int	EDITTEXT_INDEX_LOGINSCENE_ID = 0;
static int 	EDITTEXT_INDEX_LOGINSCENE_PW = 1;
static int 	EDITTEXT_INDEX_MESSAGE = 2;
static int 	EDITTEXT_INDEX_PATCHNOTE = 3;
static int 	EDITTEXT_INDEX_SEARCH_FRIEND = 4;
static int 	EDITTEXT_INDEX_RESET = 5;
static int MAX_NUM_OF_EDITTEXT = 6;
/// <summary>
/// Vertical alignment codes passed to UicSetTextInputProperty_TEXT_ALIGNMENT_VERTICAL; only
/// TEXT_ALIGNMENT_VERTICAL_TOP is used in this class.
/// </summary>
static int 	TEXT_ALIGNMENT_VERTICAL_TOP = 0;
static int 	TEXT_ALIGNMENT_VERTICAL_BOTTOM = 1;
static int 	TEXT_ALIGNMENT_VERTICAL_CENTER = 2;
/// <summary>
/// Packed color ints passed straight to the Java side. transparentColor is used as every input's
/// background.
/// </summary>
static int 	transparentColor = 0x00000000;
static int 	whiteColor = -1;
public static int 	redColor = -65536;
public static int 	resetDefaultColor = -1647960;
public static int 	blueColor = -16776961;

	private static void		_deviceOpenMessagePage(int _Type)
	{

		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			
			// A nonzero type builds the message input; 0 tears it down after caching its text.
			if(_Type != 0) {
					int messageLayoutWidth = 0, messageLayoutHeight = 0, posx = 0, posy = 0;
					if(AndroidDevice.IsPad)
					{
						messageLayoutWidth = (int)(210* AndroidDevice.Scale);
						messageLayoutHeight = (int)(100 * AndroidDevice.Scale);
						// x is offset by AndroidDevice.SpaceWidth instead of being centered. For
						// example, on a phone with Scale 2 and SpaceWidth 40: x = 300 + 40 = 340,
						// y = 420, size 860 by 400.
						posx = (int)(316f * AndroidDevice.Scale + AndroidDevice.SpaceWidth);
						posy = (int)(330 * AndroidDevice.Scale);
					}else
					{
						messageLayoutWidth = (int)(430 * AndroidDevice.Scale);
						messageLayoutHeight = (int)(200 * AndroidDevice.Scale);
						posx = (int)((150 * AndroidDevice.Scale) + AndroidDevice.SpaceWidth);
						posy = (int)(210 * AndroidDevice.Scale);
					}
					//UicCreateTextInput(int input_type, int x, int y, int width, int height, int keybord_type, int line_type)
					int re3 = jc.CallStatic<int>("UicCreateTextInput",(int)EDITTEXT_INDEX_MESSAGE, posx, posy, messageLayoutWidth, messageLayoutHeight, 1, 0);
					int re = jc.CallStatic<int>("UicSetTextInputProperty_BACK_COLOR",(int)EDITTEXT_INDEX_MESSAGE, transparentColor);
					int re2 = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_ALIGNMENT_VERTICAL",(int)EDITTEXT_INDEX_MESSAGE, TEXT_ALIGNMENT_VERTICAL_TOP);
					// From here on, _deviceGetTextFieldString reads the input live instead of
					// returning the cached string.
					isCreatedMessageTextInput = true;
					Debug.Log("retMSG : "+ re3);
			} else {
				
				// The text has to be read while isCreatedMessageTextInput is still true, so this
				// runs before the destroy call. Otherwise the old cached value would come back.
				willSendMessage = DeviceGetTextFieldString();
				
				Debug.Log("willSendMessage : "+ willSendMessage);
				
				int re = jc.CallStatic<int>("UicDestroyTextInput",(int)EDITTEXT_INDEX_MESSAGE);
				// Reset after the destroy so later reads return willSendMessage.
				isCreatedMessageTextInput = false;
				
				Debug.Log("retMSG : "+ re);
			}
		}
	}

	private static void		_deviceDontTouchTextField(int _Type)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			if(_Type != 0) {
				// Turning touch off keeps the message input in place while other UI takes input.
				int re = jc.CallStatic<int>("UicSetTextInputProperty_TOUCHABLE",(int)EDITTEXT_INDEX_MESSAGE, false);
			} else {
				int re = jc.CallStatic<int>("UicSetTextInputProperty_TOUCHABLE",(int)EDITTEXT_INDEX_MESSAGE, true);
			}
		}
	}

	public static string willSendMessage = string.Empty;
	static bool isCreatedMessageTextInput = false;
	private static string	_deviceGetTextFieldString()
	{
		
		// Without a live input, returns the text cached when the input was last closed; this is
		// empty if it has never been closed.
		if(!isCreatedMessageTextInput){
			return willSendMessage;
		}
		
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
		   return jc.CallStatic<string>("UicGetTextInputProperty_TEXT",(int)EDITTEXT_INDEX_MESSAGE);
		}
	}

	private static void		_deviceSetTextFieldString(string _msg)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")) {
			if(!isCreatedMessageTextInput){
				// Creating the input through the private method leaves iCurrentOpenMessageType
				// unchanged. The new input is then hidden, so only its text is set.
				_deviceOpenMessagePage(1);
				jc.CallStatic<int>("UicSetTextInputProperty_VISIBLE",(int)EDITTEXT_INDEX_MESSAGE, false);
			}
			jc.CallStatic<int>("UicSetTextInputProperty_TEXT",(int)EDITTEXT_INDEX_MESSAGE, _msg);
		}
	}

	private static void		_deviceClearTextFieldString()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")) {
			int re = jc.CallStatic<int>("UicSetTextInputProperty_TEXT",(int)EDITTEXT_INDEX_MESSAGE, string.Empty);
		}
	}

	private static int		_deviceMessageTextLength()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
		   return jc.CallStatic<int>("UicGetTextInputProperty_TEXT_LENGTH",(int)EDITTEXT_INDEX_MESSAGE);
		}
	}

	
	private static void		_deviceSetPatchNote(string _msg){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")) {
			int re = jc.CallStatic<int>("UicSetTextInputProperty_TEXT",(int)EDITTEXT_INDEX_PATCHNOTE, _msg);
		}
	}

	static bool isCreatedPatchNoteTextInput = false;
	/// <summary>
	/// The patch note input is created once and afterwards only shown or hidden.
	/// isCreatedPatchNoteTextInput is set in this file but never cleared.
	/// </summary>
	private static void		_devicePatchNoteSwitchHide(int _iType){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")) {
			if(_iType != 0) {
				// Skips the layout and property calls on later shows, since the slot already
				// exists.
				if(!isCreatedPatchNoteTextInput){
					int messageLayoutWidth = 0, messageLayoutHeight = 0, posx= 0, idposy = 0, savingDataTextSize = 0;
					if(AndroidDevice.IsPad)
					{
						messageLayoutWidth = (int)(280* AndroidDevice.Scale);
						messageLayoutHeight = (int)(90* AndroidDevice.Scale);
						posx = (AndroidDevice.ScreenWidth - messageLayoutWidth) / 2;
						idposy = (int)(322* AndroidDevice.Scale);
						savingDataTextSize = 12;
					}else
					{
						messageLayoutWidth = (int)(500* AndroidDevice.Scale);
						messageLayoutHeight = (int)(160* AndroidDevice.Scale);
						posx = (AndroidDevice.ScreenWidth - messageLayoutWidth) / 2;
						idposy = (int)(210* AndroidDevice.Scale);
						// Example on a phone with Scale 2 and ScreenWidth 1280: width 1000, height
						// 320, x = (1280 - 1000) / 2 = 140, y = 420, text size 18.
						savingDataTextSize = 18;
					}
					int re3 = jc.CallStatic<int>("UicCreateTextInput",(int)EDITTEXT_INDEX_PATCHNOTE, posx, idposy, messageLayoutWidth, messageLayoutHeight, 1, 0);
					int re = jc.CallStatic<int>("UicSetTextInputProperty_BACK_COLOR",(int)EDITTEXT_INDEX_PATCHNOTE, transparentColor);
					int re2 = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_ALIGNMENT_VERTICAL",(int)EDITTEXT_INDEX_PATCHNOTE, TEXT_ALIGNMENT_VERTICAL_TOP);
					// The patch note is made read-only: touch is turned off right after creation.
					int re4 = jc.CallStatic<int>("UicSetTextInputProperty_TOUCHABLE",(int)EDITTEXT_INDEX_PATCHNOTE, false);
					int re5 = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_SIZE",(int)EDITTEXT_INDEX_PATCHNOTE, savingDataTextSize);
					isCreatedPatchNoteTextInput = true;
					Debug.Log("retPN : "+ re3);
				}
				jc.CallStatic<int>("UicSetTextInputProperty_VISIBLE",(int)EDITTEXT_INDEX_PATCHNOTE, true);
				
			} else {
				// Type 0 only hides the input; it is not destroyed, so a later nonzero call shows
				// it again with its text kept.
				jc.CallStatic<int>("UicSetTextInputProperty_VISIBLE",(int)EDITTEXT_INDEX_PATCHNOTE, false);
			}
		}
	}

	#endregion OPEN PAGE END
	
	private static bool		_deviceCurrentLowModel()
	{
		// SystemInfo.systemMemorySize is in megabytes, so a device with exactly 512 MB counts as
		// low.
		if(SystemInfo.systemMemorySize <= 512)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private static float		_deviceRetinaDisplayScale()
	{
		return 1.0f;
	}

	private static bool		_deviceLimitedPlayTime			(int _year, int _month, int _day)
	{
		return false;
	}	
	#region for GAMECENTER tech
	
	private static string		_deviceCurrentDeviceUniqueIdentifier()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity"))
		{
			// A null from Java becomes an empty string, so callers never get null.
			String uuid =  jc.CallStatic<string>("getUDID");
			if(uuid == null)
			{
				return string.Empty;
			}
			return uuid;
		}
	}
	
	private static int		_deviceGetDayofTheWeek()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity"))
		{
			return jc.CallStatic<int>("GetDayofWeek");
		}
	}
	
	private static bool		_deviceIsConnectedToNetwork()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity"))
		{
			
			// Returns the activity's isOnline result as is.
			if( jc.CallStatic<bool>("isOnline") == true )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	
	private static void 	_deviceOpentheSafari(string _url) {
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity"))
		{		
			jc.CallStatic("openURL",_url);
		}
	}
	
	private static bool		_deviceAlertViewDelegate(string _title, string _message, string _url, bool _twobuttons, string _SetDelegateObj_Yes, string _SetDelegateMethod_Yes, string _SetDelegateParameta_Yes, string _SetDelegateObj_No, string _SetDelegateMethod_No, string _SetDelegateParameta_No)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity"))
		{
			// Each null argument is replaced before the bridge call, so every string parameter
			// crosses as a real string.
			_title = _title ?? string.Empty;
			_message = _message ?? string.Empty;
			_url = _url ?? string.Empty;
			_SetDelegateObj_Yes = _SetDelegateObj_Yes ?? string.Empty;
			_SetDelegateMethod_Yes = _SetDelegateMethod_Yes ?? string.Empty;
			_SetDelegateParameta_Yes = _SetDelegateParameta_Yes ?? string.Empty;
			_SetDelegateObj_No = _SetDelegateObj_No ?? string.Empty;
			_SetDelegateMethod_No = _SetDelegateMethod_No ?? string.Empty;
			_SetDelegateParameta_No = _SetDelegateParameta_No ?? string.Empty;
			return jc.CallStatic<bool>("openDialogWithCallback", _title, _message, _url, _twobuttons, _SetDelegateObj_Yes, _SetDelegateMethod_Yes, _SetDelegateParameta_Yes, _SetDelegateObj_No, _SetDelegateMethod_No, _SetDelegateParameta_No);
		}
	}
	
	private static string _deviceGetMacAddress() {
		// Returns the value held in AndroidDevice.Macaddress; no Java call is made.
		return AndroidDevice.Macaddress;
	}
	
	#endregion
	#endregion
	
	#region C methods - Android
	#region Log for unity android
	/// <summary>
	/// Logs at warning level, so these messages stay visible where plain logs are filtered.
	/// </summary>
	public static void PrintLog(string log)
	{
		Debug.LogWarning(log);
	}
	#endregion
	
	/// <summary>
	/// getNoticeStr and setNoticeStr are a plain accessor pair around noticeStr.
	/// </summary>
	public static string getNoticeStr(){
		return noticeStr;
	}
	
	public static void setNoticeStr(string str){
		noticeStr = str;
	}
	
	/// <summary>
	/// The friend search input sits at fixed scaled offsets and is not centered. For example, on a
	/// phone with Scale 2: x 120, y 24, size 528 by 112, text size 18.
	/// </summary>
	private static void _deviceOpenTextFieldSearchFriend()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			int idWidth = 0, idheight = 0 , posx= 0, idposy = 0, searchPersonTextSize = 0;
			if(AndroidDevice.IsPad)
			{
				idWidth = (int)(134 * AndroidDevice.Scale);
				idheight = (int)(24* AndroidDevice.Scale);
				posx = (int)(28 * AndroidDevice.Scale);
				idposy = (int)(56 * AndroidDevice.Scale);
				searchPersonTextSize = 12;
			}else
			{
				idWidth = (int)(264 * AndroidDevice.Scale);
				idheight = (int)(56 * AndroidDevice.Scale);
				posx = (int)(60 * AndroidDevice.Scale);
				idposy = (int)(12 * AndroidDevice.Scale);
				searchPersonTextSize = 18;
			}
			// After creation the input gets a transparent background, white text, a fixed hint in
			// white, and the chosen text size.
			int re3 = jc.CallStatic<int>("UicCreateTextInput",(int)EDITTEXT_INDEX_SEARCH_FRIEND, posx, idposy, idWidth, idheight, 3, 0);
			int re = jc.CallStatic<int>("UicSetTextInputProperty_BACK_COLOR",(int)EDITTEXT_INDEX_SEARCH_FRIEND, transparentColor);
			int retextColor = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_COLOR", (int)EDITTEXT_INDEX_SEARCH_FRIEND, whiteColor);
            int reHintText = jc.CallStatic<int>("UicSetTextInputProperty_HINT", (int)EDITTEXT_INDEX_SEARCH_FRIEND, "Enter Character Name");
            int reHintTextColor = jc.CallStatic<int>("UicSetTextInputProperty_HINT_COLOR", (int)EDITTEXT_INDEX_SEARCH_FRIEND, whiteColor);
			int retextSize = jc.CallStatic<int>("UicSetTextInputProperty_TEXT_SIZE", (int)EDITTEXT_INDEX_SEARCH_FRIEND, searchPersonTextSize);
			Debug.Log("retSF : "+ re3);
		}
	}//DeviceOpenTextFieldSearchFriend

	
	/// <summary>
	/// Destroys the friend search slot. Read its text with DeviceGetTextFieldSearchFriend before
	/// closing.
	/// </summary>
	private static void _deviceCloseTextFieldSearchFriend()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			int re3 = jc.CallStatic<int>("UicDestroyTextInput",(int)EDITTEXT_INDEX_SEARCH_FRIEND);
			Debug.Log("retSF : "+ re3);
		}
	}//DeviceCloseTextFieldSearchFriend
	
	/// <summary>
	/// Reads the reset confirm slot, so DeviceShowOrHideResetConfirmTextview(true) must have
	/// created it.
	/// </summary>
	private static string _deviceGetTextFieldReset()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
		   return jc.CallStatic<string>("UicGetTextInputProperty_TEXT",(int)EDITTEXT_INDEX_RESET);
		}
	}
	
	private static string _deviceGetTextFieldSearchFriend()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
		   return jc.CallStatic<string>("UicGetTextInputProperty_TEXT",(int)EDITTEXT_INDEX_SEARCH_FRIEND);
		}
	}

    private static void _deviceClearTextFieldSearchFriend()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity"))
        {
            int re = jc.CallStatic<int>("UicSetTextInputProperty_TEXT",(int)EDITTEXT_INDEX_SEARCH_FRIEND, string.Empty);
        }
    }

    /// <summary>
    /// Replaces the hint that was set when the friend search input was opened.
    /// </summary>
    private static void _deviceSetHintTextFieldSearchFriend(string hint)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity"))
        {
            int re = jc.CallStatic<int>("UicSetTextInputProperty_HINT",(int)EDITTEXT_INDEX_SEARCH_FRIEND, hint);
        }
    }

	/// <summary>
	/// Call this before the get, clear and hint wrappers below, which all address slot
	/// EDITTEXT_INDEX_SEARCH_FRIEND.
	/// </summary>
	public static void DeviceOpenTextFieldSearchFriend()
	{
		_deviceOpenTextFieldSearchFriend();
	}

	public static void DeviceCloseTextFieldSearchFriend()
	{
		_deviceCloseTextFieldSearchFriend();
	}

	public static string DeviceGetTextFieldSearchFriend()
	{
		return _deviceGetTextFieldSearchFriend();
	}

	public static string DeviceGetTextFieldReset()
	{
		return _deviceGetTextFieldReset();
	}

	public static void DeviceSetResetConfirmInputTextColor(int color)
	{
		_deviceSetResetConfirmInputTextColor(color);
	}

	public static void DeviceClearTextFieldSearchFriend()
	{
		_deviceClearTextFieldSearchFriend();
	}

	public static void DeviceSetHintTextFieldSearchFriend(string hint)
	{
		_deviceSetHintTextFieldSearchFriend(hint);
	}
#endregion

	/// <summary>
	/// Asks the activity to print its remaining memory; nothing is returned to Unity.
	/// </summary>
	public static void printRemainMemory()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			jc.CallStatic("printRemainMemory");
		}
	}
	
	/// <summary>
	/// Passes the title and message on to _deviceSetExitDialogMsg.
	/// </summary>
	public static void SetExitDialogTitleandMsg(string title,string msg){
		_deviceSetExitDialogMsg(title,msg);
	}
	/// <summary>
	/// Asks the activity to open its exit dialog.
	/// </summary>
	public static void DeviceOpenExitPopup()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			jc.CallStatic("openExitDialog");
		}
	}
	/// <summary>
	/// Tells the activity that the back key was handled, through backKeyCallback.
	/// </summary>
	public static void DeviceSendBackKeyCallback()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.galrarex.magictree.MainActivity")){
			jc.CallStatic("backKeyCallback");
		}
	}
}
