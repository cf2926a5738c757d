// Stand-in for Unity (UnityEngine): Transform, the parent/child hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get {
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
				throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p != null && p.m_Destroyed)
				p = null;
			if (ReferenceEquals(p, m_Parent))
				return;
			for (Transform t = p; t != null; t = t.m_Parent) {
				if (ReferenceEquals(t, this))
					return;
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			int sceneHandle = root.m_GameObject.m_SceneHandle;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
			else
				m_GameObject.m_SceneHandle = sceneHandle;
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				if (p == null) {
					m_LocalScale = worldScale;
				} else {
					Vector3 ps = p.lossyScale;
					m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
				}
			}
			bool nowActive = m_GameObject.activeInHierarchy;
			if (wasActive != nowActive && !m_GameObject.isAsset)
				PlayerLoop.HierarchyActiveChanged(m_GameObject, nowActive);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		// A RectTransform takes this Transform's place on its GameObject.
		internal void ReplaceWith(Transform t)
		{
			t.m_Parent = m_Parent;
			t.m_Children = m_Children;
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalRotation = m_LocalRotation;
			t.m_LocalScale = m_LocalScale;
			if (m_Parent != null) {
				int i = m_Parent.m_Children.IndexOf(this);
				m_Parent.m_Children[i] = t;
			}
			foreach (Transform c in m_Children)
				c.m_Parent = t;
			m_Children = new List<Transform>();
			m_Parent = null;
			m_Destroyed = true;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent) {
				if (ReferenceEquals(t, parent))
					return true;
			}
			return false;
		}

		public Transform Find(string n)
		{
			if (n == null)
				return null;
			Transform current = this;
			foreach (string part in n.Split('/')) {
				if (part.Length == 0)
					continue;
				Transform found = null;
				foreach (Transform c in current.m_Children) {
					if (c.m_GameObject.m_Name == part) {
						found = c;
						break;
					}
				}
				if (found == null)
					return null;
				current = found;
			}
			return current;
		}

		public void DetachChildren()
		{
			foreach (Transform c in m_Children.ToArray())
				c.SetParent(null, true);
		}

		List<Transform> Siblings()
		{
			if (m_Parent != null)
				return m_Parent.m_Children;
			return null;
		}

		/// <summary>
		/// A root object gives 0 here; Unity gives its index among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex()
		{
			List<Transform> s = Siblings();
			return s == null ? 0 : s.IndexOf(this);
		}

		/// <summary>
		/// On a root object this stub does nothing; Unity reorders the scene's root objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			List<Transform> s = Siblings();
			if (s == null)
				return;
			s.Remove(this);
			if (index < 0)
				index = 0;
			if (index > s.Count)
				index = s.Count;
			s.Insert(index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		/// <summary>
		/// Iterates a copy of the child list taken at the call, so adding or removing children
		/// during the loop does not change what it visits; Unity's enumerator reads the live
		/// children by index.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies the local scales along the parent chain and ignores rotation, so under a
		/// rotated, non-uniformly scaled parent it differs from Unity, whose lossyScale takes the
		/// skew from rotation into account.
		/// </summary>
		public Vector3 lossyScale
		{
			get {
				if (m_Parent == null)
					return m_LocalScale;
				Vector3 p = m_Parent.lossyScale;
				return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			}
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z) + m_LocalPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 InverseTransformDirection(Vector3 d)
		{
			return Quaternion.Inverse(rotation) * d;
		}

		// ---- movement ----

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Rotate(Quaternion.Euler(eulers), relativeTo);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);
		}

		void Rotate(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.x == 0f && dir.y == 0f && dir.z == 0f)
				return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
