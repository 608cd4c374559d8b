using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Packs the textures of an avatar's elements into one atlas, one atlas per distinct set of
/// elements, so avatars wearing the same set share it. Nothing is drawn here: an atlas is a blank
/// texture of the packed size, named after the elements it holds.
/// </summary>
public class CharacterTexturePacker : MonoBehaviour
{
	const int CellSize = 256;

	static CharacterTexturePacker s_Instance = null;
	public static CharacterTexturePacker instance
	{
		get { return s_Instance; }
	}

	Dictionary<string, Texture2D> atlases_ = new Dictionary<string, Texture2D>();

	void Awake()
	{
		s_Instance = this;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Elements sit in square cells, row by row, in a square atlas whose side is a power of two.
	/// </summary>
	public Texture2D Pack(ICollection<string> elementNames)
	{
		string key = string.Join("|", new List<string>(elementNames).ToArray());
		Texture2D atlas;
		if (atlases_.TryGetValue(key, out atlas))
			return atlas;

		int columns = Mathf.Max(1, Mathf.CeilToInt(Mathf.Sqrt(elementNames.Count)));
		int side = CellSize;
		while (side < columns * CellSize)
			side *= 2;
		atlas = new Texture2D(side, side, TextureFormat.RGBA32, false);
		atlas.name = key;
		atlases_.Add(key, atlas);
		return atlas;
	}
}
