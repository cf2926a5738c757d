// Stand-in for Unity (UnityEngine): Input (keys, mouse, axes, buttons, touches) whose values the caller of the loop sets, KeyCode and Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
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

		// The keys pressed or released since the last frame are down or up in this one.
		internal static void NewFrame()
		{
			s_Down = s_PressedSince;
			s_Up = s_ReleasedSince;
			s_PressedSince = new HashSet<KeyCode>();
			s_ReleasedSince = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			s_Held.Clear();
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
			// An axis set by SetAxis wins; otherwise Horizontal and Vertical jump straight to -1,
			// 0 or 1 from the keys, while Unity eases keyboard axes toward their target by the
			// axis gravity and sensitivity.
			float v;
			if (s_Axes.TryGetValue(axisName, out v))
				return v;
			switch (axisName) {
			case "Horizontal":
				return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			case "Vertical":
				return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			}
			// Any other unset axis gives 0 here; Unity throws an ArgumentException for an axis
			// that is not set up.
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

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97,
		D = 100,
		O = 111,
		P = 112,
		S = 115,
		W = 119,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		LeftShift = 304,
		LeftControl = 306,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		JoystickButton0 = 330,
		JoystickButton1 = 331
	}
}
