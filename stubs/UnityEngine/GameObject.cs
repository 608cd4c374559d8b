// Stand-in for the Unity engine's GameObject: components, activation, look-ups by name and path, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum PrimitiveType { Cube }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components_ = new List<Component>();
		internal bool activeSelf_ = true;
		internal bool awake_;
		readonly Transform transform_;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool live)
		{
			this.name = name;
			tag = "Untagged";
			transform_ = new Transform();
			transform_.gameObject_ = this;
			components_.Add(transform_);
			if (live) { Runtime.Register(this); awake_ = true; }
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transform_; } }
		public string tag { get; set; }
		public int layer { get; set; }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform_; t != null; t = t.parent_)
					if (!t.gameObject.activeSelf_) return false;
				return !destroyed_;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			bool was = activeInHierarchy;
			activeSelf_ = value;
			if (was && !activeInHierarchy) Deactivate();
			else if (!was && activeInHierarchy) Activate();
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform_.children_.ToArray())
				t.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		internal IEnumerable<GameObject> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in transform_.children_.ToArray())
				foreach (GameObject go in child.gameObject.SelfAndDescendants())
					yield return go;
		}

		internal void Activate()
		{
			if (!awake_ || !activeInHierarchy) return;
			foreach (GameObject go in SelfAndDescendants().ToList())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components_.ToArray())
					if (c is MonoBehaviour mb) mb.Wake();
			}
		}

		internal void Deactivate()
		{
			foreach (GameObject go in SelfAndDescendants().ToList())
				foreach (Component c in go.components_.ToArray())
					if (c is MonoBehaviour mb) mb.Sleep();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Runtime.FindType(className)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == null) { Debug.LogError("AddComponent: type not found"); return null; }
			Component c = (Component)Runtime.Create(componentType);
			c.gameObject_ = this;
			components_.Add(c);
			if (c is MonoBehaviour mb && awake_ && activeInHierarchy) mb.Wake();
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return GetComponent(Runtime.FindType(type)); }
		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			return components_.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed_);
		}
		public T[] GetComponents<T>() where T : Component { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type)
		{
			return components_.Where(c => type.IsInstanceOfType(c) && !c.destroyed_).ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			foreach (GameObject go in SelfAndDescendants())
			{
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return SelfAndDescendants().Where(go => includeInactive || go.activeInHierarchy)
				.SelectMany(go => go.GetComponents(type)).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<Renderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] path = name.Trim('/').Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Runtime.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = path.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent_;
					ok = t != null && t.name == path[i];
				}
				if (ok && (!rooted || t.parent_ == null)) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined gives an empty array here, since tags are never checked; Unity
		/// throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Runtime.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components_.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed_)
					received |= Runtime.Invoke(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// The options argument is ignored and every level is sent DontRequireReceiver, so no error
		/// is logged when nothing receives the message; Unity logs one under RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			for (Transform t = transform_; t != null; t = t.parent_)
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		/// <summary>
		/// Options are ignored here as in SendMessageUpwards: a broadcast that finds no receiver
		/// never logs an error, unlike Unity under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (GameObject go in SelfAndDescendants().ToList())
				if (go.activeInHierarchy)
					go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		internal override void DestroyNow()
		{
			if (destroyed_) return;
			foreach (Transform child in transform_.children_.ToArray())
				child.gameObject.DestroyNow();
			if (activeInHierarchy) Deactivate();
			foreach (Component c in components_.ToArray())
				if (c != transform_) c.DestroyNow();
			destroyed_ = true;
			transform_.destroyed_ = true;
			if (transform_.parent_ != null) transform_.parent_.children_.Remove(transform_);
			Runtime.Unregister(this);
		}
	}
}
