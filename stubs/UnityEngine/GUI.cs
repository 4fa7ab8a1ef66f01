// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIText): nothing is drawn;
// the texts shown in the last OnGUI pass are kept in GUILayout.shown, and a button the host clicked
// with GUILayout.Click answers true once.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = Color.white;

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			GUILayout.shown.Add(text);
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout
	{
		/// <summary>Not Unity API: the texts the last OnGUI pass showed.</summary>
		public static readonly List<string> shown = new List<string>();
		static readonly HashSet<string> clicks = new HashSet<string>();

		/// <summary>Not Unity API (host): clicks the button with this text in the next OnGUI pass.</summary>
		public static void Click(string text) { clicks.Add(text); }
		internal static void BeginFrame() { shown.Clear(); }
		internal static void ResetState() { shown.Clear(); clicks.Clear(); }

		public static void Label(string text) { shown.Add(text); }
		public static bool Button(string text)
		{
			shown.Add(text);
			return clicks.Remove(text);
		}
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static string TextField(string text, int maxLength) { shown.Add(text); return text; }
		public static bool Toggle(bool value, string text) { shown.Add(text); return clicks.Remove(text) ? !value : value; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue) { return value; }
		public static int SelectionGrid(int selected, string[] texts, int xCount)
		{
			shown.AddRange(texts);
			for (int i = 0; i < texts.Length; i++) if (clicks.Remove(texts[i])) return i;
			return selected;
		}
	}
}
