// Stand-in for UnityEngine's physics enums and data: ForceMode, RigidbodyConstraints, PhysicMaterial, RaycastHit, Collision, ContactPoint, JointLimits.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class PhysicMaterial : Object
	{
		public float bounciness, dynamicFriction = 0.6f, staticFriction = 0.6f;
		public PhysicMaterialCombine frictionCombine, bounceCombine;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
		internal static float Combine(float a, float b, PhysicMaterialCombine m)
		{
			switch (m)
			{
				case PhysicMaterialCombine.Minimum: return Math.Min(a, b);
				case PhysicMaterialCombine.Maximum: return Math.Max(a, b);
				case PhysicMaterialCombine.Multiply: return a * b;
				default: return (a + b) * 0.5f;
			}
		}
		static int Rank(PhysicMaterialCombine m) { return m == PhysicMaterialCombine.Average ? 0 : m == PhysicMaterialCombine.Minimum ? 1 : m == PhysicMaterialCombine.Multiply ? 2 : 3; }
		internal static PhysicMaterialCombine Mode(PhysicMaterialCombine a, PhysicMaterialCombine b) { return Rank(a) >= Rank(b) ? a : b; }
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		/// <summary>
		/// textureCoord is always zero and triangleIndex always -1 in this stub, unlike Unity,
		/// which fills both in for hits on a MeshCollider.
		/// </summary>
		public Vector2 textureCoord { get { return Vector2.zero; } }
		public int triangleIndex { get { return -1; } }
		public Collider collider { get { return hitCollider; } }
		public Rigidbody rigidbody { get { return hitCollider != null ? hitCollider.attachedRigidbody : null; } }
		public Transform transform
		{
			get
			{
				if (hitCollider == null) return null;
				Rigidbody rb = hitCollider.attachedRigidbody;
				return rb != null ? rb.transform : hitCollider.transform;
			}
		}
		public GameObject gameObject { get { return hitCollider != null ? hitCollider.gameObject : null; } }
	}

	public struct ContactPoint
	{
		internal Vector3 p, n;
		internal Collider self, other;
		internal float sep;
		public Vector3 point { get { return p; } }
		public Vector3 normal { get { return n; } }
		public Collider thisCollider { get { return self; } }
		public Collider otherCollider { get { return other; } }
		public float separation { get { return sep; } }
	}

	public class Collision
	{
		internal Collider otherCollider;
		internal ContactPoint[] contactPoints = new ContactPoint[0];
		internal Vector3 relVelocity, impulseValue;
		public Vector3 relativeVelocity { get { return relVelocity; } }
		public Vector3 impulse { get { return impulseValue; } }
		public Collider collider { get { return otherCollider; } }
		public Rigidbody rigidbody { get { return otherCollider != null ? otherCollider.attachedRigidbody : null; } }
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : otherCollider != null ? otherCollider.transform : null; } }
		public GameObject gameObject { get { return otherCollider != null ? otherCollider.gameObject : null; } }
		public ContactPoint[] contacts { get { return contactPoints; } }
		public int contactCount { get { return contactPoints.Length; } }
		public ContactPoint GetContact(int index) { return contactPoints[index]; }
	}

	[Serializable] public struct JointLimits { public float min, max; }
}
