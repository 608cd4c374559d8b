// Stand-in for the hub controller that com.galrarex.magictree.MainActivity holds in mHubUnityController, the sign-in hub's Java side: answers through the callback the game named, in the JSON AndroidHubCallback reads. Not the service: no password is checked and there are no friendships.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.hub.HubUnityController")]
	public class HubUnityController
	{
		class HubUser
		{
			public string uid;
			public string name;
			public string gender = string.Empty;
		}

		// Filled by GetProperty and read back by the game from this field.
		public string property = string.Empty;

		readonly Dictionary<string, HubUser> users_ = new Dictionary<string, HubUser>();
		internal readonly List<string> messagesSent_ = new List<string>();
		HubUser current_;
		HubUser remembered_;
		string sessionKey_ = string.Empty;
		string eventObject_ = string.Empty;
		string eventCallback_ = string.Empty;

		public void Initialize(string gameIndex, string gameDataId, bool useTestServer)
		{
			Debug.Log("Hub stand-in initialized for game " + gameIndex + (useTestServer ? " (test server)" : string.Empty));
		}

		/// <summary>Signs in the user of that name (made on first use); any password is taken. An empty name is refused.</summary>
		public void Login(string objectName, string callback, string userName, string password)
		{
			if (string.IsNullOrEmpty(userName))
			{
				Answer(objectName, callback, Failed("Hub Invalid Input Param Error"));
				return;
			}
			SignIn(User(userName, userName));
			Answer(objectName, callback, Json("result", "success", "uid", current_.uid, "username", current_.name));
		}

		/// <summary>Signs in this device's guest user.</summary>
		public void GuestLogin(string objectName, string callback)
		{
			HubUser guest = User("guest/" + MainActivity.androidId_, null);
			if (guest.name == null) guest.name = "Guest" + guest.uid.Substring(Math.Max(0, guest.uid.Length - 5));
			SignIn(guest);
			Answer(objectName, callback, Json("result", "success", "uid", current_.uid, "username", current_.name));
		}

		/// <summary>
		/// Signs the last signed-in user in again. A signed-in user gets the hub's "allredy logined."
		/// refusal; after a logout there is no one to sign in.
		/// </summary>
		public void AutoLogin(string objectName, string callback)
		{
			if (current_ != null)
			{
				Answer(objectName, callback, Failed("allredy logined."));
				return;
			}
			if (remembered_ == null)
			{
				Answer(objectName, callback, Failed("Hub Internal State Error: no session data"));
				return;
			}
			SignIn(remembered_);
			Answer(objectName, callback, Json("result", "success", "uid", current_.uid, "username", current_.name));
		}

		public void Logout(string objectName, string callback)
		{
			current_ = null;
			remembered_ = null;
			sessionKey_ = string.Empty;
			Answer(objectName, callback, Json("result", "success"));
		}

		// Nothing is shown, so each dashboard closes at once and says so through the event callback.
		public void DashBoardOpen() { DashboardClosed(); }
		public void DashBoardOpenForMoreGames() { DashboardClosed(); }
		public void DashBoardOpenForJoin() { DashboardClosed(); }
		public void DashBoardOpenForJoinAsGuestTrans() { DashboardClosed(); }

		/// <summary>Empty names detach the listener.</summary>
		public void SetEventCBFunction(string objectName, string callback)
		{
			eventObject_ = objectName ?? string.Empty;
			eventCallback_ = callback ?? string.Empty;
		}

		public void GetPlayerInfo(string objectName, string callback)
		{
			if (current_ == null)
			{
				Answer(objectName, callback, Failed("Hub Internal State Error: no login user"));
				return;
			}
			string country = MainActivity.getCountryCode();
			Answer(objectName, callback, Json(
				"result", "success",
				"uid", current_.uid,
				"email", string.Empty,
				"username", current_.name,
				"phone_number", MainActivity.getPhoneNumber(),
				"country_code", country,
				"country_name", CountryName(country),
				"avatar_url", string.Empty,
				"comment", string.Empty,
				"birthday", string.Empty,
				"gender", current_.gender,
				"blood_type", string.Empty));
		}

		/// <summary>The stand-in knows no friendships: the list is always empty.</summary>
		public void GetFriendList(string objectName, string callback, int count, int offset)
		{
			if (current_ == null)
			{
				Answer(objectName, callback, Failed("Hub Internal State Error: no login user"));
				return;
			}
			if (count <= 0 || offset < 0)
			{
				Answer(objectName, callback, Failed("Hub Invalid Input Param Error"));
				return;
			}
			Answer(objectName, callback, Json("result", "success", "friend_count", "0", "friend_array", new string[0]));
		}

		/// <summary>A profile for each uid asked: the user this hub made under it, or one named after the uid.</summary>
		public void GetUserBasicProfiles(string objectName, string callback, long[] uids)
		{
			List<string> profiles = new List<string>();
			foreach (long uid in uids ?? new long[0])
			{
				string id = uid.ToString(CultureInfo.InvariantCulture);
				HubUser known = null;
				foreach (HubUser u in users_.Values) if (u.uid == id) known = u;
				profiles.Add(Json(
					"uid", id,
					"username", known != null ? known.name : "user" + id,
					"country_code", known != null ? MainActivity.getCountryCode() : string.Empty,
					"avatar_url", string.Empty,
					"comment", string.Empty,
					"gender", known != null ? known.gender : string.Empty,
					"friend_type", "friend"));
			}
			Answer(objectName, callback, Json("result", "success", "friend_array", profiles.ToArray()));
		}

		/// <summary>Fills the property field; an unknown key leaves it as it was.</summary>
		public void GetProperty(string key)
		{
			switch (key)
			{
				case "property_udid": property = DeviceNumber().ToString(CultureInfo.InvariantCulture); break;
				case "property_session_key": property = sessionKey_; break;
				case "property_appid": property = MainActivity.packageName_; break;
				case "property_find_password_url": property = string.Empty; break;
				case "property_session_info_json":
					property = Json("uid", current_ != null ? current_.uid : string.Empty, "did", DeviceNumber().ToString(CultureInfo.InvariantCulture), "sessionkey", sessionKey_);
					break;
			}
		}

		/// <summary>The message is kept; nobody receives it.</summary>
		public void MessageWrite(string objectName, string callback, string uidOpponent, string message)
		{
			if (current_ == null)
			{
				Answer(objectName, callback, Failed("Hub Internal State Error: no login user"));
				return;
			}
			messagesSent_.Add(current_.uid + ">" + uidOpponent + ": " + message);
			Answer(objectName, callback, Json("result", "success"));
		}

		public void ModifiyGender(string objectName, string callback, string gender)
		{
			if (current_ == null)
			{
				Answer(objectName, callback, Failed("Hub Internal State Error: no login user"));
				return;
			}
			current_.gender = gender ?? string.Empty;
			Answer(objectName, callback, Json("result", "success"));
		}

		void SignIn(HubUser user)
		{
			current_ = user;
			remembered_ = user;
			sessionKey_ = MainActivity.Hex(MainActivity.Hash(user.uid + "/" + DateTime.UtcNow.Ticks)).Substring(0, 32);
		}

		// The user made under a key: its uid is worked out from the key, so the same name always gets the same uid.
		HubUser User(string key, string name)
		{
			HubUser user;
			if (!users_.TryGetValue(key, out user))
			{
				user = new HubUser { uid = Uid(key).ToString(CultureInfo.InvariantCulture), name = name };
				users_[key] = user;
			}
			return user;
		}

		static int Uid(string key)
		{
			return (int)(BitConverter.ToUInt32(MainActivity.Hash("uid/" + key), 0) % 2000000000u) + 1;
		}

		static int DeviceNumber()
		{
			return (int)(BitConverter.ToUInt32(MainActivity.Hash("did/" + MainActivity.androidId_), 0) % 2000000000u) + 1;
		}

		static string CountryName(string code)
		{
			try { return new RegionInfo(code).EnglishName; }
			catch (ArgumentException) { return string.Empty; }
		}

		void DashboardClosed()
		{
			UnityPlayer.Post(eventObject_, eventCallback_, Json("result", "failed", "message", "dashboard_closed"));
		}

		static void Answer(string objectName, string callback, string json)
		{
			UnityPlayer.Post(objectName, callback, json);
		}

		// The message comes first: the game reads a refused login's first field as its message.
		static string Failed(string message)
		{
			return Json("message", message, "result", "failed", "reason", message);
		}

		// A JSON object of the key/value pairs in order; a string[] value is an array of JSON objects.
		static string Json(params object[] pairs)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				{
					writer.WriteStartObject();
					for (int i = 0; i + 1 < pairs.Length; i += 2)
					{
						writer.WritePropertyName((string)pairs[i]);
						string[] items = pairs[i + 1] as string[];
						if (items == null)
						{
							writer.WriteStringValue((string)pairs[i + 1] ?? string.Empty);
							continue;
						}
						writer.WriteStartArray();
						foreach (string item in items) writer.WriteRawValue(item);
						writer.WriteEndArray();
					}
					writer.WriteEndObject();
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}
	}
}
