/*
 * Fills one friend list entry from an account_title. It binds the account to the entry's buttons,
 * sets the labels and the online and help badges, and picks a photo source. Refresh decides the
 * source and raises bSearchingPhotoUrl. DownloadUserPhoto_ starts on the first enable, waits for
 * that flag, and then shows one of these: a cached texture, a bundled texture, nothing, or a
 * downloaded image, which it also adds to the shared cache keyed by cid. Badges are toggled by
 * moving their objects between the SceneLayerEtcMask Masked and Index layers.
 */
using UnityEngine;
using System.Collections;

public class FriendItemController : MonoBehaviour 
{
	#region Member Fields
	public	UIImageLabel	userPhoto;
	public	UIButton		mainBtn;
	public	UIRadioBtn		addBtn;
	public	UIButton		delBtn;
	public	UIButton		MoreFriendBtn;
	public	UIButton		AllFriendBtn;
	public	UIButton		wishlistBtn;
	public	UIButton		messageBtn;
	public	SpriteText		Label_level;
	public	SpriteText		Label_raplevel;		
	public	SpriteText		Label_avatName;
	public	GameObject		Img_onoff;
	public	GameObject		Img_IsHelp;
	#endregion

	#region Local Values
	/// <summary>
	/// Set when the photo step ends by any path; after that, OnEnable no longer starts the
	/// coroutine.
	/// </summary>
	private	bool			isLoaded										= false;			// Loaded?
	/// <summary>
	/// Raised by Refresh once the photo source is known; the download coroutine waits on it.
	/// </summary>
	private	bool			bSearchingPhotoUrl								= false;
	private	int				iCid											= 0;
	private	bool			bIsSearching									= false;			// now Find Url Get ?
	/// <summary>
	/// True when the cid already has a texture in the shared cache, so the coroutine reuses it
	/// instead of downloading.
	/// </summary>
	private	bool			bIsCaching										= false;			// now Find Texture Cache?
	/// <summary>
	/// An empty value means no photo; the special account name stored here selects a bundled
	/// texture instead of a URL.
	/// </summary>
	private	string			sPhotoUrl										= string.Empty;		// Photo Url
	#endregion
	#region Monobehaviour Methods
	public void SetAccount(CommunityManager.account_title acc)
	{
		Refresh(acc);
	}
	
	public void SetAccounts(CommunityManager.account_title[] accs)
	{
		Refresh_(accs);
	}

	public void SetDelegate_main(EZValueChangedDelegate del)
	{
		if (mainBtn != null)
			mainBtn.SetValueChangedDelegate(del);
	}

	public void SetDelegate_add(EZValueChangedDelegate del)
	{
		if (addBtn != null)
			addBtn.SetValueChangedDelegate(del);
	}

	public void SetDelegate_add(EZValueChangedDelegate del, bool flag)
	{
		if (addBtn != null)
		{
			addBtn.SetValueChangedDelegate(del);
			// Unlike the other setters, this also writes Value.
			addBtn.Value = flag;
		}
	}

	public void SetDelegate_del(EZValueChangedDelegate del)
	{
		if (delBtn != null)
			delBtn.SetValueChangedDelegate(del);
	}


	public void SetDelegate_wishlist(EZValueChangedDelegate del)
	{
		if (wishlistBtn != null)
			wishlistBtn.SetValueChangedDelegate(del);
	}

	public void SetDelegate_message(EZValueChangedDelegate del)
	{
		if (messageBtn != null)
			messageBtn.SetValueChangedDelegate(del);        
	}

	public void SetDelegate_more(EZValueChangedDelegate del)
	{
		if (MoreFriendBtn != null)
			MoreFriendBtn.SetValueChangedDelegate(del);        
	}

	public void SetDelegate_allfriend(EZValueChangedDelegate del)
	{
		if (AllFriendBtn != null)
			AllFriendBtn.SetValueChangedDelegate(del);        
	}

	/// <summary>
	/// Set Help Flag
	/// </summary>
	public void SetIsHelp(CommunityManager.account_title acc)
	{
		if (Img_IsHelp != null)
		{
			// The badge follows the bd field of CommunityManager's stored entry for this cid, not
			// the passed acc; a bd of 0 puts it on the Masked layer.
			if (CommunityManager.instance.RefAccountTitle(acc.cid).bd == 0)
				Img_IsHelp.layer = SceneLayerEtcMask.Masked;
			else
				Img_IsHelp.layer = SceneLayerEtcMask.Index;
		}
	}

	void OnEnable()
	{
		if (isLoaded == true)
			return;

		// The coroutine waits for Refresh, so Refresh may be called before or after the object is
		// enabled.
		StartCoroutine("DownloadUserPhoto_");
		
	}
	#endregion
	#region Refresh
	public void Refresh(CommunityManager.account_title acc)
	{
		if (mainBtn != null)
			mainBtn.Data		= acc;

		if (addBtn != null)
			addBtn.Data			= acc;

		if (delBtn != null)
			delBtn.Data			= acc;

		if (wishlistBtn != null)
			wishlistBtn.Data	= acc;

		if (messageBtn != null)
			messageBtn.Data	= acc;        

		if(Label_raplevel != null)
			Label_raplevel.Text		= "" + AccountDataStore.accountData.CalcSocialLevel(CommunityManager.instance.RefAccountTitle(acc.cid).rapexp);

		if(Label_level != null)
			Label_level.Text		= "LV : " + acc.level;

		if(Label_avatName != null)
			Label_avatName.Text		= "ID : "+acc.account;

		if (Img_onoff != null)
		{
			if( acc.on == 0)
				Img_onoff.layer = SceneLayerEtcMask.Masked;
			else
				Img_onoff.layer = SceneLayerEtcMask.Index;		
		}
		
		SetIsHelp(acc);                

		#region Search.. PhotoKey for User CID
		string sTempPhotoKey = string.Empty;
		iCid = acc.cid;
		// A cached texture ends the search early; sPhotoUrl keeps its old value because the
		// coroutine takes the cached branch first.
		if (CommunityManager.instance.Texture_hubfriends_Map.ContainsKey(iCid) == true){
			bIsCaching = true;
			bSearchingPhotoUrl = true;
			return ;	
		}

		// Extid가 0이면 PhotoKey 찾을 필요가 없음.
		if (acc.extid != "0") 
		{			
			sTempPhotoKey = SearchingPhotoKey_Hub(acc.extid);
			// 혹시라도 Hub에서 못 찾았다 하면 Facebook에서 찾기.
			if (sTempPhotoKey == string.Empty && SnsManager.SnsFacebookIsConnected() == true)
				sTempPhotoKey = SearchingPhotoKey_Facebook(acc.extid);
		}

		// When no key was found, only the one special account name gets the bundled-photo marker;
		// every other account keeps an empty key and shows no photo.
		if (sTempPhotoKey == string.Empty)
		{
			sTempPhotoKey = string.Empty;
			if(acc.account == "Ahri")
				sTempPhotoKey = "Ahri";
		}

		// Whatever key was found is used directly as the download URL.
		sPhotoUrl				= sTempPhotoKey;
		bSearchingPhotoUrl		= true;
		#endregion

		Debug.Log("[Unity] Name = "+ acc.account+"  EXTID = "+ acc.extid);
		
	}
	
	public void Refresh_(CommunityManager.account_title[] accs)
	{
		if (MoreFriendBtn != null)
			MoreFriendBtn.Data		= accs;

		if (AllFriendBtn != null)
			AllFriendBtn.Data		= accs;
	}
	#endregion
	#region Download User Photo
	public IEnumerator DownloadUserPhoto_()
	{
		while (!bSearchingPhotoUrl)
			yield return 0;

		// Cache가 존재할 경우.
		if (bIsCaching)
		{
			// Every path that sets a photo applies the same 1.28 texture scale on both axes.
			Vector2 vecSizer = new Vector2(1.28f, 1.28f);
			userPhoto.renderer.material.mainTextureScale = vecSizer; 
			userPhoto.renderer.material.mainTexture = CommunityManager.instance.Texture_hubfriends_Map[iCid];
			isLoaded = true;
			yield break;
		}

		if (sPhotoUrl == string.Empty)
		{
			isLoaded = true;
			yield break;
		}

		if (sPhotoUrl == "Ahri")
		{
			Vector2 vecSizer = new Vector2(1.28f, 1.28f);
			userPhoto.renderer.material.mainTextureScale = vecSizer;        
			userPhoto.renderer.material.mainTexture = (Texture2D)ResourcesBundle.Load("Texture/Ahri", typeof(Texture2D));
			isLoaded = true;
			yield break;
		}

		WWW	wwwPhotoURL = new WWW(sPhotoUrl);

		// Loops while the request is unfinished or has an error; on error it disposes the request
		// and restarts it with the same URL, so a URL that always fails is retried every frame.
		while (!wwwPhotoURL.isDone || wwwPhotoURL.error != null)
		{
			yield return 0;

			// 만약 에러 발생시, 다시 다운로드
			if (wwwPhotoURL.error != null)
			{
				wwwPhotoURL.Dispose();
				wwwPhotoURL = null;
				wwwPhotoURL = new WWW(sPhotoUrl);
			}
		} 

		Debug.Log("Complete Downloaded User Photo : " + iCid);     		

		Vector2 vecSizer1 = new Vector2(1.28f, 1.28f);
		userPhoto.renderer.material.mainTextureScale = vecSizer1;

		userPhoto.renderer.material.mainTexture = wwwPhotoURL.texture;
		// Caching by cid lets later Refresh calls for this friend skip both the search and the
		// download.
		CommunityManager.instance.Texture_hubfriends_Map.Add(iCid, wwwPhotoURL.texture);

		wwwPhotoURL.Dispose();

		isLoaded = true;
	}

	/// <summary>
	/// Searching the PhotoKey using Hub.
	/// </summary>
	/// <param name="Extid">EXTID</param>
	private string SearchingPhotoKey_Hub(string Extid)
	{		
		int iCounter				= 0;
		// The hub friend count only gates the lookup: below 1 the method returns empty, and
		// otherwise the key comes from account_hubfriends_map by extid.
		int iSearchingUserCount		= GalrarexHub.HubGetUserFriendNumbers();
		bool bIsSuccess				= false;
		string sTempPhotoKey		= string.Empty;

		Debug.Log("Searchin Photo Key Hub +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");

		if (iSearchingUserCount < 1)
		{
			Debug.Log("Empty Hub User Friend UserID");
			return sTempPhotoKey;
		}


		if (CommunityManager.instance.account_hubfriends_map.ContainsKey(Extid))
		{
			sTempPhotoKey = CommunityManager.instance.account_hubfriends_map[Extid];
		}

		return sTempPhotoKey;
	}

	/// <summary>
	/// Searching the PhotoKey using Facebook.
	/// </summary>
	/// <param name="Extid">EXTID</param>
	private string SearchingPhotoKey_Facebook(string Extid)
	{
		int iCounter				= 1;
		int iSearchingUserCount		= SnsManager.SnsFacebookGetUserFriendNumbers();
		bool bIsSuccess				= false;
		string sTempPhotoKey		= string.Empty;

		// With fewer than two stored Facebook ids, an unfetched friend list triggers a fetch and
		// returns empty, so this refresh gets no photo; otherwise the map is still checked.
		if (CommunityManager.instance.sArrayFacebookUserFriendUserId.Length < 2)
		{
			Debug.Log("Empty Facebook User Friend UserID");
			if (CommunityManager.instance.bSuccessFacebookFri_List == false)
			{
				CommunityManager.instance.GetFacebookFriend_list();
				return sTempPhotoKey;
			}

			if (CommunityManager.instance.account_facebookfriends_map.ContainsKey(Extid))
			{
				sTempPhotoKey = CommunityManager.instance.account_facebookfriends_map[Extid];
			}
			return sTempPhotoKey;
		}

		Debug.Log("Facebook User Friends Numbers = " + iSearchingUserCount);
		Debug.Log("Searchin Photo Key Facebook +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");

		// A missing extid leaves the key empty.
		if (CommunityManager.instance.account_facebookfriends_map.ContainsKey(Extid))
		{
			sTempPhotoKey = CommunityManager.instance.account_facebookfriends_map[Extid];
		}
		return sTempPhotoKey;
	}

	/// <summary>
	/// Clears the photo texture.
	/// </summary>
	public void ClearTexture2D()
	{
		// Only the material's texture is cleared; isLoaded stays true, so enabling again does not
		// reload the photo.
		userPhoto.renderer.material.mainTexture = null;
	}
	#endregion
}
