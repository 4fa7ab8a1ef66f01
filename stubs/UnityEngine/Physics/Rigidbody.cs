// Stand-in for UnityEngine.Rigidbody and ConstantForce: a body integrated by the stand-in's fixed step (forces, gravity, drag, constraints, sleeping).
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public float maxAngularVelocity = 7f;
		public float sleepThreshold = 0.005f;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public RigidbodyConstraints constraints;
		internal bool kinematic, detect = true, asleep, customCenter;
		internal Vector3 vel, angVel, com;
		internal Vector3 pendingDv, pendingDw;	// velocity changes from forces, applied at the next step
		internal bool hasMovePos, hasMoveRot;
		internal Vector3 movePos;
		internal Quaternion moveRot;
		internal int calmSteps, stateOf;

		public Rigidbody() { stateOf = instanceId; PhysicsWorld.Register(this); }

		/// <summary>Motion state is not part of a copy: a body made by Instantiate starts still and awake.</summary>
		internal void Fresh()
		{
			if (stateOf == instanceId) return;
			stateOf = instanceId;
			vel = angVel = pendingDv = pendingDw = Vector3.zero;
			asleep = hasMovePos = hasMoveRot = false;
			calmSteps = 0;
		}

		public Vector3 velocity { get { Fresh(); return vel; } set { Fresh(); if (kinematic) return; vel = value; if (value.sqrMagnitude > 0f) WakeUp(); } }
		public Vector3 angularVelocity { get { Fresh(); return angVel; } set { Fresh(); if (kinematic) return; angVel = value; if (value.sqrMagnitude > 0f) WakeUp(); } }
		public bool isKinematic { get { return kinematic; } set { if (kinematic != value) { kinematic = value; WakeUp(); } } }
		public bool detectCollisions { get { return detect; } set { detect = value; WakeUp(); } }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		/// <summary>
		/// Writes the transform at once here, while Unity moves the transform only after the next
		/// physics step.
		/// </summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; WakeUp(); } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; WakeUp(); } }

		/// <summary>Centre of mass in the body's local (unscaled) frame; by default the middle of its colliders.</summary>
		public Vector3 centerOfMass
		{
			get { return customCenter ? com : AutoCenter(); }
			set { com = value; customCenter = true; }
		}
		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }
		public void ResetCenterOfMass() { customCenter = false; }

		Vector3 AutoCenter()
		{
			if (owner == null) return Vector3.zero;
			Bounds b; float total;
			if (!PhysicsWorld.BodyBounds(this, out b, out total)) return Vector3.zero;
			return Quaternion.Inverse(transform.rotation) * (b.center - transform.position);
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			Fresh();
			if (kinematic || force == Vector3.zero) return;
			pendingDv += Change(force, mode);
			WakeUp();
		}
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			Fresh();
			if (kinematic || torque == Vector3.zero) return;
			// Force and Impulse divide by the inertia; Acceleration and VelocityChange ignore it.
			Vector3 inertia = PhysicsWorld.Inertia(this);
			float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
			Vector3 dw = mode == ForceMode.Force || mode == ForceMode.Impulse
				? new Vector3(torque.x / inertia.x, torque.y / inertia.y, torque.z / inertia.z) * dt
				: torque * dt;
			pendingDw += dw;
			WakeUp();
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		/// <summary>Velocity change a force gives this step: Force and Acceleration act over the fixed step, Impulse and VelocityChange at once.</summary>
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f, dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return f * (dt / m);
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) { Fresh(); return vel + Vector3.Cross(angVel, worldPoint - worldCenterOfMass); }
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }

		public void MovePosition(Vector3 position) { Fresh(); movePos = position; hasMovePos = true; WakeUp(); }
		public void MoveRotation(Quaternion rot) { Fresh(); moveRot = rot; hasMoveRot = true; WakeUp(); }

		public void Sleep() { Fresh(); asleep = true; vel = angVel = pendingDv = pendingDw = Vector3.zero; }
		public void WakeUp() { Fresh(); asleep = false; calmSteps = 0; }
		public bool IsSleeping() { Fresh(); return asleep; }
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force, relativeForce, torque, relativeTorque;
		public ConstantForce() { PhysicsWorld.Register(this); }
	}
}
