/// <summary>
/// Ids of the network and server-event messages in the Message string table, for
/// LanguagePack.Lang.MsgString.
/// </summary>
public static class MessageNumber
{
	/// <summary>
	/// Each constant is an id in the Message string table; the network, maintenance and account
	/// messages take 301 to 307.
	/// </summary>
	public const int kNET_ERROR = 301;
	public const int kNET_ERROR_TIMEOUT = 302;
	public const int kNET_ERROR_CONNECT_SERVER = 303;
	public const int kREPORT_MSG_NET_ERR = 304;
	public const int kNOTIC_SERVER_MAINTENANCE = 305;
	public const int kNET_ERROR_IN_ACCEPT_INTIVE = 306;
	public const int kGUEST_USER_ACCOUNT_MESSAGE = 307;

	/// <summary>
	/// The event messages start at 311, and each name's last digit matches its id's, so the _8
	/// message is 318.
	/// </summary>
	public const int kGOLDENE_BREADMAN_EVENT_MESSAGE_1 = 311;
	public const int kGOLDENE_BREADMAN_EVENT_MESSAGE_2 = 312;
	public const int kGOLDENE_BREADMAN_EVENT_MESSAGE_3 = 313;
	public const int kGOLDENE_BREADMAN_EVENT_MESSAGE_4 = 314;
	public const int kGOLDENE_BREADMAN_EVENT_MESSAGE_5 = 315;
	public const int kGOLDENE_BREADMAN_EVENT_MESSAGE_6 = 316;
	public const int kGOLDENE_BREADMAN_EVENT_MESSAGE_8 = 318;

	/// <summary>
	/// The kRADAR_ANNIV messages follow at 321 and 322.
	/// </summary>
	public const int kRADAR_ANNIV_TITLE = 321;
	public const int kRADAR_ANNIV_END_MESSAGE = 322;
}
