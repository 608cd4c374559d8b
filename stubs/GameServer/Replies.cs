// Stand-in for the game server's PHP scripts (POST /<Protocol>.php): each protocol's reply in PacketBundle's JSON shape, holding the parts the client's handler of that reply reads; no game rules.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

/// <summary>
/// A table of protocol -> reply builder. Values the client sent and reads back are echoed from the
/// request; lists the request says nothing about are empty; where the client needs a number the
/// request does not carry, the plain account below or a fixed neutral answer is used. A request
/// with a non-zero clinfo field also gets the plain account's clinfo. A file
/// <replies>/<Protocol>.json, when there, is sent instead of the built reply.
/// </summary>
public static class Replies
{
	delegate JsonObject Builder(Request req);

	// The plain account: a player who has just started.
	const int PlainLevel = 1;
	const int PlainExp = 0;
	const int PlainStamina = 30;
	const int PlainCoin = 1000;
	const int PlainStar = 10;
	const int PlainStoreSlots = 3;
	const int PlainVillageType = 1;

	static readonly Dictionary<string, Builder> table_ = new Dictionary<string, Builder>
	{
		// session, clock, account
		{ "ReqLoginNew", LoginNew },
		{ "ReqLogin", Login },
		{ "ReqCurTick", req => new JsonObject { ["answer"] = Answer(Now()), ["clinfo"] = Clinfo() } },
		{ "ReqLoginChangeHub", req => Rename(req, req["name"]) },
		{ "ReqLoginChangeName", req => Rename(req, req["new"]) },
		{ "ReqLoginChangeDT", Nothing },
		{ "ReqDataUid", Fixed("""{"answer":{"val":0,"str":""}}""") },
		{ "ReqAccountReset", Fixed("""{"answer":{"val":1,"str":""}}""") },
		{ "ReqAccountDelete", Nothing },
		{ "ReqMyAccountInfo", AccountInfo },
		{ "ReqMyAccountInfo2", AccountInfo },
		{ "ReqMyExternalID", Nothing },
		{ "ReqGetCommonConf", req => new JsonObject { ["config"] = new JsonObject { ["idx"] = req.Int("cfidx", 0), ["data"] = "off,off" } } },
		{ "ReqGetEventInfo", Fixed("""{"event_info":{"url":""}}""") },
		{ "ReqAdReward", Nothing },
		{ "ReqProcPurchase", Fixed("""{"answer":{"val":0,"str":""}}""") },
		{ "ReqProcPurchaseAndroid", Fixed("""{"purchaseandroid":{"tid":"0","val":0}}""") },
		{ "ReqTutorialGet", Nothing },
		{ "ReqTutorialSet", Nothing },
		{ "ReqTutorialComplete", Nothing },

		// avatar and village loading
		{ "ReqAvatar", req => new JsonObject { ["avatar"] = AvatarOf(req.Int("ownercid", req.Int("cid", 0))) } },
		{ "ReqSetAvatar", SetAvatar },
		{ "ReqAvatarChangeHair", req => ChangeAvatar(req, "hair", "hair_opt") },
		{ "ReqAvatarChangeFace", req => ChangeAvatar(req, "face", "face_opt") },
		{ "ReqVillageAvatar", req => new JsonObject { ["village_list"] = Villages(Owner(req)), ["avatar"] = AvatarOf(Owner(req)) } },
		{ "ReqVillageList", req => new JsonObject { ["village_list"] = Villages(Owner(req)) } },
		{ "ReqVillageDataList", req => new JsonObject { ["seed"] = Seed(req), ["obj_list"] = Objects(), ["obslist"] = Obstacles(new JsonArray()) } },
		{ "ReqVillageObjs", req => new JsonObject { ["seed"] = Seed(req), ["obj_list"] = Objects() } },
		{ "ReqObstacleList", req => new JsonObject { ["seed"] = Seed(req), ["obslist"] = Obstacles(new JsonArray()) } },
		{ "ReqFrvInfo", FriendVillageInfo },
		{ "ReqFrvSocialact", Fixed("""{"answer":{"val":0,"str":""}}""") },

		// inventories and the market
		{ "ReqMyAllInventory", AllInventory },
		{ "ReqMyBags", Fixed("""{"bags":{"items":[]}}""") },
		{ "ReqMyClothes", Fixed("""{"clothes":{"items":[]}}""") },
		{ "ReqMyMagics", Fixed("""{"magics":{"items":[]}}""") },
		{ "ReqMyCollections", Fixed("""{"collects":{"cols":[]}}""") },
		{ "ReqWishGet", req => new JsonObject { ["wishlist"] = new JsonObject { ["cid"] = Owner(req), ["list"] = new JsonArray(0, 0, 0, 0, 0) } } },
		{ "ReqWishSet", Nothing },
		{ "ReqUnlockMarketList", Fixed("""{"unlocklist":{"itemids":[]}}""") },
		{ "ReqUnlockMarketItem", Nothing },
		{ "ReqBldResizeList", Fixed("""{"bld_resize_list":{"itemids":[]}}""") },
		{ "ReqBldResizeBuy", Fixed("""{"answer":{"val":1,"str":""}}""") },
		{ "ReqInventoryBuySlot", Fixed("""{"answer":{"val":1,"str":""}}""") },
		{ "ReqBuyItemBag", req => new JsonObject { ["rewards"] = Rewards(req["itemid"]) } },
		{ "ReqBuyItemSpecial", Nothing },
		{ "ReqSellItemBag", req => new JsonObject { ["item"] = new JsonObject { ["id"] = req.Int("itemid", 0), ["ct"] = 0 } } },
		{ "ReqItemBoxUse", req => new JsonObject { ["rewards"] = Rewards(req["itemid"]) } },
		{ "ReqItemFoodUse", req => new JsonObject { ["rewards"] = Rewards(req["itemid"]) } },
		{ "ReqRunMix", Nothing },
		{ "ReqRunCollection", req => new JsonObject { ["collect"] = new JsonObject { ["id"] = req.Int("collectionid", 0), ["col"] = new JsonArray(0, 0, 0, 0, 0), ["tp"] = 0 } } },
		{ "ReqMagicMaterialMix", Fixed("""{"magicmaterialmix":{"mixresult":0,"useditems":[]}}""") },
		{ "ReqRunMagictreeMix", req => new JsonObject { ["rewards"] = Rewards(req["itemid1"]), ["runmagictreemix"] = new JsonObject { ["useditems"] = new JsonArray(), ["deletedobjs"] = new JsonArray() } } },
		{ "ReqDayBonusGet", Fixed("""{"calendar":{"attend":[],"recv":[]}}""") },

		// placed objects, obstacles and treasure
		{ "ReqObjCreate", Create },
		{ "ReqBldCreate", Create },
		{ "ReqDecCreate", Create },
		{ "ReqObjMove", req => new JsonObject { ["obj_stat"] = Placed(req) } },
		{ "ReqObjMoves", MoveMany },
		{ "ReqBldResize", Resize },
		{ "ReqObjHarvest", Acted },
		{ "ReqObjGrow", Acted },
		{ "ReqObjClean", Acted },
		{ "ReqObjRevive", Acted },
		{ "ReqObjHelp", Acted },
		{ "ReqObjInstant", Acted },
		{ "ReqBldWork", Acted },
		{ "ReqBldComplete", Acted },
		{ "ReqDecUse", Acted },
		{ "ReqObjPowder", req => new JsonObject { ["seed"] = Seed(req) } },
		{ "ReqObjDestroy", req => Removed(req, new JsonObject()) },
		{ "ReqSellItemField", req => Removed(req, new JsonObject()) },
		{ "ReqObjToInventory", req => Removed(req, new JsonObject { ["answer"] = Answer(1) }) },
		{ "ReqObstacleAct", ObstacleActed },
		{ "ReqMonsterAct", ObstacleActed },
		{ "ReqMonsterMove", Nothing },
		{ "ReqObstacleAdd", AddObstacles },
		{ "ReqBldCondition", req => new JsonObject { ["bldcond"] = new JsonObject { ["objid"] = req.Str("objid", "0"), ["cond"] = new JsonArray(0, 0, 0, 0) } } },
		{ "ReqTreasureCreate", CreateTreasure },
		{ "ReqTreasureFound", req => new JsonObject { ["rewards"] = Rewards(req["iid"]) } },
		{ "ReqTreasureTrade", req => new JsonObject { ["rewards"] = Rewards(null) } },

		// friends and friend actions
		{ "ReqFriTitles", Fixed("""{"account_titles":{"accounts":[]}}""") },
		{ "ReqFriFollow", Fixed("""{"account_titles":{"accounts":[]}}""") },
		{ "ReqFriRecommend", Fixed("""{"account_titles":{"accounts":[]}}""") },
		{ "ReqFriSearch", Fixed("""{"account_titles":{"accounts":[]}}""") },
		{ "ReqFriExtList", Fixed("""{"account_titles":{"accounts":[]}}""") },
		{ "ReqFriAdd", Nothing },
		{ "ReqFriDelete", Nothing },
		{ "ReqFractList", Fixed("""{"fractlist":{"fracts":[]}}""") },
		{ "ReqFractAction", Fixed("""{"fractresults":{"fractions":[]}}""") },
		{ "ReqFractCancel", Nothing },

		// messages and requests
		{ "ReqMsgList", Fixed("""{"msglist":{"msgs":[]}}""") },
		{ "ReqMsgList2", Fixed("""{"msglist":{"msgs":[]}}""") },
		{ "ReqRequestList", Fixed("""{"reqlist":{"reqs":[]}}""") },
		{ "ReqMsgRecvItem", req => new JsonObject { ["rewards"] = Rewards(req["itemid"]) } },
		{ "ReqMsgRead", Nothing },
		{ "ReqMsgDelete", Nothing },
		{ "ReqMsgSend", Nothing },
		{ "ReqMsgSendGift", Nothing },
		{ "ReqMsgFreeGift", Nothing },
		{ "ReqRequestAccept", Nothing },
		{ "ReqRequestReceive", Nothing },
		{ "ReqRequestSend", Nothing },

		// todos and achievements
		{ "ReqTodoList", Fixed("""{"tdlist":{"todos":[]}}""") },
		{ "ReqTodoStart", req => new JsonObject { ["tdinfo"] = new JsonObject { ["tid"] = Records.NewId(), ["todoid"] = req.Int("todoid", 0) } } },
		{ "ReqTodoProgress", req => new JsonObject { ["tdinfo"] = Todo(req, true) } },
		{ "ReqTodoComplete", req => new JsonObject { ["tdinfo"] = Todo(req, false), ["nexttds"] = new JsonObject { ["todoids"] = new JsonArray() } } },
		{ "ReqTodoUnlock", req => new JsonObject { ["tdinfo"] = Todo(req, false) } },
		{ "ReqAchieveList", Fixed("""{"aclist":{"acs":[]}}""") },
		{ "ReqAchieveComplete", Nothing },
	};

	/// <summary>
	/// The reply text for one request; source says where it came from, for the log.
	/// </summary>
	public static string Reply(Request req, string repliesDir, out string source)
	{
		if (repliesDir != null)
		{
			string path = Path.Combine(repliesDir, req.Protocol + ".json");
			if (File.Exists(path))
			{
				string text = Fill(File.ReadAllText(path), req);
				source = "file " + path;
				NoteText(text);
				return text;
			}
		}

		JsonObject reply;
		Builder builder;
		if (table_.TryGetValue(req.Protocol, out builder))
		{
			reply = builder(req);
			source = "built";
		}
		else
		{
			reply = new JsonObject();
			source = "default (not in the table)";
		}
		string clinfo = req["clinfo"];
		if (!string.IsNullOrEmpty(clinfo) && clinfo != "0" && reply["clinfo"] == null)
			reply["clinfo"] = Clinfo();
		Records.Note(reply);
		return reply.ToJsonString();
	}

	/// <summary>
	/// {name} becomes the request's field of that name (escaped for a JSON string), {tick} the
	/// server tick; any other {word} is left as it is.
	/// </summary>
	static string Fill(string text, Request req)
	{
		return Regex.Replace(text, @"\{([A-Za-z_][A-Za-z0-9_]*)\}", match =>
		{
			string name = match.Groups[1].Value;
			if (req.Has(name))
			{
				string quoted = JsonSerializer.Serialize(req[name]);
				return quoted.Substring(1, quoted.Length - 2);
			}
			if (name == "tick")
				return Now().ToString(CultureInfo.InvariantCulture);
			return match.Value;
		});
	}

	static void NoteText(string text)
	{
		try
		{
			JsonObject reply = JsonNode.Parse(text) as JsonObject;
			if (reply != null)
				Records.Note(reply);
		}
		catch (JsonException)
		{
		}
	}

	/// <summary>
	/// The server clock: whole seconds, as NetworkHandler.Tick counts them.
	/// </summary>
	static int Now()
	{
		return (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	static JsonObject Nothing(Request req)
	{
		return new JsonObject();
	}

	static Builder Fixed(string json)
	{
		return req => JsonNode.Parse(json).AsObject();
	}

	static JsonObject Answer(int val)
	{
		return new JsonObject { ["val"] = val, ["str"] = "" };
	}

	static JsonObject Clinfo()
	{
		return new JsonObject
		{
			["lv"] = PlainLevel, ["ex"] = PlainExp, ["sc"] = PlainStamina, ["sm"] = PlainStamina, ["st"] = 0,
			["gd"] = PlainCoin, ["cs"] = PlainStar, ["sa"] = 0, ["srt"] = 300,
		};
	}

	/// <summary>
	/// The header every object reply carries: the session the request named, and its ctick, which
	/// the client reads back as the time the reply's obj_stat counts from.
	/// </summary>
	static JsonObject Seed(Request req)
	{
		return new JsonObject
		{
			["mtsid"] = req.Str("mtsid", ""), ["cid"] = req.Int("cid", 0), ["ctick"] = ClientTick(req),
			["stick"] = Now(), ["ping"] = req.Int("ping", 0), ["result"] = 0,
		};
	}

	static int ClientTick(Request req)
	{
		int ctick = req.Int("ctick", 0);
		return ctick > 0 ? ctick : Now();
	}

	static int Owner(Request req)
	{
		return req.Int("ownercid", req.Int("cid", 0));
	}

	/// <summary>
	/// A positive id from a name, the same for the same name in every run.
	/// </summary>
	static int CidFor(string text)
	{
		uint hash = 2166136261;
		foreach (char c in text)
		{
			hash ^= c;
			hash *= 16777619;
		}
		int cid = (int)(hash & 0x7fffffff);
		return cid != 0 ? cid : 1;
	}

	static JsonObject LoginNew(Request req)
	{
		int uid = req.Int("uid", 0);
		int cid = uid > 0 ? uid : CidFor(req.Str("dvid", "") + req.Str("mac", ""));
		return LoginReply(req, cid, "Player" + cid);
	}

	static JsonObject Login(Request req)
	{
		string account = req.Str("account", "");
		int cid = CidFor(account);
		return LoginReply(req, cid, account.Length > 0 ? account : "Player" + cid);
	}

	/// <summary>
	/// The session comes from the account: mtsid and cid are what the client sends on every later
	/// request. The avatar is the one last sent for that cid in this run, else a plain male
	/// (sex 1: the client goes on to the village).
	/// </summary>
	static JsonObject LoginReply(Request req, int cid, string name)
	{
		JsonObject seed = Seed(req);
		seed["mtsid"] = "sid" + cid;
		seed["cid"] = cid;
		return new JsonObject
		{
			["seed"] = seed,
			["login"] = new JsonObject { ["tick"] = Now(), ["resType"] = 0, ["resStr"] = "" },
			["avatar"] = Records.FindAvatar(cid) ?? PlainAvatar(cid, name),
			["clinfo"] = Clinfo(),
		};
	}

	static JsonObject PlainAvatar(int cid, string name)
	{
		return new JsonObject
		{
			["name"] = name, ["ownercid"] = cid, ["sex"] = 1,
			["hair"] = 7001, ["hair_opt"] = 1, ["face"] = 7017, ["face_opt"] = 1, ["body"] = 7049,
			["acc1"] = 0, ["acc2"] = 0, ["hat"] = 0,
		};
	}

	static JsonObject AvatarOf(int cid)
	{
		return Records.FindAvatar(cid) ?? PlainAvatar(cid, "Player" + cid);
	}

	static JsonObject SetAvatar(Request req)
	{
		int cid = Owner(req);
		JsonObject avatar = AvatarOf(cid);
		if (req.Has("name"))
			avatar["name"] = req["name"];
		foreach (string part in new string[] { "sex", "hair", "hair_opt", "face", "face_opt", "body", "acc1", "acc2", "hat" })
		{
			if (req.Has(part))
				avatar[part] = req.Int(part, 0);
		}
		return new JsonObject { ["avatar"] = avatar };
	}

	static JsonObject ChangeAvatar(Request req, string part, string option)
	{
		JsonObject avatar = AvatarOf(req.Int("cid", 0));
		avatar[part] = req.Int(part, 0);
		avatar[option] = req.Int(option, 0);
		return new JsonObject { ["avatar"] = avatar };
	}

	static JsonObject Rename(Request req, string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			JsonObject avatar = AvatarOf(req.Int("cid", 0));
			avatar["name"] = name;
			Records.Note(new JsonObject { ["avatar"] = avatar });
		}
		return new JsonObject();
	}

	static JsonObject AllInventory(Request req)
	{
		return new JsonObject
		{
			["bags"] = new JsonObject { ["items"] = new JsonArray() },
			["clothes"] = new JsonObject { ["items"] = new JsonArray() },
			["magics"] = new JsonObject { ["items"] = new JsonArray() },
			["collects"] = new JsonObject { ["cols"] = new JsonArray() },
			["inventory"] = new JsonObject { ["slot"] = PlainStoreSlots, ["items"] = new JsonArray() },
		};
	}

	static JsonObject AccountInfo(Request req)
	{
		int cid = req.Int("cid", 0);
		return new JsonObject
		{
			["account_info"] = new JsonObject
			{
				["cid"] = cid, ["avatarName"] = AvatarOf(cid)["name"].DeepClone(), ["exp"] = PlainExp, ["lev"] = PlainLevel,
				["coin"] = PlainCoin, ["star"] = PlainStar, ["stamina"] = PlainStamina, ["neighbors"] = 0, ["lastfgtick"] = 0,
			},
		};
	}

	/// <summary>
	/// One village per owner, whose sid is the owner's cid.
	/// </summary>
	static JsonObject Villages(int owner)
	{
		return new JsonObject
		{
			["villages"] = new JsonArray(new JsonObject { ["sid"] = owner, ["type"] = PlainVillageType }),
		};
	}

	static JsonObject Objects()
	{
		return new JsonObject { ["objs"] = new JsonArray() };
	}

	/// <summary>
	/// The last auto-obstacle and auto-treasure ticks are now, so nothing is due yet.
	/// </summary>
	static JsonObject Obstacles(JsonArray obs)
	{
		return new JsonObject { ["obs"] = obs, ["ltick"] = Now(), ["ltrstick"] = Now() };
	}

	static JsonObject FriendVillageInfo(Request req)
	{
		return new JsonObject
		{
			["frvinfo"] = new JsonObject
			{
				["vid"] = req.Int("fvid", 0), ["fact"] = 0, ["fpow"] = 0, ["aqcnt"] = 0,
				["aqoid"] = new JsonArray(), ["aqtype"] = new JsonArray(),
				["rapexp"] = 0, ["rapcnt"] = 0, ["rapact"] = 0,
			},
		};
	}

	/// <summary>
	/// The item the request names, or an empty list where it names none.
	/// </summary>
	static JsonObject Rewards(string iid)
	{
		int id;
		JsonArray items = new JsonArray();
		if (int.TryParse(iid, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
			items.Add(id);
		return new JsonObject { ["exp"] = 0, ["money"] = 0, ["items"] = items, ["stamina"] = 0, ["star"] = 0 };
	}

	/// <summary>
	/// The todo the request names, with the slot's seq (and for a progress report its value)
	/// echoed; ServerReply looks the tid up in the client's own list, so it must come back as sent.
	/// </summary>
	static JsonObject Todo(Request req, bool withValue)
	{
		JsonObject todo = new JsonObject { ["tid"] = req.Str("tid", ""), ["todoid"] = req.Int("todoid", 0) };
		int slot = req.Int("tsid", 0);
		if (slot >= 1 && slot <= 3)
		{
			if (req.Has("seq"))
				todo["seq" + slot] = req.Int("seq", 0);
			if (withValue && req.Has("tval"))
				todo["tv" + slot] = req.Int("tval", 0);
		}
		return todo;
	}

	static void AddTodo(JsonObject reply, Request req)
	{
		if (req.Has("tid"))
			reply["tdinfo"] = Todo(req, false);
	}

	static JsonObject Create(Request req)
	{
		JsonObject obj = new JsonObject
		{
			["objid"] = Records.NewId(), ["vid"] = req.Int("vid", 0), ["iid"] = req.Int("iid", 0),
			["x"] = req.Int("x", 0), ["z"] = req.Int("z", 0), ["r"] = req.Int("r", 0),
			["cur_st"] = 0, ["ctick"] = ClientTick(req), ["rtick"] = 0, ["rgw"] = 0, ["rhv"] = 0,
		};
		JsonObject reply = new JsonObject { ["seed"] = Seed(req), ["obj_stat"] = obj };
		AddTodo(reply, req);
		return reply;
	}

	/// <summary>
	/// The object as last sent, with what the request itself says about it (vid, iid, x, z, r);
	/// an objid never sent before starts from zeros.
	/// </summary>
	static JsonObject Placed(Request req)
	{
		JsonObject obj = Records.FindObject(req["objid"]);
		if (obj == null)
		{
			obj = new JsonObject
			{
				["objid"] = req.Str("objid", "0"), ["vid"] = 0, ["iid"] = 0, ["x"] = 0, ["z"] = 0, ["r"] = 0,
				["cur_st"] = 0, ["ctick"] = ClientTick(req), ["rtick"] = 0, ["rgw"] = 0, ["rhv"] = 0,
			};
		}
		foreach (string name in new string[] { "vid", "iid", "x", "z", "r" })
		{
			if (req.Has(name))
				obj[name] = req.Int(name, 0);
		}
		return obj;
	}

	static JsonObject Acted(Request req)
	{
		JsonObject reply = new JsonObject { ["seed"] = Seed(req), ["obj_stat"] = Placed(req) };
		AddTodo(reply, req);
		return reply;
	}

	/// <summary>
	/// Without "os" the client keeps the obstacle's own state.
	/// </summary>
	static JsonObject ObstacleActed(Request req)
	{
		JsonObject reply = new JsonObject { ["seed"] = Seed(req) };
		AddTodo(reply, req);
		return reply;
	}

	static JsonObject Removed(Request req, JsonObject reply)
	{
		Records.ForgetObject(req["objid"]);
		return reply;
	}

	static JsonObject Resize(Request req)
	{
		string objid = req["objid"];
		if (objid != null)
			Records.MoveObject(objid, req.Int("x", 0), req.Int("z", 0), req.Int("r", 0));
		return new JsonObject { ["seed"] = Seed(req), ["answer"] = Answer(1) };
	}

	/// <summary>
	/// objs is "objid,x,z,r" entries joined by "|".
	/// </summary>
	static JsonObject MoveMany(Request req)
	{
		foreach (string[] entry in Entries(req["objs"]))
			Records.MoveObject(entry[0], Number(entry, 1), Number(entry, 2), Number(entry, 3));
		return new JsonObject();
	}

	/// <summary>
	/// data is "iid,x,z,r" entries joined by "|"; each comes back as an obstacle with a new osid.
	/// </summary>
	static JsonObject AddObstacles(Request req)
	{
		JsonArray obs = new JsonArray();
		foreach (string[] entry in Entries(req["data"]))
			obs.Add(Obstacle(Number(entry, 0), Number(entry, 1), Number(entry, 2), Number(entry, 3)));
		return new JsonObject { ["seed"] = Seed(req), ["obslist"] = Obstacles(obs) };
	}

	static JsonObject CreateTreasure(Request req)
	{
		JsonArray obs = new JsonArray(Obstacle(req.Int("iid", 0), req.Int("x", 0), req.Int("z", 0), req.Int("r", 0)));
		return new JsonObject { ["seed"] = Seed(req), ["obslist"] = Obstacles(obs) };
	}

	static JsonObject Obstacle(int iid, int x, int z, int r)
	{
		return new JsonObject { ["osid"] = Records.NewId(), ["iid"] = iid, ["x"] = x, ["z"] = z, ["r"] = r, ["rcnt"] = 1 };
	}

	static IEnumerable<string[]> Entries(string text)
	{
		if (string.IsNullOrEmpty(text))
			yield break;
		foreach (string entry in text.Split('|'))
		{
			if (entry.Length > 0)
				yield return entry.Split(',');
		}
	}

	static int Number(string[] cells, int index)
	{
		int value;
		if (index < cells.Length && int.TryParse(cells[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return value;
		return 0;
	}
}
