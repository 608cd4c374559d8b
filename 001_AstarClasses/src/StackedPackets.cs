using UnityEngine;

/// <summary>
/// Keeps the big replies that several managers read during a login or a village load: the whole
/// inventory, and the village avatar and village data of the player's own village and of the
/// friend's village being visited. A kept reply is handed out only once its data has arrived.
/// </summary>
public class StackedPackets : MonoBehaviour
{
	static StackedPackets s_Instance = null;
	public static StackedPackets instance
	{
		get { return s_Instance; }
	}

	ServerReply allInventory_ = null;
	ServerReply myVillageAvatar_ = null;
	ServerReply myVillageDataList_ = null;
	ServerReply friendVillageAvatar_ = null;
	ServerReply friendVillageDataList_ = null;

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public ServerReply AllInventory
	{
		get { return Arrived_(allInventory_); }
	}

	public ServerReply MyVillageAvatar
	{
		get { return Arrived_(myVillageAvatar_); }
	}

	public ServerReply MyVillageDataList
	{
		get { return Arrived_(myVillageDataList_); }
	}

	public ServerReply FriendVillageDataList
	{
		get { return Arrived_(friendVillageDataList_); }
	}

	/// <summary>
	/// The first village in the player's village avatar, 0 until it has arrived.
	/// </summary>
	public int MyVid
	{
		get { return FirstVillage_(MyVillageAvatar); }
	}

	public int FriendVid
	{
		get { return FirstVillage_(Arrived_(friendVillageAvatar_)); }
	}

	public ServerReply GetAllInventory()
	{
		allInventory_ = RequestInterface.Req_MyAllInventory();
		return allInventory_;
	}

	public ServerReply GetVillageAvatar(int cid)
	{
		myVillageAvatar_ = RequestInterface.Req_VillageAvatar(cid);
		return myVillageAvatar_;
	}

	public ServerReply GetVillageDataList(int cid, int vid)
	{
		myVillageDataList_ = RequestInterface.Req_VillageDataList(cid, vid);
		return myVillageDataList_;
	}

	public ServerReply GetVillageAvatar_friend(int cid)
	{
		friendVillageAvatar_ = RequestInterface.Req_VillageAvatar(cid);
		return friendVillageAvatar_;
	}

	public ServerReply GetVillageDataList_friend(int cid, int vid)
	{
		friendVillageDataList_ = RequestInterface.Req_VillageDataList(cid, vid);
		return friendVillageDataList_;
	}

	/// <summary>
	/// Forgets every kept reply, for a new login.
	/// </summary>
	public void Reset()
	{
		allInventory_ = null;
		myVillageAvatar_ = null;
		myVillageDataList_ = null;
		friendVillageAvatar_ = null;
		friendVillageDataList_ = null;
	}

	/// <summary>
	/// Forgets the village object lists, so the next village load asks the server again.
	/// </summary>
	public void ResetVillageObjects()
	{
		myVillageDataList_ = null;
		friendVillageDataList_ = null;
	}

	static ServerReply Arrived_(ServerReply reply)
	{
		if (reply == null || reply.packetBundle == null)
			return null;
		return reply;
	}

	static int FirstVillage_(ServerReply reply)
	{
		if (reply == null || reply.packetBundle.village_list == null)
			return 0;
		PacketBundle.village_[] villages = reply.packetBundle.village_list.villages;
		if (villages == null || villages.Length == 0)
			return 0;
		return villages[0].sid;
	}
}
