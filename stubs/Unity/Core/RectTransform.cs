// Stand-in for Unity (UnityEngine): RectTransform, a Transform with anchors, pivot and size (stored values, no layout).
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		Vector2 ParentSize()
		{
			RectTransform p = m_Parent as RectTransform;
			if (p == null)
				return Vector2.zero;
			Rect r = p.rect;
			return new Vector2(r.width, r.height);
		}

		// The point of the parent's rect (in the parent's local space) that anchoredPosition is measured from.
		Vector2 AnchorReference()
		{
			RectTransform p = m_Parent as RectTransform;
			if (p == null)
				return Vector2.zero;
			Rect r = p.rect;
			float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
		}

		public Vector2 anchoredPosition
		{
			get {
				Vector2 a = AnchorReference();
				return new Vector2(m_LocalPosition.x - a.x, m_LocalPosition.y - a.y);
			}
			set {
				Vector2 a = AnchorReference();
				localPosition = new Vector3(value.x + a.x, value.y + a.y, m_LocalPosition.z);
			}
		}

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set {
				Vector2 a = anchoredPosition;
				m_AnchorMin = value;
				anchoredPosition = a;
			}
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set {
				Vector2 a = anchoredPosition;
				m_AnchorMax = value;
				anchoredPosition = a;
			}
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set {
				Vector2 a = anchoredPosition;
				m_Pivot = value;
				anchoredPosition = a;
			}
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Rect rect
		{
			get {
				Vector2 ps = ParentSize();
				float w = m_SizeDelta.x + ps.x * (m_AnchorMax.x - m_AnchorMin.x);
				float h = m_SizeDelta.y + ps.y * (m_AnchorMax.y - m_AnchorMin.y);
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get {
				Vector2 a = anchoredPosition;
				return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
			}
			set {
				Vector2 cur = offsetMin;
				Vector2 d = new Vector2(value.x - cur.x, value.y - cur.y);
				Vector2 a = anchoredPosition;
				m_SizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
				anchoredPosition = new Vector2(a.x + d.x * (1f - m_Pivot.x), a.y + d.y * (1f - m_Pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get {
				Vector2 a = anchoredPosition;
				return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
			}
			set {
				Vector2 cur = offsetMax;
				Vector2 d = new Vector2(value.x - cur.x, value.y - cur.y);
				Vector2 a = anchoredPosition;
				m_SizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
				anchoredPosition = new Vector2(a.x + d.x * m_Pivot.x, a.y + d.y * m_Pivot.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize();
			if (axis == Axis.Horizontal)
				m_SizeDelta = new Vector2(size - ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
			else
				m_SizeDelta = new Vector2(m_SizeDelta.x, size - ps.y * (m_AnchorMax.y - m_AnchorMin.y));
		}
	}

	public static class RectTransformUtility
	{
		// The screen point in the rect's local plane. Only the overlay case (the screen is the canvas' space) is
		// worked out: the camera is not used.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			localPoint = new Vector2(p.x, p.y);
			return true;
		}
	}
}
