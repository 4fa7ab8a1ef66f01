// Stand-in for UnityEngine.Joint and its Fixed, Hinge, Spring, Character and Configurable kinds: simple positional constraints that break past breakForce/breakTorque.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		internal Rigidbody connected;
		internal float breakForceValue = float.PositiveInfinity, breakTorqueValue = float.PositiveInfinity;
		public Vector3 anchor = Vector3.zero;
		public Vector3 connectedAnchor = Vector3.zero;
		public Vector3 axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true;
		public bool enableCollision;
		public bool enablePreprocessing = true;
		internal bool bound;
		internal Rigidbody boundTo;
		internal Vector3 relPos;
		internal Quaternion relRot = Quaternion.identity;
		internal Vector3 lastForce, lastTorque;

		public Joint() { PhysicsWorld.Register(this); }

		public Rigidbody connectedBody { get { return connected; } set { connected = value; bound = false; } }
		public float breakForce { get { return breakForceValue; } set { breakForceValue = value; Wake(); } }
		public float breakTorque { get { return breakTorqueValue; } set { breakTorqueValue = value; Wake(); } }
		void Wake()
		{
			Rigidbody own = owner != null ? owner.GetComponent<Rigidbody>() : null;
			if (own != null) own.WakeUp();
		}
		public Vector3 currentForce { get { return lastForce; } }
		public Vector3 currentTorque { get { return lastTorque; } }

		// ---- solving --------------------------------------------------------------------------
		internal static HashSet<long> LinkedPairs(List<Joint> joints)
		{
			var set = new HashSet<long>();
			foreach (Joint j in joints)
			{
				if (j.enableCollision || !PhysicsWorld.Live(j) || j.connected == null) continue;
				Rigidbody own = j.gameObject.GetComponent<Rigidbody>();
				if (own != null) set.Add(PhysicsWorld.Key(own, j.connected));
			}
			return set;
		}

		/// <summary>The joint's own body and the live body it is joined to (null: the world), bound to their relative pose
		/// when first simulated or when connectedBody changes; false when the joint takes no part.</summary>
		bool Bodies(out Rigidbody own, out Rigidbody other)
		{
			own = other = null;
			if (!PhysicsWorld.Live(this)) return false;
			own = gameObject.GetComponent<Rigidbody>();
			if (own == null) return false;
			other = connected != null && PhysicsWorld.Live(connected) ? connected : null;
			if (!bound || boundTo != (object)other) Bind(own, other);
			return true;
		}

		/// <summary>Joints take the bodies' relative pose before the bodies move.</summary>
		internal static void BindAll(Joint[] joints)
		{
			Rigidbody own, other;
			foreach (Joint j in joints) j.Bodies(out own, out other);
		}

		internal static void SolveAll(Joint[] joints, float dt)
		{
			foreach (Joint j in joints)
			{
				Rigidbody own, other;
				if (!j.Bodies(out own, out other)) continue;
				// a sleeping body wakes when the body it is joined to has moved it off the joint
				if (own.asleep && other != null && (other.transform.TransformPoint(j.connectedAnchor) - own.transform.TransformPoint(j.anchor)).sqrMagnitude > 1e-6f) own.WakeUp();
				float ia = Inverse(own), ib = Inverse(other);
				if (ia + ib <= 0f) { j.lastForce = j.lastTorque = Vector3.zero; continue; }
				if (own.asleep && other != null && !other.asleep && ib > 0f) own.WakeUp();
				if (other != null && other.asleep && !own.asleep && ia > 0f) other.WakeUp();
				if (own.asleep && (other == null || other.asleep || ib == 0f)) { j.lastForce = j.lastTorque = Vector3.zero; continue; }
				ia = Inverse(own); ib = Inverse(other);
				j.Solve(own, other, ia, ib, dt);
				float force = j.lastForce.magnitude, torque = j.lastTorque.magnitude;
				if (j.breakForce <= 0f || force > j.breakForce || j.breakTorque <= 0f || torque > j.breakTorque)
				{
					GameObject go = j.gameObject;
					go.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
					Destroy(j);
				}
			}
		}

		static float Inverse(Rigidbody rb) { return PhysicsWorld.Dynamic(rb) && !rb.asleep ? 1f / Math.Max(rb.mass, 1e-4f) : 0f; }
		static float InverseInertia(Rigidbody rb, float inverseMass)
		{
			if (inverseMass <= 0f) return 0f;
			Vector3 i = PhysicsWorld.Inertia(rb);
			return 3f / (i.x + i.y + i.z);
		}
		internal static Vector3 Pos(Rigidbody rb) { return rb != null ? rb.transform.position : Vector3.zero; }
		internal static Quaternion Rot(Rigidbody rb) { return rb != null ? rb.transform.rotation : Quaternion.identity; }

		internal void Bind(Rigidbody own, Rigidbody other)
		{
			Quaternion inv = Quaternion.Inverse(Rot(other));
			relPos = inv * (own.transform.position - Pos(other));
			relRot = inv * own.transform.rotation;
			if (autoConfigureConnectedAnchor)
			{
				Vector3 world = own.transform.TransformPoint(anchor);
				connectedAnchor = other != null ? other.transform.InverseTransformPoint(world) : world;
			}
			boundTo = other;
			bound = true;
		}

		internal virtual void Solve(Rigidbody own, Rigidbody other, float ia, float ib, float dt) { Ball(own, other, ia, ib, dt); }

		/// <summary>Keeps the anchor points of both bodies together with impulses at the anchor.</summary>
		internal void Ball(Rigidbody own, Rigidbody other, float ia, float ib, float dt)
		{
			float iia = InverseInertia(own, ia), iib = InverseInertia(other, ib);
			Vector3 pa = own.transform.TransformPoint(anchor), pb = other != null ? other.transform.TransformPoint(connectedAnchor) : connectedAnchor;
			Vector3 err = pb - pa;
			if (ia > 0f) PhysicsWorld.Shift(own, err * (ia / (ia + ib)), Quaternion.identity);
			if (ib > 0f) PhysicsWorld.Shift(other, -err * (ib / (ia + ib)), Quaternion.identity);
			pa = own.transform.TransformPoint(anchor);
			Vector3 ra = pa - own.worldCenterOfMass, rb = other != null ? pa - other.worldCenterOfMass : Vector3.zero;
			Vector3 total = Vector3.zero;
			for (int k = 0; k < 4; k++)
			{
				Vector3 dv = own.GetPointVelocity(pa) - (other != null ? other.GetPointVelocity(pa) : Vector3.zero);
				float kk = ia + ib + iia * ra.sqrMagnitude * (2f / 3f) + iib * rb.sqrMagnitude * (2f / 3f);
				Vector3 impulse = -dv / kk;
				if (ia > 0f) { own.vel += impulse * ia; own.angVel += Vector3.Cross(ra, impulse) * iia; }
				if (ib > 0f) { other.vel -= impulse * ib; other.angVel -= Vector3.Cross(rb, impulse) * iib; }
				total += impulse;
			}
			lastForce = total / dt;
			lastTorque = Vector3.zero;
		}

		/// <summary>Locks the relative rotation (all of it, or all but the twist about a local axis, given as angle in degrees).</summary>
		internal void LockRotation(Rigidbody own, Rigidbody other, float ia, float ib, float dt, Vector3 freeAxis, float angle)
		{
			Quaternion target = Rot(other) * relRot;
			if (freeAxis != Vector3.zero) target = target * Quaternion.AngleAxis(angle, freeAxis);
			Quaternion error = target * Quaternion.Inverse(own.transform.rotation);
			// shared by inertia, as an angular impulse is
			float iia = InverseInertia(own, ia), iib = InverseInertia(other, ib), share = iia / (iia + iib);
			if (ia > 0f) PhysicsWorld.Shift(own, Vector3.zero, Quaternion.Slerp(Quaternion.identity, error, share));
			if (ib > 0f) PhysicsWorld.Shift(other, Vector3.zero, Quaternion.Slerp(Quaternion.identity, Quaternion.Inverse(error), 1f - share));
			Vector3 wb = other != null ? other.angVel : Vector3.zero, dw = own.angVel - wb;
			if (freeAxis != Vector3.zero)
			{
				Vector3 worldAxis = (own.transform.rotation * freeAxis).normalized;
				dw -= worldAxis * Vector3.Dot(dw, worldAxis);
			}
			if (ia > 0f) own.angVel -= dw * share;
			if (ib > 0f) other.angVel += dw * (1f - share);
			float inertia = 1f / Math.Max(1e-6f, iia + iib);
			lastTorque = dw * (inertia / dt);
		}

		/// <summary>Current twist of the own body about its local axis since the joint was bound, in degrees.</summary>
		internal float Twist(Rigidbody own, Rigidbody other, Vector3 localAxis)
		{
			Quaternion d = Quaternion.Inverse(Rot(other) * relRot) * own.transform.rotation;
			Vector3 n = localAxis.normalized;
			float s = d.x * n.x + d.y * n.y + d.z * n.z;
			float a = 2f * Mathf.Atan2(s, d.w) * Mathf.Rad2Deg;
			while (a > 180f) a -= 360f;
			while (a < -180f) a += 360f;
			return a;
		}
	}

	public class FixedJoint : Joint
	{
		internal override void Solve(Rigidbody own, Rigidbody other, float ia, float ib, float dt)
		{
			LockRotation(own, other, ia, ib, dt, Vector3.zero, 0f);
			Vector3 torque = lastTorque;
			Vector3 target = Pos(other) + Rot(other) * relPos, err = target - own.transform.position;
			if (ia > 0f) PhysicsWorld.Shift(own, err * (ia / (ia + ib)), Quaternion.identity);
			if (ib > 0f) PhysicsWorld.Shift(other, -err * (ib / (ia + ib)), Quaternion.identity);
			Vector3 follow = other != null ? other.GetPointVelocity(own.worldCenterOfMass) : Vector3.zero;
			Vector3 dv = own.vel - follow;
			if (ia > 0f) own.vel -= dv * (ia / (ia + ib));
			if (ib > 0f) other.vel += dv * (ib / (ia + ib));
			lastForce = dv * (1f / (ia + ib) / dt);
			lastTorque = torque;
		}
	}

	public class HingeJoint : Joint
	{
		public JointLimits limits;

		internal override void Solve(Rigidbody own, Rigidbody other, float ia, float ib, float dt)
		{
			Vector3 localAxis = axis.sqrMagnitude > 0f ? axis.normalized : Vector3.right;
			LockRotation(own, other, ia, ib, dt, localAxis, Twist(own, other, localAxis));
			// The solver here never reads limits, and this HingeJoint has no useLimits, motor or
			// spring, so the twist about the axis is always free, whereas Unity's HingeJoint can
			// limit that angle and drive it with a motor or spring.
			Vector3 torque = lastTorque;
			Ball(own, other, ia, ib, dt);
			lastTorque = torque;
		}
	}

	/// <summary>
	/// This SpringJoint has no spring, damper or distance settings and solves as the plain ball
	/// joint of Joint.Solve, holding the two anchors rigidly together, unlike Unity's, which pulls
	/// them together with a spring force.
	/// </summary>
	public class SpringJoint : Joint { }

	/// <summary>
	/// CharacterJoint here is an unlimited ball joint with none of Unity's twist and swing limits.
	/// </summary>
	public class CharacterJoint : Joint { }

	/// <summary>
	/// ConfigurableJoint here always locks the anchors together and leaves rotation free, with none
	/// of Unity's per-axis motion settings or drives.
	/// </summary>
	public class ConfigurableJoint : Joint { }
}
