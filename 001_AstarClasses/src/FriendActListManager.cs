using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fetches the friend helps waiting on the loaded village and hands each one to the object it
/// starts on, as soon as that object stands in the village.
/// </summary>
public class FriendActListManager : MonoBehaviour
{
	static FriendActListManager s_Instance = null;
	public static FriendActListManager instance
	{
		get { return s_Instance; }
	}

	bool connected_ = false;
	bool connecting_ = false;
	List<FriendActList> undelivered_ = new List<FriendActList>();

	public bool Connected
	{
		get { return connected_; }
	}

	void Awake()
	{
		s_Instance = this;
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// With reconnect the list is fetched again even when one was fetched already.
	/// </summary>
	public void Connect(bool reconnect)
	{
		if (connecting_)
			return;
		if (connected_ && !reconnect)
			return;
		StartCoroutine_Auto(Connect_());
	}

	IEnumerator Connect_()
	{
		connecting_ = true;
		connected_ = false;
		undelivered_.Clear();

		ServerReply reply = RequestInterface.Req_FractList();
		while (reply.packetBundle == null)
			yield return 0;

		PacketBundle.fractlist_ fractlist = reply.packetBundle.fractlist;
		if (fractlist != null && fractlist.fracts != null)
		{
			foreach (PacketBundle.fracts_ fracts in fractlist.fracts)
			{
				FriendActList falist = new FriendActList(fracts);
				if (falist.StartOid == null)
					continue;
				undelivered_.Add(falist);
			}
		}
		Debug.Log("FriendActListManager Connected : " + undelivered_.Count);

		connecting_ = false;
		connected_ = true;
	}

	void Update()
	{
		if (undelivered_.Count == 0 || VillageObjectManager.instance == null)
			return;

		List<FriendActList> delivered = new List<FriendActList>();
		foreach (FriendActList falist in undelivered_)
		{
			VilObject vo = VillageObjectManager.instance.FindObject(falist.StartOid);
			if (vo == null || vo.po == null)
				continue;
			vo.po.OnFriendActionQueue(falist);
			delivered.Add(falist);
		}
		foreach (FriendActList falist in delivered)
		{
			undelivered_.Remove(falist);
		}
	}
}
