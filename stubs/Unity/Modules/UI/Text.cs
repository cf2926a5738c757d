// Stand-in for Unity (UnityEngine.UI): Text, with a plain monospaced layout (character width half the font size) for its generator and preferred size.
using System;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string m_Text = "";
		private TextGenerator m_Generator;
		private TextGenerator m_LayoutGenerator;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value == null ? "" : value; }
		}

		public Font font { get; set; }
		public int fontSize { get; set; } = 14;

		public bool resizeTextForBestFit { get; set; }

		private Vector2 Extents
		{
			get
			{
				RectTransform rt = rectTransform;
				return rt != null ? new Vector2(rt.rect.width, rt.rect.height) : Vector2.zero;
			}
		}

		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (m_Generator == null)
					m_Generator = new TextGenerator();
				// Fills the generator on each read, where Unity returns what its last mesh rebuild
				// produced.
				m_Generator.Populate(m_Text, GetGenerationSettings(Extents));
				return m_Generator;
			}
		}

		public TextGenerator cachedTextGeneratorForLayout
		{
			get
			{
				if (m_LayoutGenerator == null)
					m_LayoutGenerator = new TextGenerator();
				return m_LayoutGenerator;
			}
		}

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			TextGenerationSettings settings = new TextGenerationSettings();
			settings.generationExtents = extents;
			settings.fontSize = fontSize;
			settings.resizeTextForBestFit = resizeTextForBestFit;
			RectTransform rt = rectTransform;
			settings.pivot = rt != null ? rt.pivot : new Vector2(0.5f, 0.5f);
			return settings;
		}

		public virtual float preferredWidth
		{
			get
			{
				TextGenerationSettings settings = GetGenerationSettings(Vector2.zero);
				return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, settings);
			}
		}

		public virtual float preferredHeight
		{
			get
			{
				TextGenerationSettings settings = GetGenerationSettings(new Vector2(Extents.x, 0f));
				return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, settings);
			}
		}
	}
}
