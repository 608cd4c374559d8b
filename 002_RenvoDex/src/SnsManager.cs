using UnityEngine;

#if UNITY_ANDROID
public class SnsManager {

	static void _snsFacebookInitialize() {}
	static void _snsFacebookUnInitialize() {}
	static void _snsFacebookLogin() {}
	static bool _snsFacebookLoginCallback() {return false;}
	static void _snsFacebookLogout() {}
	static bool _snsFacebookIsConnected() {return false;}
	static long _snsFacebookUserId() {return 0;}
	static bool _snsFacebookWaitingCallback() {return false;}
	static int _snsFacebookGetUserFriendNumbers() {return 0;}
	static long _snsFacebookGetUserFriendUserId() {return 0;}
	static string _snsFacebookGetUserFriendPhotoURL() {return string.Empty;}
	static void _snsFacebookLike() {}
	static void _snsFacebookPublish( string _title, string _titlelink, string _description, string _imagesrc, string _infotext, string _infolink, string _actlinkstext, string _actlinksurl ) {}
	static void _snsTwitterPublish() {}

	
	public static void SnsFacebookInitialize() { _snsFacebookInitialize(); }
	public static void SnsFacebookLogin() { _snsFacebookLogin(); }
	public static void SnsFacebookUnInitialize() { _snsFacebookUnInitialize(); }
	public static bool SnsFacebookLoginCallback() { return _snsFacebookLoginCallback(); }
	public static void SnsFacebookLogout() { _snsFacebookLogout(); }
	public static bool SnsFacebookIsConnected() { return _snsFacebookIsConnected(); }
	public static long SnsFacebookUserId() { return _snsFacebookUserId(); }
	public static bool SnsFacebookWaitingCallback() { return _snsFacebookWaitingCallback(); }
	public static int SnsFacebookGetUserFriendNumbers() { return _snsFacebookGetUserFriendNumbers(); }
	public static long SnsFacebookGetUserFriendUserId() { return _snsFacebookGetUserFriendUserId(); }
	public static string SnsFacebookGetUserFriendPhotoURL() { return _snsFacebookGetUserFriendPhotoURL(); }
	public static void SnsFacebookLike() { _snsFacebookLike(); }
	public static void SnsFacebookPublish( string _title, string _titlelink, string _description, string _imagesrc, string _infotext, string _infolink, string _actlinkstext, string _actlinksurl ) { _snsFacebookPublish( _title, _titlelink, _description, _imagesrc, _infotext, _infolink, _actlinkstext, _actlinksurl ); }
	public static void SnsTwitterPublish() { _snsTwitterPublish(); }
	
}
#endif
