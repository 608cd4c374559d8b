/// <summary>
/// Holds the one account record of the running game. It exists from the start, before any scene
/// or server reply, so replies and tables can be applied to it at any time.
/// </summary>
public static class AccountDataStore
{
	static AccountDataField accountData_ = new AccountDataField();

	public static AccountDataField accountData
	{
		get
		{
			return accountData_;
		}
	}
}
