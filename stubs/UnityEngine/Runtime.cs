// Stand-in for the Unity engine's player loop. Frame() is the one entry that host/ and tests call; nothing in the game calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the registered GameObjects, a queue of timed destroys and at most one pending level
	/// load, and drives them frame by frame: Register adds an object tree, Frame gathers the awake
	/// behaviours afresh for each pass and calls their messages by reflection through Invoke and
	/// Call, and the due destroys and the pending level load run late in the frame.
	/// </summary>
	public static class Runtime
	{
		internal class Invocation { public string method; public float at; public float repeat; }

		static readonly List<GameObject> live_ = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue_ = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Type> types_ = new Dictionary<string, Type>();
		internal static Action pendingLevel_;

		/// <summary>Runs one frame: the device's key change, pending Starts, FixedUpdate, Update, Invokes, coroutines, pending Starts, LateUpdate, destroy queue, OnGUI, level load.</summary>
		public static void Frame(float deltaTime = 1f / 30f)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			StartPending();
			List<MonoBehaviour> behaviours = Behaviours(true);
			// FixedUpdate runs exactly once per Frame in this stub, unlike Unity, which calls it
			// zero or more times per frame on its fixed timestep.
			foreach (MonoBehaviour mb in behaviours)
				if (mb.enabled_ && Alive(mb)) Invoke(mb, "FixedUpdate", null);
			foreach (MonoBehaviour mb in behaviours)
				if (mb.enabled_ && Alive(mb)) Invoke(mb, "Update", null);
			foreach (MonoBehaviour mb in Behaviours(false))
				foreach (Invocation inv in mb.invokes_.ToArray())
				{
					if (mb.destroyed_ || inv.at > Time.time || !mb.invokes_.Contains(inv)) continue;
					if (inv.repeat > 0f) inv.at += inv.repeat; else mb.invokes_.Remove(inv);
					Invoke(mb, inv.method, null);
				}
			foreach (MonoBehaviour mb in behaviours)
				foreach (Coroutine c in mb.coroutines_.ToArray())
					if (Alive(mb)) c.Tick();
			StartPending();
			foreach (MonoBehaviour mb in Behaviours(true))
				if (mb.enabled_ && Alive(mb)) Invoke(mb, "LateUpdate", null);
			foreach (KeyValuePair<Object, float> d in destroyQueue_.ToArray())
				if (d.Value <= Time.time)
				{
					destroyQueue_.Remove(d);
					d.Key.DestroyNow();
				}
			foreach (MonoBehaviour mb in Behaviours(true))
				if (mb.enabled_ && Alive(mb)) Invoke(mb, "OnGUI", null);
			Input.EndFrame();
			Action level = pendingLevel_;
			pendingLevel_ = null;
			if (level != null) level();
		}

		/// <summary>Destroys every object, for a fresh start between runs.</summary>
		public static void Reset()
		{
			foreach (GameObject go in live_.ToArray()) if (go.transform.parent_ == null) go.DestroyNow();
			live_.Clear();
			destroyQueue_.Clear();
			pendingLevel_ = null;
		}

		/// <summary>Start for the behaviours made since the last pass, before Update and again before LateUpdate.</summary>
		static void StartPending()
		{
			foreach (MonoBehaviour mb in Behaviours(true))
				if (!mb.started_ && mb.enabled_ && Alive(mb))
				{
					mb.started_ = true;
					if (Call(mb, "Start", null) is IEnumerator routine) mb.StartCoroutine(routine);
				}
		}

		static bool Alive(MonoBehaviour mb) { return !mb.destroyed_ && mb.gameObject_.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours(bool activeOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in live_.ToArray())
				if (!activeOnly || go.activeInHierarchy)
					foreach (Component c in go.components_)
						if (c is MonoBehaviour mb && mb.awake_) list.Add(mb);
			return list;
		}

		/// <summary>A new script object: its parameterless constructor runs where it has one; else it is made without one, as the engine makes it (the nearest base constructor runs).</summary>
		internal static object Create(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			object o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			Type t = type.BaseType;
			while (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) t = t.BaseType;
			t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(o, null);
			return o;
		}

		internal static IEnumerable<GameObject> LiveObjects() { return live_.ToArray(); }

		internal static void Register(GameObject root)
		{
			foreach (GameObject go in root.SelfAndDescendants())
			{
				go.awake_ = true;
				if (!live_.Contains(go)) live_.Add(go);
			}
		}

		internal static void Unregister(GameObject go) { live_.Remove(go); }

		internal static void QueueDestroy(Object obj, float at) { destroyQueue_.Add(new KeyValuePair<Object, float>(obj, at)); }

		internal static void LoadLevel(Action load) { pendingLevel_ = load; }

		internal static void DropSceneObjects()
		{
			foreach (GameObject go in live_.ToArray())
				if (go.transform.parent_ == null && !go.keepOnLoad_) go.DestroyNow();
		}

		internal static Type FindType(string name)
		{
			lock (types_)
			{
				if (types_.TryGetValue(name, out Type found)) return found;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					found = types.FirstOrDefault(t => t.Name == name && (typeof(Component).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t)));
					if (found != null) break;
				}
				if (found != null) types_[name] = found;
				return found;
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) return m;
			return null;
		}

		/// <summary>Calls the named message on a behaviour; returns the method's result.</summary>
		internal static object Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(m.IsStatic ? null : mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Sends a message to a behaviour; a coroutine method is started. Tells whether the behaviour has it.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object value)
		{
			if (FindMethod(mb.GetType(), name) == null) return false;
			if (Call(mb, name, value) is IEnumerator routine && !mb.destroyed_) mb.StartCoroutine(routine);
			return true;
		}
	}
}
