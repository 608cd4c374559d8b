/*
 * Runs the startup of the village scene as a coroutine and offers the calls that leave it for
 * another scene. Start registers the instance, then waits frame by frame until DontDestroyRoot
 * exists and has finished patching. If the network is not connected, it logs in with testAccount,
 * connects the managers, fetches inventory, loads village 0 and builds the scene prefab. Otherwise
 * it either refreshes data for PetusVillage or refetches the player's own village. In any other
 * case it waits until both managers report connected and then loads village 0. The reload methods
 * set up the UI and flags before handing off to SceneLoadFunctions.LoadLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour
{
	private static SceneLoader s_Instance = null;

	/// <summary>
	/// Returns null while SceneLoadFunctions.LoadStarted is true, so callers must null-check it
	/// during a scene change. The stored s_Instance itself is left as it is.
	/// </summary>
	public static SceneLoader instance
	{
		get
		{
			if (SceneLoadFunctions.LoadStarted == true)
				return null;

			return s_Instance;
		}
	} // End instance

	/// <summary>
	/// Set only on the path that starts without a connection.
	/// </summary>
	private GameObject sceneInstance;
    /// <summary>
    /// Used only when Start finds the network not yet connected.
    /// </summary>
    public string testAccount;
    /// <summary>
    /// An empty name makes the unconnected path end without instantiating a prefab.
    /// </summary>
    public string scenePrefabName = "VillageScene_Prefab";

	IEnumerator Start()
	{
        // Assigned before the first yield so the instance is reachable from the first frame.
        s_Instance = this;

        // yield return 0 resumes on the next frame, so both waits poll once per frame with no
        // timeout.
        while (DontDestroyRoot.Exist == false)
            yield return 0;

        while (DontDestroyRoot.PatchCompleted == false)
            yield return 0;

		if(NetworkHandler.instance.Connected == false)
		{
			NetworkHandler.instance.ConnectLogin(testAccount);

            while (NetworkHandler.instance.Connected == false)
                yield return 0;

			CommunityManager.instance.Connect(false);

            // Each request returns a ServerReply whose packetBundle stays null until the answer
            // arrives. The inventories below connect only after this reply has come back.
            ServerReply inven_reply = StackedPackets.instance.GetAllInventory();
            while (inven_reply.packetBundle == null)
                yield return 0;

			Debug.LogError("lfkajsdfkjalsfjlajsdklfjkasjdkfljaksldjfklajsdkfjasdjflajsdlkfjlkasdjfklajsdklfjalkdsjfkasdjflkajsdklfjkdsljfal");
			BagsInventory.instance.Connect(false);
            MagicsInventory.instance.Connect(false);
            ClothesInventory.instance.Connect(false);
            CollectionsInventory.instance.Connect(false);

            VillageObjectManager.instance.Connect(NetworkHandler.instance.CID, false);

            // LoadVillage must wait for the manager to report connected.
            while(VillageObjectManager.instance.Connected == false)
                yield return 0;

            VillageObjectManager.instance.LoadVillage(0);

			MsgManager.instance.SearchMsgItems();
			
			if (scenePrefabName.Length == 0)
				yield break;

			// The path is built as "Village/" plus the name, for example
			// "Village/VillageScene_Prefab", and the prefab is placed at the origin with no
			// rotation.
			sceneInstance = (GameObject)Instantiate((GameObject)ResourcesBundle.Load("Village/" + scenePrefabName, typeof(GameObject)), Vector3.zero, Quaternion.identity);
		}
		else
		{
			if (Application.loadedLevelName == "PetusVillage")
			{
				ServerReply reply = null;

				// Only when no village data is cached does this reset and refetch inventory,
				// avatar and village data. Each request waits for its reply before the next is
				// sent.
				if (StackedPackets.instance.MyVillageDataList == null)
				{
                    StackedPackets.instance.Reset();

                    reply = StackedPackets.instance.GetAllInventory();
                    while (reply.packetBundle == null)
                        yield return 0;

                    reply = StackedPackets.instance.GetVillageAvatar(NetworkHandler.instance.CID);
                    while (reply.packetBundle == null)
                        yield return 0;

                    reply = StackedPackets.instance.GetVillageDataList(NetworkHandler.instance.CID, StackedPackets.instance.MyVid);
                    while (reply.packetBundle == null)
                        yield return 0;

                    BagsInventory.instance.Connect(false);
                    MagicsInventory.instance.Connect(false);
                    ClothesInventory.instance.Connect(false);
                    CollectionsInventory.instance.Connect(false);
				}

                ProgressPanelHandler.instance.OpenProgress("Downloading");
                ProgressPanelHandler.instance.SetCurrentProgressOffset(2.0f, 0.4f);

                CommunityManager.instance.Connect(false);

                VillageObjectManager.instance.Connect(NetworkHandler.instance.CID, false);

                // The device token is sent at most once per run, guarded by
                // ConnectedApplePushNotificationServer. It is sent only when the token is non-null
                // and the first call returned false.
                bool IsNotConnectedApplePushNotificationServer = GalrarexHub.DeviceIsAPNSDeviceToKen();
                string DeviceToken = GalrarexHub.DeviceGetAPNSDeviceToKen();
                if (DeviceToken != null)
                {
                    if (IsNotConnectedApplePushNotificationServer == false)
                    {
                        if (GalrarexHub.ConnectedApplePushNotificationServer == false)
                        {
                            Debug.Log("[Unity] Get Device Token  :" + DeviceToken);
                            RequestInterface.Req_LoginChangeDT(DeviceToken);
                            GalrarexHub.ConnectedApplePushNotificationServer = true;
                        }
                    }
                }

                // The goodbye notification is scheduled once per run. A language string of "0"
                // means none is scheduled, but the flag is still set, so the check is not
                // repeated. "[GameID]" is replaced with the account name.
                if (!GalrarexHub.GoodByeLocalNotification)
                {
                    string goodbye = LanguagePack.Lang.PushString(2);
                    if (goodbye != "0")
                    {
                        goodbye = goodbye.Replace("[GameID]", AccountDataStore.accountData.Name);
                        Debug.Log(goodbye);
                        DRATADEXPushScripts.DeviceGoodByeLocalNotification(goodbye);
                    }
                    GalrarexHub.GoodByeLocalNotification = true;
                }
			}
			else if(VillageObjectManager.instance.ConnectingCid == NetworkHandler.instance.CID)
			{
				Debug.LogError("My Village FUCKKCKDUKVKDJLDKSJDFLKJSKLDJKLSJDKLJSKLDJKLSJDLKJSDKLJSKLDJKLSJDKLSJDLKJSKLDJLSKDJ");
				StackedPackets.instance.ResetVillageObjects();

				Debug.Log("[GetVillageDataList] start : " + Time.realtimeSinceStartup);
                ServerReply reply = StackedPackets.instance.GetVillageDataList(NetworkHandler.instance.CID, StackedPackets.instance.MyVid);
                while (reply.packetBundle == null)
                    yield return 0;
				Debug.Log("[GetVillageDataList] end : " + Time.realtimeSinceStartup);

				Debug.Log("[Manager] start : " + Time.realtimeSinceStartup);
				CommunityManager.instance.Connect(true);
	            VillageObjectManager.instance.Connect(NetworkHandler.instance.CID, true);
				Debug.Log("[Manager] end : " + Time.realtimeSinceStartup);
			}

            // Every connected path ends here, including one where neither branch above ran. In
            // that case nothing here calls Connect, so the wait lasts until the managers have been
            // connected elsewhere.
            while (VillageObjectManager.instance.Connected == false)
                yield return 0;

			while(CommunityManager.instance.Connected == false)
				yield return 0;

			VillageObjectManager.instance.LoadVillage(0);
			VillageInitializer.instance.OnStart();

            if (EzTagWidgetPool.instance != null)
                EzTagWidgetPool.instance.AllClearWidget();
		}
	} // End Start
	
	public void MyVillageReload()
	{
        // Input blocking, the loop sound stop and the loading screen come first, so nothing acts
        // on the village while it is torn down.
        GalrarexHub.BlockBecauseNowLoading = true;
        SoundPoolManager.instance.StopInstantLoop();
        ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);
        ProgressPanelHandler.instance.OpenProgress("Downloading");
        ProgressPanelHandler.instance.SetCurrentProgressOffset(2.0f, 0.4f);

        DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);

        if (CharacterMoveHandler.instance != null)
        {
            AvatarController avatarController = CharacterMoveHandler.instance.avatarController;
            avatarController.ReserveCancel();
        }

        // These flags are set before LoadLevel, so the reloader scene and the page loader can read
        // them on arrival.
        VillageObjectManager.instance.SetFakeMyCid();
		EzPageLoader.skipCloseCleanup = true;			
		PreLoader.instance.ReLoadAllPages = true;
		SceneLoadFunctions.instance.LoadLevel("VillageReloader");		
	} // End MyVillageReload

	public void LoginReload()
	{
		EzPageLoader.skipCloseCleanup = true;
		SceneLoadFunctions.instance.LoadLevel("Login");		
	} // End LoginReload
	
	public void FreindVillageReload(int cid)
	{
		SoundPoolManager.instance.StopInstantLoop();
        ScreenBlocker.instance.SetBlockState(ScreenBlocker.LayerState.Loading);
        ProgressPanelHandler.instance.OpenProgress("Downloading");
        ProgressPanelHandler.instance.SetCurrentProgressOffset(2.0f, 0.4f);

        DRATADEXMopubScript.DeviceMoPubIsHidden(true);

        if (CharacterMoveHandler.instance != null)
        {
            AvatarController avatarController = CharacterMoveHandler.instance.avatarController;
            avatarController.ReserveCancel();
        }

        int value = 0;
        // The target village's manager is connected before the scene changes, so the wait in Start
        // can finish.
        VillageObjectManager.instance.Connect(cid, true);

        // The ad counter cycles through 1, 2, 3. The first call stores 1, and later calls go to 2
        // and then 3. On the fourth call the value 3 % 3 == 0 resets it to 1 and shows the
        // interstitial, but only on the "google.global" market. The ad repeats on the 7th and 10th
        // calls.
        if (PlayerPrefs.HasKey("Count_LoadingTimes"))
        {
            value = PlayerPrefs.GetInt("Count_LoadingTimes");
            if (value % 3 == 0)
            {
                PlayerPrefs.SetInt("Count_LoadingTimes", 1);
                PlayerPrefs.Save();
                if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global"))
                {
                    DRATADEXChartboostScript.chartboost.showInterstitial();
                    Debug.Log("chartboost - showinerstitial");
                }
            }
            else
            {
                PlayerPrefs.SetInt("Count_LoadingTimes", value + 1);
                PlayerPrefs.Save();
            }
        }
        else
        {
            PlayerPrefs.SetInt("Count_LoadingTimes", 1);
            PlayerPrefs.Save();
        }

		EventBroadCaster.instance.ClearPanels();

		EzPageLoader.skipCloseCleanup = true;
		SceneLoadFunctions.instance.LoadLevel("VillageReloader");
	} // End FreindVillageReload

	IEnumerator FreindVillageReload_()
	{
		EventBroadCaster.instance.ClearPanels();
		
		EzPageLoader.skipCloseCleanup = true;
		SceneLoadFunctions.instance.LoadLevel("VillageReloader");
		yield break;
	} // End FreindVillageReload_

	public void Pause()
	{
	} // End Pause
} // End SceneLoader
