// Stand-in for Unity (UnityEngine.UI): ScrollRect, with the vertical normalized position worked out from the content's anchored position and its velocity moving the content.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		private Vector2 m_Velocity;

		public RectTransform content;
		public bool vertical = true;
		private const float decelerationRate = 0.135f;

		// How far the content can scroll vertically: its height less the view's.
		private float HiddenHeight
		{
			get
			{
				RectTransform view = transform as RectTransform;
				if (content == null || view == null)
					return 0f;
				return content.rect.height - view.rect.height;
			}
		}

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public float verticalNormalizedPosition
		{
			get
			{
				float hidden = HiddenHeight;
				if (content == null)
					return 0f;
				if (hidden <= 0f || Mathf.Approximately(hidden, 0f))
					return content.anchoredPosition.y > 0f ? 1f : 0f;
				return 1f - content.anchoredPosition.y / hidden;
			}
			set
			{
				float hidden = HiddenHeight;
				if (content == null || hidden <= 0f)
					return;
				Vector2 position = content.anchoredPosition;
				position.y = (1f - Mathf.Clamp01(value)) * hidden;
				content.anchoredPosition = position;
			}
		}

		protected virtual void LateUpdate()
		{
			if (content == null || m_Velocity == Vector2.zero)
				return;
			float deltaTime = Time.unscaledDeltaTime;
			Vector2 position = content.anchoredPosition + m_Velocity * deltaTime;
			if (vertical)
				position.y = Mathf.Clamp(position.y, 0f, Mathf.Max(0f, HiddenHeight));
			else
				position.y = content.anchoredPosition.y;
			content.anchoredPosition = position;
			m_Velocity *= Mathf.Pow(decelerationRate, deltaTime);
			if (m_Velocity.magnitude < 1f)
				m_Velocity = Vector2.zero;
		}
	}
}
