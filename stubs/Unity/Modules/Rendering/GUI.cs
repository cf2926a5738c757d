// Stand-in for Unity (UnityEngine): the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent, Event); nothing is drawn, GUILayout lays its controls out one below the other from the top-left of their area or window, a button is pressed and a toggle flipped when the left mouse button is released over it, a slider takes the value under the held left button.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		Repaint = 7,
		Layout = 8
	}

	public sealed class Event
	{
		private static Event s_Current;

		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }

		// The GUI never runs, so the current event is always a layout pass.
		public static Event current
		{
			get
			{
				if (s_Current == null)
					s_Current = new Event();
				return s_Current;
			}
			set { s_Current = value; }
		}
	}

	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset border = new RectOffset();

		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }

		private float CharWidth
		{
			get { return (fontSize > 0 ? fontSize : 13) * 0.5f; }
		}

		private float LineHeight
		{
			get { return fontSize > 0 ? fontSize : 13; }
		}

		// Laid out as the text generator does: fixed-width cells of half the font size.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null && content.text != null ? content.text : "";
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
				longest = Math.Max(longest, line.Length);
			return new Vector2(longest * CharWidth, lines.Length * LineHeight);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			string text = content != null && content.text != null ? content.text : "";
			if (!wordWrap || width <= 0f)
				return CalcSize(content).y;
			int perLine = Math.Max(1, (int)(width / CharWidth));
			int lines = 0;
			foreach (string line in text.Split('\n'))
				lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
			return lines * LineHeight;
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		public GUIStyle verticalScrollbarThumb = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
	}

	public class GUIContent
	{
		public string text = "";
		public string tooltip = "";

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUI
	{
		private static GUISkin s_Skin;

		public delegate void WindowFunction(int id);

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null)
					s_Skin = ScriptableObject.CreateInstance<GUISkin>();
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		internal static int s_ClickUsedFrame = -1;
		private static Vector2 s_Origin;
		private static Stack<Vector2> s_Groups = new Stack<Vector2>();

		// The input's position (y from the bottom) in GUI space (y from the top, through GUI.matrix), in the current group.
		private static Vector2 Mouse()
		{
			Vector3 mouse = Input.mousePosition;
			Vector3 point = matrix.inverse.MultiplyPoint3x4(new Vector3(mouse.x, Screen.height - mouse.y, 0f));
			return new Vector2(point.x, point.y) - s_Origin;
		}

		// The mouse-up of a click inside the control. The first control that takes the click uses it up, as the event is
		// used in Unity.
		internal static bool Pressed(Rect position)
		{
			if (!enabled || !Input.GetMouseButtonUp(0) || s_ClickUsedFrame == Time.frameCount || !position.Contains(Mouse()))
				return false;
			s_ClickUsedFrame = Time.frameCount;
			return true;
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void Label(Rect position, Texture image, GUIStyle style)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return Pressed(position);
		}

		public static bool Button(Rect position, Texture image)
		{
			return Pressed(position);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Pressed(position);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Pressed(position);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
		}

		// While the left button is held over the slider: the value under the mouse.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			Vector2 point = Mouse();
			if (!enabled || !Input.GetMouseButton(0) || !position.Contains(point))
				return value;
			return Mathf.Lerp(leftValue, rightValue, (point.x - position.x) / position.width);
		}

		// The controls of a group are placed from its top-left.
		public static void BeginGroup(Rect position)
		{
			s_Groups.Push(s_Origin);
			s_Origin += new Vector2(position.x, position.y);
		}

		public static void EndGroup()
		{
			s_Origin = s_Groups.Pop();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void DragWindow(Rect position)
		{
		}
	}

	public static class GUILayout
	{
		private static readonly GUILayoutOption option = new GUILayoutOption();
		private static int s_Frame = -1;
		private static float s_Width;
		private static float s_Y;
		internal static Rect s_Last;

		// Lays out from the top-left of the current group (an area or a window) in its width.
		private static void Start(float width)
		{
			s_Frame = Time.frameCount;
			s_Width = width;
			s_Y = 0f;
		}

		// The next control's rect, below the last one; each frame's first control outside an area or window starts at the
		// top-left of the screen.
		private static Rect Next(float height)
		{
			if (s_Frame != Time.frameCount)
				Start(Screen.width);
			s_Last = new Rect(0f, s_Y, s_Width, height);
			s_Y += height;
			return s_Last;
		}

		public static GUILayoutOption Width(float width)
		{
			return option;
		}

		public static GUILayoutOption Height(float height)
		{
			return option;
		}

		public static GUILayoutOption ExpandWidth(bool expand)
		{
			return option;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Label(new GUIContent(text));
		}

		public static void Box(Texture image, params GUILayoutOption[] options)
		{
		}

		public static void Label(GUIContent content, params GUILayoutOption[] options)
		{
			Next(GUI.skin.label.CalcSize(content).y);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Pressed(Next(GUI.skin.label.CalcSize(new GUIContent(text)).y));
		}

		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
		{
			return GUI.Pressed(Next(GUI.skin.toggle.CalcSize(content).y)) ? !value : value;
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginArea(Rect screenRect)
		{
			GUI.BeginGroup(screenRect);
			Start(screenRect.width);
		}

		// What follows outside the area starts again at the top-left of the screen.
		public static void EndArea()
		{
			GUI.EndGroup();
			s_Frame = -1;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		// The window's function lays out its controls in the window, as an area.
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			BeginArea(screenRect);
			func(id);
			EndArea();
			return screenRect;
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetLastRect()
		{
			return GUILayout.s_Last;
		}
	}
}
