/// <summary>
/// How a building's finishing material is earned, as the item table's GetMaterials1..4 columns
/// number it.
/// </summary>
public enum EarnType
{
}
