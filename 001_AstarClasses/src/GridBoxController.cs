using UnityEngine;

/// <summary>
/// The footprint box drawn on the grid under a placeable object. SetSize fits it to the object's
/// collider in whole grid cells; SetVisualize shows or hides it, in the look of the object being
/// placed, of another object under it, or of a road or tile.
/// </summary>
public class GridBoxController : MonoBehaviour {

	public Material placingMaterial;
	public Material otherMaterial;
	public Material tileMaterial;

	/// <summary>
	/// Rounds each side up to whole cells, at least one: 0.45 becomes 0.5 and 0.7 becomes 1.0 with
	/// 0.5 cells.
	/// </summary>
	public void SetSize(Vector3 size)
	{
		float x = Mathf.Max(1, Mathf.CeilToInt(size.x / DragConstants.GridSizeX - 0.01f)) * DragConstants.GridSizeX;
		float z = Mathf.Max(1, Mathf.CeilToInt(size.z / DragConstants.GridSizeZ - 0.01f)) * DragConstants.GridSizeZ;
		transform.localScale = new Vector3(x, transform.localScale.y, z);
	}

	public void SetVisualize(bool b, bool placing)
	{
		SetVisualize(b, placing, false);
	}

	public void SetVisualize(bool b, bool placing, bool tile)
	{
		Renderer box = GetComponentInChildren<Renderer>();
		if (box == null)
			return;

		box.enabled = b;
		if (!b)
			return;

		Material look = tile ? tileMaterial : (placing ? placingMaterial : otherMaterial);
		if (look != null)
			box.sharedMaterial = look;
	}
}
