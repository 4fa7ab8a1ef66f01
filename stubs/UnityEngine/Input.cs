// Stand-in for UnityEngine.Input and KeyCode: keys, virtual buttons, axes and the mouse as the host
// sets them (the Input Manager's mapping of buttons to keys is not rebuilt); a change is seen from
// the next frame on, and Down is true for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		static readonly Dictionary<string, float> pending = new Dictionary<string, float>();
		static Dictionary<string, float> now = new Dictionary<string, float>();
		static Dictionary<string, float> last = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		/// <summary>Not Unity API (host): holds a key down or lets it go.</summary>
		public static void SetKey(KeyCode key, bool down) { pending["key:" + key] = down ? 1f : 0f; }
		/// <summary>Not Unity API (host): holds a virtual button ("Jump", "Fire1") down or lets it go.</summary>
		public static void SetButton(string button, bool down) { pending["button:" + button] = down ? 1f : 0f; }
		/// <summary>Not Unity API (host): sets a virtual axis ("Mouse X", "Horizontal").</summary>
		public static void SetAxis(string axis, float value) { pending["axis:" + axis] = value; }

		internal static void Commit()
		{
			last = now;
			now = new Dictionary<string, float>(last);
			foreach (var p in pending) now[p.Key] = p.Value;
			pending.Clear();
		}
		internal static void ResetState() { pending.Clear(); now.Clear(); last.Clear(); mousePosition = Vector3.zero; }

		static float Now(string key) { float v; return now.TryGetValue(key, out v) ? v : 0f; }
		static float Last(string key) { float v; return last.TryGetValue(key, out v) ? v : 0f; }

		public static bool GetKey(KeyCode key) { return Now("key:" + key) != 0f; }
		public static bool GetKeyDown(KeyCode key) { return GetKey(key) && Last("key:" + key) == 0f; }
		public static bool GetButton(string button) { return Now("button:" + button) != 0f; }
		public static bool GetButtonDown(string button) { return GetButton(button) && Last("button:" + button) == 0f; }
		public static float GetAxis(string axis) { return Now("axis:" + axis); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
	}
}
