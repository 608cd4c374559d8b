// Stand-in for the Unity engine's AssetBundle: a bundle file whose main asset is the serialized asset it holds (see ScriptableObject), else its content as a TextAsset; it draws nothing.
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		Object mainAsset_;

		public Object mainAsset { get { return mainAsset_; } }

		internal static AssetBundle FromBytes(string name, byte[] bytes)
		{
			return new AssetBundle { name = name, mainAsset_ = ScriptableObject.Read(name, bytes, null) };
		}

		/// <summary>Null when no file is at the path, as the engine answers.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			return File.Exists(path) ? FromBytes(Path.GetFileName(path), File.ReadAllBytes(path)) : null;
		}

		/// <summary>With true the loaded asset is destroyed too; with false it stays with whoever took it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mainAsset_ != null) Destroy(mainAsset_);
			mainAsset_ = null;
		}
	}
}
