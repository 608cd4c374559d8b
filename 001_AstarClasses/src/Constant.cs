/// <summary>
/// Game-wide constant values. LEBI_TYPE is the payment type InAppUnityScript reports for the Lebi
/// market (1 is the store billing of iOS and Android).
/// </summary>
public static class Constant
{
	public const int LEBI_TYPE = 2;
}
