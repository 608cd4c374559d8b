using UnityEngine;

/// <summary>
/// Sits on the "Material" node of the resources bundle and hands out its materials by name.
/// </summary>
public class EzResourcesGetter : MonoBehaviour
{
	public Material[] materials;

	public Material Getter_Mat(string matName)
	{
		if (materials != null)
		{
			foreach (Material mat in materials)
			{
				if (mat != null && mat.name == matName)
					return mat;
			}
		}
		Debug.LogError("Empty material : " + matName);
		return null;
	}
}
