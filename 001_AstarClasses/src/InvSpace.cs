/// <summary>
/// Seven codes numbered 0 to 6, with None at zero, the enum's default.
/// </summary>
public enum InvSpace{
	None = 0,
	Magic = 1,
	Bag = 2,
	Collection = 3,
	Costume = 4,
	Market = 5,
	Store = 6
}
