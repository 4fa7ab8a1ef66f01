// Not Unity API: the stand-in's fixed physics step (integration, joints, contacts, push-out, collision and trigger messages), run from EngineHost.physicsStep.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class PhysicsWorld
	{
		sealed class Pair
		{
			public Collider a, b;
			public bool trigger, sleeping;
			public Vector3 normal, point, relVel, impulse;
			public float depth;
		}
		struct Entry { public Collider c; public Shape s; public Bounds b; public Rigidbody rb; }

		const float Skin = 0.01f, BounceThreshold = 2f;
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly List<Joint> joints = new List<Joint>();
		static readonly List<ConstantForce> constantForces = new List<ConstantForce>();
		internal static readonly HashSet<long> ignored = new HashSet<long>();
		static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();
		internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static PhysicsWorld()
		{
			EngineHost.physicsStep += Step;
			EngineHost.onReset += Reset;
		}
		internal static void Register(Collider c) { colliders.Add(c); }
		internal static void Register(Rigidbody r) { bodies.Add(r); }
		internal static void Register(Joint j) { joints.Add(j); }
		internal static void Register(ConstantForce f) { constantForces.Add(f); }

		static void Reset()
		{
			colliders.Clear(); bodies.Clear(); joints.Clear(); constantForces.Clear(); ignored.Clear(); touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		internal static long Key(Object x, Object y)
		{
			long i = x.GetInstanceID(), k = y.GetInstanceID();
			return i < k ? (i << 32) | (uint)k : (k << 32) | (uint)i;
		}
		static bool Dead(Component c) { return c.destroyed || (c.owner != null && c.owner.destroyed); }
		internal static bool Live(Component c) { return c.owner != null && c.IsAlive && !c.owner.isAsset && c.owner.activeInHierarchy; }
		internal static bool Dynamic(Rigidbody rb) { return rb != null && !rb.kinematic && Live(rb); }

		/// <summary>Live colliders for queries, with their shapes.</summary>
		internal static IEnumerable<Collider> LiveColliders()
		{
			colliders.RemoveAll(Dead);
			return colliders.Where(c => c.Live).ToArray();
		}

		/// <summary>World bounds of the colliders that belong to a body, and their total volume.</summary>
		internal static bool BodyBounds(Rigidbody rb, out Bounds bounds, out float volume)
		{
			bounds = default(Bounds); volume = 0f;
			bool any = false;
			foreach (Collider c in rb.gameObject.GetComponentsInChildren<Collider>())
			{
				if (c.isTrigger || c.attachedRigidbody != rb) continue;
				Bounds b = c.GetShape().Bounds();
				if (any) bounds.Encapsulate(b); else bounds = b;
				volume += b.size.x * b.size.y * b.size.z;
				any = true;
			}
			return any;
		}

		/// <summary>Diagonal inertia of a body, taken as a solid box the size of its colliders' bounds.</summary>
		internal static Vector3 Inertia(Rigidbody rb)
		{
			Bounds b; float v;
			// Every collider shape counts as a solid box the size of the body's combined bounds
			// here, so a sphere gets a box's inertia, unlike Unity, which derives the inertia
			// tensor from each collider's own shape.
			Vector3 s = rb.owner != null && BodyBounds(rb, out b, out v) ? b.size : Vector3.one;
			float m = Math.Max(rb.mass, 1e-4f) / 12f;
			var i = new Vector3(m * (s.y * s.y + s.z * s.z), m * (s.x * s.x + s.z * s.z), m * (s.x * s.x + s.y * s.y));
			return Vector3.Max(i, new Vector3(1e-4f, 1e-4f, 1e-4f));
		}

		// ---- the step -------------------------------------------------------------------------
		static void Step()
		{
			float dt = Time.fixedDeltaTime;
			bodies.RemoveAll(Dead); joints.RemoveAll(Dead); constantForces.RemoveAll(Dead);
			Joint.BindAll(joints.ToArray());
			foreach (Rigidbody rb in bodies.ToArray()) rb.Fresh();
			// parents first; a dynamic body keeps its own world pose when a body above it moves
			Rigidbody[] live = bodies.Where(Live).OrderBy(rb => Depth(rb.transform)).ToArray();
			var poses = live.Select(rb => (rb.transform.position, rb.transform.rotation)).ToArray();
			for (int i = 0; i < live.Length; i++) Integrate(live[i], poses[i].position, poses[i].rotation, dt);
			Joint.SolveAll(joints.ToArray(), dt);
			Contacts(dt);
		}

		static int Depth(Transform t) { int d = 0; for (; t.parentTransform != null; t = t.parentTransform) d++; return d; }

		/// <summary>Turns and moves a body by a correction; dynamic bodies nested under it keep their own world pose.</summary>
		internal static void Shift(Rigidbody rb, Vector3 offset, Quaternion turn)
		{
			var nested = rb.GetComponentsInChildren<Rigidbody>().Where(n => n != rb && Dynamic(n)).Select(n => (n.transform, n.transform.position, n.transform.rotation)).ToArray();
			Transform t = rb.transform;
			t.rotation = (turn * t.rotation).normalized;
			t.position += offset;
			foreach (var n in nested) { n.transform.rotation = n.rotation; n.transform.position = n.position; }
		}

		static void Integrate(Rigidbody rb, Vector3 startPos, Quaternion startRot, float dt)
		{
			Transform t = rb.transform;
			if (!rb.kinematic) { t.rotation = startRot; t.position = startPos; }
			if (rb.hasMovePos) { t.position = rb.movePos; rb.hasMovePos = false; }
			if (rb.hasMoveRot) { t.rotation = rb.moveRot; rb.hasMoveRot = false; }
			if (rb.kinematic) { rb.pendingDv = rb.pendingDw = Vector3.zero; return; }
			Vector3 dv = rb.pendingDv, dw = rb.pendingDw;
			rb.pendingDv = rb.pendingDw = Vector3.zero;
			foreach (ConstantForce f in constantForces)
			{
				if (f.owner != rb.owner || !f.enabledFlag) continue;
				Quaternion q = t.rotation;
				dv += (f.force + q * f.relativeForce) * (dt / Math.Max(rb.mass, 1e-4f));
				Vector3 tq = f.torque + q * f.relativeTorque, inertia = Inertia(rb);
				dw += new Vector3(tq.x / inertia.x, tq.y / inertia.y, tq.z / inertia.z) * dt;
				rb.asleep = false;
			}
			if (rb.asleep) return;
			if (rb.useGravity) dv += gravity * dt;
			Vector3 v = (rb.vel + dv) * (1f / (1f + Math.Max(0f, rb.drag) * dt));
			Vector3 w = (rb.angVel + dw) * (1f / (1f + Math.Max(0f, rb.angularDrag) * dt));
			RigidbodyConstraints k = rb.constraints;
			if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
			if (w.magnitude > rb.maxAngularVelocity) w = w.normalized * rb.maxAngularVelocity;
			rb.vel = v; rb.angVel = w;
			Vector3 pivot = rb.worldCenterOfMass, pos = t.position;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 1e-6f)
			{
				Quaternion turn = Quaternion.AngleAxis(angle, w);
				t.rotation = (turn * t.rotation).normalized;
				pos = pivot + turn * (pos - pivot);
			}
			// The body jumps straight to its new position with no sweep, so a fast body can pass
			// through a thin collider in one step, where Unity's continuous collision detection
			// modes would catch it.
			t.position = pos + v * dt;
		}

		// ---- contacts -------------------------------------------------------------------------
		static void Contacts(float dt)
		{
			colliders.RemoveAll(Dead);
			var live = new List<Entry>();
			foreach (Collider c in colliders)
				if (c.Live)
				{
					Shape s = c.GetShape();
					live.Add(new Entry { c = c, s = s, b = s.Bounds(), rb = c.attachedRigidbody });
				}
			live.Sort((x, y) => x.b.min.x.CompareTo(y.b.min.x));
			var linked = Joint.LinkedPairs(joints);
			var now = new Dictionary<long, Pair>();
			for (int i = 0; i < live.Count; i++)
			{
				Entry x = live[i];
				for (int j = i + 1; j < live.Count; j++)
				{
					Entry y = live[j];
					if (y.b.min.x > x.b.max.x + Skin) break;
					if (y.b.min.y > x.b.max.y + Skin || x.b.min.y > y.b.max.y + Skin || y.b.min.z > x.b.max.z + Skin || x.b.min.z > y.b.max.z + Skin) continue;
					if (x.rb != null && x.rb == y.rb) continue;
					if ((x.rb != null && !x.rb.detect) || (y.rb != null && !y.rb.detect)) continue;
					long key = Key(x.c, y.c);
					if (ignored.Contains(key)) continue;
					bool trigger = x.c.isTrigger || y.c.isTrigger;
					if (trigger ? (x.rb == null && y.rb == null) : (!Dynamic(x.rb) && !Dynamic(y.rb))) continue;
					if (!trigger && x.rb != null && y.rb != null && linked.Contains(Key(x.rb, y.rb))) continue;
					Vector3 n, p; float depth;
					Geo.Penetration(x.s, y.s, out n, out depth, out p);
					if (trigger ? depth <= 0f : depth <= -Skin) continue;
					var pair = new Pair { a = x.c, b = y.c, trigger = trigger, normal = n, point = p, depth = depth };
					if (!trigger)
					{
						pair.relVel = Velocity(y.rb, p) - Velocity(x.rb, p);
						pair.sleeping = Quiet(x.rb) && Quiet(y.rb);
					}
					now[key] = pair;
				}
			}
			// bodies resting on something that went away wake up
			foreach (var old in touching)
				if (!old.Value.trigger && !now.ContainsKey(old.Key))
				{
					Rigidbody ra = old.Value.a.attachedRigidbody, rb = old.Value.b.attachedRigidbody;
					if (ra != null) ra.WakeUp();
					if (rb != null) rb.WakeUp();
				}
			var solid = now.Values.Where(p => !p.trigger && !p.sleeping).ToArray();
			for (int pass = 0; pass < 4; pass++) foreach (Pair pair in solid) Resolve(pair);
			foreach (Rigidbody rb in bodies) if (Dynamic(rb) && !rb.asleep) SleepCheck(rb);
			var previous = touching;
			touching = now;
			Messages(previous, now);
		}

		static bool Quiet(Rigidbody rb) { return rb == null || rb.kinematic || rb.asleep; }
		static Vector3 Velocity(Rigidbody rb, Vector3 p) { return rb == null ? Vector3.zero : rb.GetPointVelocity(p); }

		static void Resolve(Pair pair)
		{
			Rigidbody ra = pair.a.attachedRigidbody, rb = pair.b.attachedRigidbody;
			if (ra != null && ra.asleep && Dynamic(rb) && !rb.asleep) ra.WakeUp();
			if (rb != null && rb.asleep && Dynamic(ra) && !ra.asleep) rb.WakeUp();
			float ia = Dynamic(ra) && !ra.asleep ? 1f / Math.Max(ra.mass, 1e-4f) : 0f;
			float ib = Dynamic(rb) && !rb.asleep ? 1f / Math.Max(rb.mass, 1e-4f) : 0f;
			if (ia + ib <= 0f) return;
			// measured again: earlier pairs may have moved these bodies
			Vector3 n, p; float depth;
			Geo.Penetration(pair.a.GetShape(), pair.b.GetShape(), out n, out depth, out p);
			if (depth > 0f)
			{
				if (ia > 0f) Shift(ra, n * (depth * ia / (ia + ib)), Quaternion.identity);
				if (ib > 0f) Shift(rb, -n * (depth * ib / (ia + ib)), Quaternion.identity);
			}
			Vector3 va = ra != null ? ra.vel : Vector3.zero, vb = rb != null ? rb.vel : Vector3.zero;
			Vector3 rel = va - vb;
			float vn = Vector3.Dot(rel, n);
			if (vn >= 0f) return;
			PhysicMaterial ma = pair.a.mat, mb = pair.b.mat;
			float bounceA = ma != null ? ma.bounciness : 0f, bounceB = mb != null ? mb.bounciness : 0f;
			// Only dynamicFriction enters the contact here and staticFriction is never used,
			// unlike Unity, where staticFriction sets how hard a resting contact resists starting
			// to slide.
			float fricA = ma != null ? ma.dynamicFriction : 0.6f, fricB = mb != null ? mb.dynamicFriction : 0.6f;
			float e = -vn > BounceThreshold ? PhysicMaterial.Combine(bounceA, bounceB, PhysicMaterial.Mode(ma != null ? ma.bounceCombine : 0, mb != null ? mb.bounceCombine : 0)) : 0f;
			float mu = PhysicMaterial.Combine(fricA, fricB, PhysicMaterial.Mode(ma != null ? ma.frictionCombine : 0, mb != null ? mb.frictionCombine : 0));
			float j = -(1f + e) * vn / (ia + ib);
			Vector3 impulse = n * j;
			Vector3 tangent = rel - n * vn;
			float vt = tangent.magnitude;
			if (vt > 1e-6f)
			{
				float jt = Math.Min(mu * j, vt / (ia + ib));
				impulse -= tangent / vt * jt;
			}
			if (ia > 0f) ra.vel += impulse * ia;
			if (ib > 0f) rb.vel -= impulse * ib;
			pair.impulse += n * j;
		}

		static void SleepCheck(Rigidbody rb)
		{
			float energy = 0.5f * (rb.vel.sqrMagnitude + rb.angVel.sqrMagnitude);
			if (energy < rb.sleepThreshold) { if (++rb.calmSteps >= 10) rb.Sleep(); }
			else rb.calmSteps = 0;
		}

		// ---- messages -------------------------------------------------------------------------
		static void Messages(Dictionary<long, Pair> previous, Dictionary<long, Pair> now)
		{
			var sends = new List<Action>();
			foreach (var kv in now)
			{
				Pair p = kv.Value;
				bool had = previous.ContainsKey(kv.Key);
				if (p.trigger) Queue(sends, p, had ? "OnTriggerStay" : "OnTriggerEnter");
				else if (!had) Queue(sends, p, "OnCollisionEnter");
				else if (!p.sleeping) Queue(sends, p, "OnCollisionStay");
			}
			foreach (var kv in previous)
			{
				if (now.ContainsKey(kv.Key)) continue;
				Pair p = kv.Value;
				// a collider that is gone, off or inactive just stops touching, without a message
				if (!p.a.Live || !p.b.Live) continue;
				Queue(sends, p, p.trigger ? "OnTriggerExit" : "OnCollisionExit");
			}
			foreach (Action send in sends) send();
		}

		static void Queue(List<Action> sends, Pair p, string message)
		{
			bool trigger = p.trigger;
			object forA = trigger ? (object)p.b : Describe(p, true), forB = trigger ? (object)p.a : Describe(p, false);
			Targets(sends, p.a, message, forA);
			Targets(sends, p.b, message, forB);
		}

		static void Targets(List<Action> sends, Collider c, string message, object arg)
		{
			GameObject go = c.gameObject;
			Rigidbody rb = c.attachedRigidbody;
			sends.Add(() => { if (go.IsAlive) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); });
			if (rb != null && rb.gameObject != go)
			{
				GameObject body = rb.gameObject;
				sends.Add(() => { if (body.IsAlive) body.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); });
			}
		}

		static Collision Describe(Pair p, bool forA)
		{
			Collider self = forA ? p.a : p.b, other = forA ? p.b : p.a;
			Vector3 n = forA ? p.normal : -p.normal;
			// Each Collision here carries a single contact point, where Unity can report several
			// contacts for one pair of colliders.
			return new Collision
			{
				otherCollider = other,
				relVelocity = forA ? p.relVel : -p.relVel,
				impulseValue = forA ? p.impulse : -p.impulse,
				contactPoints = new[] { new ContactPoint { p = p.point, n = n, self = self, other = other, sep = -p.depth } }
			};
		}
	}
}
