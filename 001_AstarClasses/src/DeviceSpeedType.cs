/// <summary>
/// Device speed class set at start-up by SizeSelectorForUICamera; the slow classes get the
/// lighter path grid.
/// </summary>
public enum DeviceSpeedType
{
	SLOW,
	KESLOW,
	MIDIUM,
	FAST,
	PHONE_GLOW_OPTION,
}
