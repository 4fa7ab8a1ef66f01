// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's null rule (a
// destroyed object equals null and is false in `if (obj)`), Destroy at the end of the frame,
// Instantiate as a deep copy of the object tree, DontDestroyOnLoad and FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId = 1;
		/// <summary>
		/// IDs here just count up from 1. Unity's instance IDs can also be negative, so only the
		/// rule that IDs are distinct carries over.
		/// </summary>
		internal int instanceId = nextId++;
		internal bool destroyed;
		internal string objectName = "";
		public HideFlags hideFlags;

		internal virtual bool IsAlive { get { return !destroyed; } }

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return instanceId; }

		/// <summary>
		/// Only the short type name is printed here, as in "Cube (GameObject)". Unity prints the
		/// full name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other)
		{
			if (other == null) return !IsAlive;
			return ReferenceEquals(this, other);
		}

		static bool Compare(Object l, Object r)
		{
			bool lNull = (object)l == null, rNull = (object)r == null;
			if (lNull && rNull) return true;
			if (rNull) return !l.IsAlive;
			if (lNull) return !r.IsAlive;
			return ReferenceEquals(l, r);
		}
		public static bool operator ==(Object l, Object r) { return Compare(l, r); }
		public static bool operator !=(Object l, Object r) { return !Compare(l, r); }
		public static implicit operator bool(Object o) { return !Compare(o, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			EngineHost.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if ((object)obj != null && !obj.destroyed) EngineHost.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return EngineHost.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return EngineHost.Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && c.IsAlive) found.Add(c);
			}
			// typed as asked, so the game's (T[]) casts hold
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// min and max are dropped in this stub, which derives from Attribute; Unity's RangeAttribute
	/// is a PropertyAttribute that keeps them in public min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
