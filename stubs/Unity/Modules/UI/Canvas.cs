// Stand-in for Unity (UnityEngine): Canvas and CanvasGroup, holding what is set.
using System;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		private float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
