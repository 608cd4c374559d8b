using UnityEngine;

/// <summary>
/// What ProcessTree and ProcessDeco share as objects placed in the village: their server object, their
/// own GameObject and the item id they were made from.
/// </summary>
public interface IPlaceableObject
{
	VilObject VilData { get; set; }
	GameObject baseObject { get; }
	int Type { get; }
}
