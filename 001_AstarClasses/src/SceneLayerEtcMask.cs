/// <summary>
/// Layers that show or hide UI marks (lock images, online and help icons, wish slots): Index is
/// the layer the UI camera draws, Masked one it never draws.
/// </summary>
public static class SceneLayerEtcMask
{
	public const int Index = (int)LayerType.EzLayer;
	public const int Masked = (int)LayerType.MustUnvisible;
}
