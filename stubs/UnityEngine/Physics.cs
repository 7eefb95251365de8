// Stand-in for Unity's UnityEngine.Physics and RaycastHit: ray and sphere queries over the scene's
// colliders, the fixed-step move of rigidbodies and OnTriggerEnter messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		// Every layer but 2 ("Ignore Raycast").
		const int DefaultLayers = ~(1 << 2);

		public static Vector3 gravity = new Vector3(0f, -981f, 0f);

		// Bit b of ignored[a] set: layers a and b do not collide or trigger.
		static readonly int[] ignored = new int[32];
		// Trigger pairs that overlapped at the end of the last step.
		static HashSet<Pair> touching = new HashSet<Pair>();

		// Clean state for Engine.Reset.
		internal static void Reset()
		{
			gravity = new Vector3(0f, -981f, 0f);
			Array.Clear(ignored, 0, ignored.Length);
			touching.Clear();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
			else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		// The nearest hit within distance; triggers are hit too.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in Cast(origin, direction, distance, layerMask))
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			return found;
		}

		// Every hit within distance, in no particular order.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultLayers)
		{
			return Cast(origin, direction, distance, layerMask).ToArray();
		}

		// Colliders whose bounding box touches the sphere (Unity 3 checks bounding volumes only).
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max, p = position;
				Vector3 q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
				if ((q - p).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
				if (((Collider)o).Live) list.Add((Collider)o);
			return list;
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				Vector3 n;
				if (c.Raycast(origin, dir, out d, out n) && d <= distance)
					hits.Add(new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c });
			}
			return hits;
		}

		// One fixed step, after FixedUpdate: move the bodies, then send OnTriggerEnter for new trigger contacts.
		internal static void Simulate(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
				if (!o.destroyed) ((Rigidbody)o).Step(dt);

			List<Collider> all = Colliders();
			HashSet<Pair> now = new HashSet<Pair>();
			List<Pair> entered = new List<Pair>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody ra = a.Body, rb = b.Body;
					if (ReferenceEquals(ra, rb)) continue; // neither has a body, or both share one
					if ((ignored[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0) continue;
					if (!Overlap(a, b)) continue;
					Pair p = new Pair(a, b);
					now.Add(p);
					if (!touching.Contains(p)) entered.Add(p);
				}
			touching = now;
			foreach (Pair p in entered)
			{
				SendEnter(p.a, p.b);
				SendEnter(p.b, p.a);
			}
		}

		// To the collider's object, and to its rigidbody's object when that is another one, as Unity.
		static void SendEnter(Collider self, Collider other)
		{
			if (!self.Live) return;
			self.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = self.Body;
			if (rb != null && rb.gameObject != self.gameObject && !rb.gameObject.destroyed && rb.gameObject.active)
				rb.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (!a.bounds.Intersects(b.bounds)) return false;
			if (a is BoxCollider ba && b is BoxCollider bb) return BoxBox(ba, bb);
			// At least one sphere: the other shape's nearest point lies within its radius.
			SphereCollider s = a as SphereCollider ?? (SphereCollider)b;
			Collider other = ReferenceEquals(s, a) ? b : a;
			Vector3 c = s.WorldCenter;
			float r = s.WorldRadius;
			if (other is SphereCollider os)
			{
				float sum = r + os.WorldRadius;
				return (c - os.WorldCenter).sqrMagnitude <= sum * sum;
			}
			return (other.ClosestPoint(c) - c).sqrMagnitude <= r * r;
		}

		// Separating axis test of two oriented boxes (face axes of both, then the nine edge crossings).
		static bool BoxBox(BoxCollider a, BoxCollider b)
		{
			Vector3[] ua = a.Axes(), ub = b.Axes();
			Vector3 ea = a.HalfSize(), eb = b.HalfSize(), d = b.WorldCenter - a.WorldCenter;
			float[,] R = new float[3, 3], A = new float[3, 3];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
				{
					R[i, j] = Vector3.Dot(ua[i], ub[j]);
					A[i, j] = Math.Abs(R[i, j]) + 1e-6f;
				}
			float[] t = { Vector3.Dot(d, ua[0]), Vector3.Dot(d, ua[1]), Vector3.Dot(d, ua[2]) };
			for (int i = 0; i < 3; i++)
				if (Math.Abs(t[i]) > ea[i] + eb[0] * A[i, 0] + eb[1] * A[i, 1] + eb[2] * A[i, 2]) return false;
			for (int j = 0; j < 3; j++)
				if (Math.Abs(t[0] * R[0, j] + t[1] * R[1, j] + t[2] * R[2, j]) > ea[0] * A[0, j] + ea[1] * A[1, j] + ea[2] * A[2, j] + eb[j]) return false;
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
				{
					int i1 = (i + 1) % 3, i2 = (i + 2) % 3, j1 = (j + 1) % 3, j2 = (j + 2) % 3;
					float ra = ea[i1] * A[i2, j] + ea[i2] * A[i1, j];
					float rb = eb[j1] * A[i, j2] + eb[j2] * A[i, j1];
					if (Math.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) > ra + rb) return false;
				}
			return true;
		}

		// An unordered pair of colliders, compared by reference.
		struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}
	}
}
