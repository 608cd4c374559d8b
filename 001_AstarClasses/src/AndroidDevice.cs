using UnityEngine;

/// <summary>
/// Facts about the phone: identity, versions and locale come from the main activity through the
/// Java bridge; layout figures are worked out from the screen size. The UI is laid out for a
/// 480x320 phone screen (drawn at 960x640) or a 1024x768 pad screen; a screen whose shape is closer
/// to 4:3 than to 3:2 gets the pad layout. Scale turns design pixels into screen pixels, SpaceWidth
/// is the extra width on each side in UI units (SpaceWidthn the same to the left), StrechRatio the
/// screen's width over the design width.
/// </summary>
public static class AndroidDevice
{
	const string MAIN_ACTIVITY = "com.galrarex.magictree.MainActivity";

	const float PHONE_ASPECT = 3f / 2f;
	const float PAD_ASPECT = 4f / 3f;
	const float PHONE_PIXEL_HEIGHT = 640f;
	const float PHONE_UI_WIDTH = 480f;
	const float PAD_PIXEL_HEIGHT = 768f;
	const float PAD_UI_WIDTH = 1024f;

	public static string AndroidID { get { return Ask("getAndroidID"); } }
	public static string AppVersion { get { return Ask("getAppVersion"); } }
	public static string CountryCode { get { return Ask("getCountryCode"); } }
	public static string DeviceName { get { return Ask("getDeviceName"); } }
	public static string LanguageCode { get { return Ask("getLanguageCode"); } }
	public static string Macaddress { get { return Ask("getMacAddress"); } }
	public static string OsVersion { get { return Ask("getOsVersion"); } }
	public static string PhoneNumber { get { return Ask("getPhoneNumber"); } }

	public static bool IsPad
	{
		get { return (float)Screen.width / Screen.height < (PHONE_ASPECT + PAD_ASPECT) / 2f; }
	}

	public static int ScreenWidth { get { return Screen.width; } }

	public static float Scale
	{
		get { return Screen.height / (IsPad ? PAD_PIXEL_HEIGHT : PHONE_PIXEL_HEIGHT); }
	}

	public static float SpaceWidth { get { return (UIWidth - DesignWidth) / 2f; } }
	public static float SpaceWidthn { get { return -SpaceWidth; } }
	public static float StrechRatio { get { return UIWidth / DesignWidth; } }

	/// <summary>
	/// Where the banner ads sit, as the ad module wants them: the ad's centre in screen pixels,
	/// counted from the bottom left like Unity's screen points. In the market the phone banner
	/// (320x50 design units) sits at the bottom; in a friend's village the banner, or on a pad the
	/// 728x90 pad ad, sits at the top.
	/// </summary>
	public static class MopubPosition
	{
		public struct Point
		{
			public int X;
			public int Y;

			public Point(int x, int y)
			{
				X = x;
				Y = y;
			}
		}

		public static Point InMarket
		{
			get { return new Point(Screen.width / 2, (int)(25f * PixelsPerUnit)); }
		}

		public static Point InFriendVillage
		{
			get
			{
				float half = IsPad ? 45f : 25f;
				return new Point(Screen.width / 2, Screen.height - (int)(half * PixelsPerUnit));
			}
		}
	}

	// Screen pixels per UI unit: the phone layout draws one UI unit as two design pixels.
	static float PixelsPerUnit { get { return IsPad ? Scale : 2f * Scale; } }

	static float UIWidth { get { return Screen.width / PixelsPerUnit; } }

	static float DesignWidth { get { return IsPad ? PAD_UI_WIDTH : PHONE_UI_WIDTH; } }

	// A fact the activity does not know comes back as an empty string, never null.
	static string Ask(string method)
	{
		using (AndroidJavaClass activity = new AndroidJavaClass(MAIN_ACTIVITY))
		{
			return activity.CallStatic<string>(method) ?? string.Empty;
		}
	}
}
