/// <summary>
/// Shared values of the social features. ACTIVE_ACCESS_POPUP_TYPE holds, per feature that needs a hub
/// account, the message number the register-hub popup shows for it.
/// </summary>
public static class SocialCommon
{
	public static class ACTIVE_ACCESS_POPUP_TYPE
	{
		public const int FIND_FRIEND = 46;
	}
}
