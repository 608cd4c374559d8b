/// <summary>
/// Five availability conditions numbered 1 to 5; default 0 is unnamed.
/// </summary>
public enum TodoAvailableType
{
	FromStart = 1,
	UserLevel = 2,
	TodoComplete = 3,
	CollectionTrade = 4,
	GetSeed3 = 5,
}
