/*
 * Plays a paired social animation between the local avatar and a friend's avatar, then shows the
 * server's rapport-experience result in a confirm popup. TriggerFullScene drives the sequence: it
 * sends the request, calls Prepare and then DoDance, polling the inProgress_ flag each frame
 * between stages, and waits for the reply's packetBundle before showing the popup.
 * FuckingCancelAll cuts the animation short but still waits for the same reply and shows the same
 * popup. OnClickOk then writes the result into the account data.
 */
using UnityEngine;

using System.Collections;
using System.Xml.Serialization;
using System;


public class SocialActionManager : MonoBehaviour 
{
	private DatabaseHolder socialActionHolder;

	/// <summary>
	/// Covers the whole TriggerFullScene sequence, while inProgress_ covers only the current
	/// Prepare or DoDance stage and is what the outer coroutine polls.
	/// </summary>
	bool inProgressFullScene_;
	bool inProgress_;

	GameObject mineMotionObject;
	GameObject friendMotionObject;
	AvatarDataAccess mineAccess;
	AvatarDataAccess friendAccess;

	GameObject houseOwnerPosition;
	
	private static SocialActionManager s_Instance=null;

	int mineGender;
	int friendGender;

	/// <summary>
	/// Reply to the latest request, set by TriggerFullScene_ and read by the cancel path and
	/// OnClickOk, so both rely on a sequence having been started.
	/// </summary>
	ServerReply fuckingReply;

	public static SocialActionManager instance
	{
		get
		{
			return s_Instance;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Set in Start rather than Awake, so instance is null until this component's first frame;
		// DontDestroyOnLoad keeps it alive across scene loads.
		s_Instance = this;
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Any gender other than Male selects the female folder; level 0 loads Social_Action_0, which
	/// Prepare uses as the looping idle.
	/// </summary>
	AnimationClip LoadClip_Action(int level, int gender)
	{
		string sGender = string.Empty;
		if( gender == (int)AccountDataGender.Male )
		{
			sGender = "male/";
		}
		else
		{
			sGender = "female/";
		}

		AnimationClip clip = (AnimationClip)ResourcesBundle.Load( "SocialClips/"+sGender+"Social_Action_"+ level, typeof(AnimationClip) );
		return clip;
	}

	AnimationClip LoadClip_Reaction(int level, int gender)
	{
		if( socialActionHolder == null )
		{
			socialActionHolder = GlobalDataStore.instance.GetRapportExp();
		}
		
		string sGender = string.Empty;
		if( gender == (int)AccountDataGender.Male )
		{
			sGender = "male/";
		}
		else
		{
			sGender = "female/";
		}

		string clipTitle = string.Empty;
		// Level 0 keeps the idle clip; any other level is replaced by the Reaction cell of the row
		// for the account's SocialLevel, e.g. level 3 with a Reaction cell of "2" loads
		// Social_Reaction_2. int.Parse throws on a non-numeric cell.
		if( level != 0 )
		{
			level = int.Parse(socialActionHolder.Column(AccountDataStore.accountData.SocialLevel).Cell("Reaction"));
		}
		clipTitle = "Social_Reaction_" + level;

		AnimationClip clip = (AnimationClip)ResourcesBundle.Load( "SocialClips/"+sGender+ clipTitle, typeof(AnimationClip) );
		return clip;
	}

	public bool InProgress
	{
		get
		{
			return inProgress_ || inProgressFullScene_;
		}
	}

	/// <summary>
	/// Handler for the popup's yes button: stores the server's answer as SocialExp, marks the
	/// social level dirty, uses up one remaining social action and schedules HideSocialMark three
	/// seconds later.
	/// </summary>
	void OnClickOk(IUIObject obj)
	{
		AccountDataStore.accountData.SocialExp = fuckingReply.packetBundle.answer.val;
		AccountDataStore.accountData.CallDirty(AccountDataField.DirtyType.SocialLevel);

		AccountDataStore.accountData.RemainSocial -= 1;

		AccountDataStore.accountData.Refresh();

		Invoke("HideSocialMark", 3f);

		GalrarexHub.abMopubLockedBecauseShowingPopup = false;
		DRATADEXMopubScript.DeviceMoPubIsFriendVillage(true);
	}

	void HideSocialMark()
	{
		AccountDataStore.accountData.RemainSocial = 0;
		AccountDataStore.accountData.RapAct = 1;
		AccountDataStore.accountData.Refresh();
	}

	/// <summary>
	/// Does nothing when no sequence is running. StopAllCoroutines halts TriggerFullScene_,
	/// Prepare_ and DoDance_ at whatever point they reached; fff_ is started afterwards, so it
	/// survives.
	/// </summary>
	public void FuckingCancelAll()
	{
		if( InProgress )
		{
			StopAllCoroutines();
			GeneralIndicatorHandler.instance.ReHideBar(3f);
			inProgressFullScene_=false;
			inProgress_ = false;
			StartCoroutine_Auto(fff_());
		}
	}

	IEnumerator fff_()
	{
		// Input stays blocked until the popup is shown and the avatars restored; this key must be
		// handed back to UnBlockInput.
		int key = InputDataManagerReal.instance.BlockInput();

		Debug.LogError("Fucking Social Action CheckProgress");
		// Polls each frame for the reply; if it never arrives, input stays blocked.
		while(fuckingReply.packetBundle == null )
		{
			yield return 0;
		}

		yield return 0;

		DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);
		GalrarexHub.abMopubLockedBecauseShowingPopup = true;
		ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_RapportExp");
		con.SetDelegate_yes( OnClickOk);
		con.BroadcastMessage( "SetTargetExp", fuckingReply.packetBundle);

		if( CommunityManager.instance != null )
		{
			CommunityManager.instance.SetAccountSocialLevel(VillageObjectManager.instance.VillageOwnerCid,fuckingReply.packetBundle.answer.val);
		}

		// Prepare disabled both controllers, so re-enabling them here returns the avatars to
		// normal control.
		mineAccess.avatarController.enabled = true;
		friendAccess.avatarController.enabled = true;
				
		mineAccess.avatarController.ClearAllProcessing();
		friendAccess.avatarController.ClearAllProcessing();
		TodoInventory.instance.CheckProgress( TodoCompleteType.Social_Action );
		// Restarts the background music that TriggerFullScene_ stopped.
		SoundPoolManager.instance.PlayBGM();

		InputDataManagerReal.instance.UnBlockInput(key);
	}

	public void TriggerFullScene( int level )
	{
		// Set before the coroutine starts so InProgress is true from this call on; starting it by
		// name lets StopAllCoroutines stop it.
		inProgressFullScene_=true;
		StartCoroutine("TriggerFullScene_", level );
	}

	public IEnumerator TriggerFullScene_(int level)
	{


		AccountDataStore.accountData.RapAct = 1;
		// The request goes out first, so the server call overlaps the animation and
		// reply.packetBundle is polled afterwards.
		ServerReply reply = RequestInterface.Req_FrvSocialact(level);
		fuckingReply = reply;

		Debug.LogError("Fucking Social Action CheckProgress");
		SoundPoolManager.instance.StopBGM();
		SoundPoolManager.instance.SoundOneShot("UI_Friend");
		// Prepare sets inProgress_ and Prepare_ clears it after one frame plus one second, so this
		// loop waits for both avatars to settle into idle.
		instance.Prepare( CharacterMoveHandler.instance.avatarDataAccess , FriendHelpScenarioHandler.instance.avatarDataAccess, level );
		while( inProgress_ )
		{
			yield return 0;
		}
		// DoDance sets inProgress_ again; this loop waits for both motions and the camera to
		// finish.
		instance.DoDance();
		while( inProgress_ )
		{
			yield return 0;
		}

		while(reply.packetBundle == null )
		{
			yield return 0;
		}

		yield return 0;

		Debug.LogError("Fucking Social Action CheckProgress");

		DRATADEXMopubScript.DeviceMoPubIsFriendVillage(false);
		GalrarexHub.abMopubLockedBecauseShowingPopup = true;
		
		ConfirmController con = ConfirmWidgetManager.instance.ShowConfirm("Confirm_RapportExp");
		con.SetDelegate_yes( OnClickOk);
		Debug.LogError("Fucking Social Action CheckProgress");
		con.BroadcastMessage( "SetTargetExp", reply.packetBundle); 

		mineAccess.avatarController.enabled = true;
		friendAccess.avatarController.enabled = true;

		Debug.LogError("Fucking Social Action CheckProgress");

		mineAccess.avatarController.ClearAllProcessing();
		friendAccess.avatarController.ClearAllProcessing();

		Debug.LogError("Fucking Social Action CheckProgress");

		Debug.LogError("Fucking Social Action CheckProgress");

		TodoInventory.instance.CheckProgress( TodoCompleteType.Social_Action );

		// Cleared only at the end, while the popup may still be open.
		inProgressFullScene_=false;
	}

	public void Prepare( AvatarDataAccess mine, AvatarDataAccess friend, int level )
	{
		inProgress_ = true;

		mineGender = (int)(AvatarDataStore.SelectedAvatar.gender);
		// Friend gender comes from the avatar object's name containing "female"; any other name
		// counts as male.
		friendGender = (friend.avatarObject.AvatarGameObject.name.Contains("female"))?(int)AccountDataGender.Female:(int)AccountDataGender.Male;

		mineAccess = mine;
		friendAccess = friend;

		mine.avatarController.ClearAllProcessing();
		mine.avatarController.enabled = false;
		friend.avatarController.ClearAllProcessing();
		friend.avatarController.enabled = false;
		
		PlaceableObjectHouse ownerPosition = BagsInventory.instance.CurrentMainHouse;
		// Drops the local avatar 0.5 units along negative x from the main house's avatar position;
		// the two avatars are then turned to face right and left toward each other.
		CharacterMoveHandler.instance.Drop( ownerPosition.AvatarPosition.transform, new Vector3(-0.5f,0f,0f) );

		mine.avatarObject.AvatarGameObject.transform.LookAt(mine.avatarObject.AvatarGameObject.transform.position + Vector3.right );
		friend.avatarObject.AvatarGameObject.transform.LookAt(friend.avatarObject.AvatarGameObject.transform.position + Vector3.left );

		mineMotionObject = mine.avatarObject.AvatarGameObject;
		friendMotionObject = friend.avatarObject.AvatarGameObject;

		// Both avatars get the same two clip names: SocialIdle loops and SocialMotion plays once,
		// which DoDance_ relies on.
		mineMotionObject.animation.AddClip( LoadClip_Action(0,mineGender) , "SocialIdle");
		mineMotionObject.animation["SocialIdle"].wrapMode = WrapMode.Loop;
		mineMotionObject.animation.AddClip( LoadClip_Action(level,mineGender) , "SocialMotion");
		mineMotionObject.animation["SocialMotion"].wrapMode = WrapMode.Once;

		friendMotionObject.animation.AddClip( LoadClip_Reaction(0,friendGender) , "SocialIdle");
		friendMotionObject.animation["SocialIdle"].wrapMode = WrapMode.Loop;
		friendMotionObject.animation.AddClip( LoadClip_Reaction(level,friendGender) , "SocialMotion");
		friendMotionObject.animation["SocialMotion"].wrapMode = WrapMode.Once;

		StartCoroutine("Prepare_", level );
	}
	
	IEnumerator Prepare_(int level)
	{
		// The crossfades start one frame after Prepare returns.
		yield return 0;

		friendMotionObject.animation.CrossFade( "SocialIdle", 0.1f );
		mineMotionObject.animation.CrossFade( "SocialIdle", 0.1f );

		// Hides the friend's billboard and switches to the social camera, which DoDance_ later
		// turns off.
		friendAccess.avatarCamController.bilBoardRoot.SetUse(false);
		friendAccess.avatarCamController.SetCamOn_Social();

		yield return new WaitForSeconds(1f);

		inProgress_ = false;
	}

	public void DoDance()
	{
		inProgress_ = true;
		StartCoroutine("DoDance_");
	}

	IEnumerator DoDance_()
	{
		// action
		mineMotionObject.animation.CrossFade( "SocialMotion", 0.1f );
		// The queued idle starts when the motion ends, so each avatar falls back to looping idle
		// by itself.
		mineMotionObject.animation.CrossFadeQueued( "SocialIdle", 0.1f );

		// The friend reacts two seconds after the local avatar's action begins.
		yield return new WaitForSeconds(2f);

		friendMotionObject.animation.CrossFade( "SocialMotion", 0.1f );
		friendMotionObject.animation.CrossFadeQueued( "SocialIdle", 0.1f );

		// Waits for the friend's reaction to end, holds two more seconds, then turns the camera
		// off and waits for its animation before ending the stage.
		while( friendMotionObject.animation.IsPlaying("SocialMotion") )
		{
			yield return 0;
		}

		yield return new WaitForSeconds(2f);


		friendAccess.avatarCamController.SetCamOff_Social();

		while( friendAccess.avatarCamController.CamAniDoing )
		{
			yield return 0;
		}

		inProgress_ = false;
	}
}
