/*
 * Forwards hub requests to a Java controller object through Unity's Android bridge. Initialize
 * looks the controller up as a static field of the activity class and stores it, and the
 * forwarding methods use that stored handle, so Initialize must run first. Requests with results
 * pass only a GameObject's name and a callback method name, and those methods return nothing
 * themselves. GetProperty and GameDataGetDownloadedData instead read a field off the controller.
 */
using UnityEngine;

using RenvoDex;

public class RenvoDexAndroid : IRenvoDex
{
    private string MAIN_ACTIVITY;
    /// <summary>
    /// Null until Initialize runs; every method except DashboardSetPosition, Uninitialize and
    /// GetCountryFlagImagePath dereferences it.
    /// </summary>
    private AndroidJavaObject hub;

    public RenvoDexAndroid(string strMainActivity)
    {
        MAIN_ACTIVITY = strMainActivity;
    }

    // 초기화
    public void Initialize(string gameIndex, string gameDataId, bool useTestServer)
    {
        AndroidJavaClass unityActivity = new AndroidJavaClass(MAIN_ACTIVITY);
        // Reads the static field mHubUnityController of the activity class; if the Java side has
        // not set it, hub is null and the Call below throws.
        hub = ((AndroidJavaObject)unityActivity).GetStatic<AndroidJavaObject>("mHubUnityController");

        hub.Call("Initialize", gameIndex, gameDataId, useTestServer);

        Debug.Log("DRATADEXHub Initialized");
    }

    // 종료
    public void Uninitialize()
    {
    }

    // 최근 로그인한 계정 정보
    public void GetLastLoginInformation(GameObject gameObject, string callback)
    {
        // Only gameObject.name crosses to Java, so a null gameObject throws NullReferenceException
        // here before any Java call is made.
        hub.Call("GetLastLoginInformation", gameObject.name, callback);
    }

    public void Login(GameObject gameObject, string callback, string strUserName, string strPassword)
    {
        hub.Call("Login", gameObject.name, callback, strUserName, strPassword);
    }

    public void AutoLogin(GameObject gameObject, string callback)
    {
        hub.Call("AutoLogin", gameObject.name, callback);
    }

    public void GuestLogin(GameObject gameObject, string callback)
    {
        hub.Call("GuestLogin", gameObject.name, callback);
    }

    public void Logout(GameObject gameObject, string callback)
    {
        hub.Call("Logout", gameObject.name, callback);
    }

    // 비밀번호 검증
    public void VerifyPassword(GameObject gameObject, string callback, string password)
    {
        hub.Call("VerifyUserPassword", gameObject.name, callback, password);
    }

    // Dashboard 위치 설정
    public void DashboardSetPosition(DRATADEXHub.DashboardPosition position)
    {
    }

    // Dashboard 열기
    public void DashboardOpen()
    {
        hub.Call("DashBoardOpen");
    }

    // Dashboard 열기(More Game 버전)
    public void DashboardOpenForMoreGames()
    {
        hub.Call("DashBoardOpenForMoreGames");
    }

    public void DashBoardOpenForJoin()
    {
        hub.Call("DashBoardOpenForJoin");
    }

    public void DashBoardOpenForJoinAsGuestTrans()
    {
        hub.Call("DashBoardOpenForJoinAsGuestTrans");
    }

    // 이벤트 리스너
    public void SetEventCallbackFunction(GameObject gameObject, string callback)
    {
        hub.Call("SetEventCBFunction", gameObject.name, callback);
    }

    // 이벤트 미수신
    public void UnsetEventCallbackFunction()
    {
        // Clears the listener by registering empty strings through the same Java method that
        // SetEventCallbackFunction uses.
        hub.Call("SetEventCBFunction", string.Empty, string.Empty);
    }

    // 플레이어 정보
    public void GetPlayerInfo(GameObject gameObject, string callback)
    {
        hub.Call("GetPlayerInfo", gameObject.name, callback);
    }

    // 친구 리스트
    public void GetFriendList(GameObject gameObject, string callback, int count, int offset)
    {
        hub.Call("GetFriendList", gameObject.name, callback, count, offset);
    }

    // 사용자의 기본 프로필 정보를 요청
    public void GetUserBasicProfiles(GameObject gameObject, string callback, long[] uids)
    {
        hub.Call("GetUserBasicProfiles", gameObject.name, callback, uids);
    }

    // 게임 데이터 존재 판단
    public void GameDataCheck(GameObject gameObject, string callback)
    {
        hub.Call("GameDataCheck", gameObject.name, callback);
    }

    // 게임 데이터 업로드
    public void GameDataUpload(GameObject gameObject, string callback, bool overwrite, byte[] data)
    {
        hub.Call("GameDataUpload", gameObject.name, callback, overwrite, data);
    }

    // 게임 데이터 다운로드
    public void GameDataDownload(GameObject gameObject, string callback)
    {
        hub.Call("GameDataDownload", gameObject.name, callback);
    }

    // 게임 데이터 얻기
    public byte[] GameDataGetDownloadedData()
    {
        // Reads the controller's GameDataDownloaded field directly; the result is whatever that
        // field holds at the moment of this call.
        return hub.Get<byte[]>("GameDataDownloaded");
    }

    // 다운로드 완료
    public void GameDataDownloadComplete(GameObject gameObject, string callback)
    {
        hub.Call("GameDataDownloadComplete", gameObject.name, callback);
    }

    // 프로퍼티 얻기
    public string GetProperty(string key)
    {
        // The call and the read must stay in this order, because the result comes from the
        // controller's property field after GetProperty runs, not from the call's return value.
        hub.Call("GetProperty", key);
        return hub.Get<string>("property");
    }

    // 메시지 쓰기
    public void MessageWrite(GameObject gameObject, string callback, string uidOpponent, string message)
    {
        hub.Call("MessageWrite", gameObject.name, callback, uidOpponent, message);
    }

    public void ModifyGender(GameObject gameObject, string callback, string genderValue)
    {
        // Call looks Java methods up by name, so the spelling ModifiyGender must match the Java
        // side exactly.
        hub.Call("ModifiyGender", gameObject.name, callback, genderValue);
    }

    // 나라코드에 해당되는 Flag 이미지 경로 얻기
    public string GetCountryFlagImagePath(string countryCode)
    {
        // Upper-casing lets "kr" match the table's "KR"; a null countryCode throws
        // NullReferenceException here.
        int index = DRATADEXHub.ConvertCountryCodeToIndex(countryCode.ToUpper());

        if (index == -1)
            return null;

        return "jar:file://" + Application.dataPath + "!/res/raw/" + "hub_flag_" + index + ".png";
    }
}
