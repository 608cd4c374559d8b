/// <summary>
/// One hub account as the hub's JSON replies describe it: the signed-in player
/// (DRATADEXHubAndroid.currentUser) or an entry of the friend list. Every value is the text the hub
/// sent, the uid included.
/// </summary>
public class HubUserInfo
{
	public string uid;
	public string user_name;
	public string phone_number;
	public string country_code;
	public string country_name;
	public string avatar_url;
	public string comment;
	public string gender;
	public string blood_type;
}
