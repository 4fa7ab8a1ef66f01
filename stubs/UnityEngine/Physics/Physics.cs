// Stand-in for UnityEngine.Physics: gravity, ray/sphere casts and overlap queries against the colliders' real shapes, IgnoreCollision.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// None of the Raycast, SphereCast or OverlapSphere overloads here takes a
	/// QueryTriggerInteraction argument, which Unity's overloads accept to include or skip trigger
	/// colliders per query.
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity { get { return PhysicsWorld.gravity; } set { PhysicsWorld.gravity = value; } }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) return;
			long key = PhysicsWorld.Key(collider1, collider2);
			if (ignore) PhysicsWorld.ignored.Add(key); else PhysicsWorld.ignored.Remove(key);
		}
		public static bool GetIgnoreCollision(Collider collider1, Collider collider2) { return collider1 != null && collider2 != null && PhysicsWorld.ignored.Contains(PhysicsWorld.Key(collider1, collider2)); }

		// ---- Raycast --------------------------------------------------------------------------
		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(origin, direction, out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return First(Cast(origin, direction, maxDistance, 0f, layerMask, false), out hitInfo); }
		public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction); }
		public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray.origin, ray.direction, maxDistance); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Cast(origin, direction, maxDistance, 0f, layerMask, true).ToArray(); }
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray.origin, ray.direction, maxDistance); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }

		// ---- SphereCast -----------------------------------------------------------------------
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo) { return SphereCast(origin, radius, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return SphereCast(origin, radius, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return First(Cast(origin, direction, maxDistance, radius, layerMask, false), out hitInfo); }
		public static bool SphereCast(Ray ray, float radius) { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h); }
		public static bool SphereCast(Ray ray, float radius, float maxDistance) { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h, maxDistance); }
		public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h, maxDistance, layerMask); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask); }

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction) { return SphereCastAll(origin, radius, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) { return SphereCastAll(origin, radius, direction, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) { return Cast(origin, direction, maxDistance, radius, layerMask, true).ToArray(); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius) { return SphereCastAll(ray.origin, radius, ray.direction); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance) { return SphereCastAll(ray.origin, radius, ray.direction, maxDistance); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask) { return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask); }

		// ---- overlap --------------------------------------------------------------------------
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var found = new List<Collider>();
			foreach (Collider c in PhysicsWorld.LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				Vector3 n, s;
				if (c.GetShape().Distance(position, out n, out s) <= radius) found.Add(c);
			}
			return found.ToArray();
		}

		// ---- core -----------------------------------------------------------------------------
		static bool InMask(Collider c, int mask) { return (mask & (1 << (c.gameObject.layer & 31))) != 0; }

		static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		/// <summary>Hits sorted by distance; a sphere cast (radius &gt; 0) that starts inside a collider reports it (distance 0, point zero) only when all hits are asked for.</summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, int layerMask, bool all)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f) return hits;
			Vector3 d = direction.normalized;
			if (float.IsNaN(maxDistance) || maxDistance < 0f) return hits;
			foreach (Collider c in PhysicsWorld.LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				Shape s = c.GetShape();
				if (radius > 0f)
				{
					Vector3 n0, s0;
					if (s.Distance(origin, out n0, out s0) < radius)
					{
						if (all) hits.Add(new RaycastHit { hitCollider = c, point = Vector3.zero, normal = -d, distance = 0f });
						continue;
					}
				}
				float t; Vector3 n;
				if (!s.Raycast(origin, d, maxDistance, radius, out t, out n)) continue;
				Vector3 centre = origin + d * t;
				hits.Add(new RaycastHit { hitCollider = c, point = centre - n * radius, normal = n, distance = t });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			if (!all && hits.Count > 1) hits.RemoveRange(1, hits.Count - 1);
			return hits;
		}
	}
}
