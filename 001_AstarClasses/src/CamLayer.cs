using UnityEngine;

/// <summary>
/// The culling of a cut-scene camera rig: its cameras draw only the layers in `layers`, and
/// SetMask narrows that further (0 draws nothing, -1 everything the rig is meant to draw).
/// </summary>
public class CamLayer : MonoBehaviour
{
	public LayerMask layers = -1;

	public void SetMask(int mask)
	{
		int visible = mask & layers.value;
		foreach (Camera cam in GetComponentsInChildren<Camera>(true))
		{
			cam.cullingMask = visible;
		}
	}
}
