// Stand-in for the game server's account database: only what went over the wire in this run (placed objects by objid, avatars by owner cid), kept so a later reply can echo it; no game rules.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Every reply sent is noted: its obj_stat, the objs of its obj_list and its avatar are kept. An
/// object keeps the state it was last sent with; nothing here advances it. Lookups hand out
/// copies, so a reply can change them freely.
/// </summary>
public static class Records
{
	static readonly object lock_ = new object();
	static readonly Dictionary<string, JsonObject> objects_ = new Dictionary<string, JsonObject>();
	static readonly Dictionary<int, JsonObject> avatars_ = new Dictionary<int, JsonObject>();
	static long lastId_ = 100000000;

	/// <summary>
	/// A new object or obstacle id: digits only, as the client parses them with long.Parse.
	/// </summary>
	public static string NewId()
	{
		return Interlocked.Increment(ref lastId_).ToString(CultureInfo.InvariantCulture);
	}

	public static JsonObject FindObject(string objid)
	{
		if (objid == null)
			return null;
		lock (lock_)
		{
			JsonObject found;
			return objects_.TryGetValue(objid, out found) ? (JsonObject)found.DeepClone() : null;
		}
	}

	public static void ForgetObject(string objid)
	{
		if (objid == null)
			return;
		lock (lock_)
		{
			objects_.Remove(objid);
		}
	}

	public static void MoveObject(string objid, int x, int z, int r)
	{
		lock (lock_)
		{
			JsonObject found;
			if (!objects_.TryGetValue(objid, out found))
				return;
			found["x"] = x;
			found["z"] = z;
			found["r"] = r;
		}
	}

	public static JsonObject FindAvatar(int cid)
	{
		lock (lock_)
		{
			JsonObject found;
			return avatars_.TryGetValue(cid, out found) ? (JsonObject)found.DeepClone() : null;
		}
	}

	public static void Note(JsonObject reply)
	{
		lock (lock_)
		{
			NoteObject(reply["obj_stat"] as JsonObject);
			JsonObject list = reply["obj_list"] as JsonObject;
			JsonArray objs = list != null ? list["objs"] as JsonArray : null;
			if (objs != null)
			{
				foreach (JsonNode obj in objs)
					NoteObject(obj as JsonObject);
			}

			JsonObject avatar = reply["avatar"] as JsonObject;
			int cid;
			if (avatar != null && avatar["ownercid"] is JsonValue && avatar["ownercid"].AsValue().TryGetValue<int>(out cid))
				avatars_[cid] = (JsonObject)avatar.DeepClone();
		}
	}

	static void NoteObject(JsonObject obj)
	{
		if (obj == null || !(obj["objid"] is JsonValue))
			return;
		objects_[obj["objid"].ToString()] = (JsonObject)obj.DeepClone();
	}
}
