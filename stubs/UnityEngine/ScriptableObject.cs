// Stand-in for the Unity engine's ScriptableObject and its asset files: an asset file here is JSON of the object's
// serialized fields (with "$type" naming the class where the loader does not know it), as the engine's asset files hold them.
using System;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className) { return CreateInstance(Runtime.FindType(className)); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null) return null;
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = "";
			return o;
		}

		/// <summary>Reads an asset file: a JSON object becomes the serialized object it describes, anything else a TextAsset.</summary>
		internal static Object Read(string path, byte[] bytes, Type wanted)
		{
			string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
			if (!text.TrimStart().StartsWith("{")) return new TextAsset(path, bytes);
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				JsonElement root = doc.RootElement;
				JsonElement typeName;
				Type type = root.TryGetProperty("$type", out typeName) ? Runtime.FindType(typeName.GetString()) : wanted;
				if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type)) return new TextAsset(path, bytes);
				ScriptableObject asset = CreateInstance(type);
				asset.name = System.IO.Path.GetFileNameWithoutExtension(path);
				JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
				foreach (JsonProperty p in root.EnumerateObject())
				{
					FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (f != null) f.SetValue(asset, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, options));
				}
				return asset;
			}
		}
	}
}
