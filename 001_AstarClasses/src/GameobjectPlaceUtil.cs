using UnityEngine;

/// <summary>
/// Helpers for placed objects and UI rows: finding a descendant by name, moving a whole subtree to a
/// layer, the top center of a model, and the remaining-time texts shown on widgets and rows.
/// </summary>
public static class GameobjectPlaceUtil
{
	const int SECONDS_PER_DAY = 86400;
	const int SECONDS_PER_HOUR = 3600;
	const int SECONDS_PER_MINUTE = 60;

	/// <summary>
	/// Depth first, children before grandchildren of a later child; the root itself is not matched.
	/// Returns null when no descendant has the name.
	/// </summary>
	public static Transform FindChildRecursively(this Transform root, string name)
	{
		if (root == null)
			return null;

		for (int i = 0; i < root.childCount; ++i)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
				return child;

			Transform found = FindChildRecursively(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public static void SetLayerRecursively(Transform root, int layer)
	{
		if (root == null)
			return;

		root.gameObject.layer = layer;
		for (int i = 0; i < root.childCount; ++i)
		{
			SetLayerRecursively(root.GetChild(i), layer);
		}
	}

	/// <summary>
	/// The top center of the model's colliders (the root collider's when the model has none), in the
	/// root collider's local space; without a root collider, in the model parent's space.
	/// </summary>
	public static Vector3 RefTopCenterFromRoot(GameObject model, BoxCollider rootCollider)
	{
		Bounds bounds = new Bounds(model.transform.position, Vector3.zero);
		bool found = false;
		foreach (Collider c in model.GetComponentsInChildren<Collider>())
		{
			Bounds b = c.bounds;
			if (!found)
			{
				bounds = b;
				found = true;
			}
			else
			{
				bounds.Encapsulate(b.min);
				bounds.Encapsulate(b.max);
			}
		}
		if (!found && rootCollider != null)
		{
			bounds = rootCollider.bounds;
		}

		Vector3 topCenter = new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);

		Transform root = (rootCollider != null) ? rootCollider.transform : model.transform.parent;
		if (root == null)
			return topCenter;
		return root.InverseTransformPoint(topCenter);
	}

	/// <summary>
	/// Task and market times: "h:mm:ss", with the days in front once a day or more is left
	/// ("1d 02:03:04"). Negative times show as zero.
	/// </summary>
	public static string CalcDayTimeString(int seconds)
	{
		if (seconds < 0)
			seconds = 0;

		int days = seconds / SECONDS_PER_DAY;
		int hours = (seconds % SECONDS_PER_DAY) / SECONDS_PER_HOUR;
		int minutes = (seconds % SECONDS_PER_HOUR) / SECONDS_PER_MINUTE;
		int secs = seconds % SECONDS_PER_MINUTE;

		if (days > 0)
			return string.Format("{0}d {1:00}:{2:00}:{3:00}", days, hours, minutes, secs);
		return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
	}

	/// <summary>
	/// Short countdowns such as the stamina recharge: "mm:ss", or "h:mm:ss" from an hour up.
	/// Negative times show as zero.
	/// </summary>
	public static string CalcDayTimeString2(int seconds)
	{
		if (seconds < 0)
			seconds = 0;

		int hours = seconds / SECONDS_PER_HOUR;
		int minutes = (seconds % SECONDS_PER_HOUR) / SECONDS_PER_MINUTE;
		int secs = seconds % SECONDS_PER_MINUTE;

		if (hours > 0)
			return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
		return string.Format("{0:00}:{1:00}", minutes, secs);
	}
}
