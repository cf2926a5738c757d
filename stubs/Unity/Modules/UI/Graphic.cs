// Stand-in for Unity (UnityEngine.UI): Graphic, MaskableGraphic and CanvasRenderer; CrossFadeAlpha fades the CanvasRenderer over time.
using System;
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		private Color color = Color.white;

		public void SetColor(Color color)
		{
			this.color = color;
		}

		public Color GetColor()
		{
			return color;
		}

		public void SetAlpha(float alpha)
		{
			color.a = alpha;
		}

		public float GetAlpha()
		{
			return color.a;
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[NonSerialized]
		private CanvasRenderer m_CanvasRenderer;
		[NonSerialized]
		private Coroutine fade;

		/// <summary>
		/// Only stored here, where Unity also marks the graphic's vertices for a rebuild when the
		/// color changes.
		/// </summary>
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
					if (m_CanvasRenderer == null)
						m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				}
				return m_CanvasRenderer;
			}
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color from = canvasRenderer.GetColor();
			Color to = from;
			to.a = alpha;
			StartFade(from, to, duration, ignoreTimeScale);
		}

		private void StartFade(Color from, Color to, float duration, bool ignoreTimeScale)
		{
			if (fade != null)
			{
				StopCoroutine(fade);
				fade = null;
			}
			if (from == to)
				return;
			// As Unity's tween runner: an inactive graphic jumps to the end at once.
			if (duration <= 0f || !gameObject.activeInHierarchy)
			{
				canvasRenderer.SetColor(to);
				return;
			}
			fade = StartCoroutine(Fade(from, to, duration, ignoreTimeScale));
		}

		private IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasRenderer.SetColor(Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
				yield return null;
			}
			canvasRenderer.SetColor(to);
			fade = null;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
