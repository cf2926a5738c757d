// Stand-in for Unity (UnityEngine): TextGenerator and its settings, laying text out from the upper left in fixed-width cells (width fontSize/2, line height fontSize), wrapping at spaces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperRight = 2
	}

	public struct TextGenerationSettings
	{
		public int fontSize;
		public bool resizeTextForBestFit;
		public Vector2 generationExtents;
		public Vector2 pivot;
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	public struct UIVertex
	{
		public Vector3 position;
	}

	public sealed class TextGenerator
	{
		// Best fit tries the sizes a Text allows by default, from the largest down.
		private const int bestFitMaxSize = 40;
		private const int bestFitMinSize = 10;

		private List<UILineInfo> m_Lines = new List<UILineInfo>();
		private List<UIVertex> m_Verts = new List<UIVertex>();
		private int m_CharacterCount;
		private int m_CharacterCountVisible;
		private int m_FontSizeUsedForBestFit;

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

		// Breaks text into lines (wrapping only when maxWidth is above 0): each line is the start index of its first character.
		private static List<int> BreakLines(string text, float charWidth, float maxWidth)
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
				if (maxWidth > 0f && (i - lineStart + 1) * charWidth > maxWidth && i > lineStart)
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
			return BreakLines(text, size * 0.5f, settings.generationExtents.x).Count * (float)size <= settings.generationExtents.y;
		}

		public bool Populate(string str, TextGenerationSettings settings)
		{
			m_Lines.Clear();
			m_Verts.Clear();
			if (str == null)
				str = "";
			int size = settings.fontSize;
			if (settings.resizeTextForBestFit)
			{
				size = bestFitMinSize;
				// The size range is fixed here, where Unity takes it from the settings'
				// resizeTextMinSize and resizeTextMaxSize.
				for (int s = bestFitMaxSize; s >= bestFitMinSize; s--)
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
			float lineHeight = size;
			Vector2 extents = settings.generationExtents;
			List<int> starts = BreakLines(str, charWidth, extents.x);
			float left = -settings.pivot.x * extents.x;
			float top = (1f - settings.pivot.y) * extents.y;

			m_CharacterCount = str.Length;
			m_CharacterCountVisible = str.Length;
			for (int line = 0; line < starts.Count; line++)
			{
				// Lines below the rect are cut off.
				if (extents.y > 0f && (line + 1) * lineHeight > extents.y + 0.001f)
				{
					m_CharacterCountVisible = starts[line];
					break;
				}
				UILineInfo info = new UILineInfo();
				info.startCharIdx = starts[line];
				m_Lines.Add(info);

				float lineTop = top - line * lineHeight;
				int end = line + 1 < starts.Count ? starts[line + 1] : str.Length;
				for (int i = starts[line]; i < end; i++)
					AddQuad(left + (i - starts[line]) * charWidth, lineTop, charWidth, lineHeight);
			}
			// Always reports success, where Unity's Populate can return false when generation
			// fails.
			return true;
		}

		private void AddQuad(float x, float top, float width, float height)
		{
			UIVertex v = new UIVertex();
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
			List<int> starts = BreakLines(str, charWidth, 0f);
			int longest = 0;
			for (int i = 0; i < starts.Count; i++)
				longest = Math.Max(longest, LineLength(str, starts, i));
			return longest * charWidth;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings)
		{
			if (str == null)
				return 0f;
			return BreakLines(str, settings.fontSize * 0.5f, settings.generationExtents.x).Count * (float)settings.fontSize;
		}
	}
}
