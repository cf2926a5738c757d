// Stand-in for Unity (UnityEngine.UI): ScrollRect, with the vertical normalized position worked out from the content's anchored position and its velocity moving the content.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private Vector2 m_Velocity;
		private bool m_Dragging;

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		private const float decelerationRate = 0.135f;

		private RectTransform ViewRect
		{
			get { return viewport != null ? viewport : transform as RectTransform; }
		}

		// How far the content can scroll vertically: its height less the view's.
		private float HiddenHeight
		{
			get
			{
				if (content == null || ViewRect == null)
					return 0f;
				return content.rect.height - ViewRect.rect.height;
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

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null)
				return;
			Vector2 position = content.anchoredPosition;
			if (horizontal)
				position.x += eventData.delta.x;
			if (vertical)
				position.y += eventData.delta.y;
			content.anchoredPosition = Clamp(position);
			if (Time.unscaledDeltaTime > 0f)
				m_Velocity = eventData.delta / Time.unscaledDeltaTime;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}

		private Vector2 Clamp(Vector2 position)
		{
			if (vertical)
				position.y = Mathf.Clamp(position.y, 0f, Mathf.Max(0f, HiddenHeight));
			return position;
		}

		protected virtual void LateUpdate()
		{
			if (content == null || m_Dragging || m_Velocity == Vector2.zero)
				return;
			float deltaTime = Time.unscaledDeltaTime;
			Vector2 position = content.anchoredPosition;
			if (horizontal)
				position.x += m_Velocity.x * deltaTime;
			if (vertical)
				position.y += m_Velocity.y * deltaTime;
			content.anchoredPosition = Clamp(position);
			m_Velocity *= Mathf.Pow(decelerationRate, deltaTime);
			if (m_Velocity.magnitude < 1f)
				m_Velocity = Vector2.zero;
		}
	}
}
