// Stands in for Unity's player loop and scene loading: the frame loop, message dispatch, deferred destruction,
// serialized-field placeholders and scene builders registered by the host (EngineLoop itself is not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	// Not a Unity API: the engine stand-in's handle for the host program (scene builders, the frame loop).
	public static class EngineLoop {
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static List<Component> built;
		internal static string scene = "";
		internal static int frame;

		public static bool quitRequested { get; internal set; }
		public static List<Touch> touches { get; } = new List<Touch>();
		// The object that the host last tapped: the only one Physics.Raycast hits.
		public static Transform tapped { get; set; }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static List<GameObject> Roots() { return objects.FindAll(g => g.tr._parent == null); }
		// The app goes to the background (true) or comes back (false): OnApplicationPause to every live MonoBehaviour.
		public static void Pause(bool paused) { foreach (var b in behaviours.ToArray()) if (b is MonoBehaviour) Send(b, "OnApplicationPause", paused); }

		/// <summary>
		/// Runs at once, and the scene's Awake and OnEnable messages are sent before it returns,
		/// whereas Unity's SceneManager.LoadScene completes only in the next frame. Awake waits
		/// until the builder has returned and every built component's fields are filled.
		/// </summary>
		public static void LoadScene(string name) {
			var build = scenes[name];
			foreach (var g in Roots()) if (!g.keep) Kill(g);
			scene = name;
			built = new List<Component>();
			build();
			for (int i = 0; i < built.Count; i++) Fill(built[i]);
			var list = built;
			built = null;
			foreach (var c in list) if (c is Behaviour b) Sync(b);
		}

		public static void Frame(float deltaTime = 0.05f) {
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (var b in behaviours.ToArray()) if (b is MonoBehaviour m && m.on && !m.started) { m.started = true; Send(m, "Start"); }
			foreach (var b in behaviours.ToArray()) if (b is MonoBehaviour m && m.on && m.started) Send(m, "Update");
			foreach (var b in behaviours.ToArray()) if (b is NavMeshAgent a) a.Move(deltaTime);
			foreach (var c in coroutines.ToArray()) if (c.ready) c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (var b in behaviours.ToArray()) if (b is MonoBehaviour m && m.on && m.started) Send(m, "LateUpdate");
			while (doomed.Count > 0) {
				var d = doomed.ToArray();
				doomed.Clear();
				foreach (var o in d) Kill(o);
			}
			// Async loads take a fixed number of frames. Progress goes 0, 0.3, 0.6 and is then
			// capped at 0.9, so the scene loads on the fourth Frame after the operation was
			// queued; in Unity the timing depends on the real load.
			foreach (var op in loads.ToArray()) {
				if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.3f); continue; }
				loads.Remove(op);
				LoadScene(op.scene);
				op.progress = 1;
				op.isDone = true;
			}
		}

		// Calls a message (Awake, Update, ...) by name whatever its access, logging what it throws as Unity does.
		internal static void Send(Object target, string name, params object[] args) {
			var t = target.GetType();
			if (!methods.TryGetValue((t, name), out var mi))
				for (var k = t; k != null && mi == null; k = k.BaseType) methods[(t, name)] = mi = k.GetMethod(name, All, null, Type.GetTypeArray(args), null);
			try { mi?.Invoke(target, args); } catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		// Registers a new component; while a scene is built it only joins the list that runs when the builder returns.
		internal static Component Attach(GameObject go, Component c) {
			c.go = go;
			go.comps.Add(c);
			if (c is Behaviour b) behaviours.Add(b);
			built?.Add(c);
			return c;
		}

		internal static Component Add(GameObject go, Type t, int depth) {
			if (typeof(Transform).IsAssignableFrom(t)) return go.tr;
			var c = Attach(go, (Component)Activator.CreateInstance(t, true));
			c.depth = depth;
			if (built != null) return c;
			Fill(c);
			if (c is Behaviour b) Sync(b);
			return c;
		}

		// Brings a behaviour's messages in line with its state: Awake on first activation, then OnEnable/OnDisable.
		internal static void Sync(Behaviour b) {
			if (built != null || !(b is MonoBehaviour m)) return;
			var go = b.go;
			if (!m.awoken && !b.dying && !go.dying && go.activeInHierarchy) { m.awoken = true; Send(m, "Awake"); }
			bool on = b.enabled && !b.dying && !go.dying && go.activeInHierarchy;
			if (on && !m.on) { m.on = true; Send(m, "OnEnable"); }
			else if (!on && m.on) { m.on = false; Send(m, "OnDisable"); }
			if (go.dying || b.dying || !go.activeInHierarchy) m.StopAllCoroutines();
		}

		internal static void Refresh(GameObject go) {
			foreach (var c in go.comps.ToArray()) if (c is Behaviour b) Sync(b);
			foreach (var t in go.tr.kids.ToArray()) Refresh(t.go);
		}

		// Destroys at once: OnDisable, then OnDestroy, on the object and everything under it.
		internal static void Kill(Object o) {
			if (o.destroyed) return;
			var gos = new List<GameObject>();
			if (o is GameObject g) Collect(g, gos);
			var comps = new List<Component>();
			if (o is Component one) comps.Add(one);
			foreach (var x in gos) { x.dying = true; comps.AddRange(x.comps); }
			foreach (var c in comps) { c.dying = true; if (c is Behaviour b) Sync(b); }
			foreach (var c in comps) if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
			if (o is GameObject r) r.tr.Detach();
			if (o is Component k) k.go.comps.Remove(k);
			o.destroyed = true;
			foreach (var x in gos) x.destroyed = true;
			foreach (var c in comps) c.destroyed = true;
			objects.RemoveAll(x => x.destroyed);
			behaviours.RemoveAll(x => x.destroyed);
		}

		static void Collect(GameObject g, List<GameObject> into) {
			into.Add(g);
			foreach (var t in g.tr.kids) Collect(t.go, into);
		}

		internal static bool Serialized(FieldInfo f) {
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		// What a loaded scene gives a serialized field the builder left unset.
		internal static void Fill(Component c) {
			if (c.filled) return;
			c.filled = true;
			for (var t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(All)) if (Serialized(f) && f.GetValue(c) == null) f.SetValue(c, Blank(f, c));
		}

		/// <summary>
		/// Unlike Unity, where an unassigned object reference stays null, a missing GameObject or
		/// component reference gets a new child GameObject named after the field, and other Object
		/// types get a fresh instance. A component created this way at depth 2 leaves its own
		/// references null.
		/// </summary>
		static object Blank(FieldInfo f, Component owner) {
			var t = f.FieldType;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t.IsAbstract || !typeof(Object).IsAssignableFrom(t) || owner.depth >= 2) return null;
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) {
				var o = (Object)Activator.CreateInstance(t, true);
				o.name = f.Name;
				return o;
			}
			var go = new GameObject(f.Name);
			go.tr.SetParent(owner.go.tr, false);
			return t == typeof(GameObject) ? go : Add(go, t, owner.depth + 1);
		}

		// Deep copy of a GameObject tree; references into the tree point at the copies.
		internal static Object Clone(Object original, Transform parent) {
			if (!(original is GameObject) && !(original is Component)) {
				var o = (Object)original.Copy();
				o.destroyed = false;
				return o;
			}
			var src = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<Object, Object>();
			var root = Copy(src, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map) if (kv.Key is Component a && !(a is Transform)) CopyFields(a, (Component)kv.Value, map);
			if (parent != null) root.tr.SetParent(parent, false);
			else Refresh(root);
			return map[original];
		}

		static GameObject Copy(GameObject g, Dictionary<Object, Object> map) {
			var n = new GameObject(g.name) { self = g.self, tag = g.tag };
			map[g] = n;
			map[g.tr] = n.tr;
			n.tr.CopyFrom(g.tr);
			foreach (var c in g.comps) if (!(c is Transform)) map[c] = Attach(n, (Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var t in g.tr.kids) Copy(t.go, map).tr.Attach(n.tr);
			return n;
		}

		static void CopyFields(Component a, Component b, Dictionary<Object, Object> map) {
			b.filled = true;
			if (a is Behaviour x) ((Behaviour)b)._enabled = x._enabled;
			for (var t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(All)) if (t.Assembly == typeof(Object).Assembly || Serialized(f)) f.SetValue(b, Remap(f.GetValue(a), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			// Each copied UnityEvent starts empty here, whereas Unity's Instantiate carries over
			// persistent listeners set in the Inspector.
			if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
			if (v is Array a) {
				var r = (Array)a.Clone();
				for (int i = 0; i < r.Length; i++) r.SetValue(Remap(r.GetValue(i), map), i);
				return r;
			}
			if (v is IList l && v.GetType().IsGenericType) {
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) r.Add(Remap(e, map));
				return r;
			}
			return v;
		}
	}
}
