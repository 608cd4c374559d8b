// Stand-in for the EZ GUI style UI kit's EZCameraSettings: one camera that the UI manager takes input through.
using UnityEngine;

[System.Serializable]
public class EZCameraSettings
{
	public Camera camera;
}
