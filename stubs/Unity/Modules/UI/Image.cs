// Stand-in for Unity (UnityEngine.UI): Image and RawImage, holding what is set.
using System;

namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Tiled = 2,
			Filled = 3
		}

		public enum FillMethod
		{
			Horizontal = 0,
			Radial360 = 4
		}

		public enum OriginHorizontal
		{
			Right = 1
		}

		private float m_FillAmount = 1f;

		public Sprite sprite { get; set; }

		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public int fillOrigin { get; set; }

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
	}
}
