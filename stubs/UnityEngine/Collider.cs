// Stand-in for Unity's UnityEngine.Collider, BoxCollider and SphereCollider: shapes in the
// transform's space (position, rotation, lossyScale) that Physics queries and checks for triggers.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// World-space axis-aligned box around the shape.
		public Bounds bounds { get { return new Bounds(WorldCenter, Extents() * 2f); } }

		// Takes part in physics: enabled, not destroyed, on an active object.
		internal bool Live { get { return enabled && !destroyed && gameObject != null && !gameObject.destroyed && gameObject.active; } }

		// The Rigidbody on this object or the nearest parent that has one, else null.
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal abstract Vector3 WorldCenter { get; }
		internal abstract Vector3 Extents();
		// Nearest point of the shape to p (p itself when inside).
		internal abstract Vector3 ClosestPoint(Vector3 p);
		// Ray (dir of unit length) entering the shape at distance >= 0; a ray starting inside misses, as Unity.
		internal abstract bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 WorldCenter { get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center); } }

		// Unit axes and half sizes of the box in world space.
		internal Vector3[] Axes()
		{
			Quaternion q = transform.rotation;
			return new Vector3[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
		}

		internal Vector3 HalfSize()
		{
			Vector3 s = transform.lossyScale;
			return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
		}

		internal override Vector3 Extents()
		{
			Vector3[] u = Axes();
			Vector3 h = HalfSize(), e = Vector3.zero;
			for (int j = 0; j < 3; j++)
				e[j] = Math.Abs(u[0][j]) * h.x + Math.Abs(u[1][j]) * h.y + Math.Abs(u[2][j]) * h.z;
			return e;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = WorldCenter, h = HalfSize(), r = c;
			Vector3[] u = Axes();
			for (int i = 0; i < 3; i++)
				r += u[i] * Mathf.Clamp(Vector3.Dot(p - c, u[i]), -h[i], h[i]);
			return r;
		}

		// Slab test in the box's own axes.
		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 c = WorldCenter, h = HalfSize();
			Vector3[] u = Axes();
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(origin - c, u[i]), d = Vector3.Dot(dir, u[i]);
				if (Math.Abs(d) < 1e-8f)
				{
					if (Math.Abs(o) > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - o) / d, t2 = (h[i] - o) / d;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin) { tMin = t1; normal = d > 0f ? -u[i] : u[i]; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMin < 0f) return false;
			distance = tMin;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Vector3 WorldCenter { get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center); } }

		// Scaled by the largest scale axis, as Unity.
		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Vector3 Extents() { float r = WorldRadius; return new Vector3(r, r, r); }

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = WorldCenter, d = p - c;
			float r = WorldRadius;
			return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
		}

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 c = WorldCenter, m = origin - c;
			float r = WorldRadius, b = Vector3.Dot(m, dir), k = Vector3.Dot(m, m) - r * r;
			distance = 0f;
			normal = Vector3.zero;
			if (k <= 0f || b > 0f) return false;
			float disc = b * b - k;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (origin + dir * distance - c).normalized;
			return true;
		}
	}
}
