/*
 * Turns the Android login hub's JSON replies into shared login state. Awake publishes this
 * GameObject and the handler names into static fields of DRATADEXHubAndroid, and OnDestroy
 * withdraws them. A successful login, auto-login or guest login leads to OnHubLoginSuccess, and a
 * guest event leads to OnHubLoginSuccessAsGuest. Both mark the user logged in and at once request
 * player info, whose reply fills DRATADEXHubAndroid.currentUser. Logout replies reset the login
 * flags and, outside a guest transfer, forward OnClick_Logout to the _Main_Callbacks object. Flags
 * on GalrarexHub record whether a guest transfer went through or was cancelled.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Receives the login hub's replies. The hub calls each method by the name registered in Awake and
/// passes it a JSON string. Every handler clears DRATADEXHubAndroid.isHubConnecting, so a new hub
/// request is allowed after any reply.
/// </summary>
public class AndroidHubCallback : MonoBehaviour {
	/// <summary>
	/// IDs passed to LanguagePack.Lang.MsgString for the lock dialog's title and for its two body
	/// texts.
	/// </summary>
	private const int MSG_LOCK_TITLE = 182;
	private const int MSG_LOCK_INFO = 192;
	private const int MSG_VERIFY_INFO = 193;

	/// <summary>
	/// Running index used only in friend-list log lines; it is never reset, so indexes continue
	/// from earlier replies.
	/// </summary>
	private int friendCount;
	private void Awake() {
		DRATADEXHubAndroid.goAndroidHubCallback = gameObject;
		// Each string must match a private method name below exactly, so renaming a handler means
		// changing its string here too.
		DRATADEXHubAndroid.strGetLastLoginInformationCallback = "OnGetLastLoginInformationCB";
		DRATADEXHubAndroid.strGetUserBasicProfilesCallback = "OnGetUserBasicProfilesCB";
        DRATADEXHubAndroid.strLoginCallback = "OnHubLoginCB";
        DRATADEXHubAndroid.strLogoutCallback = "OnHubLogoutCB";
        DRATADEXHubAndroid.strAutoLoginCallback = "OnHubAutoLoginCB";
        DRATADEXHubAndroid.strGuestLoginCallback = "OnHubGuestLoginCB";
        DRATADEXHubAndroid.strGetPlayerInfoCallback = "OnHubGetPlayerInfo";
        DRATADEXHubAndroid.strGetFriendListCallback = "OnHubGetFriendList";
        DRATADEXHubAndroid.strGetFriendProfileCallback = "OnHubGetFriendProfile";
		DRATADEXHubAndroid.strMessageWriteCallback = "OnMessageWriteCB";
		DRATADEXHubAndroid.strModifyGenderCallback = "OnModifyGenderCB";
		
        // Global hub events, such as dashboard login, logout or guest join, arrive separately at
        // OnGCBCallback.
        DRATADEXHubAndroid.SetEventCallbackFunction (gameObject, "OnGCBCallback");
	}

	private void OnDestroy() {
		DRATADEXHubAndroid.goAndroidHubCallback = null;
		// Unregistering stops the hub from targeting a destroyed object.
		DRATADEXHubAndroid.UnsetEventCallbackFunction ();
	}

	private void OnGCBCallback (string strJSON) {
		Debug.Log ("OnGCBCallback(string strJSON)");
		
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			// Any result other than success is treated as the dashboard being closed, whatever its
			// message.
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				if(strMessage.Equals(DRATADEXHubAndroid.RET_MESSAGE_EVENT_DASHBOARD_LOGIN)) {
					this.OnHubLoginSuccess ();
				} else if(strMessage.Equals(DRATADEXHubAndroid.RET_MESSAGE_EVENT_DASHBOARD_LOGOUT)) {
					this.OnHubLogoutSuccess ();
				} else if(strMessage.Equals(DRATADEXHubAndroid.RET_MESSAGE_EVENT_JOIN_AS_GUEST)) {
					this.OnHubLoginSuccessAsGuest ();
				} else {
					// An unrecognised success message changes no state, but the connecting flag
					// below is still cleared.
					Debug.Log ("Unhandled Global Callback message : " + strMessage);
				}
			} else {
				this.OnDashBoardClosed ();
			}
		}
		
		// Runs even when the reply is not a JSON object, so a malformed event still frees the hub.
		DRATADEXHubAndroid.isHubConnecting = false;
	}

	private void OnHubLoginSuccess() {
		Debug.Log ("OnHubLoginSuccess");

		DRATADEXHubAndroid.isHubLogedined = true;
		
       	// During a guest transfer, a login means the transfer completed: clear the cancelled flag
       	// and raise the change-user flag.
       	if(GalrarexHub.transferingFormGuest) {

       		GalrarexHub.hubCancledRegisteHub = false;
            GalrarexHub.hubCallbackHandlerChangeUser = true;
        }
        // The reply goes to OnHubGetPlayerInfo through the name set in Awake, so Awake must have
        // run first.
        DRATADEXHubAndroid.GetPlayerInfo(gameObject, DRATADEXHubAndroid.strGetPlayerInfoCallback);
	}
	
	private void OnHubLoginSuccessAsGuest() {
		Debug.Log ("OnHubLoginSuccessAsGuest");

		DRATADEXHubAndroid.isHubLogedined = true;
		
        // Unlike OnHubLoginSuccess, the change-user flag is raised here without checking
        // transferingFormGuest.
        GalrarexHub.hubCallbackHandlerChangeUser = true;
       	GalrarexHub.hubCancledRegisteHub = false;
        DRATADEXHubAndroid.GetPlayerInfo(gameObject, DRATADEXHubAndroid.strGetPlayerInfoCallback);
	}
	
	private void OnHubLogoutSuccess() {
		Debug.Log ("OnHubLogoutSuccess");

        DRATADEXHubAndroid.isHubConnecting = false;
        DRATADEXHubAndroid.isHubLogedined = false;
        GalrarexHub.isLoginTempUser = false;
        
        // During a guest transfer the logout is part of switching accounts, so the main logout
        // handling is not triggered.
        if(!GalrarexHub.transferingFormGuest) {
			GameObject goMainCallback = GameObject.Find("_Main_Callbacks");
			if(goMainCallback != null) {
				Debug.Log("AndroudHubCallback _Main_Callbacks != null sendMessage Onclick_Logout");
				
				// If no object named _Main_Callbacks exists, the logout only resets the flags
				// above.
				goMainCallback.SendMessage ("OnClick_Logout");
			}
        }
	}
	
	private void OnDashBoardClosed() {
		Debug.Log ("OnDashBoardClosed");

		DRATADEXHubAndroid.isHubConnecting = false;

        // Closing the dashboard mid-transfer marks the registration cancelled and still raises the
        // change-user flag.
        if(GalrarexHub.transferingFormGuest) {
        	GalrarexHub.hubCancledRegisteHub = true;
            GalrarexHub.hubCallbackHandlerChangeUser = true;
        }
	}

	private void OnHubLoginCB(string strJSON) {
		// Cleared before parsing, so even a reply that is not a JSON object frees the hub for a
		// new request.
		DRATADEXHubAndroid.isHubConnecting = false;

		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				this.OnHubLoginSuccess ();
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				
				// Lock check: the first field's serialized text, skipping its first character (the
				// opening quote for a string), is compared with the first nine characters of the
				// localized lock message. The localized message must be long enough for its
				// Substring call; a first field too short to compare is not treated as a lock.
				string strResult2 = jsonObject.list[0].ToString();				
				string strLocked = LanguagePack.Lang.MsgString(MSG_LOCK_INFO);
				
				if(strResult2.Length >= 10 && strResult2.Substring(1,9).Equals(strLocked.Substring(0,9))) {
					BaseLoginHandlerWithHub.setLockedUserFlag(true);
				}
				
				// "230" is tested before "240", so a message containing both shows only the lock
				// text; the match can be anywhere in the message.
				if(strMessage.Contains("230")) {
					ConfirmController ui = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
        			// Passing false keeps the Yes button visible on the information dialog.
        			ui.SetHideYesBtn(false);
        			ui.SetMsg(LanguagePack.Lang.MsgString(MSG_LOCK_TITLE), LanguagePack.Lang.MsgString(MSG_LOCK_INFO));
				} else if(strMessage.Contains("240")) {
					ConfirmController ui = ConfirmWidgetManager.instance.ShowConfirm("Confirm_Information");
        			ui.SetHideYesBtn(false);
        			ui.SetMsg(LanguagePack.Lang.MsgString(MSG_LOCK_TITLE), LanguagePack.Lang.MsgString(MSG_VERIFY_INFO));
				}

				Debug.Log ("Login failed : " + strMessage);
			}
		}
	}
	
	private void OnGetLastLoginInformationCB(string strJSON) {
        DRATADEXHubAndroid.isHubConnecting = false;
		Debug.Log ("AndroidHubCallback_OnGetLastLoginInformationCB(string strJSON)");
				
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
			
				// The user name and email are only logged; nothing is stored.
				string strUserName = jsonObject.GetField(DRATADEXHubAndroid.RET_LAST_LOGIN_INFO_USERNAME).str;
				string strEmail = jsonObject.GetField(DRATADEXHubAndroid.RET_LAST_LOGIN_INFO_EMAIL).str;
				Debug.Log ("AndroidHubCallback_OnGetLastLoginInformationCB(string strJSON) username : " + strUserName + " email : " + strEmail);
			
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				Debug.Log ("GetLastLoginInformation failed : " + strMessage);
			}
		}
	}

	private void OnGetUserBasicProfilesCB(string strJSON) {
        DRATADEXHubAndroid.isHubConnecting = false;
        // Also clears the friend-list flag, so a new friend request is allowed after any reply.
        DRATADEXHubAndroid.isHubFriendListConnecting = false;
	
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				Debug.Log ("AndroidHubCallback_OnGetUserBasicProfilesCB(string strJSON) RET_RESULT_SUCCESS");
				
				JSONObject jarrFriends = jsonObject.GetField(DRATADEXHubAndroid.RET_FRIENDS.ToString());
				Debug.Log ("AndroidHubCallback_jarrFriends.list.Count : " + jarrFriends.list.Count);
				// An empty array leaves DRATADEXHubAndroid.friends as it was, even null.
				if(jarrFriends.list.Count > 0) {
					// The list is created only when null and is not cleared here, so entries from
					// repeated replies accumulate.
					if (DRATADEXHubAndroid.friends == null) {
						DRATADEXHubAndroid.friends = new System.Collections.ArrayList();
					}
					
					for(int i=0; i<jarrFriends.list.Count; i++) {
						// Each element is re-serialised and parsed again into its own JSONObject
						// before its fields are read.
						JSONObject jsonItem = new JSONObject(jarrFriends.list[i].ToString());
						
						HubUserInfo huiItem = new HubUserInfo();
						huiItem.uid = jsonItem.GetField(DRATADEXHubAndroid.RET_USER_INFO_UID).str;
						huiItem.user_name = jsonItem.GetField(DRATADEXHubAndroid.RET_USER_INFO_USER_NAME).str;
						huiItem.country_code = jsonItem.GetField(DRATADEXHubAndroid.RET_USER_INFO_COUNTRY_CODE).str;
						huiItem.avatar_url = jsonItem.GetField(DRATADEXHubAndroid.RET_USER_INFO_AVATAR_URL).str;
						huiItem.comment = jsonItem.GetField(DRATADEXHubAndroid.RET_USER_INFO_COMMENT).str;
						huiItem.gender = jsonItem.GetField(DRATADEXHubAndroid.RET_USER_INFO_GENDER).str;
						
						Debug.Log ("AndroidHubCallback_jarrFriends.list[" + friendCount + "].uid : " + huiItem.uid);
						Debug.Log ("AndroidHubCallback_jarrFriends.list[" + friendCount + "].user_name : " + huiItem.user_name);
						Debug.Log ("AndroidHubCallback_jarrFriends.list[" + friendCount + "].avatar_url : " + huiItem.avatar_url);
						
						// Stored as an untyped ArrayList, so readers must cast the entries back to
						// HubUserInfo.
						DRATADEXHubAndroid.friends.Add(huiItem);
						friendCount++;
					}
				}
			} else {
				Debug.Log ("AndroidHubCallback_OnGetUserBasicProfilesCB(string strJSON) RET_RESULT_FAIL");
			}
		}
	}

	private void OnHubLogoutCB(string strJSON) {
        DRATADEXHubAndroid.isHubConnecting = false;
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				// On failure the login flags stay as they were, and the hub's message is only
				// logged.
				this.OnHubLogoutSuccess ();
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				Debug.Log ("Logout failed : " + strMessage);
			}
		}
	}

	private void OnHubGetPlayerInfo(string strJSON) {
        DRATADEXHubAndroid.isHubConnecting = false;
		Debug.Log ("json : " + strJSON);
		
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				// Fields of the existing currentUser object are overwritten one by one; nothing is
				// created here.
				DRATADEXHubAndroid.currentUser.uid = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_UID).str;
				DRATADEXHubAndroid.currentUser.user_name = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_USER_NAME).str;
				DRATADEXHubAndroid.currentUser.phone_number = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_PHONE_NUMBER).str;
				DRATADEXHubAndroid.currentUser.country_code = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_COUNTRY_CODE).str;
				DRATADEXHubAndroid.currentUser.country_name = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_COUNTRY_NAME).str;
				DRATADEXHubAndroid.currentUser.avatar_url = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_AVATAR_URL).str;
				DRATADEXHubAndroid.currentUser.comment = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_COMMENT).str;
				DRATADEXHubAndroid.currentUser.gender = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_GENDER).str;
				DRATADEXHubAndroid.currentUser.blood_type = jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_BLOOD_TYPE).str;
				
				Debug.Log("alex uid : " + DRATADEXHubAndroid.currentUser.uid );
				Debug.Log("alex user_name : " + DRATADEXHubAndroid.currentUser.user_name );
				Debug.Log("alex phone_number : " + DRATADEXHubAndroid.currentUser.phone_number );
				Debug.Log("alex country_code : " + DRATADEXHubAndroid.currentUser.country_code );
				Debug.Log("alex country_name : " + DRATADEXHubAndroid.currentUser.country_name );
				Debug.Log("alex avatar_url : " + DRATADEXHubAndroid.currentUser.avatar_url );
				Debug.Log("alex comment : " + DRATADEXHubAndroid.currentUser.comment );
				Debug.Log("alex gender : " + DRATADEXHubAndroid.currentUser.gender );
				Debug.Log("alex blood_type : " + DRATADEXHubAndroid.currentUser.blood_type );
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				// A failed player-info reply leaves currentUser unchanged.
				Debug.Log ("Login failed : " + strMessage);
			}
		}
	}

	private void OnHubAutoLoginCB(string strJSON) {
        DRATADEXHubAndroid.isHubConnecting = false;
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				this.OnHubLoginSuccess ();
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				// This exact, case-sensitive failure message counts as a successful login; the
				// failure line below is still logged.
				if ( strMessage.Equals( "allredy logined.")){
					this.OnHubLoginSuccess ();
				}
				Debug.Log ("AutoLogin failed : " + strMessage);
			}
		}
	}
	
	private void OnHubGuestLoginCB(string strJSON) {
        DRATADEXHubAndroid.isHubConnecting = false;
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
                // Set before OnHubLoginSuccess, so the temp-user flag is already true when player
                // info is requested.
                GalrarexHub.isLoginTempUser = true;
                
				this.OnHubLoginSuccess ();
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				Debug.Log ("GuestLogin failed : " + strMessage);
			}
		}
	}

	private void OnHubGetFriendList(string strJSON) {
        // Cleared before parsing, so even a reply that is not a JSON object frees the hub for a
        // new request.
        DRATADEXHubAndroid.isHubConnecting = false;
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				JSONObject jarrFriends = jsonObject.GetField(DRATADEXHubAndroid.RET_FRIENDS.ToString());
				if(jarrFriends.list.Count > 0) {
					int i;
					for(i=0; i<jarrFriends.list.Count; i++) {
						JSONObject jsonItem = new JSONObject(jarrFriends.list[i].ToString());
					}
				}
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				Debug.Log ("Get Friend List failed : " + strMessage);
			}
		}
	}

	private void OnHubGetFriendProfile(string strJSON) {
        DRATADEXHubAndroid.isHubConnecting = false;
		JSONObject jsonObject = new JSONObject(strJSON);
		if(jsonObject.type == JSONObject.Type.OBJECT) {
			string strResult = jsonObject.GetField(DRATADEXHubAndroid.RET_RESULT).str;
			if(strResult.Equals(DRATADEXHubAndroid.RET_RESULT_SUCCESS)) {
				// The friend's profile is only logged as one line; nothing is stored.
				Debug.Log (
					"uid : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_UID).str + 
					
					" | user name : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_USER_NAME).str + 
					" | phone number : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_PHONE_NUMBER).str + 
					" | country code : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_COUNTRY_CODE).str + 
					" | country name : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_COUNTRY_NAME).str + 
					" | avatar : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_AVATAR_URL).str + 
					" | comment : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_COMMENT).str + 
					" | gender : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_GENDER).str + 
					" | blood type : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_BLOOD_TYPE).str + 
					" | friend type : " + jsonObject.GetField(DRATADEXHubAndroid.RET_USER_INFO_FRIEND_TYPE).str
				);
			} else {
				string strMessage = jsonObject.GetField(DRATADEXHubAndroid.RET_MESSAGE).str;
				Debug.Log ("Get Friend Profile failed : " + strMessage);
			}
		}
	}
	
	private void OnMessageWriteCB(string strJSON) {
		DRATADEXHubAndroid.isHubConnecting = false;
		// The raw reply is logged unparsed, whether it reports success or failure.
		Debug.Log ("OnMessageWriteCB() return : " + strJSON);
	}
	
	private void OnModifyGenderCB(string strJSON) {
		DRATADEXHubAndroid.isHubConnecting = false;
		Debug.Log ("OnModifyGenderCB() return : " + strJSON);
	}
	
	private void OnClickMoreGames() {
		// Opens the hub dashboard; no reply handler is involved, and isHubConnecting is not
		// touched.
		DRATADEXHubAndroid.DashboardOpenForMoreGames();
	}	
}
