/// <summary>
/// The platform GalrarexHub is told it runs on; the editor until set.
/// </summary>
public enum PlatformType
{
	OSXEditor,
}
