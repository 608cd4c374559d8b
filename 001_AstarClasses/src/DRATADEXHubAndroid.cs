using UnityEngine;
using RenvoDex;

/// <summary>
/// The game's door to the sign-in hub on Android. Reply keys, property names and gender values are
/// RenvoDex.DRATADEXHub's and every request goes through its plugin; this class adds the build's
/// market settings, the callback names AndroidHubCallback registers, the login data typed on the
/// login screen and the state the replies fill (currentUser, friends and the is* flags).
/// A request sets isHubConnecting and its reply clears it. A request made with a null GameObject or
/// callback name is answered to goAndroidHubCallback and the matching str*Callback.
/// </summary>
public static class DRATADEXHubAndroid
{
	// The Google global Android build (see URLS).
	public static string MARKET_NAME = "google.global";
	public static string CURRENCY = (MARKET_NAME == "tstore" || MARKET_NAME == "olleh" || MARKET_NAME == "oz") ? "KRW" : "USD";
	// The star pack that the Special tab focuses when a purchase needs more stars.
	public static int AUTOFOCUS_IID = 20003;

	public static string APP_ID { get { return GetProperty(DRATADEXHub.PROPERTY_APPID); } }
	public static string GAME_INDEX { get { return DRATADEXHub.GAME_INDEX; } }

	public static string RET_RESULT { get { return DRATADEXHub.RET_RESULT; } }
	public static string RET_RESULT_SUCCESS { get { return DRATADEXHub.RET_RESULT_SUCCESS; } }
	public static string RET_MESSAGE { get { return DRATADEXHub.RET_MESSAGE; } }
	public static string RET_FRIENDS { get { return DRATADEXHub.RET_FRIENDS; } }
	public static string RET_MESSAGE_EVENT_DASHBOARD_LOGIN { get { return DRATADEXHub.RET_MESSAGE_EVENT_DASHBOARD_LOGIN; } }
	public static string RET_MESSAGE_EVENT_DASHBOARD_LOGOUT { get { return DRATADEXHub.RET_MESSAGE_EVENT_DASHBOARD_LOGOUT; } }
	public static string RET_MESSAGE_EVENT_JOIN_AS_GUEST { get { return DRATADEXHub.RET_MESSAGE_EVENT_JOIN_AS_GUEST; } }
	public static string RET_USER_INFO_UID { get { return DRATADEXHub.RET_USER_INFO_UID; } }
	public static string RET_USER_INFO_USER_NAME { get { return DRATADEXHub.RET_USER_INFO_USER_NAME; } }
	public static string RET_USER_INFO_PHONE_NUMBER { get { return DRATADEXHub.RET_USER_INFO_PHONE_NUMBER; } }
	public static string RET_USER_INFO_COUNTRY_CODE { get { return DRATADEXHub.RET_USER_INFO_COUNTRY_CODE; } }
	public static string RET_USER_INFO_COUNTRY_NAME { get { return DRATADEXHub.RET_USER_INFO_COUNTRY_NAME; } }
	public static string RET_USER_INFO_AVATAR_URL { get { return DRATADEXHub.RET_USER_INFO_AVATAR_URL; } }
	public static string RET_USER_INFO_COMMENT { get { return DRATADEXHub.RET_USER_INFO_COMMENT; } }
	public static string RET_USER_INFO_GENDER { get { return DRATADEXHub.RET_USER_INFO_GENDER; } }
	public static string RET_USER_INFO_FRIEND_TYPE { get { return DRATADEXHub.RET_USER_INFO_FRIEND_TYPE; } }
	public static string RET_USER_INFO_BLOOD_TYPE = "blood_type";
	public static string RET_LAST_LOGIN_INFO_EMAIL { get { return DRATADEXHub.RET_LAST_LOGIN_INFO_EMAIL; } }
	public static string RET_LAST_LOGIN_INFO_USERNAME { get { return DRATADEXHub.RET_LAST_LOGIN_INFO_USERNAME; } }

	public static string PROPERTY_FIND_PASSWORD_URL { get { return DRATADEXHub.PROPERTY_FIND_PASSWORD_URL; } }

	public static string GENDER_MALE { get { return DRATADEXHub.GENDER_MAN; } }
	public static string GENDER_FEMALE { get { return DRATADEXHub.GENDER_FEMALE; } }

	// Where the replies go; AndroidHubCallback sets these in Awake.
	public static GameObject goAndroidHubCallback = null;
	public static string strGetLastLoginInformationCallback;
	public static string strGetUserBasicProfilesCallback;
	public static string strLoginCallback;
	public static string strLogoutCallback;
	public static string strAutoLoginCallback;
	public static string strGuestLoginCallback;
	public static string strGetPlayerInfoCallback;
	public static string strGetFriendListCallback;
	public static string strGetFriendProfileCallback;
	public static string strMessageWriteCallback;
	public static string strModifyGenderCallback;

	public static bool isHubConnecting = false;
	public static bool isHubFriendListConnecting = false;
	public static bool isHubLogedined = false;

	public static HubUserInfo currentUser = null;
	public static System.Collections.ArrayList friends = null;

	const int FRIEND_LIST_COUNT = 100;

	static string userName_ = string.Empty;
	static string password_ = string.Empty;
	static bool eventListening_ = false;
	static int friendCursor_ = -1;

	/// <summary>
	/// Keeps the ID and password typed on the login screen for the next StartLogin.
	/// </summary>
	public static void SendUserData(string email, string password)
	{
		userName_ = email;
		password_ = password;
	}

	public static void StartLogin()
	{
		if (!Request(goAndroidHubCallback, strLoginCallback)) return;
		DRATADEXHub.plugin.Login(goAndroidHubCallback, strLoginCallback, userName_, password_);
		password_ = string.Empty;
	}

	public static void AutoLogin(GameObject go, string callback)
	{
		go = Target(go);
		callback = Callback(callback, strAutoLoginCallback);
		if (Request(go, callback)) DRATADEXHub.plugin.AutoLogin(go, callback);
	}

	public static void GuestLogin(GameObject go, string callback)
	{
		go = Target(go);
		callback = Callback(callback, strGuestLoginCallback);
		if (Request(go, callback)) DRATADEXHub.plugin.GuestLogin(go, callback);
	}

	public static void Logout(GameObject go, string callback)
	{
		go = Target(go);
		callback = Callback(callback, strLogoutCallback);
		if (Request(go, callback)) DRATADEXHub.plugin.Logout(go, callback);
	}

	/// <summary>
	/// The reply is written into currentUser, so the record exists from the request on.
	/// </summary>
	public static void GetPlayerInfo(GameObject go, string callback)
	{
		go = Target(go);
		callback = Callback(callback, strGetPlayerInfoCallback);
		if (!Request(go, callback)) return;
		if (currentUser == null) currentUser = new HubUserInfo();
		DRATADEXHub.plugin.GetPlayerInfo(go, callback);
	}

	/// <summary>
	/// The profiles come back as the friend array that AndroidHubCallback adds to friends; the
	/// friend-list flag stays set until that reply.
	/// </summary>
	public static void GetUserBasicProfiles(GameObject go, string callback, long[] uids)
	{
		go = Target(go);
		callback = Callback(callback, strGetUserBasicProfilesCallback);
		if (!Request(go, callback)) return;
		isHubFriendListConnecting = true;
		DRATADEXHub.plugin.GetUserBasicProfiles(go, callback, uids);
	}

	public static void SearchFriend(GameObject go, string callback)
	{
		go = Target(go);
		callback = Callback(callback, strGetFriendListCallback);
		if (Request(go, callback)) DRATADEXHub.plugin.GetFriendList(go, callback, FRIEND_LIST_COUNT, 0);
	}

	public static void MessageWrite(GameObject go, string callback, string uidOpponent, string message)
	{
		go = Target(go);
		callback = Callback(callback, strMessageWriteCallback);
		if (Request(go, callback)) DRATADEXHub.plugin.MessageWrite(go, callback, uidOpponent, message);
	}

	public static void ModifyGender(GameObject go, string callback, string genderValue)
	{
		go = Target(go);
		callback = Callback(callback, strModifyGenderCallback);
		if (Request(go, callback)) DRATADEXHub.plugin.ModifyGender(go, callback, genderValue);
	}

	public static void SetEventCallbackFunction(GameObject go, string callback)
	{
		DRATADEXHub.plugin.SetEventCallbackFunction(go, callback);
		eventListening_ = true;
	}

	public static void UnsetEventCallbackFunction()
	{
		DRATADEXHub.plugin.UnsetEventCallbackFunction();
		eventListening_ = false;
	}

	// The dashboard reports how it ends (login, logout, guest join or closed) as an event.
	public static void DashboardOpen()
	{
		if (eventListening_) isHubConnecting = true;
		DRATADEXHub.plugin.DashboardOpen();
	}

	public static void DashboardOpenForMoreGames()
	{
		if (eventListening_) isHubConnecting = true;
		DRATADEXHub.plugin.DashboardOpenForMoreGames();
	}

	public static void DashBoardOpenForJoin()
	{
		if (eventListening_) isHubConnecting = true;
		DRATADEXHub.plugin.DashBoardOpenForJoin();
	}

	public static void DashBoardOpenForJoinAsGuestTrans()
	{
		if (eventListening_) isHubConnecting = true;
		DRATADEXHub.plugin.DashBoardOpenForJoinAsGuestTrans();
	}

	public static string GetProperty(string key)
	{
		return DRATADEXHub.plugin.GetProperty(key);
	}

	/// <summary>
	/// The hub's numeric device id; 0 when the hub gives none.
	/// </summary>
	public static int GetUDID()
	{
		int udid;
		int.TryParse(GetProperty(DRATADEXHub.PROPERTY_UDID), out udid);
		return udid;
	}

	public static string GetSessionKey()
	{
		return GetProperty(DRATADEXHub.PROPERTY_SESSION_KEY);
	}

	public static string GetPackageName()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			return activity.Call<string>("getPackageName");
		}
	}

	/// <summary>
	/// Steps to the next friend (after the last one, back to the first) and gives its uid, or 0
	/// when there are no friends or the uid is not a number. GetFriendsAvatarURL then reads the
	/// same friend, so a loop over friends.Count pairs the two.
	/// </summary>
	public static int GetFriendsUDID()
	{
		if (friends == null || friends.Count == 0) return 0;
		friendCursor_ = (friendCursor_ + 1) % friends.Count;
		int uid;
		int.TryParse(((HubUserInfo)friends[friendCursor_]).uid, out uid);
		return uid;
	}

	public static string GetFriendsAvatarURL()
	{
		if (friends == null || friends.Count == 0) return string.Empty;
		if (friendCursor_ < 0 || friendCursor_ >= friends.Count) friendCursor_ = 0;
		return ((HubUserInfo)friends[friendCursor_]).avatar_url;
	}

	static GameObject Target(GameObject go)
	{
		return go != null ? go : goAndroidHubCallback;
	}

	static string Callback(string callback, string registered)
	{
		return string.IsNullOrEmpty(callback) ? registered : callback;
	}

	static bool Request(GameObject go, string callback)
	{
		if (go == null || string.IsNullOrEmpty(callback))
		{
			Debug.LogWarning("DRATADEXHubAndroid: no GameObject or callback to answer to; request not sent");
			return false;
		}
		isHubConnecting = true;
		return true;
	}
}
