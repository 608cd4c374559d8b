using UnityEngine;

namespace RenvoDex
{
	/// <summary>
	/// What a hub back end offers the game: RenvoDexAndroid forwards each call to the Java hub
	/// controller, RenvoDexDummy takes the calls on platforms without one. Replies arrive later
	/// through UnitySendMessage to the named GameObject and callback method.
	/// </summary>
	public interface IRenvoDex
	{
		void Initialize(string gameIndex, string gameDataId, bool useTestServer);
		void Uninitialize();

		void GetLastLoginInformation(GameObject gameObject, string callback);
		void Login(GameObject gameObject, string callback, string strUserName, string strPassword);
		void AutoLogin(GameObject gameObject, string callback);
		void GuestLogin(GameObject gameObject, string callback);
		void Logout(GameObject gameObject, string callback);
		void VerifyPassword(GameObject gameObject, string callback, string password);

		void DashboardSetPosition(DRATADEXHub.DashboardPosition position);
		void DashboardOpen();
		void DashboardOpenForMoreGames();
		void DashBoardOpenForJoin();
		void DashBoardOpenForJoinAsGuestTrans();

		void SetEventCallbackFunction(GameObject gameObject, string callback);
		void UnsetEventCallbackFunction();

		void GetPlayerInfo(GameObject gameObject, string callback);
		void GetFriendList(GameObject gameObject, string callback, int count, int offset);
		void GetUserBasicProfiles(GameObject gameObject, string callback, long[] uids);

		void GameDataCheck(GameObject gameObject, string callback);
		void GameDataUpload(GameObject gameObject, string callback, bool overwrite, byte[] data);
		void GameDataDownload(GameObject gameObject, string callback);
		byte[] GameDataGetDownloadedData();
		void GameDataDownloadComplete(GameObject gameObject, string callback);

		string GetProperty(string key);
		void MessageWrite(GameObject gameObject, string callback, string uidOpponent, string message);
		void ModifyGender(GameObject gameObject, string callback, string genderValue);
		string GetCountryFlagImagePath(string countryCode);
	}
}
