// Stand-in for the Unity engine's ray casting: Ray, RaycastHit, Physics.Raycast against the enabled box and sphere
// colliders of active objects (the nearest hit), and the Collider types. A collider's world shape is centred on its
// transform's position and scaled by its lossy scale; rotation is ignored.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Ray(Vector3 origin, Vector3 direction) : this() { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hit = default(RaycastHit);
			float nearest = float.PositiveInfinity;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Intersect(ray, out float d) && d <= maxDistance && d < nearest)
				{
					nearest = d;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	// Base of the colliders. A Component (not a Behaviour) with its own enabled switch.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// Distance along the ray to where it enters the shape; a ray that starts inside does not hit it.
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0f; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 s = Vector3.Scale(transform.lossyScale, size);
			Bounds b = new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 min = b.min, max = b.max, o = ray.origin, d = ray.direction;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			bool entered = false;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tEnter) { tEnter = t1; entered = true; }
				tExit = Math.Min(tExit, t2);
			}
			if (!entered || tEnter > tExit || tEnter < 0f) return false;
			distance = tEnter;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		const float Radius = 0.5f;

		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 s = transform.lossyScale, oc = ray.origin - transform.position;
			float r = Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			float bq = Vector3.Dot(oc, ray.direction), cq = Vector3.Dot(oc, oc) - r * r;
			float disc = bq * bq - cq;
			distance = 0f;
			if (cq <= 0f || disc < 0f) return false;
			float t = -bq - (float)Math.Sqrt(disc);
			if (t < 0f) return false;
			distance = t;
			return true;
		}
	}
}
