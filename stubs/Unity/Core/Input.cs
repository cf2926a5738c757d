// Stand-in for Unity (UnityEngine): Input (keys, mouse, axes, buttons, touches) whose values the caller of the loop sets, KeyCode and Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Prev = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_PressedSince = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_ReleasedSince = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];

		// ---- setters for the start and the tests ----

		// Holds (true) or releases (false) a key. GetKeyDown is true only in the first frame after the press.
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) {
				if (s_Held.Add(key))
					s_PressedSince.Add(key);
			} else {
				if (s_Held.Remove(key))
					s_ReleasedSince.Add(key);
			}
		}

		// Mouse button 0 (left), 1 (right), 2 (middle).
		public static void SetMouseButton(int button, bool held)
		{
			SetKey(KeyCode.Mouse0 + button, held);
		}

		public static void SetAxis(string axisName, float value)
		{
			s_Axes[axisName] = value;
		}

		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		public static Vector3 mousePosition { get; set; }

		internal static void NewFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (KeyCode k in s_Held) {
				if (!s_Prev.Contains(k))
					s_Down.Add(k);
			}
			foreach (KeyCode k in s_Prev) {
				if (!s_Held.Contains(k))
					s_Up.Add(k);
			}
			s_Down.UnionWith(s_PressedSince);
			s_Up.UnionWith(s_ReleasedSince);
			s_PressedSince.Clear();
			s_ReleasedSince.Clear();
			s_Prev = new HashSet<KeyCode>(s_Held);
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Prev.Clear();
			s_PressedSince.Clear();
			s_ReleasedSince.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		// ---- keys ----

		public static bool GetKey(KeyCode key)
		{
			return s_Held.Contains(key) || s_Down.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		// ---- mouse ----

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		// ---- axes and buttons (Unity's default input manager names) ----

		public static float GetAxis(string axisName)
		{
			float v;
			if (s_Axes.TryGetValue(axisName, out v))
				return v;
			switch (axisName) {
			case "Horizontal":
				return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			case "Vertical":
				return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			}
			return 0f;
		}

		static KeyCode[] ButtonKeys(string buttonName)
		{
			switch (buttonName) {
			case "Fire1": return new KeyCode[] { KeyCode.LeftControl, KeyCode.Mouse0 };
			case "Fire2": return new KeyCode[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
			case "Fire3": return new KeyCode[] { KeyCode.LeftShift, KeyCode.Mouse2 };
			case "Jump": return new KeyCode[] { KeyCode.Space };
			case "Submit": return new KeyCode[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 };
			case "Cancel": return new KeyCode[] { KeyCode.Escape, KeyCode.JoystickButton1 };
			}
			throw new ArgumentException("Input Button " + buttonName + " is not setup.");
		}

		public static bool GetButton(string buttonName)
		{
			foreach (KeyCode k in ButtonKeys(buttonName)) {
				if (GetKey(k))
					return true;
			}
			return false;
		}

		public static bool GetButtonDown(string buttonName)
		{
			foreach (KeyCode k in ButtonKeys(buttonName)) {
				if (GetKeyDown(k))
					return true;
			}
			return false;
		}

		// ---- touches ----

		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Percent = 37,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightCommand = 309,
		LeftCommand = 310,
		LeftWindows = 311,
		RightWindows = 312,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331
	}
}
