/*
 * Holds the rest of the main screen callbacks: friend-village ad mode, the event web view, and
 * shortcuts that jump into the market for food, stars or gold sewing. It also hides the UI camera,
 * shows the friend title and friend-request mark, resets state on logout and handles the building
 * drop panel. The star and gold sewing shortcuts check village, redesign and friend-help state
 * first, then close or clear whatever is open so that OnClick_Market's open-page guard passes. The
 * web view is built once and reused with the Url that OnApplicationPause stores.
 */
using UnityEngine;
using System.Collections;

public partial class VillageMainUICallbacks : MonoBehaviour
{
    private void WorldMap()
    {
    }

    /// <summary>
    /// Turns friend-village ad mode off before reloading the player's own village.
    /// </summary>
    private void OnClick_MyVillage()
    {
        DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);

        SceneLoader.instance.MyVillageReload();
    }

    /// <summary>
    /// Acts only after village initialization has finished and only while visiting a friend. With
    /// the friend drop panel open, friend-village ad mode is turned off and adMoPubSwitchLock is
    /// set. Otherwise the lock is released before the mode is turned on.
    /// </summary>
    public void OnClick_World()
    {
        if (!VillageInitializer.instance.Complete) return;

        if (VillageObjectManager.instance.IsMyVillage)
            return;

        if (subFriendPanelManager.CurrentPanel == subFriendDropPanel)
        {
            DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);
            GalrarexHub.adMoPubSwitchLock = true;
        }
        else
        {
			GalrarexHub.adMoPubSwitchLock = false;
            DRATADEXMopubScript.DeviceMoPubIsFriendVillage(true);
        }
    }

    public void OnClick_Menu()
    {
        RefreshBuildingGridVisualize();
		GeneralIndicatorHandler.instance.CancelHideBar();
    }
	
	//이벤트 웹뷰 부분
    public void OnClick_EventInfo()
    {
        StartCoroutine("OnClick_EventInfo_");
    }


    /// <summary>
    /// On first use it creates the WebViewObject under PreLoader's WebViewRoot, with a callback
    /// that only logs messages sent from page script. Every call leaves friend-village ad mode,
    /// sets a top margin of 50, loads Url and makes the view visible.
    /// </summary>
    IEnumerator OnClick_EventInfo_()
    {
        if (webViewObject == null)
        {
            GameObject webViewObj = new GameObject("WebViewObject");
            webViewObject = webViewObj.AddComponent<WebViewObject>();
            webViewObject.transform.parent = PreLoader.instance.WebViewRoot.transform;
            webViewObject.Init(cb: (msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            });

        }

        if (!VillageObjectManager.instance.IsMyVillage)
            DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);
               
        webViewObject.SetMargins(0, 50 , 0, 0);
        webViewObject.LoadURL(Url);
        webViewObject.SetVisibility(true);

        // On the macOS editor and player and on iOS, an extra script defines window.Unity.call.
        // That function passes a message by adding and removing a temporary iframe whose address
        // starts with unity:.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
                webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
                    "\twindow.Unity = {" +
                    "\t\tcall:function(msg) {" +
                    "\t\t\tvar iframe = document.createElement('IFRAME');" +
                    "\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
                    "\t\t\tdocument.documentElement.appendChild(iframe);" +
                    "\t\t\tiframe.parentNode.removeChild(iframe);" +
                    "\t\t\tiframe = null;" +
                    "\t\t}" +
                    "\t}}, false);");
                break;
        }
		// Added on every platform: once the page loads, each click calls Unity.call('clicked'),
		// which reaches the logging callback above.
		webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
			"\twindow.addEventListener('click', function() {" +
			"\t\tUnity.call('clicked');" +
			"\t}, false);" +
			"}, false);");

            yield break;
      
    }
	





	/// <summary>
	/// Blocked in redesign mode, during friend-help, or when iCurrentOpenMessageType is 1. It opens
	/// the food market through EventBroadCaster's main UI reference, then dismisses the buy-food
	/// popup whether or not the market actually opened.
	/// </summary>
	public void OnClick_GoFood()
	{
		if( EventBroadCaster.instance.RedesignMode )  return;
        if (FriendHelpScenarioHandler.instance.IsPlaying)
            return;
        if (GalrarexHub.iCurrentOpenMessageType == 1)
            return;

		EventBroadCaster.instance.RefMainUI.OpenEvenPage_market(MarketCategory.Food);
		buyFoodPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
	}

	/// <summary>
	/// Toggles the buy-food popup, but only in the player's own village, outside redesign and
	/// outside friend-help.
	/// </summary>
	public void ShowGoFood()
	{
		if( EventBroadCaster.instance.RedesignMode ) return;

		if( EventBroadCaster.instance.RedesignMode ) return;

		if( !VillageObjectManager.instance.IsMyVillage ) return;
        if (FriendHelpScenarioHandler.instance.IsPlaying)
            return;

		if( buyFoodPanelManager.CurrentPanel == buyFoodPanel )
		{
			buyFoodPanelManager.Dismiss( UIPanelManager.MENU_DIRECTION.INSTANT );
		}
		else
		{
			buyFoodPanelManager.BringIn( buyFoodPanel, UIPanelManager.MENU_DIRECTION.INSTANT );
		}

	}

	/// <summary>
	/// False always dismisses the popup, even in redesign mode or in a friend village. True brings
	/// it in only when the same checks as the toggle pass.
	/// </summary>
	public void ShowGoFood( bool b )
	{
		if( !b )
		{
			buyFoodPanelManager.Dismiss( UIPanelManager.MENU_DIRECTION.INSTANT );
			return;
		}

		if( EventBroadCaster.instance.RedesignMode ) return;
		if( !VillageObjectManager.instance.IsMyVillage ) return;
        if (FriendHelpScenarioHandler.instance.IsPlaying)
            return;

		buyFoodPanelManager.BringIn( buyFoodPanel, UIPanelManager.MENU_DIRECTION.INSTANT );
	}

	/// <summary>
	/// If a type-1 message page is open, it is switched to 0 and its text field cleared. An open
	/// market is closed through its MarketUICallbacks so that it can be reopened; otherwise all
	/// pages are cleared. The market then opens on Special with AUTOFOCUS_IID.
	/// </summary>
	public void OnClick_GoBuyStar()
    {
        if (!VillageObjectManager.instance.IsMyVillage) return;
        if (EventBroadCaster.instance.RedesignMode)
			return;
        if (FriendHelpScenarioHandler.instance.IsPlaying)
            return;

        if (GalrarexHub.iCurrentOpenMessageType == 1)
        {
            GalrarexHub.DeviceOpenMessagePage(0);
            GalrarexHub.DeviceClearTextFieldString();
        }
        if (mainPanelManager.CurrentPanel == Market_panel)
        {
            GameObject objM = GameObject.Find("Market_page(Clone)");
            MarketUICallbacks objmUICall = objM.GetComponent<MarketUICallbacks>();
            objmUICall.OnClick_Close();
        }
        else
        {
            ClearAllEzPanels();
        }
        //AutoFocus기능 붙인다
        OnClick_Market(MarketCategory.Special, DRATADEXHubAndroid.AUTOFOCUS_IID);
	}


	/// <summary>
	/// Unlike the star shortcut, it does nothing while the market or a type-1 message is open.
	/// Otherwise it clears pages and opens Special with item id 401.
	/// </summary>
	public void OnClick_GoBuyGoldSewing()
	{
		if( !VillageObjectManager.instance.IsMyVillage ) return;
		if( EventBroadCaster.instance.RedesignMode ) return;
		if (FriendHelpScenarioHandler.instance.IsPlaying)
            return;

		if( mainPanelManager.CurrentPanel == Market_panel ) return;
        if (GalrarexHub.iCurrentOpenMessageType == 1)
            return;


		ClearAllEzPanels();
		OnClick_Market( MarketCategory.Special, 401 );
	}

	/// <summary>
	/// Last value given to SetHide. Repeating the same value does nothing; hiding deactivates the
	/// UI camera object and all its children, and showing reactivates them.
	/// </summary>
	bool hideFlag = false;
	public void SetHide(bool b)
	{
		if( b == hideFlag ) return;
		Camera ui = GlobalCameraReference.instance.UICamera;
		if( b )
		{
			ui.gameObject.SetActiveRecursively(false);
		}
		else
		{
			ui.gameObject.SetActiveRecursively(true);
		}
		hideFlag = b;
	}

    /// <summary>
    /// Fills the friend title texts from ExportUserPhoto.friendtitle and does nothing if that is
    /// null. Account names longer than 8 characters are cut to 8 followed by "...", so a
    /// 10-character name shows its first 8 characters plus "...". Both level texts show the same
    /// level.
    /// </summary>
    void FriendData()
    {
        if (ExportUserPhoto.friendtitle == null) return;

        if (ExportUserPhoto.friendtitle.account.Length > 8)
        {
            friendid.Text = ExportUserPhoto.friendtitle.account.Remove(8) + "...";
        }
        else
            friendid.Text = ExportUserPhoto.friendtitle.account;

        friendlv.Text = "" + ExportUserPhoto.friendtitle.level;
        friendlvshw.Text = "" + ExportUserPhoto.friendtitle.level;

    }

    //결과 있을때 초기화를 하는 것이 아닌 결과 표시될때 초기화를 하게 바꾼다.
    void OnDisplayFriendRequest()
    {
        // Hides the mark first, then shows it if any account title has follow equal to 1, stopping
        // at the first match. An empty list leaves the mark hidden.
        CommunityManager.account_title[] title = CommunityManager.instance.AccountTitleList;
        EventBroadCaster.instance.DisplayFriendRequestMark(false);
        foreach (CommunityManager.account_title t in title)
            if (t.follow == 1)
            {
                EventBroadCaster.instance.DisplayFriendRequestMark(true);
                break;
            }
    }

    /// <summary>
    /// Shows the loading blocker and resets the debug experience fields. It restores default hair,
    /// face and body for both genders, clears hats and accessories, and deselects the avatar. It
    /// then clears and unlocks input and sets EzPageLoader.skipCloseCleanup before loading
    /// Scene_Base.
    /// </summary>
    public void OnClick_Logout()
    {
        Debug.Log("[Unity] OnClick_Logout");
        ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);
        AccountDataStore.accountData.dbg_exp = -1;
        AccountDataStore.accountData.dbg_lastexp = -1;
        AccountDataStore.accountData.dbg_exp_max = 0;

        AvatarDataStore.SetAvatar_hair(Gender.Male, 7001, 1);
        AvatarDataStore.SetAvatar_face(Gender.Male, 7017, 1);
        AvatarDataStore.SetAvatar_body(Gender.Male, 7049);
        
        
        AvatarDataStore.SetAvatar_hair(Gender.Female, 7009, 1);
        AvatarDataStore.SetAvatar_face(Gender.Female, 7025, 1);
        AvatarDataStore.SetAvatar_body(Gender.Female, 7058);
        
        AvatarDataStore.SetAvatar_hat(Gender.Male, 0);
        AvatarDataStore.SetAvatar_acc1(Gender.Male, 0);
        AvatarDataStore.SetAvatar_acc2(Gender.Male, 0);
        
        
        AvatarDataStore.SetAvatar_hat(Gender.Female, 0);
        AvatarDataStore.SetAvatar_acc1(Gender.Female, 0);
        AvatarDataStore.SetAvatar_acc2(Gender.Female, 0);
        
        AvatarDataStore.DelectedSelectAvatar();
        InputDataManagerReal.instance.ClearAll();
        InputDataManagerReal.instance.IsLocked = false;
        EzPageLoader.skipCloseCleanup = true;
        SceneLoadFunctions.instance.LoadLevel("Scene_Base");
    }



    public void OnClick_BuildingObject()
    {
        StartCoroutine("OnClick_BuildingObject_");
    }

    /// <summary>
    /// If the resizing drop panel is already current, it is dismissed and brought in again 0.1 s
    /// later, so a repeated click reopens the panel instead of toggling it off.
    /// </summary>
    IEnumerator OnClick_BuildingObject_()
    {
        if (subPanelManager.CurrentPanel == subResizingDropPanel)
        {
            subPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.INSTANT);
            yield return new WaitForSeconds(0.1f);
        }

        subPanelManager.BringIn(subResizingDropPanel, UIPanelManager.MENU_DIRECTION.INSTANT);
        yield break;
    }

    /// <summary>
    /// Both drop panel buttons refresh the building grid. This one dismisses immediately; the next
    /// one uses the manager's normal Dismiss.
    /// </summary>
    public void OnClick_BuildingDropPanelBtn()
    {
        RefreshBuildingGridVisualize();
        subPanelManager.DismissImmediate(UIPanelManager.MENU_DIRECTION.INSTANT);
    }

    public void OnClick_BuildingDropPanelBtn_Dismiss()
    {
        RefreshBuildingGridVisualize();
        subPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.INSTANT);
    }

    public void RefreshBuildingGridVisualize()
    {
        EventBroadCaster.instance.ClosedFuncBuilding();
    }



	/// <summary>
	/// Destroys objects that are still being placed, then starts redesign through EventBroadCaster.
	/// When that succeeds and a page is open, the page is flagged so that it does not bring the
	/// main UI back. The backing field is read, so the setter's pause logic is not involved.
	/// </summary>
	public void Redesign()
	{
		PlaceableObject.DestroyAllCreatingObjects( );
		if( EventBroadCaster.instance.OnRedesign() && somethingOpened__ != null ) somethingOpened__.dontHaveToBringMainUI = true;
	}
}
