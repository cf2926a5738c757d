// Stand-in for Unity (UnityEngine): RectTransform, a Transform with pivot and size, anchored at its parent's centre (stored values, no layout).

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		// The point of the parent's rect (in the parent's local space) that anchoredPosition is measured from.
		Vector2 AnchorReference()
		{
			RectTransform p = m_Parent as RectTransform;
			return p == null ? Vector2.zero : p.rect.center;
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
			get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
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
			if (axis == Axis.Horizontal)
				m_SizeDelta = new Vector2(size, m_SizeDelta.y);
			else
				m_SizeDelta = new Vector2(m_SizeDelta.x, size);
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
