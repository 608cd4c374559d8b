/*
 * Reports the battery level as a fixed 1, without querying the device.
 */
using UnityEngine;

public class BatteryLevel {
	public static float GetBatteryLevel()
	{
		return 1;
	}
}
