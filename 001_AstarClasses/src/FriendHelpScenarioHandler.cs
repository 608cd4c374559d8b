/*
 * Plays back a friend's help visit. It spawns a friend avatar next to the main house and asks the
 * server what the friend did. It then walks that avatar to each affected village object, replays
 * the task there and credits the rewards. StartScenario creates the avatar and starts the
 * ScenarioHandling_ coroutine, which handles input blocking, UI hiding, camera switching and
 * cleanup. currentAvatar and avatAccess are shared by these methods and by MakeFriend. Other code
 * reads IsPlaying and calls OnSkip, which stops the coroutine waiting on moves and camera
 * animations while the rewards are still applied.
 */
using UnityEngine;
using System.Collections;

public class FriendHelpScenarioHandler : MonoBehaviour {

	public GameObject FriendAvatPrefab;	
	private GameObject currentAvatar;

	private AvatarDataAccess avatAccess;

	private bool isPlaying_ = false;
	private bool skipped_ = false;

	private GameObject summon_eff;
	private Vector3 avatBackupPos;
	
	/// <summary>
	/// This field is not read anywhere in this class.
	/// </summary>
	private Vector3 avatarInitPos = new Vector3(0.65f, 0.18f, 1.2f);

	private static FriendHelpScenarioHandler s_Instance  = null;

	/// <summary>
	/// Returns null while a scene load is in progress, so callers must null-check it.
	/// </summary>
	public static FriendHelpScenarioHandler instance {
		get {
			if( SceneLoadFunctions.LoadStarted )
				return null;

			return s_Instance;
		}
	}

	// Use this for initialization
	void Start () {
		s_Instance = this;
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	public AvatarDataAccess avatarDataAccess {
		get {
			return avatAccess;
		}
	}

	public bool IsPlaying {
		get {
			return isPlaying_;
		}
	}

	public bool Skipped {
		get {
			return skipped_;
		}
	}

	/// <summary>
	/// Skipping cuts short the avatar walks and the camera waits in the coroutine. It does not end
	/// the per-task replay wait.
	/// </summary>
	public void OnSkip() {
		skipped_ = true;
	}

	/// <summary>
	/// The avatar is dropped half a unit along -x from the house's avatar spot. Its real spot is
	/// saved in avatBackupPos, and the avatar is parked at y=5000 so it stays out of view while its
	/// look loads. The summon effect marks the spot until the coroutine removes it.
	/// </summary>
	public void StartScenario(FriendActList falist) {
		skipped_ = false;
		currentAvatar = (GameObject)(Instantiate(FriendAvatPrefab));
		avatAccess = currentAvatar.GetComponent<AvatarDataAccess>();

		PlaceableObjectHouse poh = BagsInventory.instance.CurrentMainHouse;

		CharacterMoveHandler.instance.Drop( avatAccess.avatarController, poh.AvatarPosition.transform, new Vector3(-0.5f, 0f, 0f));
		avatBackupPos = avatAccess.transform.position;
		avatAccess.transform.position = new Vector3(0f, 5000f, 0f);
		avatAccess.avatarLoader.Load(falist.FriendId);


		summon_eff = EffectBucket.Get_Effect_Summon( avatBackupPos );

		StartCoroutine_Auto(ScenarioHandling_(falist));
	}
	
	/// <summary>
	/// Order matters throughout this coroutine. Input and the menus stay hidden until the friend
	/// avatar is in place and the server reply has arrived. Each wait yields frames until a loader,
	/// an animation, a move or a replay reports that it is done.
	/// </summary>
	IEnumerator ScenarioHandling_(FriendActList falist) {

		int blockid = InputDataManagerReal.instance.OnlyTouchBlockInput();
		isPlaying_ = false;
		
		Debug.LogError("ScenarioHandling SetHide");
		EzTagWidgetPool.instance.HideEverything(true);
		EventBroadCaster.instance.RefMainUI.SetHideMenusRoot( true );
		
		isPlaying_ = true;
		
		CameraMoveHandler FriendScenarioCamMover = PlaceableTouchManager.instance.cameraMoveHandler;
		FriendScenarioCamMover.FocusOnPosition(avatBackupPos);

		// friendact request
		ServerReply reply = RequestInterface.Req_FractAction( falist );
		
		AvatarController ac = CharacterMoveHandler.instance.avatarController;
		PlaceableObject currentDoing = ac.CurrentDoing;
		
		// Clears the player's queued tasks except the one in progress. That task is watched below
		// until it leaves Pending, so the friend's replay does not overlap it.
		ac.ReserveCancelExceptCurrentDoing();
		
		yield return new WaitForSeconds(1.5f);

		while( avatAccess.avatarLoader.IsLoading ) {
			yield return 0;
		}
		// One more frame after the load finishes before the avatar is used.
		yield return 0;

		avatAccess.avatarController.ReturnIdle();	
		
		if(summon_eff != null) {
			Destroy(summon_eff);
		}
		
		// Brings the avatar back from its parking spot to the position saved in StartScenario.
		avatAccess.transform.position = avatBackupPos;
		
		EffectBucket.Effect_TreeCreating(avatAccess.gameObject.transform.position);
		
		yield return 0;	
		
		if(currentDoing != null) {
			while( currentDoing.mode == PlaceableObject.Mode.Pending ) {
				yield return 0;
			}
		}

		while ( reply.packetBundle == null ) {
			yield return 0;
		}

		Debug.LogWarning("Fucking 1");

		avatAccess.avatarController.EventBye();
		avatAccess.avatarCamController.SetCamOn_Replay();
		
		// Input is unblocked here, so the player can skip during the camera move and the replays.
		InputDataManagerReal.instance.UnBlockInput(blockid);
		
		while( avatAccess.avatarCamController.CamAniDoing ) {
			if( skipped_ )
				break;
			yield return 0;
		}
		
		Debug.LogWarning("Fucking 2");

		PacketBundle.fractresults_ faresults = reply.packetBundle.fractresults;
		
		foreach( PacketBundle.fract_ act in faresults.fractions ) {
			// Actions with a type below 1 are skipped, and so are actions whose object is not in
			// the village.
			if( act.type < 1 )
				continue;

			Debug.LogWarning("Find objid : " + act.obj_stat.objid);

			VilObject vo = VillageObjectManager.instance.FindObject( act.obj_stat.objid );
			if( vo == null )
				continue;

			PlaceableObject po = vo.po;
			// The state is read before obj_stat is overwritten by the server's result.
			// OnTaskReplay then receives the state the object had before the friend acted.
			int lastState = vo.obj_stat.cur_st;

			vo.rewards = act.rewards;
			vo.lastRemainHarvest = act.obj_stat.rhv;
			vo.obj_stat = act.obj_stat;

			if( !skipped_ ) {
				avatAccess.avatarController.DoMove( po );
				while( avatAccess.avatarController.IsMoving ) {
					if( skipped_ )
						break;
					yield return 0;
				}
			}

			Debug.LogWarning("Fucking 3");
			
			// Rewards go into the account data even when the scenario was skipped.
			AccountDataStore.accountData.Exp		+= vo.rewards.exp;
			AccountDataStore.accountData.Coin		+= vo.rewards.money;
			AccountDataStore.accountData.Star		+= vo.rewards.star;

			Debug.LogError( "helpReplay reward : exp-" + vo.rewards.exp + " money-" + vo.rewards.money + " star-" + vo.rewards.star + " " + po.Item.FileName );

			po.OnTaskReplay( avatAccess.avatarController, lastState );

			// This wait is not cut short by skipping.
			while( po.mode == PlaceableObject.Mode.Replay ) {
				yield return 0;
			}

			Debug.LogWarning("Fucking 4");
		}

		// When skipped, the bye event and the camera-off animation are left out, and the space
		// camera is selected right away.
		if( !skipped_ ) {
			avatAccess.avatarController.EventBye();
			avatAccess.avatarCamController.SetCamOff_Replay();

			while( avatAccess.avatarCamController.CamAniDoing ) {
				yield return 0;
			}
		}
		GlobalCameraReference.instance.SelectCamera( GlobalCameraReference.instance.SpaceCamera );
		Debug.LogWarning("Fucking 5");

		Destroy(currentAvatar);
		
		isPlaying_ = false;

		EventBroadCaster.instance.RefMainUI.SetHideMenusRoot( false );
		
		// The player's own avatar parts are reloaded, and the code waits one extra frame after
		// loading before the idle broadcast.
		CharacterMoveHandler.instance.avatarDataAccess.avatarObject.RefreshParts(true);
		while( CharacterMoveHandler.instance.avatarDataAccess.avatarObject.Loading ) {
			yield return 0;
		}
		yield return 0;
				
		CharacterMoveHandler.instance.avatarDataAccess.avatarObject.BroadcastMessage("ReturnIdle");

		EzTagWidgetPool.instance.HideEverything(false);
		EventBroadCaster.instance.ClearPanels();

		TodoInventory.instance.CheckProgress( TodoCompleteType.HelpAccept );
	}

	/// <summary>
	/// Works like ScenarioHandling_ but without a server request or rewards. It walks through
	/// falist.FriendActs.oids, sets vo.rewards to null and leaves obj_stat unchanged. None of its
	/// waits check the skip flag.
	/// </summary>
	IEnumerator ScenarioHandling_TEST(FriendActList falist) {
		
		int blockid = InputDataManagerReal.instance.OnlyTouchBlockInput();
		isPlaying_ = false;
		
		EzTagWidgetPool.instance.HideEverything(true);
		EventBroadCaster.instance.RefMainUI.SetHideMenusRoot( true );
		
		isPlaying_ = true;
		
		CameraMoveHandler FriendScenarioCamMover = PlaceableTouchManager.instance.cameraMoveHandler;
		FriendScenarioCamMover.FocusOnPosition(avatBackupPos);
		
		AvatarController ac = CharacterMoveHandler.instance.avatarController;
		PlaceableObject currentDoing = ac.CurrentDoing;
		
		ac.ReserveCancelExceptCurrentDoing();
		
		yield return new WaitForSeconds(1.5f);
		
		while( avatAccess.avatarLoader.IsLoading ) {
			yield return 0;
		}
		yield return 0;
		
		avatAccess.avatarController.ReturnIdle();	
		
		if(summon_eff != null) {
			Destroy(summon_eff);
		}
		
		avatAccess.transform.position = avatBackupPos;
		
		EffectBucket.Effect_TreeCreating(avatAccess.gameObject.transform.position);
		
		yield return 0;	
		
		if(currentDoing != null) {
			while( currentDoing.mode == PlaceableObject.Mode.Pending ) {
				yield return 0;
			}
		}

		avatAccess.avatarController.EventBye();
		avatAccess.avatarCamController.SetCamOn_Replay();

		InputDataManagerReal.instance.UnBlockInput(blockid);
		
		while( avatAccess.avatarCamController.CamAniDoing ) {
			yield return 0;
		}

		Debug.LogWarning("Fucking 2");
		
		foreach( string oid in falist.FriendActs.oids ) {
			VilObject vo = VillageObjectManager.instance.FindObject( oid );
			if( vo == null )
				continue;
			
			PlaceableObject po = vo.po;
			int lastState = vo.obj_stat.cur_st;

			vo.rewards = null;
			vo.lastRemainHarvest = vo.obj_stat.rhv;

			avatAccess.avatarController.DoMove( po );
			while( avatAccess.avatarController.IsMoving ) {
				yield return 0;
			}

			Debug.LogWarning("Fucking 3");
			
			po.OnTaskReplay( avatAccess.avatarController, lastState );

			while( po.mode == PlaceableObject.Mode.Replay ) {
				yield return 0;
			}

			Debug.LogWarning("Fucking 4");
		}
		
		avatAccess.avatarController.EventBye();
		avatAccess.avatarCamController.SetCamOff_Replay();

		while( avatAccess.avatarCamController.CamAniDoing ) {
			yield return 0;
		}

		GlobalCameraReference.instance.SelectCamera( GlobalCameraReference.instance.SpaceCamera );

		Debug.LogWarning("Fucking 5");

		Destroy(currentAvatar);
		
		isPlaying_ = false;

		EventBroadCaster.instance.RefMainUI.SetHideMenusRoot( false );

		EzTagWidgetPool.instance.HideEverything(false);
		EventBroadCaster.instance.ClearPanels();
		
		TodoInventory.instance.CheckProgress( TodoCompleteType.HelpAccept );
	}

	/// <summary>
	/// Creates a friend avatar at the origin and starts loading the given friend's look, with no
	/// scenario. It replaces currentAvatar and avatAccess, which StartFriendRandomPattern then
	/// uses.
	/// </summary>
	public AvatarDataAccess MakeFriend(int friendid) {
		currentAvatar = (GameObject)(Instantiate(FriendAvatPrefab));
		avatAccess = currentAvatar.GetComponent<AvatarDataAccess>();
		
		avatAccess.avatarLoader.Load(friendid);

		currentAvatar.transform.position = Vector3.zero;

		return avatAccess;
	}

	public void StartFriendRandomPattern() {
		avatAccess.avatarRandomPattern.StartRandom();
	}

}
