/// <summary>
/// One friend's help waiting on a village, as the server's friend-action list holds it: who
/// helped and the objects helped, the first of which carries the help on screen. Accepting it
/// replays the help (FriendHelpScenarioHandler); cancelling tells the server.
/// </summary>
public class FriendActList
{
	PacketBundle.fracts_ friendActs_;

	public FriendActList(PacketBundle.fracts_ friendActs)
	{
		friendActs_ = friendActs;
	}

	public PacketBundle.fracts_ FriendActs
	{
		get { return friendActs_; }
	}

	public int FriendId
	{
		get { return friendActs_.friendid; }
	}

	public string ExtId
	{
		get { return friendActs_.extid; }
	}

	public string Fname
	{
		get { return friendActs_.fname; }
	}

	/// <summary>
	/// Null when the list names no object.
	/// </summary>
	public string StartOid
	{
		get
		{
			if (friendActs_.oids == null || friendActs_.oids.Length == 0)
				return null;
			return friendActs_.oids[0];
		}
	}

	public void OnCancel()
	{
		RequestInterface.Req_FractCancel(this);
	}
}
