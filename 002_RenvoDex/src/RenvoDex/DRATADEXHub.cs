/*
 * Holds the shared settings and string keys for talking to the native hub, and owns the one plugin
 * instance that carries every hub call. Static field initializers run in declaration order, and
 * then the static constructor initializes the plugin and sets the dashboard position. Because of
 * that, the first access to any static member of this class sets up the plugin before it is used.
 * Callers use the RET_, PROPERTY_, SESSION_INFO_ and GENDER_ strings as payload keys or as call
 * arguments. The countries table turns a two-letter country code into the number that
 * RenvoDexAndroid builds flag image file names from.
 */
using UnityEngine;

using System.Collections.Generic;

namespace RenvoDex
{
    /// <summary>
    /// Every member is a mutable public static, so assigning one after the static constructor has
    /// run changes later reads but not the settings the plugin was already initialized with.
    /// </summary>
    public static class DRATADEXHub
    {
        // GAME SETTING
		public static string GAME_INDEX = "42";
		public static string GAME_DATA_ID = "unity_gamedata";
		/// <summary>
		/// Java class name whose static controller field RenvoDexAndroid.Initialize reads. It must
		/// stay declared above plugin, because plugin's initializer reads it and static
		/// initializers run top to bottom; placed below plugin, it would still be null when the
		/// constructor receives it.
		/// </summary>
		private static string MAIN_ACTIVITY_NAME = "com.galrarex.magictree.MainActivity";
		/// <summary>
		/// Forwarded unchanged as the third argument of the Java Initialize call, and read only in
		/// the static constructor.
		/// </summary>
		private static bool USE_TEST_SERVER = false;

        // 콜백 리턴값 Key
        public static string RET_RESULT = "result";
        /// <summary>
        /// Results carry their outcome under the RET_RESULT key, with one of these two values; any
        /// other value matches neither constant.
        /// </summary>
        public static string RET_RESULT_SUCCESS = "success";
        public static string RET_RESULT_FAILED = "failed";
        public static string RET_FRIENDS = "friend_array";
        public static string RET_PROFILES = "profiles";
        public static string RET_MESSAGE_ID = "messageId";
        public static string RET_MESSAGE = "message";
        public static string RET_REASON = "reason";
        public static string RET_MESSAGE_EVENT_DASHBOARD_LOGIN = "dashboard_login";
        public static string RET_MESSAGE_EVENT_DASHBOARD_LOGOUT = "dashboard_logout";
        public static string RET_MESSAGE_EVENT_JOIN_AS_GUEST = "join_as_guest";

        // 플레이어 정보 키
        public static string RET_USER_INFO_UID = "uid";
        /// <summary>
        /// Several of these keys share their string with keys elsewhere in this class: "uid" with
        /// SESSION_INFO_UID, and "email" and "username" with the last-login keys. What a key means
        /// therefore depends on which payload is being read, not on the string alone.
        /// </summary>
        public static string RET_USER_INFO_EMAIL = "email";
        public static string RET_USER_INFO_USER_NAME = "username";
        public static string RET_USER_INFO_PHONE_NUMBER = "phone_number";
        public static string RET_USER_INFO_COUNTRY_CODE = "country_code";
        public static string RET_USER_INFO_COUNTRY_NAME = "country_name";
        public static string RET_USER_INFO_AVATAR_URL = "avatar_url";
        public static string RET_USER_INFO_COMMENT = "comment";
        public static string RET_USER_INFO_BIRTHDAY = "birthday";
        public static string RET_USER_INFO_GENDER = "gender";

        public static string RET_USER_INFO_FRIEND_TYPE = "friend_type";
        public static string RET_USER_INFO_FRIEND_COUNT = "friend_count";

        // CDN DATA CHECK 응답 값
        public static string RET_GAMEDATA_CHECK = "gamedata_check";
        /// <summary>
        /// Possible values under RET_GAMEDATA_CHECK; the negative value contains a space, so
        /// comparisons must use the constant verbatim.
        /// </summary>
        public static string RET_GAMEDATA_CHECK_EXIST = "exist";
        public static string RET_GAMEDATA_CHECK_NO_EXIST = "not exist";
        public static string RET_GAMEDATA_DOWNLOAD_DATA = "gamedata_data";

        // 최근 로그인 계정
        public static string RET_LAST_LOGIN_INFO_EMAIL = "email";
        public static string RET_LAST_LOGIN_INFO_USERNAME = "username";

        // GetProperty 프로퍼티 키 값
	    public static string PROPERTY_UDID = "property_udid";
        /// <summary>
        /// Passed as the key argument to GetProperty, which on Android calls the Java GetProperty
        /// and then reads the controller's property field for the string result.
        /// </summary>
        public static string PROPERTY_SESSION_KEY = "property_session_key";
        public static string PROPERTY_APPID = "property_appid";
        public static string PROPERTY_FIND_PASSWORD_URL = "property_find_password_url";
        public static string PROPERTY_SESSION_INFO_JSON = "property_session_info_json";

        // 세션 정보 Key
        public static string SESSION_INFO_UID = "uid";
        public static string SESSION_INFO_DID = "did";
        public static string SESSION_INFO_SESSIONKEY = "sessionkey";

        // 성별
        public static string GENDER_MAN = "M";
        public static string GENDER_FEMALE = "F";

        /// <summary>
        /// Maps uppercase two-letter country codes to the numbers used in flag file names; for
        /// example, "KR" maps to 120, which becomes hub_flag_120.png. The default string comparer
        /// is case-sensitive, which is why RenvoDexAndroid upper-cases codes before looking them
        /// up. Keys must stay unique: a duplicate in this collection initializer throws when the
        /// class initializes, and every later access to DRATADEXHub then fails with
        /// TypeInitializationException.
        /// </summary>
        public static Dictionary<string, int> countries = new Dictionary<string, int> { 	{ "AF", 2}, { "AX", 15}, { "AL", 5}, { "DZ", 60}, { "AS", 11}, { "AD", 0}, { "AO", 8}, 
                                                                                            { "AI", 4}, { "AQ", 9}, { "AG", 3}, { "AR", 10}, { "AM", 6}, { "AW", 14}, { "AU", 13},
                                                                                            { "AT", 12}, { "AZ", 16}, { "BS", 31}, { "BH", 23}, { "BD", 19}, { "BB", 18}, { "BY", 35},
                                                                                            { "BE", 20}, { "BZ", 36}, { "BJ", 25}, { "BM", 27}, { "BT", 32}, { "BO", 29}, { "BA", 17},
                                                                                            { "BW", 34}, { "BV", 33}, { "BR", 30}, { "IO", 104}, { "BN", 28}, { "BG", 22}, { "BF", 21},
                                                                                            { "BI", 24}, { "KH", 115}, { "CM", 46}, { "CA", 37}, { "CV", 51}, { "KY", 122}, { "CF", 40},
                                                                                            { "TD", 211}, { "CL", 45}, { "CN", 47}, { "CX", 52}, { "CC", 38}, { "CO", 48}, { "KM", 117},
                                                                                            { "CG", 41}, { "CD", 39}, { "CK", 44}, { "CR", 49}, { "CI", 43}, { "HR", 96}, { "CU", 50},
                                                                                            { "CY", 53}, { "CZ", 54}, { "DK", 57}, { "DJ", 56}, { "DM", 58}, { "DO", 59}, { "EC", 61},
                                                                                            { "EG", 63}, { "SV", 207}, { "GQ", 86}, { "ER", 65}, { "EE", 62}, { "ET", 67}, { "FK", 70},
                                                                                            { "FO", 72}, { "FJ", 69}, { "FI", 68}, { "FR", 73}, { "GF", 78}, { "PF", 173}, { "TF", 212},
                                                                                            { "GA", 74}, { "GM", 83}, { "GE", 77}, { "DE", 55}, { "GH", 80}, { "GI", 81}, { "GR", 87},
                                                                                            { "GL", 82}, { "GD", 76}, { "GP", 85}, { "GU", 90}, { "GT", 89}, { "GG", 79}, { "GN", 84},
                                                                                            { "GW", 91}, { "GY", 92}, { "HT", 97}, { "HM", 94}, { "VA", 232}, { "HN", 95}, { "HK", 93},
                                                                                            { "HU", 98}, { "IS", 107}, { "IN", 103}, { "ID", 99}, { "IR", 106}, { "IQ", 105}, { "IE", 100},
                                                                                            { "IM", 102}, { "IL", 101}, { "IT", 108}, { "JM", 110}, { "JP", 112}, { "JE", 109}, { "JO", 111},
                                                                                            { "KZ", 123}, { "KE", 113}, { "KI", 116}, { "KP", 119}, { "KR", 120}, { "KW", 121}, { "KG", 114},
                                                                                            { "LA", 124}, { "LV", 133}, { "LB", 125}, { "LS", 130}, { "LR", 129}, { "LY", 134}, { "LI", 127},
                                                                                            { "LT", 131}, { "LU", 132}, { "MO", 146}, { "MK", 142}, { "MG", 140}, { "MW", 154}, { "MY", 156},
                                                                                            { "MV", 153}, { "ML", 143}, { "MT", 151}, { "MH", 141}, { "MQ", 148}, { "MR", 149}, { "MU", 152},
                                                                                            { "YT", 242}, { "MX", 155}, { "FM", 71}, { "MD", 137}, { "MC", 136}, { "MN", 145}, { "ME", 138},
                                                                                            { "MS", 150}, { "MA", 135}, { "MZ", 157}, { "MM", 144}, { "NA", 158}, { "NR", 167}, { "NP", 166},
                                                                                            { "NL", 164}, { "AN", 7}, { "NC", 159}, { "NZ", 169}, { "NI", 163}, { "NE", 160}, { "NG", 162},
                                                                                            { "NU", 168}, { "NF", 161}, { "MP", 147}, { "NO", 165}, { "OM", 170}, { "PK", 176}, { "PW", 183},
                                                                                            { "PS", 181}, { "PA", 171}, { "PG", 174}, { "PY", 184}, { "PE", 172}, { "PH", 175}, { "PN", 179},
                                                                                            { "PL", 177}, { "PT", 182}, { "PR", 180}, { "QA", 185}, { "RE", 186}, { "RO", 187}, { "RU", 189},
                                                                                            { "RW", 190}, { "BL", 26}, { "SH", 197}, { "KN", 118}, { "LC", 126}, { "MF", 139}, { "PM", 178},
                                                                                            { "VC", 233}, { "WS", 240}, { "SM", 202}, { "ST", 206}, { "SA", 191}, { "SN", 203}, { "RS", 188},
                                                                                            { "SC", 193}, { "SL", 201}, { "SG", 196}, { "SK", 200}, { "SI", 198}, { "SB", 192}, { "SO", 204},
                                                                                            { "ZA", 243}, { "GS", 88}, { "ES", 66}, { "LK", 128}, { "SD", 194}, { "SR", 205}, { "SJ", 199},
                                                                                            { "SZ", 209}, { "SE", 195}, { "CH", 42}, { "SY", 208}, { "TW", 224}, { "TJ", 215}, { "TZ", 225},
                                                                                            { "TH", 214}, { "TL", 217}, { "TG", 213}, { "TK", 216}, { "TO", 220}, { "TT", 222}, { "TN", 219},
                                                                                            { "TR", 221}, { "TM", 218}, { "TC", 210}, { "TV", 223}, { "UG", 227}, { "UA", 226}, { "AE", 1},
                                                                                            { "GB", 75}, { "US", 229}, { "UM", 228}, { "UY", 230}, { "UZ", 231}, { "VU", 238}, { "VE", 234},
                                                                                            { "VN", 237}, { "VG", 235}, { "VI", 236}, { "WF", 239}, { "EH", 64}, { "YE", 241}, { "ZM", 244}, { "ZW", 245} };

        /// <summary>
        /// The numbers are set explicitly, so reordering the members keeps each corner's value; the
        /// static constructor uses only topLeft.
        /// </summary>
        public enum DashboardPosition
        {
            topLeft = 0,
            topRight = 1,
            bottomLeft = 2,
            bottomRight = 3
        }

        /// <summary>
        /// The single plugin instance every caller shares. It is the Android bridge on every
        /// platform, and it holds no Java handle until the static constructor's Initialize call
        /// runs.
        /// </summary>
        public static RenvoDexAndroid plugin = new RenvoDexAndroid(MAIN_ACTIVITY_NAME);

        /// <summary>
        /// Runs once, after all static field initializers and before the first use of any static
        /// member. Initialize must come first because it fetches the Java controller that the
        /// plugin's later calls depend on.
        /// </summary>
        static DRATADEXHub()
        {
            plugin.Initialize(GAME_INDEX, GAME_DATA_ID, USE_TEST_SERVER);
            plugin.DashboardSetPosition(DashboardPosition.topLeft);
        }

        // country code 값을 index로 변환
        public static int ConvertCountryCodeToIndex(string countryCode)
        {
            // Returns -1 for an unknown code instead of throwing. The lookup is case-sensitive, so
            // "kr" gives -1 while "KR" gives 120, and a null code makes ContainsKey throw
            // ArgumentNullException.
            return countries.ContainsKey(countryCode) ? countries[countryCode] : -1;
        }
    }
}
