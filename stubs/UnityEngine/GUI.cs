// Stand-in for the Unity engine's immediate-mode GUI and gizmos: calls are taken and nothing is drawn; a button is pressed by a mouse-up event inside it.
namespace UnityEngine
{
	public class GUIStyle { }

	public enum EventType { MouseDown, MouseUp, Layout }

	public class Event
	{
		public static Event current { get; set; } = new Event();
		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
	}

	public class GUISkin : Object
	{
		public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; }
		public static Color contentColor { get; set; } = Color.white;
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return Event.current.type == EventType.MouseUp && position.Contains(Event.current.mousePosition); }
		public delegate void WindowFunction(int id);
		/// <summary>
		/// The window function is never called here, so nothing drawn inside a window runs; Unity
		/// calls it on each GUI pass.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
	}

	public static class GUILayout
	{
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		/// <summary>
		/// Always false here; Unity returns true when the button is clicked.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}

	public class GUILayoutOption { }

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
