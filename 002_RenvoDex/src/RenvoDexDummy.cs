using UnityEngine;

using RenvoDex;

public class RenvoDexDummy : IRenvoDex
{
    public RenvoDexDummy()
    {

    }

    // 초기화
    public void Initialize(string gameIndex, string gameDataId, bool useTestServer)
    {

    }

    // 종료
    public void Uninitialize()
    {
    }

    // 최근 로그인한 계정 정보
    public void GetLastLoginInformation(GameObject gameObject, string callback)
    {

    }

    public void Login(GameObject gameObject, string callback, string strUserName, string strPassword)
    {

    }

    public void AutoLogin(GameObject gameObject, string callback)
    {

    }

    public void GuestLogin(GameObject gameObject, string callback)
    {
    }

    public void Logout(GameObject gameObject, string callback)
    {
    }

    // 비밀번호 검증
    public void VerifyPassword(GameObject gameObject, string callback, string password)
    {
    }

    // Dashboard 위치 설정
    public void DashboardSetPosition(DRATADEXHub.DashboardPosition position)
    {
    }

    // Dashboard 열기
    public void DashboardOpen()
    {
    }

    // Dashboard 열기(More Game 버전)
    public void DashboardOpenForMoreGames()
    {
    }

    public void DashBoardOpenForJoin()
    {
    }

    public void DashBoardOpenForJoinAsGuestTrans()
    {
    }

    // 이벤트 리스너
    public void SetEventCallbackFunction(GameObject gameObject, string callback)
    {
    }

    // 이벤트 미수신
    public void UnsetEventCallbackFunction()
    {
    }

    // 플레이어 정보
    public void GetPlayerInfo(GameObject gameObject, string callback)
    {
    }

    // 친구 리스트
    public void GetFriendList(GameObject gameObject, string callback, int count, int offset)
    {
    }

    // 사용자의 기본 프로필 정보를 요청
    public void GetUserBasicProfiles(GameObject gameObject, string callback, long[] uids)
    {
    }

    // 게임 데이터 존재 판단
    public void GameDataCheck(GameObject gameObject, string callback)
    {
    }

    // 게임 데이터 업로드
    public void GameDataUpload(GameObject gameObject, string callback, bool overwrite, byte[] data)
    {
    }

    // 게임 데이터 다운로드
    public void GameDataDownload(GameObject gameObject, string callback)
    {
    }

    // 게임 데이터 얻기
    public byte[] GameDataGetDownloadedData()
    {
        // Callers must handle null, since the Android version returns real data.
        return null;
    }

    // 다운로드 완료
    public void GameDataDownloadComplete(GameObject gameObject, string callback)
    {
    }

    // 프로퍼티 얻기
    public string GetProperty(string key)
    {
        // This is empty rather than null, unlike the other lookups in this class.
        return string.Empty;
    }

    // 메시지 쓰기
    public void MessageWrite(GameObject gameObject, string callback, string uidOpponent, string message)
    {
    }

    public void ModifyGender(GameObject gameObject, string callback, string genderValue)
    {
    }

    // 나라코드에 해당되는 Flag 이미지 경로 얻기
    public string GetCountryFlagImagePath(string countryCode)
    {
        // Gives the same result as an unknown country code on Android.
        return null;
    }
}
