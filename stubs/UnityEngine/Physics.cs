// Stand-in for the Unity engine: box colliders, raycasts and enter events, with no physics simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
	}

	/// <summary>An axis-aligned box of the given size around its object's position.</summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
		internal Vector3 Min => transform.position - size / 2;
		internal Vector3 Max => transform.position + size / 2;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider.transform;
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() => Engine.Live().SelectMany(g => g.comps).OfType<Collider>().ToList();

		static GameObject Root(Collider c)
		{
			Transform t = c.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		/// <summary>After a fixed step: each pair of boxes of two different objects that starts to overlap gets its enter events.</summary>
		internal static void Step()
		{
			List<Collider> all = Colliders().OrderBy(c => c.Min.z).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count && all[j].Min.z < all[i].Max.z; j++)
					if (Root(all[i]) != Root(all[j]) && Overlap(all[i], all[j])) now.Add((all[i], all[j]));
			foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))).ToList())
			{
				Enter(a, b);
				Enter(b, a);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Enter(Collider self, Collider other)
		{
			// Events go out whether or not a Rigidbody is present, and only enter events exist;
			// Unity needs a Rigidbody on one side and also sends stay and exit events.
			bool trigger = self.isTrigger || other.isTrigger;
			foreach (GameObject go in new[] { self.gameObject, Root(self) }.Distinct())
				if (trigger) Engine.Send(go, "OnTriggerEnter", other);
				else Engine.Send(go, "OnCollisionEnter", new Collision { collider = other });
		}

		/// <summary>
		/// The default mask takes every layer, while Unity's default leaves out the Ignore Raycast
		/// layer.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = ~0)
		{
			hit = default;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = Entry(origin, direction, c.Min, c.Max);
				if (t > 0 && t <= best)
				{
					best = t;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}

		// Distance along the ray to where it enters the box, or -1 (also when it starts inside).
		static float Entry(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-6f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return -1;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near > 0 ? near : -1;
		}
	}
}
