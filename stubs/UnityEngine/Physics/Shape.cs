// Not Unity API: the world-space shape of a collider (sphere, capsule, oriented box) and the geometry the stand-in's physics queries and contacts use.
using System;

namespace UnityEngine
{
	internal enum ShapeKind { Sphere, Capsule, Box }

	internal struct Shape
	{
		public ShapeKind kind;
		public Vector3 center, a, b, half;	// a-b: capsule segment (a == b == center for a sphere); half: box half size
		public Quaternion rot;
		public float radius;

		public static Shape Sphere(Vector3 c, float r) { return new Shape { kind = ShapeKind.Sphere, center = c, a = c, b = c, radius = r, rot = Quaternion.identity }; }
		public static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { kind = ShapeKind.Capsule, center = (a + b) * 0.5f, a = a, b = b, radius = r, rot = Quaternion.identity }; }
		public static Shape Box(Vector3 c, Quaternion q, Vector3 h) { return new Shape { kind = ShapeKind.Box, center = c, rot = q, half = h }; }
		public bool Round { get { return kind != ShapeKind.Box; } }

		public Bounds Bounds()
		{
			if (Round)
			{
				var b = new Bounds(a, Vector3.zero);
				b.Encapsulate(this.b);
				b.Expand(radius * 2f);
				return b;
			}
			Vector3 x = rot * new Vector3(half.x, 0, 0), y = rot * new Vector3(0, half.y, 0), z = rot * new Vector3(0, 0, half.z);
			var e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
			return new Bounds(center, e * 2f);
		}

		public Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(rot) * (p - center); }

		/// <summary>Signed distance from p to the surface (negative inside), with the outward normal and the nearest surface point.</summary>
		public float Distance(Vector3 p, out Vector3 normal, out Vector3 surface)
		{
			if (Round)
			{
				Vector3 q = Geo.ClosestOnSegment(a, b, p), d = p - q;
				float m = d.magnitude;
				normal = m > 1e-6f ? d / m : Vector3.up;
				surface = q + normal * radius;
				return m - radius;
			}
			Vector3 l = ToLocal(p);
			var c = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
			Vector3 diff = l - c;
			float dist = diff.magnitude;
			if (dist > 1e-6f)
			{
				normal = rot * (diff / dist);
				surface = center + rot * c;
				return dist;
			}
			int axis = 0; float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float gap = half[i] - Math.Abs(l[i]);
				if (gap < best) { best = gap; axis = i; }
			}
			Vector3 n = Vector3.zero; n[axis] = l[axis] >= 0 ? 1f : -1f;
			c[axis] = n[axis] * half[axis];
			normal = rot * n;
			surface = center + rot * c;
			return -best;
		}

		public Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 n, s;
			return Distance(p, out n, out s) <= 0f ? p : s;
		}

		/// <summary>Ray against the shape grown by extra (a swept sphere of that radius); a ray starting inside misses.</summary>
		public bool Raycast(Vector3 o, Vector3 d, float max, float extra, out float t, out Vector3 normal)
		{
			t = 0f; normal = Vector3.zero;
			Vector3 n0, s0;
			if (Distance(o, out n0, out s0) < extra) return false;
			if (Round)
			{
				float r = radius + extra, best = float.MaxValue;
				float tt; Vector3 nn;
				if (Geo.RaySphere(o, d, a, r, out tt) && tt < best) best = tt;
				if (Geo.RaySphere(o, d, b, r, out tt) && tt < best) best = tt;
				if (Geo.RayCylinder(o, d, a, b, r, out tt, out nn) && tt < best) best = tt;
				if (best == float.MaxValue || best > max) return false;
				t = best;
				Vector3 hit = o + d * t;
				normal = (hit - Geo.ClosestOnSegment(a, b, hit)).normalized;
				return true;
			}
			Vector3 lo = ToLocal(o), ld = Quaternion.Inverse(rot) * d, h = half + new Vector3(extra, extra, extra);
			float tmin = 0f, tmax = max; int axis = -1; float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-9f) { if (lo[i] < -h[i] || lo[i] > h[i]) return false; continue; }
				float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			// a sweep that starts inside the grown box (near a corner) still advances below
			if (axis < 0 && extra <= 0f) return false;
			if (extra > 0f)
			{
				// the grown box has sharp corners: advance until the sphere really touches the box
				for (int k = 0; k < 32; k++)
				{
					Vector3 nn, ss;
					float gap = Distance(o + d * tmin, out nn, out ss) - extra;
					if (gap < 1e-4f) { normal = nn; t = tmin; return tmin <= max; }
					tmin += gap;
					if (tmin > max) return false;
				}
			}
			if (axis < 0) return false;
			Vector3 ln = Vector3.zero; ln[axis] = sign;
			normal = rot * ln;
			t = tmin;
			return true;
		}

		public Vector3[] Axes() { return new[] { rot * Vector3.right, rot * Vector3.up, rot * Vector3.forward }; }
	}

	internal static class Geo
	{
		public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			if (len < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		public static void ClosestBetweenSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r), s, t;
			if (a < 1e-12f && e < 1e-12f) { c1 = p1; c2 = p2; return; }
			if (a < 1e-12f) { s = 0; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-12f) { t = 0; s = Mathf.Clamp01(-c / a); }
				else
				{
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
					else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			c1 = p1 + d1 * s; c2 = p2 + d2 * t;
		}

		public static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			t = 0;
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
			if (cc > 0 && b > 0) return false;
			float disc = b * b - cc;
			if (disc < 0) return false;
			t = Math.Max(0f, -b - Mathf.Sqrt(disc));
			return true;
		}

		public static bool RayCylinder(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 n)
		{
			t = 0; n = Vector3.zero;
			Vector3 axis = b - a;
			float len = axis.magnitude;
			if (len < 1e-6f) return false;
			axis /= len;
			Vector3 m = o - a, dp = d - axis * Vector3.Dot(d, axis), mp = m - axis * Vector3.Dot(m, axis);
			float A = dp.sqrMagnitude, B = 2 * Vector3.Dot(dp, mp), C = mp.sqrMagnitude - r * r;
			if (A < 1e-12f) return false;
			float disc = B * B - 4 * A * C;
			if (disc < 0) return false;
			t = (-B - Mathf.Sqrt(disc)) / (2 * A);
			if (t < 0) return false;
			float along = Vector3.Dot(m + d * t, axis);
			if (along < 0 || along > len) return false;
			n = (mp + dp * t).normalized;
			return true;
		}

		/// <summary>Penetration of x into y: normal points from y toward x; depth &gt; 0 means overlap; point lies between the surfaces.</summary>
		public static bool Penetration(Shape x, Shape y, out Vector3 normal, out float depth, out Vector3 point)
		{
			if (x.Round && y.Round)
			{
				Vector3 c1, c2;
				ClosestBetweenSegments(x.a, x.b, y.a, y.b, out c1, out c2);
				Vector3 d = c1 - c2;
				float m = d.magnitude;
				normal = m > 1e-6f ? d / m : Vector3.up;
				depth = x.radius + y.radius - m;
				point = (c1 - normal * x.radius + c2 + normal * y.radius) * 0.5f;
				return true;
			}
			if (x.Round) return RoundBox(x, y, out normal, out depth, out point);
			if (y.Round)
			{
				bool r = RoundBox(y, x, out normal, out depth, out point);
				normal = -normal;
				return r;
			}
			return BoxBox(x, y, out normal, out depth, out point);
		}

		static bool RoundBox(Shape s, Shape box, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3 p = s.center;
			for (int i = 0; i < 6; i++)
			{
				Vector3 q = box.ClosestPoint(p);
				Vector3 next = ClosestOnSegment(s.a, s.b, q);
				if ((next - p).sqrMagnitude < 1e-10f) break;
				p = next;
			}
			Vector3 surface;
			float dist = box.Distance(p, out normal, out surface);
			depth = s.radius - dist;
			point = (surface + p - normal * s.radius) * 0.5f;
			return true;
		}

		static bool BoxBox(Shape x, Shape y, out Vector3 normal, out float depth, out Vector3 point)
		{
			Vector3[] ax = x.Axes(), ay = y.Axes();
			Vector3 between = x.center - y.center;
			depth = float.MaxValue; normal = Vector3.up;
			float bestScore = float.MaxValue;
			for (int i = 0; i < 15; i++)
			{
				Vector3 l = i < 3 ? ax[i] : i < 6 ? ay[i - 3] : Vector3.Cross(ax[(i - 6) / 3], ay[(i - 6) % 3]);
				float len = l.magnitude;
				if (len < 1e-4f) continue;
				l /= len;
				float rx = 0, ry = 0;
				for (int k = 0; k < 3; k++) { rx += Math.Abs(Vector3.Dot(ax[k], l)) * x.half[k]; ry += Math.Abs(Vector3.Dot(ay[k], l)) * y.half[k]; }
				float proj = Vector3.Dot(between, l), overlap = rx + ry - Math.Abs(proj);
				float score = i < 6 ? overlap : overlap * 1.05f + 1e-4f;
				if (score < bestScore) { bestScore = score; depth = overlap; normal = proj >= 0 ? l : -l; }
			}
			Bounds bx = x.Bounds(), by = y.Bounds();
			Vector3 lo = Vector3.Max(bx.min, by.min), hi = Vector3.Min(bx.max, by.max);
			point = (lo + hi) * 0.5f;
			return true;
		}
	}
}
