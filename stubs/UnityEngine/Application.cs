// Stand-in for the Unity engine's Time, Application, PlayerPrefs, Debug and Resources.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock_ = Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static int renderedFrameCount { get { return frameCount; } }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)clock_.Elapsed.TotalSeconds; } }
		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, IPhonePlayer, Android }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		/// <summary>
		/// Always Android here, whereas Unity reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; }

		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Path.GetTempPath(), "AstarClasses");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void LoadLevel(string name) { Runtime.LoadLevel(() => Load(name, -1)); }
		public static void LoadLevelAdditive(string name)
		{
			Runtime.LoadLevel(() => loadedLevelName = name);
		}

		static void Load(string name, int index)
		{
			Runtime.DropSceneObjects();
			loadedLevelName = name ?? index.ToString();
			loadedLevel = index >= 0 ? index : loadedLevel + 1;
			foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
				Runtime.Invoke((MonoBehaviour)o, "OnLevelWasLoaded", loadedLevel);
		}

		/// <summary>
		/// Quit only sends OnApplicationQuit to every script and the process keeps running, whereas
		/// Unity's Quit ends the player.
		/// </summary>
		public static void Quit()
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
				Runtime.Invoke((MonoBehaviour)o, "OnApplicationQuit", null);
		}
	}

	public static class Caching
	{
		public static bool enabled { get { return true; } }
		/// <summary>
		/// Deletes nothing and always reports success, whereas Unity's CleanCache answers false
		/// while the cache is in use.
		/// </summary>
		public static bool CleanCache() { return true; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed name, not the device's model as in Unity.
		/// </summary>
		public static string deviceModel { get { return "Android stand-in"; } }
		/// <summary>
		/// Reports the memory the .NET runtime sees as available, in megabytes, rather than the
		/// device's RAM.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}

	public enum iPhoneGeneration { Unknown, iPhone3G, iPhone3GS, iPad1Gen }

	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}

	public static class iPhoneKeyboard
	{
		public static bool hideInput { get; set; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs_;
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs_ != null) return prefs_;
				prefs_ = new Dictionary<string, string>();
				if (File.Exists(File_))
					foreach (string line in File.ReadAllLines(File_))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) prefs_[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return prefs_;
			}
		}

		public static void Save()
		{
			File.WriteAllLines(File_, Prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		/// <summary>
		/// Every set, as well as DeleteKey and DeleteAll, writes the whole file at once, whereas
		/// Unity writes its preferences on Save or on quit.
		/// </summary>
		static void Set(string key, string value) { Prefs[key] = value; Save(); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Prefs.TryGetValue(key, out v) ? v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		/// <summary>
		/// Values are all kept as text, so a key set with SetString("k", "5") reads back as 5 here;
		/// Unity keeps types apart and answers the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		/// <summary>
		/// Draws nothing, whereas Unity draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string path, byte[] bytes) { name = Path.GetFileName(path); this.bytes = bytes; }
		public byte[] bytes { get; private set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		/// <summary>The game's shipped data folder: Resources/ beside the running program.</summary>
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			bool data = systemTypeInstance == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance);
			string prefab = Path.Combine(Root, path + ".prefab");
			if (!data && File.Exists(prefab)) return Prefab(path, prefab);
			if (Directory.Exists(dir) && (data || systemTypeInstance == typeof(Object)))
			{
				string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) || Path.GetFileName(f) == Path.GetFileName(path));
				if (file != null) return ScriptableObject.Read(file, File.ReadAllBytes(file), systemTypeInstance);
			}
			return data ? null : Placeholder(path, systemTypeInstance);
		}

		/// <summary>
		/// A prefab file, the plainest form of a view: JSON of a blank object tree, each object with its name, tag, layer, the
		/// scripts it carries, their inspector values (fields, else properties; set last; null for none), the clips of its Animation and its
		/// children ({"tag": "...", "layer": 14, "components": ["AudioSource"], "fields": {"prefabName": "Market_page", "panels": ["Tab1"]},
		/// "clips": ["idle"], "children": [{"name": ...}]}).
		/// A script's inspector reference points at the object named after the field in the prefab file's tree, else at the
		/// object's own component of that type, else at one in the prefab's tree, else, for engine and UI kit parts, at a
		/// blank child made for it; arrays of references are empty.
		/// </summary>
		static GameObject Prefab(string path, string file)
		{
			using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)))
			{
				List<KeyValuePair<GameObject, System.Text.Json.JsonElement>> fields = new List<KeyValuePair<GameObject, System.Text.Json.JsonElement>>();
				GameObject root = Part(Path.GetFileName(path), doc.RootElement, null, fields);
				List<GameObject> declared = root.SelfAndDescendants().ToList();
				foreach (GameObject go in declared)
					foreach (Component c in go.components_.ToArray())
						if (c is MonoBehaviour) Wire(c, root, declared, 3);
				foreach (KeyValuePair<GameObject, System.Text.Json.JsonElement> set in fields)
					foreach (System.Text.Json.JsonProperty p in set.Value.EnumerateObject())
						foreach (Component c in set.Key.components_)
						{
							System.Reflection.FieldInfo f = c.GetType().GetField(p.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
							System.Reflection.PropertyInfo pi = f == null ? c.GetType().GetProperty(p.Name) : null;
							if (f != null) f.SetValue(c, Value(f.FieldType, p.Value, root));
							else if (pi != null && pi.CanWrite) pi.SetValue(c, Value(pi.PropertyType, p.Value, root));
						}
				return root;
			}
		}

		/// <summary>A field's inspector value: text, number, flag or vector ([x, y, z]) as such; an object or component by the name of its object in the prefab; another asset (a clip) as a blank one of that name; an array of these; null.</summary>
		static object Value(Type type, System.Text.Json.JsonElement v, GameObject root)
		{
			if (v.ValueKind == System.Text.Json.JsonValueKind.Null) return null;
			if (type.IsArray)
			{
				System.Text.Json.JsonElement[] items = v.EnumerateArray().ToArray();
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Value(type.GetElementType(), items[i], root), i);
				return array;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = root.SelfAndDescendants().First(g => g.name == v.GetString());
				return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type)) return Placeholder(v.GetString(), type);
			if (type == typeof(Vector3)) { float[] xyz = v.EnumerateArray().Select(n => n.GetSingle()).ToArray(); return new Vector3(xyz[0], xyz[1], xyz[2]); }
			if (type.IsEnum) return v.ValueKind == System.Text.Json.JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
			if (type == typeof(string)) return v.GetString();
			if (type == typeof(bool)) return v.GetBoolean();
			return Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static GameObject Part(string name, System.Text.Json.JsonElement e, Transform parent, List<KeyValuePair<GameObject, System.Text.Json.JsonElement>> fields)
		{
			System.Text.Json.JsonElement value;
			GameObject go = new GameObject(e.TryGetProperty("name", out value) ? value.GetString() : name, false);
			if (e.TryGetProperty("tag", out value)) go.tag = value.GetString();
			if (e.TryGetProperty("layer", out value)) go.layer = value.GetInt32();
			if (parent != null) { go.transform.parent_ = parent; parent.children_.Add(go.transform); }
			if (e.TryGetProperty("components", out value))
				foreach (System.Text.Json.JsonElement c in value.EnumerateArray()) go.AddComponent(c.GetString());
			if (e.TryGetProperty("fields", out value)) fields.Add(new KeyValuePair<GameObject, System.Text.Json.JsonElement>(go, value));
			if (e.TryGetProperty("clips", out value))
				foreach (System.Text.Json.JsonElement c in value.EnumerateArray()) go.GetComponent<Animation>().AddClip(new AnimationClip { name = c.GetString() }, c.GetString());
			if (e.TryGetProperty("children", out value))
				foreach (System.Text.Json.JsonElement c in value.EnumerateArray()) Part(null, c, go.transform, fields);
			return go;
		}

		static void Wire(Component script, GameObject root, List<GameObject> declared, int depth)
		{
			for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), false).Length == 0) || f.IsNotSerialized || f.GetValue(script) != null) continue;
					Component found = typeof(Component).IsAssignableFrom(f.FieldType) ? script.GetComponent(f.FieldType) ?? root.GetComponentsInChildren(f.FieldType, true).FirstOrDefault() : null;
					GameObject named = script.gameObject.SelfAndDescendants().Concat(root.SelfAndDescendants()).FirstOrDefault(g => g.name == f.Name && declared.Contains(g));
					if (named != null && (f.FieldType == typeof(GameObject) || named.GetComponent(f.FieldType) != null))
						f.SetValue(script, f.FieldType == typeof(GameObject) ? (object)named : named.GetComponent(f.FieldType));
					else if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
						f.SetValue(script, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (found != null)
						f.SetValue(script, found);
					else if (f.FieldType.Assembly == typeof(GameObject).Assembly && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
					{
						GameObject part = new GameObject(f.Name, false);
						part.transform.parent_ = script.transform;
						script.transform.children_.Add(part.transform);
						Component made = f.FieldType == typeof(GameObject) || f.FieldType == typeof(Transform) ? null : part.AddComponent(f.FieldType);
						f.SetValue(script, f.FieldType == typeof(GameObject) ? (object)part : f.FieldType == typeof(Transform) ? part.transform : made);
						if (made is MonoBehaviour && depth > 1) Wire(made, root, declared, depth - 1);
					}
				}
		}

		/// <summary>Art and prefabs are not here: a blank object named after the path. Missing data is null, as the engine answers.</summary>
		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, false);
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		/// <summary>
		/// Finishes at once and frees nothing, whereas Unity unloads unused assets over the
		/// following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
