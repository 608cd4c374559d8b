/// <summary>
/// Layers a UI button is moved to: on the default layer the UI camera does not hit it, on the EZ
/// layer it takes touches, and during the tutorial only the tutorial's single-button layer does.
/// </summary>
public static class UIConstant
{
	public const int DefaultButtonLayer = 0;
	public const int ClickableButtonLayer = (int)LayerType.EzLayer;
	public const int InTutorialButtonLayer = (int)LayerType.EzOnlyOneLayer;
}
