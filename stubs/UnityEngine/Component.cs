// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: messages found by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObject_;

		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_.transform; } }
		public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }
		public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
		public bool CompareTag(string tag) { return gameObject_.tag == tag; }
		public Camera camera { get { return gameObject_.camera; } }
		public Renderer renderer { get { return gameObject_.renderer; } }

		public T GetComponent<T>() where T : Component { return gameObject_.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject_.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return gameObject_.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject_.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject_.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObject_.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { gameObject_.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObject_.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, options); }

		internal override void DestroyNow()
		{
			destroyed_ = true;
			gameObject_.components_.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabled_ = true;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				if (this is MonoBehaviour mb && mb.awake_ && gameObject_.activeInHierarchy)
					Runtime.Invoke(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake_;
		internal bool started_;
		internal readonly List<Coroutine> coroutines_ = new List<Coroutine>();
		internal readonly List<Runtime.Invocation> invokes_ = new List<Runtime.Invocation>();

		internal void Wake()
		{
			if (!awake_)
			{
				awake_ = true;
				Runtime.Invoke(this, "Awake", null);
			}
			if (enabled_ && !destroyed_) Runtime.Invoke(this, "OnEnable", null);
		}

		internal void Sleep()
		{
			if (enabled_ && awake_) Runtime.Invoke(this, "OnDisable", null);
			StopAllCoroutines();
		}

		internal override void DestroyNow()
		{
			if (destroyed_) return;
			if (gameObject_.activeInHierarchy) Sleep();
			if (awake_) Runtime.Invoke(this, "OnDestroy", null);
			CancelInvoke();
			base.DestroyNow();
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine, null);
			coroutines_.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Runtime.Call(this, methodName, value) as IEnumerator;
			if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
			Coroutine c = StartCoroutine(routine);
			c.methodName_ = methodName;
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines_.ToArray())
				if (c.methodName_ == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines_.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes_.Add(new Runtime.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { invokes_.Clear(); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds_;
		public WaitForSeconds(float seconds) { seconds_ = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine: a stack of enumerators stepped once per frame while its wait holds.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner_;
		readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
		internal string methodName_;
		object wait_;
		float waitUntil_;
		int waitFrame_;
		internal bool done_;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			owner_ = owner;
			stack_.Push(routine);
			methodName_ = methodName;
		}

		internal void Stop()
		{
			done_ = true;
			owner_.coroutines_.Remove(this);
		}

		bool Waiting()
		{
			if (Time.frameCount <= waitFrame_) return true;
			switch (wait_)
			{
				case WaitForSeconds w: return Time.time < waitUntil_;
				case Coroutine c: return !c.done_;
				case WWW www: return !www.isDone;
				case AsyncOperation op: return !op.isDone;
				// A WaitForEndOfFrame reaches this case, so the coroutine resumes on the next
				// frame's tick, whereas Unity resumes it at the end of the same frame.
				default: return false;
			}
		}

		internal void Tick()
		{
			if (done_ || Waiting()) return;
			Step();
		}

		internal void Step()
		{
			while (!done_)
			{
				IEnumerator top = stack_.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done_) return;
				if (!more)
				{
					stack_.Pop();
					if (stack_.Count == 0) { Stop(); return; }
					continue;
				}
				wait_ = top.Current;
				waitFrame_ = Time.frameCount;
				if (wait_ is WaitForSeconds ws) waitUntil_ = Time.time + ws.seconds_;
				if (wait_ is IEnumerator nested) { stack_.Push(nested); continue; }
				return;
			}
		}
	}
}
