/// <summary>
/// The account avatar's gender, numbered as the server's "sex" field and the Gender enum are:
/// 1 male, 2 female.
/// </summary>
public enum AccountDataGender
{
	Male = 1,
	Female = 2,
}
