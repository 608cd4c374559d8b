// Stand-in for the Unity engine's UnityEngine.Object: names, copies, destruction and look-ups over the live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string name_;
		internal bool destroyed_;
		internal bool keepOnLoad_;
		static int nextId_ = 1;
		readonly int id_ = nextId_++;

		public virtual string name { get { return name_; } set { name_ = value; } }

		public int GetInstanceID() { return id_; }

		/// <summary>
		/// GetType().Name gives the short type name, as "Player (GameObject)"; Unity prints the
		/// full name, as "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o is null && destroyed_); }
		public override int GetHashCode() { return id_; }

		static bool IsNull(Object o) { return o is null || o.destroyed_; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Runtime.QueueDestroy(obj, Time.time + t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

		internal virtual void DestroyNow() { destroyed_ = true; }

		/// <summary>
		/// A child object or its component marks its whole root tree as kept here; Unity keeps only
		/// root objects and warns when given a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad_ = true;
			else target.keepOnLoad_ = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Runtime.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components_)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	/// <summary>Deep copy of a GameObject tree: serialized fields copied, references into the copied tree remapped.</summary>
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcRoot, null, map);
			root.name = srcRoot.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			Runtime.Register(root);
			root.Activate();
			return original is Component ? map[original] : root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelf_ = src.activeSelf_;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, s = src.transform;
			t.localPosition_ = s.localPosition_;
			t.localRotation_ = s.localRotation_;
			t.localScale_ = s.localScale_;
			if (parent != null) { t.parent_ = parent; parent.children_.Add(t); }
			foreach (Component c in src.components_)
			{
				if (c is Transform) continue;
				Component copy = (Component)Runtime.Create(c.GetType());
				copy.gameObject_ = go;
				if (c is Behaviour b) ((Behaviour)copy).enabled_ = b.enabled_;
				go.components_.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in s.children_)
				CopyTree(child.gameObject, t, map);
			return go;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type type = src.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && type.Assembly != typeof(Object).Assembly) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) copy.Add(CopyValue(e, map));
				return copy;
			}
			if (!type.IsValueType && type != typeof(string) && (type.Attributes & TypeAttributes.Serializable) != 0 && !(v is Delegate))
			{
				object copy = Activator.CreateInstance(type, true);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}
}
