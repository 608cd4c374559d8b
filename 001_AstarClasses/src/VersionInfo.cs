using UnityEngine;

/// <summary>
/// The version and rect fields are not drawn, since OnGUI is empty.
/// </summary>
public class VersionInfo : MonoBehaviour
{
	public string version;
    public Rect rect;
	
	void OnGUI()
	{
	} // End OnGUI
} // End VersionInfo
