/// <summary>
/// Performance levels that effects are gated on, as the device speed classes that
/// SizeSelectorForUICamera.DeviceSpeed reports: LOW is the slowest class, SLOW.
/// </summary>
public static class RefPerformance
{
	public static class LEVEL
	{
		public const DeviceSpeedType LOW = DeviceSpeedType.SLOW;
	}
}
