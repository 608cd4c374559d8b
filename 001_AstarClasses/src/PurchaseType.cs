/// <summary>
/// Payment kinds numbered 1 to 5; default 0 is not a member.
/// </summary>
public enum PurchaseType
{
	None = 1,
	Gold = 2,
	StarDust = 3,
	Cash = 4,
	Lebi = 5,
}
