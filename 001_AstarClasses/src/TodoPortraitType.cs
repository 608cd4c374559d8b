/// <summary>
/// Two portrait codes valued 1 and 2; default 0 is unnamed.
/// </summary>
public enum TodoPortraitType
{
	Toro = 1,
	Mutah = 2,
}
