// Stand-in for the game engine's runtime (UnityEngine): the frame loop and life cycle, copies,
// deferred destruction, messages by name, coroutines and scene loading. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public static class Engine {
	static List<GameObject> objects = new List<GameObject>();
	static List<Object> doomed = new List<Object>();
	static List<Coroutine> coroutines = new List<Coroutine>();
	static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static List<string> sceneOrder = new List<string>();
	static int suspended;
	static float fixedLeft;
	internal static string pendingScene;
	public static string scene { get; private set; }
	public static bool quit { get; internal set; }
	internal static event Action Frame;

	/// <summary>Forgets every object and scene state; the registered builders stay.</summary>
	public static void Reset() {
		foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
		foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
		UIRoot.list.Clear();
		objects.Clear(); doomed.Clear(); coroutines.Clear();
		pendingScene = null; scene = null; quit = false; suspended = 0; fixedLeft = 0;
		Time.Reset(); Input.Reset(); Physics.Reset(); PlayerPrefs.Reset(); Application.Reset(); Frame = null;
	}

	public static void RegisterScene(string name, Action builder) {
		if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
		scenes[name] = builder;
	}

	/// <summary>Runs a builder with the life cycle held back, then wakes what it made, in order.</summary>
	public static void Build(Action builder) {
		int first = objects.Count;
		suspended++;
		try { builder(); } finally { suspended--; }
		foreach (GameObject go in objects.GetRange(first, objects.Count - first))
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.awoken && Live(go) && go.activeInHierarchy) Wake(b);
			}
	}

	/// <summary>Marks a hierarchy as a prefab: it takes no part in the frame loop.</summary>
	public static GameObject Prefab(GameObject go) {
		foreach (GameObject g in Subtree(go)) { g.asset = true; objects.Remove(g); }
		return go;
	}

	public static void LoadScene(string name) {
		Action builder;
		if (!scenes.TryGetValue(name, out builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
		List<GameObject> kept = new List<GameObject>();
		foreach (GameObject go in objects.ToArray())
			if (go.transform.parent == null && !go.destroyed) {
				if (go.keep) kept.Add(go); else DestroyNow(go);
			}
		coroutines.RemoveAll(c => c.owner.destroyed);
		scene = name;
		Console.WriteLine("[scene] " + name);
		Build(builder);
		foreach (GameObject go in kept)
			foreach (GameObject g in Subtree(go)) Send(g, "OnLevelWasLoaded", sceneOrder.IndexOf(name), true, SendMessageOptions.DontRequireReceiver);
		Flush();
	}

	/// <summary>One frame of dt seconds: Start, fixed steps with physics, Update, coroutines, LateUpdate, then destruction and a pending scene load.</summary>
	public static void Step(float dt) {
		Time.BeginFrame(dt);
		if (Frame != null) Frame();
		RunStarts();
		fixedLeft += dt * Time.timeScale;
		while (Time.timeScale > 0 && fixedLeft >= Time.fixedDeltaTime - 1e-6f) {
			fixedLeft -= Time.fixedDeltaTime;
			Time.inFixed = true;
			Each("FixedUpdate");
			Physics.Step(Time.fixedDeltaTime);
			Time.inFixed = false;
		}
		Each("Update");
		RunCoroutines();
		Each("LateUpdate");
		// OnGUI runs once per frame here, whereas Unity calls it once per GUI event, so at least
		// twice a frame.
		Each("OnGUI");
		Input.EndFrame();
		Flush();
		if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
		Time.frameCount++;
	}

	internal static void Flush() {
		while (doomed.Count > 0) {
			Object[] now = doomed.ToArray();
			doomed.Clear();
			foreach (Object o in now) {
				if (o.destroyed) continue;
				if (o is GameObject) DestroyNow((GameObject)o);
				else if (o is Component) DestroyComponent((Component)o);
				else o.destroyed = true;
			}
		}
	}

	public static IEnumerable<GameObject> Objects() { return objects.ToArray(); }

	/// <summary>The first live scene object of that name, active ones first.</summary>
	public static GameObject Find(string name) {
		// Unlike Unity's GameObject.Find, which returns only active objects, this falls back to
		// the first inactive match when no active object has that name.
		GameObject any = null;
		foreach (GameObject go in objects)
			if (!go.destroyed && go.name == name) {
				if (go.activeInHierarchy) return go;
				if (any == null) any = go;
			}
		return any;
	}

	internal static void Register(GameObject go) { objects.Add(go); }

	internal static IEnumerable<GameObject> Subtree(GameObject go) {
		yield return go;
		foreach (Transform child in go.transform.children.ToArray())
			foreach (GameObject g in Subtree(child.gameObject)) yield return g;
	}

	static bool Live(GameObject go) { return !go.asset && suspended == 0 && !go.destroyed; }

	internal static void WakeComponent(Component c) {
		if (Live(c.gameObject) && c.gameObject.activeInHierarchy) Wake(c as MonoBehaviour);
	}
	internal static void WakeCopy(GameObject go) {
		if (Live(go) && go.activeInHierarchy) WakeTree(go);
	}
	static void WakeTree(GameObject go) {
		foreach (GameObject g in Subtree(go)) {
			if (!g.activeInHierarchy) continue;
			foreach (Component c in g.components.ToArray()) {
				if (!g.activeInHierarchy) break;
				Wake(c as MonoBehaviour);
			}
		}
	}
	static void Wake(MonoBehaviour b) {
		if (b == null || b.destroyed) return;
		if (!b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
		if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.OnToggle(true); Call(b, "OnEnable", null, false); }
	}

	internal static void Activate(GameObject go, bool on) {
		if (!Live(go)) return;
		if (on) { WakeTree(go); return; }
		foreach (GameObject g in Subtree(go))
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && b.enabled) { b.OnToggle(false); Call(b, "OnDisable", null, false); }
			}
	}

	internal static void Toggle(Behaviour b, bool on) {
		if (!Live(b.gameObject)) return;
		MonoBehaviour m = b as MonoBehaviour;
		if (m == null) return;
		if (on && !m.awoken) { Wake(m); return; }
		b.OnToggle(on);
		Call(b, on ? "OnEnable" : "OnDisable", null, false);
	}

	internal static void DestroyLater(Object obj) {
		if (!ReferenceEquals(obj, null) && !obj.destroyed) doomed.Add(obj);
	}
	static void DestroyNow(GameObject go) {
		if (go.destroyed) return;
		bool active = go.activeInHierarchy;
		if (go.transform.parent != null && !go.transform.parent.destroyed) go.transform.parent.children.Remove(go.transform);
		foreach (GameObject g in Subtree(go)) {
			foreach (Component c in g.components.ToArray()) Retire(c, active && g.activeInHierarchy);
			g.destroyed = true;
			objects.Remove(g);
		}
	}
	static void DestroyComponent(Component c) {
		Retire(c, c.gameObject.activeInHierarchy);
		c.gameObject.components.Remove(c);
	}
	static void Retire(Component c, bool active) {
		MonoBehaviour b = c as MonoBehaviour;
		if (b != null && b.awoken) {
			if (active && b.enabled) { b.OnToggle(false); Call(b, "OnDisable", null, false); }
			Call(b, "OnDestroy", null, false);
		}
		c.destroyed = true;
	}

	static bool Running(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.asset; }

	static List<MonoBehaviour> Behaviours() {
		List<MonoBehaviour> list = new List<MonoBehaviour>();
		foreach (GameObject go in objects.ToArray())
			foreach (Component c in go.components)
				if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
		return list;
	}
	static void RunStarts() {
		foreach (MonoBehaviour b in Behaviours())
			if (b.awoken && !b.started && Running(b)) {
				b.started = true;
				IEnumerator routine = Call(b, "Start", null, false) as IEnumerator;
				if (routine != null) StartCoroutine(b, routine);
			}
	}
	static void Each(string message) {
		foreach (MonoBehaviour b in Behaviours())
			if (b.started && Running(b)) Call(b, message, null, false);
	}

	// Message methods, found by name at any access level; the most-derived declaration wins.
	static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
	static MethodInfo Method(Type type, string name, bool withArg) {
		string key = type.FullName + ":" + name + ":" + withArg;
		MethodInfo found;
		if (methods.TryGetValue(key, out found)) return found;
		for (Type t = type; t != null && found == null; t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != name || m.GetParameters().Length > 1) continue;
				if (found == null || (m.GetParameters().Length == 1) == withArg) found = m;
			}
		}
		methods[key] = found;
		return found;
	}

	/// <summary>Calls a message method; a script's exception is logged and the frame goes on, as the engine does.</summary>
	internal static object Call(Component target, string name, object arg, bool withArg) {
		MethodInfo m = Method(target.GetType(), name, withArg);
		if (m == null) return null;
		return Invoke(target, m, arg);
	}
	static object Invoke(Component target, MethodInfo m, object arg) {
		ParameterInfo[] ps = m.GetParameters();
		object[] args = new object[ps.Length];
		if (ps.Length == 1) {
			Type pt = ps[0].ParameterType;
			if (arg == null && pt.IsValueType) args[0] = Activator.CreateInstance(pt);
			else if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) args[0] = Convert.ChangeType(arg, pt);
			else args[0] = arg;
		}
		try { return m.Invoke(target, args); }
		catch (TargetInvocationException e) { Report(e.InnerException, target, m.Name); return null; }
	}
	internal static void Report(Exception e, Object target, string where) {
		string frame = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
		Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + target.name + "." + where + ") " + frame);
	}

	internal static bool Send(GameObject go, string name, object arg, bool withArg, SendMessageOptions options) {
		bool any = false;
		foreach (Component c in go.components.ToArray()) {
			if (!(c is MonoBehaviour) || c.destroyed) continue;
			MethodInfo m = Method(c.GetType(), name, withArg);
			if (m == null) continue;
			any = true;
			Invoke(c, m, arg);
		}
		if (!any && options == SendMessageOptions.RequireReceiver)
			Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
		return any;
	}

	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
		Coroutine co = new Coroutine();
		co.owner = owner;
		if (routine == null) { co.done = true; return co; }
		co.stack.Push(routine);
		Advance(co);
		if (!co.done) coroutines.Add(co);
		return co;
	}
	static bool Waiting(object w) {
		if (w is Coroutine) return !((Coroutine)w).done;
		if (w is AsyncOperation) return !((AsyncOperation)w).isDone;
		return false;
	}
	static void Advance(Coroutine co) {
		while (co.stack.Count > 0) {
			IEnumerator top = co.stack.Peek();
			bool more;
			try { more = top.MoveNext(); }
			catch (Exception e) { Report(e, co.owner, "coroutine"); co.stack.Clear(); break; }
			if (!more) { co.stack.Pop(); continue; }
			if (top.Current is IEnumerator) { co.stack.Push((IEnumerator)top.Current); continue; }
			co.waiting = top.Current;
			return;
		}
		co.done = true;
	}
	static void RunCoroutines() {
		foreach (Coroutine co in coroutines.ToArray()) {
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
			if (Waiting(co.waiting)) continue;
			Advance(co);
		}
		coroutines.RemoveAll(c => c.done);
	}

	// Copies: a deep copy of the hierarchy whose references into it point at the copy's own objects.
	internal static Object Copy(Object original) {
		GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
		Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
		suspended++;
		GameObject copy;
		try {
			copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
		} finally { suspended--; }
		copy.name = source.name + "(Clone)";
		return original is Component ? map[original] : copy;
	}
	static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
		GameObject go = new GameObject(source.name);
		go.layer = source.layer;
		go.tag = source.tag;
		go.self = source.self;
		map[source] = go;
		map[source.transform] = go.transform;
		if (parent != null) { go.transform.Reparent(parent); }
		go.transform.localPosition = source.transform.localPosition;
		go.transform.localRotation = source.transform.localRotation;
		go.transform.localScale = source.transform.localScale;
		foreach (Component c in source.components) {
			if (c is Transform || c.destroyed) continue;
			Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
			nc.Attach(go);
			go.components.Add(nc);
			map[c] = nc;
		}
		foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
		return go;
	}
	static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
		for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
	}
	/// <summary>As the engine's loader does, serialized lists, arrays and strings are never null.</summary>
	internal static void Defaults(Component c) {
		for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!Serialized(f) || f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
			}
	}
	static bool Serialized(FieldInfo f) {
		if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
		// The stand-ins' own state (auto-property values) is scene data too; the life cycle's flags are not.
		bool stub = f.DeclaringType.Assembly == typeof(Engine).Assembly && f.DeclaringType != typeof(MonoBehaviour);
		return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || stub;
	}
	static object CopyValue(object v, Dictionary<Object, Object> map) {
		if (v == null) return null;
		if (v is Object) { Object o; return map.TryGetValue((Object)v, out o) ? o : v; }
		Type t = v.GetType();
		if (t.IsArray) {
			Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
			return b;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
			IList a = (IList)v, b = (IList)Activator.CreateInstance(t);
			foreach (object e in a) b.Add(CopyValue(e, map));
			return b;
		}
		if (t.IsClass && t != typeof(string) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)) {
			object n = Activator.CreateInstance(t, true);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, CopyValue(f.GetValue(v), map));
			return n;
		}
		return v;
	}

	class ReferenceComparer : IEqualityComparer<Object> {
		public static readonly ReferenceComparer Instance = new ReferenceComparer();
		public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
		public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
	}
}
}
