// Stand-in for Unity (UnityEngine): physics — Rigidbody, the colliders, Collision, ContactPoint, RaycastHit and Physics; values are kept; Physics.Raycast and the sphere casts hit box colliders, RaycastAll, Collider.Raycast and the overlap tests go by bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		ContinuousDynamic = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionZ = 8,
		FreezeRotation = 112
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float sleepThreshold { get; set; } = 0.005f;
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }

		// No simulation runs: a force changes the velocity as one fixed step would.
		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force:
					velocity += force * Time.fixedDeltaTime / mass;
					break;
				case ForceMode.Acceleration:
					velocity += force * Time.fixedDeltaTime;
					break;
				case ForceMode.Impulse:
					velocity += force / mass;
					break;
				default:
					velocity += force;
					break;
			}
		}

		/// <summary>
		/// The body is empty here. Nothing is simulated, so no body ever sleeps. In Unity this call
		/// wakes a sleeping Rigidbody.
		/// </summary>
		public void WakeUp()
		{
		}
	}

	public class Collider : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		public virtual Bounds bounds
		{
			// Any collider kind without its own bounds is a single point at its transform here. In
			// Unity, a collider's bounds cover its shape.
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// Tests the ray against this one collider's bounds (slab test).
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy)
				return false;
			Bounds b = bounds;
			float near = 0f, far = maxDistance;
			int nearAxis = -1;
			for (int i = 0; i < 3; i++) {
				float o = ray.origin[i], d = ray.direction[i], min = b.min[i], max = b.max[i];
				if (Mathf.Abs(d) < 1e-8f) {
					if (o < min || o > max)
						return false;
					continue;
				}
				float t1 = (min - o) / d, t2 = (max - o) / d;
				if (t1 > t2) {
					float s = t1;
					t1 = t2;
					t2 = s;
				}
				if (t1 > near) {
					near = t1;
					nearAxis = i;
				}
				far = Mathf.Min(far, t2);
				if (near > far)
					return false;
			}
			Vector3 normal = Vector3.zero;
			if (nearAxis >= 0)
				normal[nearAxis] = ray.direction[nearAxis] > 0f ? -1f : 1f;
			hitInfo = new RaycastHit { m_Collider = this, point = ray.GetPoint(near), normal = normal, distance = near };
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				// Only the size of each scale axis is used, not the rotation, so the box stays on
				// world axes. Unity's bounds are the world-axis box that encloses the turned
				// collider.
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))));
			}
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float size = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(size, size, size));
			}
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null)
					return base.bounds;
				Bounds local = sharedMesh.bounds;
				Vector3 scale = transform.lossyScale;
				// As with boxes, the mesh's local size is scaled but not turned. A rotated mesh
				// therefore gets bounds other than Unity's world-axis box that encloses it.
				return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))));
			}
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;

		public Vector3 point
		{
			get { return m_Point; }
		}

		public Vector3 normal
		{
			get { return m_Normal; }
		}
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Vector3 m_RelativeVelocity;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];

		public Collider collider
		{
			get { return m_Collider; }
		}

		public GameObject gameObject
		{
			get { return m_Collider != null ? m_Collider.gameObject : null; }
		}

		public Vector3 relativeVelocity
		{
			get { return m_RelativeVelocity; }
		}

		public ContactPoint[] contacts
		{
			get { return m_Contacts; }
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		public Collider collider
		{
			get { return m_Collider; }
		}

		public Transform transform
		{
			get { return m_Collider != null ? m_Collider.transform : null; }
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(ray, out hitInfo, maxDistance, layerMask);
		}

		// The nearest enabled box collider of an active object on a layer of the mask, its box taken in its own
		// (turned and scaled) space.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask);
		}

		// The ray against each box grown by the sphere's radius: the sphere's centre stops where the ray enters it.
		// A box the ray starts in, or the sphere already overlaps at its start, is not hit, as in Unity.
		static List<RaycastHit> CastBoxes(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || ((1 << box.gameObject.layer) & layerMask) == 0)
					continue;
				Vector3 o = box.transform.InverseTransformPoint(ray.origin) - box.center;
				Vector3 d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.transform.InverseTransformPoint(ray.origin);
				Vector3 scale = box.transform.lossyScale;
				float near = 0f, far = maxDistance;
				int nearAxis = -1;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float half = box.size[i] * 0.5f + radius / Mathf.Abs(scale[i]);
					if (Mathf.Abs(d[i]) < 1e-8f)
					{
						if (o[i] < -half || o[i] > half)
							far = -1f;
						continue;
					}
					float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
					if (Mathf.Min(t1, t2) > near)
					{
						near = Mathf.Min(t1, t2);
						nearAxis = i;
					}
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near > far || nearAxis < 0)
					continue;
				Vector3 normal = Vector3.zero;
				normal[nearAxis] = d[nearAxis] > 0f ? -1f : 1f;
				normal = box.transform.TransformDirection(normal);
				hits.Add(new RaycastHit { m_Collider = box, distance = near, normal = normal, point = ray.GetPoint(near) - normal * radius });
			}
			return hits;
		}

		// Every enabled collider of an active object on a layer of the mask whose bounds the ray crosses (the drag
		// minigame drops its tongs on a cross with it).
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				Bounds b = collider.bounds;
				float near = 0f, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Mathf.Abs(dir[i]) < 1e-6f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i])
							near = far + 1f;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				// The hit's normal stays zero here, where Unity gives the surface normal. A
				// collider whose bounds hold the ray's origin is reported at distance 0, but
				// Unity's raycasts do not detect colliders they start inside.
				if (near <= far)
					hits.Add(new RaycastHit { m_Collider = collider, distance = near, point = origin + dir * near });
			}
			return hits.ToArray();
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask);
		}

		// The nearest of the boxes the sphere meets along the ray.
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (RaycastHit h in CastBoxes(ray, radius, maxDistance, layerMask))
			{
				if (!hit || h.distance < hitInfo.distance)
					hitInfo = h;
				hit = true;
			}
			return hit;
		}

		// Every box the sphere meets along the ray, as many as results holds.
		public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = CastBoxes(ray, radius, maxDistance, layerMask);
			int count = Mathf.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, count);
			return count;
		}

		// Every enabled collider of an active object on a layer of the mask whose bounds come within the radius.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				Bounds b = collider.bounds;
				Vector3 closest = position;
				for (int i = 0; i < 3; i++)
					closest[i] = Mathf.Clamp(position[i], b.min[i], b.max[i]);
				if ((closest - position).sqrMagnitude <= radius * radius)
					found.Add(collider);
			}
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return OverlapSphere(position, radius, layerMask).Length > 0;
		}
	}
}
