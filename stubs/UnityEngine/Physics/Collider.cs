// Stand-in for UnityEngine.Collider and its Box, Sphere, Capsule and Mesh kinds (a mesh collider is its mesh's bounds box).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool enabledFlag = true;
		public bool isTrigger;
		internal PhysicMaterial mat;

		public Collider() { PhysicsWorld.Register(this); }

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		/// <summary>
		/// material and sharedMaterial give the same object in this stub. Unity's material getter
		/// makes the collider its own copy, so changes made through it here reach every collider
		/// that shares it.
		/// </summary>
		public PhysicMaterial material { get { return mat; } set { mat = value; } }
		public PhysicMaterial sharedMaterial { get { return mat; } set { mat = value; } }
		public float contactOffset { get; set; } = 0.01f;

		/// <summary>The Rigidbody on this object or its nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				if (owner == null) return null;
				for (Transform t = transform; t != null; t = t.parentTransform)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual Shape GetShape() { return Shape.Sphere(transform.position, 0f); }

		/// <summary>World-space axis-aligned bounds.</summary>
		public Bounds bounds { get { return owner == null || !enabledFlag || !owner.activeInHierarchy ? default(Bounds) : GetShape().Bounds(); } }

		internal bool Live { get { return IsAlive && enabledFlag && !owner.isAsset && owner.activeInHierarchy; } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public Vector3 ClosestPoint(Vector3 position) { return GetShape().ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float t; Vector3 n;
			if (!Live || !GetShape().Raycast(ray.origin, ray.direction, maxDistance, 0f, out t, out n)) return false;
			hitInfo = new RaycastHit { hitCollider = this, point = ray.GetPoint(t), normal = n, distance = t };
			return true;
		}

		internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		internal override Shape GetShape() { return Shape.Box(transform.TransformPoint(center), transform.rotation, Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Shape GetShape() { return Shape.Sphere(transform.TransformPoint(center), Math.Abs(radius) * MaxAbs(transform.lossyScale)); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>0, 1, 2: the X, Y, Z axis the capsule lies along.</summary>
		public int direction = 1;
		internal override Shape GetShape()
		{
			Vector3 s = Abs(transform.lossyScale);
			int d = Mathf.Clamp(direction, 0, 2);
			float axisScale = s[d], radScale = Math.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
			float r = Math.Abs(radius) * radScale, halfSeg = Math.Max(0f, Math.Abs(height) * axisScale * 0.5f - r);
			Vector3 axis = Vector3.zero; axis[d] = 1f;
			axis = transform.rotation * axis;
			Vector3 c = transform.TransformPoint(center);
			return Shape.Capsule(c - axis * halfSeg, c + axis * halfSeg, r);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		public bool smoothSphereCollisions;
		internal override Shape GetShape()
		{
			// A missing or empty mesh becomes a unit box here, so the collider still hits things.
			// In Unity, a MeshCollider with no mesh collides with nothing.
			var local = new Bounds(Vector3.zero, Vector3.one);
			if (sharedMesh != null && sharedMesh.bounds.size.sqrMagnitude > 0f) local = sharedMesh.bounds;
			return Shape.Box(transform.TransformPoint(local.center), transform.rotation, Abs(Vector3.Scale(local.size, transform.lossyScale)) * 0.5f);
		}
	}
}
