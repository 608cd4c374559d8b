using System;
using System.Collections;
using UnityEngine;

public class VillageInitializer : MonoBehaviour
{
	private static VillageInitializer s_Instance = null;

	private bool complete_;

	private bool scanded;

	public MapLoader mapLoader;

	public AvatarLoader avatarLoader;

	public IWidgetHandler FuckingFriendWidget;

	public static VillageInitializer instance
	{
		get
		{
			// Returns null while SceneLoadFunctions.LoadStarted is set, even though the stored
			// instance may still exist.
			return SceneLoadFunctions.LoadStarted ? null : VillageInitializer.s_Instance;
		}
	}

	public bool Complete
	{
		get
		{
			return this.complete_;
		}
	}

	/// <summary>
	/// Each manager is polled until it exists, with no timeout.
	/// </summary>
	private IEnumerator Start()
	{
		Debug.Log("Village initializer start : " + Time.realtimeSinceStartup);
		VillageInitializer.s_Instance = this;
		// Registers first and yields one frame before any other manager is touched.
		yield return 0;

		PlaceableObject.ClearAllPausedList();

		// Just making some managing instances

		SoundPoolManager.instance.SetMusicOn(GlobalOptions.MusicOption);
		SoundPoolManager.instance.SetSoundsOn(GlobalOptions.SoundsOption);
		while (CharacterMoveHandler.instance == null)
		{
			yield return 0;
		}
		while (CharacterTexturePacker.instance == null)
		{
			yield return 0;
		}
		while (EzTagWidgetPool.instance == null)
		{
			yield return 0;
		}
		while (MarketDataList.instance == null)
		{
			yield return 0;
		}
		while (PlaceableDragHandler.instance == null)
		{
			yield return 0;
		}
		while (PlaceableObjectFactory.instance == null)
		{
			yield return 0;
		}
		while (VillageRewardHandler.instance == null)
		{
			yield return 0;
		}
		while (VillageSceneHandler.instance == null)
		{
			yield return 0;
		}
		while (TodoInventory.instance == null)
		{
			yield return 0;
		}
		while (TreasureObjectManager.instance == null)
		{
			yield return 0;
		}
		while (ProgressPanelHandler.instance == null)
		{
			yield return 0;
		}
		Debug.Log("Village Initializer Finished");
		// Now initializers for each manager has been started, waits for main startup scripts completion
	}

	public void OnStart()
	{
		// Started by name so that StopCoroutine with the same name in OpenResourceLoadFailMsg can
		// cancel the sequence wherever it is waiting.
		base.StartCoroutine("OnStart_");
	}

	public void OpenResourceLoadFailMsg()
	{
		base.StopCoroutine("OnStart_");
	}

	private IEnumerator OnStart_()
	{
		// The returned key is kept so the same block can be lifted later with UnBlockInput.
		int blockKey = InputDataManagerReal.instance.OnlyTouchBlockInput();
		this.complete_ = false;

		Debug.Log("Managers connect waiting start : " + Time.realtimeSinceStartup);
		while (!VillageObjectManager.instance.Loaded)
		{
			yield return 0;
		}
		Debug.Log("Managers connect waiting end : " + Time.realtimeSinceStartup);
		ProgressPanelHandler.instance.SetCurrentProgressOffset(2.0f, 0.6f);
		yield return 0;
		PlaceableObject.fuckingMonster = null;

		// All managers are connected, commit their jobs
		Debug.Log("MapLoader waiting start : " + Time.realtimeSinceStartup);
		// The first step goes through the mapLoader field and later steps through
		// MapLoader.instance. Each step reuses the Completed flag and waits on it again, so the
		// loads run strictly one after another.
		mapLoader.LoadMap();
		while (!mapLoader.Completed)
		{
			yield return 0;
		}
		Debug.Log("MapLoader waiting end : " + Time.realtimeSinceStartup);
		Debug.Log("LoadVillageObjects waiting start : " + Time.realtimeSinceStartup);
		MapLoader.instance.LoadVillageObjects();
		while (!MapLoader.instance.Completed)
		{
			yield return 0;
		}
		Debug.Log("LoadVillageObjects waiting end : " + Time.realtimeSinceStartup);
		Debug.Log("LoadObstacles waiting start : " + Time.realtimeSinceStartup);
		// Previously loaded obstacles are cleared before the new load starts.
		MapLoader.instance.ClearLoadedObstacles();
		MapLoader.instance.LoadObstacles();
		while (!MapLoader.instance.Completed)
		{
			yield return 0;
		}
		Debug.Log("LoadObstacles waiting end : " + Time.realtimeSinceStartup);
		Debug.Log("FriendActListManager waiting start : " + Time.realtimeSinceStartup);
		FriendActListManager.instance.Connect(true);
		while (!FriendActListManager.instance.Connected)
		{
			yield return 0;
		}
		Debug.Log("FriendActListManager waiting end : " + Time.realtimeSinceStartup);
		// Now, all server-requested datas are initialized
		// At this point, make actual object instance from those datas

		ProgressPanelHandler.instance.SetCurrentProgressOffset(3.0f, 1.0f);
		// Scene objects are built only after all server data above has arrived.
		MapLoader.instance.VisualizeVillageObjects();
		MapLoader.instance.VisualizeObstacles();
		yield return 0;

		//request todo set
		if (!TodoInventory.instance.Connected)
		{
			// Connects only if not already connected. The loop below waits in either case.
			TodoInventory.instance.Connect(false);
		}
		while (!TodoInventory.instance.Connected)
		{
			yield return 0;
		}
		// Now, main ui instance can exist
		GameObject uiInstance = SizeDependentPageLoader.LoadPage("VillageMainUI");

		// Auto event should done before make monster
		if (VillageObjectManager.instance.IsMyVillage)
		{
			// move to monster makes
			GalrarexHub.IsMyVillage = true;
			// Only in the player's own village: auto-created obstacles and treasures are generated
			// from the last tick values. Only the obstacle check is waited on, not the treasure
			// creation.
			ObstacleAutoCreateManager.instance.Initialize();
			ObstacleAutoCreateManager.instance.CheckAutoCreation(VillageObjectManager.instance.LastAutoObstacleTick);
			TreasureObjectManager.instance.Initialize();
			TreasureObjectManager.instance.MakeTreasureObject(VillageObjectManager.instance.LastAutoTreasureTick);
			while (ObstacleAutoCreateManager.instance.IsChecking)
			{
				yield return 0;
			}
		}
		MapLoader.instance.VisualizeMonster();
		while (MapLoader.instance.MonsterPlacing)
		{
			yield return 0;
		}
		// Having no idea why, but now it should be done to make object positioned correctly

		PlaceableObject.RefreshGridAll();
		PlaceableObject.CheckDisturbArea();
		this.scanded = true;
		VillageSceneHandler.instance.PathScan();

		// Main Avatar makes

		Debug.Log("avatar creation wating start: " + Time.realtimeSinceStartup);
		// Loads the selected avatar and waits for loading to finish plus one more frame before
		// ReturnIdle is called on it.
		avatarLoader.Load(AvatarDataStore.SelectedAvatar);
		while (avatarLoader.IsLoading)
		{
			yield return 0;
		}
		yield return 0;
		Debug.Log("avatar creation wating end: " + Time.realtimeSinceStartup);			
		avatarLoader.con.ReturnIdle();

		// Main avatar init
		PlaceableTouchManager.instance.Initialize();

		if (!VillageObjectManager.instance.IsMyVillage)
		{
			// Friends avatar makes
			Debug.Log("Friend avatar creation wating start: " + Time.realtimeSinceStartup);
			yield return 0;
			// On a friend's village, the owner's avatar is built from the village owner's id and
			// then dropped at the current main house's avatar position.
			AvatarDataAccess avatAccess = FriendHelpScenarioHandler.instance.MakeFriend(VillageObjectManager.instance.VillageOwnerCid);

			while (avatAccess.avatarLoader.IsLoading)
			{
				yield return 0;
			}
			Debug.Log("Friend avatar creation wating end: " + Time.realtimeSinceStartup);
			yield return 0;

			// Friend avatar init

			PlaceableObjectHouse mainHouse = BagsInventory.instance.CurrentMainHouse;
			CharacterMoveHandler.instance.Drop(avatAccess.avatarController, mainHouse.AvatarPosition.transform,Vector3.zero);
			// A second Drop uses the same house position offset by -0.5 on x.
			CharacterMoveHandler.instance.Drop(mainHouse.AvatarPosition.transform,new Vector3( -0.5f, 0,0));

			FuckingFriendWidget = EzTagWidgetPool.instance.GetWidget("StateFriendActionWidget", avatAccess.gameObject);

			avatAccess.avatarController.ReturnIdle();

			Debug.Log("Friend avatar Initialize end: " + Time.realtimeSinceStartup);
			yield return 0;
		}

		AccountDataStore.accountData.Refresh();
		// Both values are reset to -100 at the same time.
		PlaceableObject.lastHelpRemain = PlaceableObject.lastPowderRemain = -100;
		if (GalrarexHub.bIsIdiot)
		{
			// Sorry for idiots

			Debug.Log("Village initializer unload start : " + Time.realtimeSinceStartup);
			// Only when GalrarexHub.bIsIdiot is set: a garbage collection is forced and unused
			// assets are unloaded, and the sequence waits until the unload finishes.
			System.GC.Collect();
			AsyncOperation ao = Resources.UnloadUnusedAssets();
			while (!ao.isDone)
			{
				yield return 0;
			}
			Debug.Log("Village initializer unload end : " + Time.realtimeSinceStartup);
		}

		// Final UI configurations start
		EventBroadCaster.instance.BringSkipPanel();

		GlobalCameraReference.instance.TriggerIntro();

		ProgressPanelHandler.instance.CloseCurrentProgress();
		yield return 0;

		SoundPoolManager.instance.SoundOneShot("UI_Map");
		// Input is unblocked and the loading flag cleared before the intro cutscene ends. The next
		// loop waits for the cutscene started by TriggerIntro.
		InputDataManagerReal.instance.UnBlockInput(blockKey);

		GalrarexHub.BlockBecauseNowLoading = false;

		while (GlobalCameraReference.instance.IsDoingCutscene)
		{
			yield return 0;
		}
		// At this point, all UI stuffs like banners starts movement
		// At the same time, all initializer scenario jobs completed

		CameraMoveHandler cameraMoveHandler = PlaceableTouchManager.instance.cameraMoveHandler;
		// After the cutscene, the camera is centred on the main avatar and the space camera
		// becomes active before the main UI is shown.
		cameraMoveHandler.FocusOnPosition(this.avatarLoader.avatar.transform.position);
		GlobalCameraReference.instance.SelectCamera(GlobalCameraReference.instance.SpaceCamera);
		EventBroadCaster.instance.BringMainUI();
		if (!VillageObjectManager.instance.IsMyVillage)
		{
			FriendHelpScenarioHandler.instance.StartFriendRandomPattern();
		}
		TutorialSequenceManager.instance.Initialize();

		// Main Village
		if (VillageObjectManager.instance.IsMyVillage)
		{
			// The daily bonus runs only if its handler exists in the scene, and then the sequence
			// waits for it to complete.
			if (DailyBonusHandler.instance != null)
			{
				string dayinfo = GalrarexHub.GetDeviceDailyData();
				Debug.Log("Today info : " + dayinfo);
				DailyBonusHandler.instance.Setup(dayinfo);
				while (!DailyBonusHandler.instance.Completed)
				{
					yield return 0;
				}
			}
			TutorialSequenceManager.instance.CheckFromStartTodo();

			TodoInventory.instance.FlushDelayedInfo();
			MsgManager.instance.SearchMsgItems();
			while (!MsgManager.instance.searched)
			{
				yield return 0;
			}
		}
		// FOR Event BTN URL
		ServerReply reply = RequestInterface.Req_GetEventInfo();

		// Polls until the reply's packet bundle is filled in, with no timeout.
		while (reply.packetBundle == null)
		{
			yield return 0;
		}

		string info_url = reply.packetBundle.event_info.url;
		// A non-empty URL has its backslashes stripped and enables the event button by moving it
		// to layer 8. An empty URL logs an error, sets layer 0 and clears the stored URL.
		if (info_url != string.Empty)
		{
			info_url = info_url.Replace("\\", string.Empty);
			Debug.Log("Bring The Event Info URL : " + info_url);
			EventBroadCaster.instance.mainui.webViewBtn.gameObject.layer = 8;
			EventBroadCaster.instance.mainui.Url = info_url;
		}
		else
		{
			Debug.LogError("Event Info URL : NOTHING - " + info_url);
			EventBroadCaster.instance.mainui.webViewBtn.gameObject.layer = 0;
			EventBroadCaster.instance.mainui.Url = string.Empty;
		}

		// FOR TODO
		if (!VillageObjectManager.instance.IsMyVillage)
		{
			TodoInventory.instance.CheckProgress(TodoCompleteType.VisitFriends);
		}
		if (TouchManager.instance != null)
		{
			TouchManager.instance.SetBlock(false);
		}
		// Complete turns true only here, at the end of the whole sequence, and the singleton is
		// registered again.
		this.complete_ = true;
		VillageInitializer.s_Instance = this;
	}

	public void ClearAvatar()
	{
		this.avatarLoader.avatar.ClearAvatar(true);
	}

	public void SetActived(bool b)
	{
		// Overrides Complete directly, independent of the startup sequence.
		this.complete_ = b;
	}
}
