// Stand-in for Unity (UnityEngine): TextGenerator and its settings, laying text out in fixed-width cells (width fontSize/2, line height fontSize*lineSpacing), wrapping at spaces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum HorizontalWrapMode
	{
		Wrap = 0,
		Overflow = 1
	}

	public enum VerticalWrapMode
	{
		Truncate = 0,
		Overflow = 1
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public TextAnchor textAnchor;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public VerticalWrapMode verticalOverflow;
		public HorizontalWrapMode horizontalOverflow;
		public Vector2 generationExtents;
		public Vector2 pivot;
	}

	public struct UILineInfo
	{
		public int startCharIdx;
		public int height;
		public float topY;
		public float leading;
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public sealed class TextGenerator
	{
		private List<UILineInfo> m_Lines = new List<UILineInfo>();
		private List<UIVertex> m_Verts = new List<UIVertex>();
		private int m_CharacterCount;
		private int m_CharacterCountVisible;
		private int m_FontSizeUsedForBestFit;

		public TextGenerator()
		{
		}

		public IList<UILineInfo> lines
		{
			get { return m_Lines; }
		}

		public IList<UIVertex> verts
		{
			get { return m_Verts; }
		}

		public int lineCount
		{
			get { return m_Lines.Count; }
		}

		public int characterCount
		{
			get { return m_CharacterCount; }
		}

		public int characterCountVisible
		{
			get { return m_CharacterCountVisible; }
		}

		public int fontSizeUsedForBestFit
		{
			get { return m_FontSizeUsedForBestFit; }
		}

		private void Invalidate()
		{
			m_Lines.Clear();
			m_Verts.Clear();
			m_CharacterCount = 0;
			m_CharacterCountVisible = 0;
		}

		// Breaks text into lines: each line is the start index of its first character.
		private static List<int> BreakLines(string text, float charWidth, float maxWidth, bool wrap)
		{
			List<int> starts = new List<int>();
			starts.Add(0);
			int lineStart = 0;
			int lastSpace = -1;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\n')
				{
					lineStart = i + 1;
					lastSpace = -1;
					starts.Add(lineStart);
					continue;
				}
				if (c == ' ')
				{
					lastSpace = i;
					continue;
				}
				if (wrap && maxWidth > 0f && (i - lineStart + 1) * charWidth > maxWidth && i > lineStart)
				{
					lineStart = lastSpace >= lineStart ? lastSpace + 1 : i;
					lastSpace = -1;
					starts.Add(lineStart);
				}
			}
			return starts;
		}

		private static int LineLength(string text, List<int> starts, int line)
		{
			int end = line + 1 < starts.Count ? starts[line + 1] : text.Length;
			int length = end - starts[line];
			// trailing newline or space at a break is not part of the line's width
			while (length > 0 && (text[starts[line] + length - 1] == '\n' || (line + 1 < starts.Count && text[starts[line] + length - 1] == ' ')))
				length--;
			return length;
		}

		private static bool Fits(string text, int size, TextGenerationSettings settings)
		{
			float charWidth = size * 0.5f;
			float lineHeight = size * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
			List<int> starts = BreakLines(text, charWidth, settings.generationExtents.x, settings.horizontalOverflow == HorizontalWrapMode.Wrap);
			if (starts.Count * lineHeight > settings.generationExtents.y)
				return false;
			if (settings.horizontalOverflow == HorizontalWrapMode.Overflow)
			{
				for (int i = 0; i < starts.Count; i++)
				{
					if (LineLength(text, starts, i) * charWidth > settings.generationExtents.x)
						return false;
				}
			}
			return true;
		}

		public bool Populate(string str, TextGenerationSettings settings)
		{
			Invalidate();
			if (str == null)
				str = "";
			int size = settings.fontSize;
			if (settings.resizeTextForBestFit)
			{
				size = settings.resizeTextMinSize;
				for (int s = settings.resizeTextMaxSize; s >= settings.resizeTextMinSize; s--)
				{
					if (Fits(str, s, settings))
					{
						size = s;
						break;
					}
				}
			}
			m_FontSizeUsedForBestFit = size;
			float charWidth = size * 0.5f;
			float lineHeight = size * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
			Vector2 extents = settings.generationExtents;
			List<int> starts = BreakLines(str, charWidth, extents.x, settings.horizontalOverflow == HorizontalWrapMode.Wrap);

			int anchor = (int)settings.textAnchor;
			int column = anchor % 3;
			int row = anchor / 3;
			float left = -settings.pivot.x * extents.x;
			float top = (1f - settings.pivot.y) * extents.y;
			float textHeight = starts.Count * lineHeight;
			float firstTop = top;
			if (row == 1)
				firstTop = top - (extents.y - textHeight) * 0.5f;
			else if (row == 2)
				firstTop = top - (extents.y - textHeight);

			m_CharacterCount = str.Length;
			m_CharacterCountVisible = str.Length;
			for (int line = 0; line < starts.Count; line++)
			{
				float lineTop = firstTop - line * lineHeight;
				UILineInfo info = new UILineInfo();
				info.startCharIdx = starts[line];
				info.height = (int)lineHeight;
				info.topY = lineTop;
				info.leading = lineHeight - size;
				if (settings.verticalOverflow == VerticalWrapMode.Truncate && extents.y > 0f && (line + 1) * lineHeight > extents.y + 0.001f)
				{
					m_CharacterCountVisible = starts[line];
					break;
				}
				m_Lines.Add(info);

				int width = LineLength(str, starts, line);
				float lineLeft = left;
				if (column == 1)
					lineLeft = left + (extents.x - width * charWidth) * 0.5f;
				else if (column == 2)
					lineLeft = left + extents.x - width * charWidth;
				int end = line + 1 < starts.Count ? starts[line + 1] : str.Length;
				for (int i = starts[line]; i < end; i++)
				{
					float x = lineLeft + (i - starts[line]) * charWidth;
					AddQuad(x, lineTop, charWidth, lineHeight, settings.color);
				}
			}
			return true;
		}

		private void AddQuad(float x, float top, float width, float height, Color color)
		{
			UIVertex v = new UIVertex();
			v.color = color;
			v.position = new Vector3(x, top, 0f);
			m_Verts.Add(v);
			v.position = new Vector3(x + width, top, 0f);
			m_Verts.Add(v);
			v.position = new Vector3(x + width, top - height, 0f);
			m_Verts.Add(v);
			v.position = new Vector3(x, top - height, 0f);
			m_Verts.Add(v);
		}

		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			if (str == null)
				return 0f;
			float charWidth = settings.fontSize * 0.5f;
			List<int> starts = BreakLines(str, charWidth, 0f, false);
			int longest = 0;
			for (int i = 0; i < starts.Count; i++)
				longest = Math.Max(longest, LineLength(str, starts, i));
			return longest * charWidth;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings)
		{
			if (str == null)
				return 0f;
			float charWidth = settings.fontSize * 0.5f;
			float lineHeight = settings.fontSize * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
			List<int> starts = BreakLines(str, charWidth, settings.generationExtents.x, settings.horizontalOverflow == HorizontalWrapMode.Wrap);
			return starts.Count * lineHeight;
		}
	}
}
