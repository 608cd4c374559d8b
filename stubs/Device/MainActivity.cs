// Stand-in for com.galrarex.magictree.MainActivity, the game's Android activity: device facts, the native text fields and dialogs (state kept, nothing shown), the back key, the clock and the hub controller it holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.magictree.MainActivity")]
	public class MainActivity
	{
		public static readonly HubUnityController mHubUnityController = new HubUnityController();

		// The device: its ids come from the host machine's name, so they stay the same between runs.
		internal static string packageName_ = "com.galrarex.magictree";
		// No package manager answers for the stand-in; the game then uses its own binary version.
		internal static string versionName_ = "unknown";
		// No SIM card.
		internal static string phoneNumber_ = string.Empty;
		internal static bool online_ = true;
		internal static readonly string androidId_ = Hex(Hash(Environment.MachineName)).Substring(0, 16);

		const int MAX_TEXT_INPUTS = 6;
		const int OK = 0;
		const int FAILED = -1;

		class TextInput
		{
			public int x, y, width, height, keyboardType, lineType;
			public string text = string.Empty;
			public string hint = string.Empty;
			public bool secure;
			public bool visible = true;
			public bool touchable = true;
		}

		class Dialog
		{
			public string title, message, url;
			public bool twoButtons, exit;
			public string yesObject, yesMethod, yesParameter;
			public string noObject, noMethod, noParameter;
		}

		static readonly Dictionary<int, TextInput> inputs_ = new Dictionary<int, TextInput>();
		static readonly List<Dialog> dialogs_ = new List<Dialog>();
		static string exitTitle_ = string.Empty;
		static string exitMessage_ = string.Empty;
		internal static string lastUrl_;

		public string getPackageName() { return packageName_; }

		public static string getAndroidID() { return androidId_; }
		public static string getAppVersion() { return versionName_; }
		public static string getDeviceName() { return Environment.MachineName; }
		public static string getOsVersion() { return Environment.OSVersion.Version.ToString(); }
		public static string getPhoneNumber() { return phoneNumber_; }

		/// <summary>The country of the host's region settings, "US" when they name none.</summary>
		public static string getCountryCode()
		{
			try
			{
				string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
				return code.Length == 2 && code != "IV" ? code : "US";
			}
			catch (ArgumentException) { return "US"; }
		}

		/// <summary>The language of the host's culture, "en" when it names none.</summary>
		public static string getLanguageCode()
		{
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return code.Length == 2 && code != "iv" ? code : "en";
		}

		/// <summary>A locally administered address made from the device id.</summary>
		public static string getMacAddress()
		{
			byte[] h = Hash("mac/" + androidId_);
			return "02:" + string.Join(":", Array.ConvertAll(new[] { h[0], h[1], h[2], h[3], h[4] }, b => b.ToString("X2")));
		}

		public static string getUDID() { return Hex(Hash("udid/" + androidId_)).Substring(0, 32); }

		public static bool isOnline() { return online_; }

		#region clock

		/// <summary>Monday 2 to Saturday 7, Sunday 8 (the game's Rotation numbering).</summary>
		public static int GetDayofWeek()
		{
			DayOfWeek day = DateTime.Now.DayOfWeek;
			return day == DayOfWeek.Sunday ? 8 : (int)day + 1;
		}

		/// <summary>Local time of a moment given in seconds since 1970.</summary>
		public static string GetTimeString(long tick)
		{
			return DateTimeOffset.FromUnixTimeSeconds(tick).ToLocalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
		}

		public static string GetCurrentTimeString()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public static string GetDailyData_dateWithTimeInterval()
		{
			return DateTime.Now.ToString("yyyy_MM_dd_HH_mm", CultureInfo.InvariantCulture);
		}

		/// <summary>The local offset from GMT in seconds.</summary>
		public static int GetDailyData_dateWithSecondGMT()
		{
			return (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
		}

		/// <summary>The weekday of this month's first day, Sunday 1 to Saturday 7.</summary>
		public static int GetDailyData_dateWithFirstWeekday()
		{
			DateTime now = DateTime.Now;
			return (int)new DateTime(now.Year, now.Month, 1).DayOfWeek + 1;
		}

		public static int GetDailyData_dateWithLastDay()
		{
			DateTime now = DateTime.Now;
			return DateTime.DaysInMonth(now.Year, now.Month);
		}

		#endregion

		#region native text fields

		public static int UicCreateTextInput(int index, int x, int y, int width, int height, int keyboardType, int lineType)
		{
			if (index < 0 || index >= MAX_TEXT_INPUTS) return FAILED;
			inputs_[index] = new TextInput { x = x, y = y, width = width, height = height, keyboardType = keyboardType, lineType = lineType };
			return OK;
		}

		public static int UicDestroyTextInput(int index)
		{
			return inputs_.Remove(index) ? OK : FAILED;
		}

		public static int UicSetTextInputProperty_TEXT(int index, string text) { return Set(index, t => t.text = text ?? string.Empty); }
		public static int UicSetTextInputProperty_HINT(int index, string hint) { return Set(index, t => t.hint = hint ?? string.Empty); }
		public static int UicSetTextInputProperty_TEXT_COLOR(int index, int color) { return Set(index, t => { }); }
		public static int UicSetTextInputProperty_HINT_COLOR(int index, int color) { return Set(index, t => { }); }
		public static int UicSetTextInputProperty_BACK_COLOR(int index, int color) { return Set(index, t => { }); }
		public static int UicSetTextInputProperty_TEXT_SIZE(int index, int size) { return Set(index, t => { }); }
		public static int UicSetTextInputProperty_TEXT_ALIGNMENT_VERTICAL(int index, int alignment) { return Set(index, t => { }); }
		public static int UicSetTextInputProperty_SECURE(int index, bool secure) { return Set(index, t => t.secure = secure); }
		public static int UicSetTextInputProperty_VISIBLE(int index, bool visible) { return Set(index, t => t.visible = visible); }
		public static int UicSetTextInputProperty_TOUCHABLE(int index, bool touchable) { return Set(index, t => t.touchable = touchable); }

		/// <summary>The field's text; null when there is no field in that slot.</summary>
		public static string UicGetTextInputProperty_TEXT(int index)
		{
			TextInput input;
			return inputs_.TryGetValue(index, out input) ? input.text : null;
		}

		public static int UicGetTextInputProperty_TEXT_LENGTH(int index)
		{
			TextInput input;
			return inputs_.TryGetValue(index, out input) ? input.text.Length : 0;
		}

		/// <summary>
		/// What the player's typing does: replaces the text of the field in that slot, and the field's text watcher
		/// tells the page that reads it (the message field, slot 2, its length counter; the reset field, slot 5, its
		/// name check). A field that is missing, hidden or not touchable takes no typing (false). Called by host/ and
		/// tests, never by the game.
		/// </summary>
		public static bool TypeText(int index, string text)
		{
			TextInput input;
			if (!inputs_.TryGetValue(index, out input) || !input.visible || !input.touchable) return false;
			input.text = text ?? string.Empty;
			if (index == 2) UnityPlayer.Post("Msg_page(Clone)", "MessageText_Length", input.text);
			if (index == 5) UnityPlayer.Post("Option_page(Clone)", "ResetText_changed", input.text);
			return true;
		}

		static int Set(int index, Action<TextInput> change)
		{
			TextInput input;
			if (!inputs_.TryGetValue(index, out input)) return FAILED;
			change(input);
			return OK;
		}

		#endregion

		#region dialogs, pages and the progress bar

		/// <summary>Opens a dialog: kept, not shown (see PressDialogButton).</summary>
		public static bool openDialogWithCallback(string title, string message, string url, bool twoButtons,
			string yesObject, string yesMethod, string yesParameter, string noObject, string noMethod, string noParameter)
		{
			dialogs_.Add(new Dialog
			{
				title = title, message = message, url = url, twoButtons = twoButtons,
				yesObject = yesObject, yesMethod = yesMethod, yesParameter = yesParameter,
				noObject = noObject, noMethod = noMethod, noParameter = noParameter
			});
			return true;
		}

		public static void setExitTitleandMsg(string title, string message)
		{
			exitTitle_ = title ?? string.Empty;
			exitMessage_ = message ?? string.Empty;
		}

		public static void openExitDialog()
		{
			dialogs_.Add(new Dialog { title = exitTitle_, message = exitMessage_, twoButtons = true, exit = true });
		}

		/// <summary>
		/// What the player's press on the phone's back key does: the activity hands it to the player, and the engine
		/// hears Escape go down on the next frame and up on the frame after. Called by host/ and tests, never by the game.
		/// </summary>
		public static void PressBackKey()
		{
			Input.QueueKey(KeyCode.Escape, true);
			Input.QueueKey(KeyCode.Escape, false);
		}

		/// <summary>The back key closes the newest native dialog without choosing a button.</summary>
		public static void backKeyCallback()
		{
			if (dialogs_.Count > 0) dialogs_.RemoveAt(dialogs_.Count - 1);
		}

		/// <summary>
		/// What the player's press on the newest dialog does; false when no dialog is open. Yes on a
		/// two-button dialog opens its url and sends the yes message; No sends the no message. A one-button
		/// dialog's button opens the url and sends the no message. Yes on the exit dialog quits.
		/// Called by host/ and tests, never by the game.
		/// </summary>
		public static bool PressDialogButton(bool yes)
		{
			if (dialogs_.Count == 0) return false;
			Dialog dialog = dialogs_[dialogs_.Count - 1];
			dialogs_.RemoveAt(dialogs_.Count - 1);
			bool yesButton = dialog.twoButtons && yes;
			if (dialog.exit)
			{
				if (yesButton) Application.Quit();
				return true;
			}
			if (yesButton || !dialog.twoButtons)
			{
				if (!string.IsNullOrEmpty(dialog.url)) openURL(dialog.url);
			}
			if (yesButton) UnityPlayer.Post(dialog.yesObject, dialog.yesMethod, dialog.yesParameter);
			else UnityPlayer.Post(dialog.noObject, dialog.noMethod, dialog.noParameter);
			return true;
		}

		/// <summary>Nothing is opened; the address is kept.</summary>
		public static void openURL(string url)
		{
			lastUrl_ = url;
			Debug.Log("MainActivity.openURL (not opened): " + url);
		}

		public static void GotoChargeLebi(string uid)
		{
			Debug.Log("MainActivity.GotoChargeLebi (no page shown) for uid " + uid);
		}

		public static void showProgressBar() { }
		public static void hideProgressBar() { }

		public static void printRemainMemory()
		{
			Debug.Log("Remain memory: " + (GC.GetTotalMemory(false) / 1024) + " KB in use");
		}

		#endregion

		internal static byte[] Hash(string text)
		{
			using (SHA1 sha = SHA1.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
		}

		internal static string Hex(byte[] bytes)
		{
			return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
		}
	}
}
