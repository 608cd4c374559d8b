/// <summary>
/// Avatar gender as the server and the item tables number it (the "sex" field, the Gender
/// column). None leaves the avatar's own gender in place.
/// </summary>
public enum Gender
{
	None = 0,
	Male = 1,
	Female = 2,
}
