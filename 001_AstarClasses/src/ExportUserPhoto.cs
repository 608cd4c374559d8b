/*
 * Resolves a photo key for an external id. It checks the hub friend map first. If that finds
 * nothing and Facebook is connected, it checks the Facebook friend map, and otherwise falls back
 * to the "[NOTHING]" marker. Each lookup stores its result in the shared static sPhotoUrl and sets
 * bSearchingPhotoUrl for other code to read.
 */
using UnityEngine;

public class ExportUserPhoto  
{
	public static bool bSearchingPhotoUrl = false;
	public static CommunityManager.account_title friendtitle;
	private static bool bIsSearching = false;
	public static string sPhotoUrl = string.Empty;

	public static string GetUserPhotoImage(string Extid)
	{
		string photoUrl = string.Empty;
		
		// An id of "0" skips both lookups and goes straight to the fallback marker.
		if (Extid != "0")
		{
			photoUrl = SearchingPhotoKey_Hub (Extid);			
			
			if (photoUrl == string.Empty)
			{
				if (SnsManager.SnsFacebookIsConnected ())
					photoUrl = SearchingPhotoKey_Facebook(Extid);				
			}
			
		}
		
		if (photoUrl == string.Empty)
		{
			photoUrl = "[NOTHING]";
		}
		// The flag is set even when the result is only the fallback marker.
		bSearchingPhotoUrl = true;
		sPhotoUrl = photoUrl;
		
		return sPhotoUrl;
	}

	public static string GetFriendPhotoImage(CommunityManager.account_title acc)
	{
		string photoUrl = string.Empty;

		if(acc.extid != "0")
		{
			photoUrl = SearchingPhotoKey_Hub (acc.extid);

			if(photoUrl == string.Empty)
			{
				if(SnsManager.SnsFacebookIsConnected())
				{
					photoUrl = SearchingPhotoKey_Facebook(acc.extid);
				}
			}
		}

		if(photoUrl == string.Empty)
		{
			photoUrl = "[NOTHING]";
			
			// One specific account name gets its own name as the key instead of the fallback
			// marker.
			if(acc.account == "Ahri")
			{
				photoUrl = "Ahri";
			}
		}

		bSearchingPhotoUrl = true;
		sPhotoUrl = photoUrl;

		return sPhotoUrl;
	}

	private static string SearchingPhotoKey_Hub(string Extid)
	{
		int hubfriends = GalrarexHub.HubGetUserFriendNumbers();

		string result = string.Empty;

		Debug.Log("Searchin Photo Key Hub +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");

		// With no hub friends the map is never consulted, so the result stays empty.
		if (hubfriends < 1)
		{
			Debug.Log ("Empty Hub User Friend UserID");	
			return result;
		}

		CommunityManager manager = CommunityManager.instance;

		if(manager.account_hubfriends_map.ContainsKey(Extid))
		{			
			result = manager.account_hubfriends_map[Extid];
		}
		return result;
	}
	
	private static string SearchingPhotoKey_Facebook(string Extid)
	{
		int facebookfriends = SnsManager.SnsFacebookGetUserFriendNumbers();
		
		string result = string.Empty;

		if (CommunityManager.instance.sArrayFacebookUserFriendUserId.Length == 0) 
		{
			Debug.Log ("Empty Facebook User Friend UserID");

			// If the friend list has not been fetched, this call only starts the fetch and returns
			// empty without checking the map.
			if(!CommunityManager.instance.bSuccessFacebookFri_List)
			{
				CommunityManager.instance.GetFacebookFriend_list();
				return result;
			}

			CommunityManager manager = CommunityManager.instance;
			
			if(manager.account_facebookfriends_map.ContainsKey(Extid))
			{
				result = manager.account_facebookfriends_map[Extid];
			}
			
			return result;
		}


		Debug.Log("Searchin Photo Key Facebook +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
		
		CommunityManager manager1 = CommunityManager.instance;
		
		if(manager1.account_facebookfriends_map.ContainsKey(Extid))
		{			
			result = manager1.account_facebookfriends_map[Extid];
		}

		return result;
	}
}
