/// <summary>
/// The BundleOption column of the dynamic patch table: whether a bundle is read when it is first
/// asked for or loaded ahead.
/// </summary>
public enum BundleOption
{
	Normal = 0,
	Preload = 1
}
