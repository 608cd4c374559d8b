// Stand-in for the Unity engine's Input and Screen: state that the host or a test sets, read by the game as the device's.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown_ = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp_ = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonsDown_ = new HashSet<int>();
		static readonly HashSet<int> buttonsUp_ = new HashSet<int>();
		static readonly Queue<KeyValuePair<KeyCode, bool>> keyChanges_ = new Queue<KeyValuePair<KeyCode, bool>>();

		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButtonDown(int button) { return buttonsDown_.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return buttonsUp_.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return keysDown_.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp_.Contains(key); }

		/// <summary>A key the device hands the player going down (true) or up; the engine takes one change a frame, in order.</summary>
		internal static void QueueKey(KeyCode key, bool down) { keyChanges_.Enqueue(new KeyValuePair<KeyCode, bool>(key, down)); }

		internal static void BeginFrame()
		{
			// At most one queued key change is applied per frame in this stub, while Unity reports
			// every key that changed during that frame.
			if (keyChanges_.Count == 0) return;
			KeyValuePair<KeyCode, bool> change = keyChanges_.Dequeue();
			(change.Value ? keysDown_ : keysUp_).Add(change.Key);
		}

		internal static void EndFrame()
		{
			keysDown_.Clear();
			keysUp_.Clear();
			buttonsDown_.Clear();
			buttonsUp_.Clear();
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// This stub always gives a refreshRate of 60, unlike Unity, which reports the display's
		/// actual rate.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}
}
