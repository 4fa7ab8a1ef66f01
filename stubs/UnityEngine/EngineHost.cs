// Not Unity API: the host-facing side of the stand-in engine. It holds the world (every live
// GameObject), plays frames (Awake/OnEnable, Start, FixedUpdate, OnMouseDown, Update, the network
// tick, coroutines, Invoke, LateUpdate, the render messages, OnGUI, end-of-frame destroy), advances
// Time, loads scenes through the builders the host registers, serves prefabs the host registers
// under Resources paths, plugs pads into InControl and resets everything between tests. Scenes and
// prefabs are engine assets: the host builds the objects they would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		enum WaitKind { Frame, Seconds, Fixed, EndOfFrame, Routine }

		sealed class InvokeTimer
		{
			public MonoBehaviour target; public string method; public float due;
		}

		static readonly List<GameObject> world = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<Coroutine, WaitKind> waitKinds = new Dictionary<Coroutine, WaitKind>();
		static readonly Dictionary<Coroutine, float> resumeAt = new Dictionary<Coroutine, float>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static string pendingLevel;
		internal static bool buildingAsset;

		/// <summary>Length of one frame played by Step(); 60 frames a second by default.</summary>
		public static float frameTime = 1f / 60f;
		/// <summary>Exceptions thrown by the game's code during a frame (logged, as Unity does, and play goes on).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>Addresses passed to Application.OpenURL.</summary>
		public static readonly List<string> openedUrls = new List<string>();
		/// <summary>Physics step run after every FixedUpdate.</summary>
		public static event Action physicsStep;
		/// <summary>Run by Reset so other parts of the stand-in can clear their state.</summary>
		public static event Action onReset;

		// ---- world ----------------------------------------------------------------------------
		internal static void Register(GameObject go) { if (!go.isAsset) world.Add(go); }
		internal static GameObject[] LiveObjects() { return world.Where(g => !g.destroyed).ToArray(); }

		/// <summary>Destroys every object, forgets scenes, prefabs, prefs, input and time.</summary>
		public static void Reset()
		{
			foreach (GameObject go in world) MarkDestroyed(go);
			foreach (GameObject go in prefabs.Values) MarkDestroyed(go);
			world.Clear(); coroutines.Clear(); waitKinds.Clear(); resumeAt.Clear(); invokes.Clear();
			pendingDestroys.Clear(); prefabBuilders.Clear(); prefabs.Clear(); scenes.Clear();
			exceptions.Clear(); openedUrls.Clear();
			pendingLevel = null; buildingAsset = false; frameTime = 1f / 60f;
			Time.ResetClock();
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			PlayerPrefs.DeleteAll();
			Input.ResetState();
			Screen.ResetState();
			GUILayout.ResetState();
			Random.ResetSeed(0);
			InControl.InputManager.Reset();
			onReset?.Invoke();
		}
		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		// ---- assets -----------------------------------------------------------------------------
		/// <summary>Registers a prefab under a Resources path; build() runs on the first Load and makes the objects the asset holds.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }
		/// <summary>Builds objects that are assets, not scene objects: they get no messages until instantiated.</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try { return build(); } finally { buildingAsset = was; }
		}
		internal static GameObject LoadPrefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(path, out build)) return null;
			go = BuildAsset(build);
			prefabs[path] = go;
			return go;
		}

		// ---- scenes -----------------------------------------------------------------------------
		/// <summary>Registers the builder of a scene; its index is the order of registration.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}
		internal static void RequestLevel(string name) { pendingLevel = name; }
		internal static void RequestLevel(int index)
		{
			if (index >= 0 && index < scenes.Count) pendingLevel = scenes[index].Key;
			else Debug.LogError("Level " + index + " is not registered");
		}
		/// <summary>Loads a scene now: every object not kept by DontDestroyOnLoad is destroyed, the scene's builder runs, OnLevelWasLoaded is sent.</summary>
		public static void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (GameObject go in LiveObjects())
				if (go.transform.parentTransform == null && !go.keepOnLoad) DestroyNow(go);
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0) Debug.LogError("Scene '" + name + "' is not registered with the host; it loads empty");
			Application.loadedLevelName = name;
			Application.loadedLevel = index;
			Time.levelLoadTime = Time.time;
			if (index >= 0) Guard(scenes[index].Value);
			foreach (GameObject go in LiveObjects()) Deliver(go, "OnLevelWasLoaded", index);
		}

		// ---- frames -----------------------------------------------------------------------------
		/// <summary>Plays frames for the given seconds of game time.</summary>
		public static void Play(float seconds)
		{
			float end = Time.time + seconds - frameTime * 0.5f;
			while (Time.time < end) Step();
		}
		public static void Steps(int frames) { for (int i = 0; i < frames; i++) Step(); }

		/// <summary>Plays one frame.</summary>
		public static void Step()
		{
			float dt = frameTime * Time.timeScale;
			Time.frameCount++;
			Time.unscaledDeltaTime = frameTime;
			Time.unscaledTime += frameTime;
			Time.time += dt;
			Time.deltaTime = dt;
			InControl.InputManager.Update();
			Input.Commit();
			RunStarts();
			// Fixed steps repeat until fixed time catches up, with no limit on how many run in one
			// frame; Unity caps this catch-up with Time.maximumDeltaTime.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				if (physicsStep != null) Guard(physicsStep);
				Resume(WaitKind.Fixed);
				Time.inFixedStep = false;
				RunStarts();
			}
			if (Input.GetMouseButtonDown(0)) MouseDown();
			Broadcast("Update");
			Network.Tick();
			RunInvokes();
			Resume(WaitKind.Frame);
			Resume(WaitKind.Seconds);
			Resume(WaitKind.Routine);
			Broadcast("LateUpdate");
			// The render messages go out before this frame's pending Destroy calls take effect,
			// whereas Unity finishes pending destroys before it renders.
			Render();
			GUILayout.BeginFrame();
			Broadcast("OnGUI");
			// Objects are destroyed after the frame's updates and before WaitForEndOfFrame resumes.
			RunDestroys();
			Resume(WaitKind.EndOfFrame);
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		static void RunStarts()
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b == null || b.started || !b.awoken || !b.enabledFlag || !b.IsAlive || !go.activeInHierarchy) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b != null && b.started && b.enabledFlag && b.IsAlive && go.activeInHierarchy) Call(b, message);
				}
		}

		/// <summary>The mouse button went down: OnMouseDown to the object whose collider is under the mouse, seen from the main camera.</summary>
		static void MouseDown()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) Deliver(hit.collider.gameObject, "OnMouseDown", null);
		}

		/// <summary>Nothing is drawn, but each enabled camera, lowest depth first, sends what Unity sends around drawing:
		/// OnWillRenderObject to the objects with an enabled renderer it sees (with Camera.current set to it), then OnPreRender to its own object.</summary>
		static void Render()
		{
			// Only OnWillRenderObject and OnPreRender are sent; Unity also sends OnPreCull,
			// OnBecameVisible and OnBecameInvisible, OnRenderObject and OnPostRender around
			// drawing.
			foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray())
			{
				Camera.rendering = cam;
				foreach (GameObject go in LiveObjects())
					if (go.activeInHierarchy && go.components.Any(c => c is Renderer r && r.enabled && c.IsAlive && cam.Sees(r))) Notify(go, "OnWillRenderObject");
				if (cam.IsAlive) Notify(cam.gameObject, "OnPreRender");
			}
			Camera.rendering = null;
		}
		static void Notify(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && b.enabledFlag && b.IsAlive && go.activeInHierarchy) Call(b, message);
		}

		// ---- messages ---------------------------------------------------------------------------
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			found = list.ToArray();
			methodCache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a message method with no argument; an IEnumerator result runs as a coroutine.</summary>
		internal static void Call(Component c, string name)
		{
			MethodInfo m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return;
			object result = Run(c, m, null);
			if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
		}

		/// <summary>Calls the named method with 0 or 1 argument on one component; returns what it returned.</summary>
		internal static object Invoke(Component c, string name, object value, bool allowNoArg)
		{
			MethodInfo best = null;
			object[] args = null;
			foreach (MethodInfo m in Methods(c.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1)
				{
					object converted;
					if (TryConvert(value, ps[0].ParameterType, out converted)) { best = m; args = new[] { converted }; break; }
				}
				else if (allowNoArg && best == null) { best = m; args = null; }
			}
			if (best == null) return null;
			return Run(c, best, args);
		}

		static bool TryConvert(object value, Type type, out object converted)
		{
			converted = value;
			if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
			if (type.IsInstanceOfType(value)) return true;
			if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
			{
				try { converted = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type); return true; }
				catch (Exception) { return false; }
			}
			return false;
		}

		static object Run(Component c, MethodInfo m, object[] args)
		{
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException ex) { Report(ex.InnerException); return null; }
		}
		static void Guard(Action a)
		{
			try { a(); } catch (Exception ex) { Report(ex); }
		}
		internal static void Report(Exception ex)
		{
			exceptions.Add(ex);
			Debug.LogException(ex);
		}

		/// <summary>SendMessage to one object: every MonoBehaviour on it with the method gets it.</summary>
		internal static bool Deliver(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || !c.IsAlive || Methods(c.GetType(), name).Length == 0) continue;
				received = true;
				object result = Invoke(c, name, value, true);
				if (result is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, name);
			}
			return received;
		}

		// ---- lifecycle --------------------------------------------------------------------------
		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (go.isAsset || !go.activeInHierarchy) return;
			Awaken(c);
		}
		static void Awaken(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (c is Behaviour b && b.enabledFlag && c.IsAlive && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (GameObject g in Tree(go))
			{
				if (g != go && !g.activeSelfFlag) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (now) Awaken(c);
					else
					{
						if (c is Behaviour b && b.enabledFlag && c.awoken) Call(c, "OnDisable");
						if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
					}
				}
			}
		}
		static List<GameObject> Tree(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
			return list;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		static void RunDestroys()
		{
			var due = pendingDestroys.Where(p => p.Value <= Time.time + 1e-5f).ToList();
			pendingDestroys.RemoveAll(p => p.Value <= Time.time + 1e-5f);
			foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = Tree(go);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray()) EndComponent(c);
				foreach (GameObject g in tree) g.destroyed = true;
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				world.RemoveAll(g => g.destroyed);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("A Transform cannot be destroyed"); return; }
				EndComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void EndComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.awoken && !c.gameObject.isAsset)
			{
				if (c is Behaviour b && b.enabledFlag && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
				Call(c, "OnDestroy");
			}
			if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
			c.destroyed = true;
		}

		// ---- coroutines -------------------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (routine == null) { co.done = true; return co; }
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception ex) { Report(ex); more = false; }
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			if (y is WaitForSeconds w) { waitKinds[co] = WaitKind.Seconds; resumeAt[co] = Time.time + w.seconds; }
			else if (y is WaitForFixedUpdate) waitKinds[co] = WaitKind.Fixed;
			else if (y is WaitForEndOfFrame) waitKinds[co] = WaitKind.EndOfFrame;
			else if (y is Coroutine other) { co.waitingOn = other; waitKinds[co] = WaitKind.Routine; }
			else if (y is IEnumerator nested) { co.waitingOn = StartCoroutine(co.owner, nested, null); waitKinds[co] = WaitKind.Routine; }
			else waitKinds[co] = WaitKind.Frame;
		}

		static void Resume(WaitKind kind)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner.IsAlive || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				WaitKind k;
				if (!waitKinds.TryGetValue(co, out k) || k != kind) continue;
				if (k == WaitKind.Seconds && resumeAt[co] > Time.time + 1e-5f) continue;
				if (k == WaitKind.Routine && !co.waitingOn.done) continue;
				co.waitingOn = null;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && which(co)) co.done = true;
		}

		// ---- Invoke -----------------------------------------------------------------------------
		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new InvokeTimer { target = target, method = method, due = Time.time + time });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (InvokeTimer t in invokes.ToArray())
			{
				if (!invokes.Contains(t) || t.due > Time.time + 1e-5f) continue;
				if (!t.target.IsAlive) { invokes.Remove(t); continue; }
				invokes.Remove(t);
				// Because the value is null, a method whose single parameter is a reference or
				// nullable type also matches here and is called with null; Unity's Invoke only
				// calls methods that take no arguments.
				Invoke(t.target, t.method, null, true);
			}
		}

		// ---- Instantiate ------------------------------------------------------------------------
		internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component, such as a Material, comes
			// back as the same instance; Unity's Instantiate returns a new copy of it.
			if (source == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool was = buildingAsset;
			buildingAsset = false;
			GameObject copy;
			try { copy = CopyTree(source, map); } finally { buildingAsset = was; }
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
			foreach (GameObject g in Tree(copy))
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) Awaken(c);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag; copy.layer = source.layer; copy.activeSelfFlag = source.activeSelfFlag;
			copy.transform.localPos = source.transform.localPos;
			copy.transform.localRot = source.transform.localRot;
			copy.transform.localScl = source.transform.localScl;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var clone = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engineField = t.Assembly == typeof(Object).Assembly;
					bool serialized = engineField || (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
					if (!serialized || f.IsInitOnly || f.IsLiteral) continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
		}

		/// <summary>As Unity's serializer does: a serialized field of a [Serializable] class, an array or a List on a game component is never null.</summary>
		internal static void FillSerialized(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (!(f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly || f.GetValue(c) != null) continue;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
						|| ft.IsClass && ft.IsSerializable && !ft.IsAbstract && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		static object MapValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			Type type = value.GetType();
			if (value is Object || value is string || type.IsPrimitive || type.IsEnum || value is Delegate || value is Type) return value;
			if (type.IsValueType) return value;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				if (!type.GetElementType().IsPrimitive)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			if (type.IsSerializable && !(value is IEnumerable))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, MapValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}

		// ---- types ------------------------------------------------------------------------------
		internal static Type FindType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (found != null) break;
			}
			typeCache[name] = found;
			return found;
		}

		// ---- input ------------------------------------------------------------------------------
		/// <summary>Plugs a pad into InControl; the first pad plugged is player 1.</summary>
		public static InControl.InputDevice PlugPad(string name = "Pad")
		{
			var device = new InControl.InputDevice(name);
			InControl.InputManager.AttachDevice(device);
			return device;
		}
	}
}
