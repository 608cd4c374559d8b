/*
 * Shared build version, sync timing values and UI colors, given as 0–255 channels scaled to
 * Unity's 0–1 range.
 */
using UnityEngine;

public static class MagicConstants {
	public enum Layer { DEFAULT = 0, MAGICTREE_DISABLE = (int)LayerType.EzLayer }

	public static string BinaryVersion   = "1.4.4";
	
	/// <summary>
	/// The string "1.4.4" becomes "144", which parses as 144.
	/// </summary>
	public static int B_Version {
		get {
		  	string ver = BinaryVersion.Replace(".", string.Empty);
			return int.Parse(ver);
		}
	}
	
	public static float SYNC_DELAY = 1.5f;
	public static float SYNC_LIMIT = 30f;
	
	public static Color DisableColor = new Color(137f/255, 0f/255, 0f/255);
	public static Color ExceedStaminaColor = new Color(176f/255, 80f/255, 67f/255);
}
