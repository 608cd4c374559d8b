/*
 * Builds an avatar on the assigned AvatarObject through AvatarMaker. The avatar data can be given
 * as is, given with the hat cleared, or fetched from the server by cid. Each public entry starts a
 * coroutine that raises IsLoading, polls once per frame until what it needs exists, calls
 * MakeAvatar, and clears the flag once the avatar stops loading. The cid path only fetches and
 * converts the packet, then hands off to Load_, which clears the flag.
 */
using UnityEngine;
using System.Collections;

public class AvatarLoader : MonoBehaviour
{
	public	AvatarObject		avatar;
	public	AvatarController	con;
	private	bool				loading_;

	/// <summary>
	/// True from the start of a load coroutine until its avatar stops reporting Loading.
	/// </summary>
	public bool IsLoading { get { return loading_; } }

	void Start()
	{
	}

	public void Load(AvatarData avatData)
	{
		StartCoroutine_Auto(Load_(avatData));
	}

	public void LoadExceptHat(AvatarData avatData)
	{
		StartCoroutine_Auto(LoadExceptHat_(avatData));
	}

	public void Load(int cid)
	{
		StartCoroutine_Auto(LoadWait_(cid));
	}
     
	//------------------------------------------------------------------------
	// Coroutines.
	//------------------------------------------------------------------------

	private IEnumerator LoadWait_(int cid)
	{
		// Raised before the request, so IsLoading is already true while the server reply is
		// awaited.
		loading_ = true;

		Debug.Log("AvatarLoader LoadWait_ enter : " + Time.realtimeSinceStartup);
		yield return 0;

		ServerReply reply = RequestInterface.Req_Avatar(cid);

		// Polls once per frame with no timeout, so a reply that never comes keeps this coroutine
		// waiting.
		while (reply.packetBundle == null)
		{
			yield return 0;
		}

		Debug.Log("AvatarLoader LoadWait_ packet received : " + Time.realtimeSinceStartup);
		yield return 0;

		PacketBundle pbundle = reply.packetBundle;
		// The packet's sex value is cast to Gender, and the other avatar fields are copied one for
		// one.
		AvatarData avatData = new AvatarData((Gender)pbundle.avatar.sex);

		avatData.name = pbundle.avatar.name;
		avatData.hair = pbundle.avatar.hair;
		avatData.hairOpt = pbundle.avatar.hair_opt;
		avatData.face = pbundle.avatar.face;
		avatData.faceOpt = pbundle.avatar.face_opt;
		avatData.body = pbundle.avatar.body;
		avatData.acc1 = pbundle.avatar.acc1;
		avatData.acc2 = pbundle.avatar.acc2;
		avatData.hat = pbundle.avatar.hat;

		StartCoroutine_Auto(Load_(avatData));
	}

	private IEnumerator Load_(AvatarData avatData)
	{
      	loading_ = true;
		
		Debug.Log("AvatarLoader Load_ enter : " + Time.realtimeSinceStartup);
		yield return 0;

		// The avatar is built only after the persistent root exists, the community connection is
		// up, the avatar object is ready and no scene load holds back the maker.
		while (!DontDestroyRoot.Exist)
			yield return 0;

		while (!CommunityManager.instance.Connected)
			yield return 0;

		while (!avatar.IsReady)
			yield return 0;

		while (AvatarMaker.instance == null)
			yield return 0;

		AvatarMaker.instance.MakeAvatar(avatar, avatData, true);

		// Waiting on avatar.Loading keeps IsLoading true until the avatar reports that it has
		// finished.
		while (avatar.Loading)
			yield return 0;

		Debug.Log("AvatarLoader Load_ leave : " + Time.realtimeSinceStartup);
		yield return 0;

		loading_ = false;
	}

	private IEnumerator LoadExceptHat_(AvatarData avatData)
	{
		loading_ = true;
		
		while (!DontDestroyRoot.Exist)
			yield return 0;

		// Unlike Load_, this path also waits for the texture packer instance to exist.
		while (CharacterTexturePacker.instance == null)
			yield return 0;

		while (!CommunityManager.instance.Connected)
			yield return 0;

		while (!avatar.IsReady)
			yield return 0;

		// A fresh AvatarData is filled instead of editing avatData, so the caller's object keeps
		// its hat value and only the copy gets hat 0.
		AvatarData avatDataExceptHat = new AvatarData(avatData.gender);

		avatDataExceptHat.name = avatData.name;
		avatDataExceptHat.hair = avatData.hair;
		avatDataExceptHat.hairOpt = avatData.hairOpt;
		avatDataExceptHat.face = avatData.face;
		avatDataExceptHat.faceOpt = avatData.faceOpt;
		avatDataExceptHat.body = avatData.body;
		avatDataExceptHat.acc1 = avatData.acc1;
		avatDataExceptHat.acc2 = avatData.acc2;
		avatDataExceptHat.hat = 0;

		while (AvatarMaker.instance == null)
			yield return 0;

		AvatarMaker.instance.MakeAvatar(avatar, avatDataExceptHat, true);

		while (avatar.Loading)
			yield return 0;

		loading_ = false;
	}
}
