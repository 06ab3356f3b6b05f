// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle); draws nothing, no button is ever pressed.
namespace UnityEngine
{
	public class GUIStyleState { public Color textColor; }
	public class GUIStyle { public int fontSize; public float fixedWidth; public GUIStyleState normal = new GUIStyleState(); }
	public class GUISkin { public GUIStyle label = new GUIStyle(), verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle(); }

	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();
		public static bool Button(Rect position, string text) => false;
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect, string text, string style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
		public static void EndScrollView() { }
		public static void Label(string text) { }
	}
}
