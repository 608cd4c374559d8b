/// <summary>
/// Disable is 1 and Enable 2, so default 0 is neither.
/// </summary>
public enum WishAvailable
{
	Disable = 1,
	Enable = 2,
}
