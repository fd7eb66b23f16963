// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with a real hierarchy, life cycle, messages and copies.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class Object {
	string _name = "";
	internal bool destroyed;
	public string name { get { return GetName(); } set { SetName(value); } }
	internal virtual string GetName() { return _name; }
	internal virtual void SetName(string value) { _name = value; }

	static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
	public static implicit operator bool(Object o) { return !IsNull(o); }
	public static bool operator ==(Object a, Object b) {
		if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
		return ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) { return !(a == b); }
	public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
	public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
	public override string ToString() { return name + " (" + GetType().Name + ")"; }

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		Object copy = Engine.Copy(original);
		Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
		t.position = position;
		t.rotation = rotation;
		Engine.WakeCopy(t.gameObject);
		return copy;
	}
	public static Object Instantiate(Object original) {
		Object copy = Engine.Copy(original);
		Engine.WakeCopy(copy is GameObject ? (GameObject)copy : ((Component)copy).gameObject);
		return copy;
	}
	public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
	public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
	/// <summary>
	/// Here a child object marks its root to be kept. Unity honours DontDestroyOnLoad only for root
	/// objects or components on them, and for any other object it warns and does nothing.
	/// </summary>
	public static void DontDestroyOnLoad(Object target) {
		GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
		if (go != null) go.transform.root.gameObject.keep = true;
	}
	/// <summary>
	/// Only components are matched here, plus meshes when the type is Mesh. Asking for GameObject
	/// therefore gives an empty array in this stub, while Unity returns the active GameObjects.
	/// </summary>
	public static Object[] FindObjectsOfType(System.Type type) {
		List<Object> found = new List<Object>();
		if (type == typeof(Mesh)) found.AddRange(Mesh.all);
		foreach (GameObject go in Engine.Objects())
			if (go.activeInHierarchy)
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
		return found.ToArray();
	}
}

public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal bool asset, keep, self = true;
	Transform _transform;

	public GameObject(string name) {
		base.SetName(name);
		_transform = new Transform();
		_transform.Attach(this);
		components.Add(_transform);
		Engine.Register(this);
	}

	public Transform transform { get { return _transform; } }
	public int layer { get; set; }
	public string tag { get; set; } = "Untagged";
	public bool activeSelf { get { return self; } }
	public bool activeInHierarchy {
		get { return self && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
	}
	public void SetActive(bool value) {
		if (self == value) return;
		bool was = activeInHierarchy;
		self = value;
		if (was != activeInHierarchy) Engine.Activate(this, value);
	}

	public T GetComponent<T>() {
		foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c;
		return default(T);
	}
	public T GetComponentInChildren<T>() {
		foreach (T t in GetComponentsInChildren<T>(false)) return t;
		return default(T);
	}
	public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
	public T[] GetComponentsInChildren<T>(bool includeInactive) {
		List<T> found = new List<T>();
		Collect(this, includeInactive, found);
		return found.ToArray();
	}
	static void Collect<T>(GameObject go, bool inactive, List<T> found) {
		if (!inactive && !go.activeInHierarchy) return;
		foreach (Component c in go.components) if (c is T && !c.destroyed) found.Add((T)(object)c);
		foreach (Transform child in go.transform.children) Collect(child.gameObject, inactive, found);
	}

	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent(Type componentType) {
		Component c = (Component)Activator.CreateInstance(componentType, true);
		c.Attach(this);
		components.Add(c);
		Engine.Defaults(c);
		Engine.WakeComponent(c);
		return c;
	}

	public void SendMessage(string methodName, object value, SendMessageOptions options) {
		Engine.Send(this, methodName, value, true, options);
	}
	public void SendMessage(string methodName, SendMessageOptions options) {
		Engine.Send(this, methodName, null, false, options);
	}
	public void BroadcastMessage(string methodName, SendMessageOptions options) {
		bool any = false;
		foreach (GameObject go in Engine.Subtree(this))
			any |= Engine.Send(go, methodName, null, false, SendMessageOptions.DontRequireReceiver);
		if (!any && options == SendMessageOptions.RequireReceiver)
			Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
	}
}

public class Component : Object {
	GameObject _gameObject;
	internal void Attach(GameObject go) { _gameObject = go; }
	internal override string GetName() { return _gameObject.name; }
	internal override void SetName(string value) { _gameObject.name = value; }

	public Transform transform { get { return _gameObject.transform; } }
	public GameObject gameObject { get { return _gameObject; } }
	public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
	public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
	public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
	public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
	public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
	public void SendMessage(string methodName, object value, SendMessageOptions options) {
		_gameObject.SendMessage(methodName, value, options);
	}
	public void BroadcastMessage(string methodName, SendMessageOptions options) {
		_gameObject.BroadcastMessage(methodName, options);
	}
}

public class Behaviour : Component {
	[SerializeField] internal bool _enabled = true;
	public bool enabled {
		get { return _enabled; }
		set {
			if (_enabled == value) return;
			_enabled = value;
			if (!destroyed && gameObject.activeInHierarchy) Engine.Toggle(this, value);
		}
	}
	// A widget or tween in the UI stand-in reacts to being switched on or off.
	internal virtual void OnToggle(bool on) { }
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started;
	public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	public Coroutine StartCoroutine(string methodName) {
		return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, null, false));
	}
}

/// <summary>
/// Unlike Unity's Coroutine, which derives from YieldInstruction, this class derives from nothing
/// but object.
/// </summary>
public sealed class Coroutine {
	internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	internal MonoBehaviour owner;
	internal object waiting;
	internal bool done;
}

public class Transform : Component, IEnumerable {
	internal readonly List<Transform> children = new List<Transform>();
	Transform _parent;
	Vector3 _localPosition;
	Quaternion _localRotation = Quaternion.identity;
	Vector3 _localScale = Vector3.one;

	/// <summary>As in the engine, a position that is not a number is not taken.</summary>
	public Vector3 localPosition {
		get { return _localPosition; }
		set { if (!float.IsNaN(value.x) && !float.IsNaN(value.y) && !float.IsNaN(value.z)) _localPosition = value; }
	}
	public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
	public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

	public Vector3 position {
		get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
		set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
	}
	public Quaternion rotation {
		get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
		set { _localRotation = _parent == null ? value : _parent.rotation.inverse * value; }
	}
	public Vector3 lossyScale {
		get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
	}

	public Transform parent {
		get { return _parent; }
		set {
			if (value == _parent) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			_parent = value;
			if (_parent != null) _parent.children.Add(this);
			position = pos;
			rotation = rot;
			Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
			_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			if (was != gameObject.activeInHierarchy) Engine.Activate(gameObject, !was);
		}
	}
	static float Div(float a, float b) { return b == 0f ? a : a / b; }
	internal void Reparent(Transform p) { _parent = p; p.children.Add(this); }
	/// <summary>
	/// Unity's Transform.root is public, but here it is internal, so only code in this assembly can
	/// read it.
	/// </summary>
	internal Transform root { get { return _parent == null ? this : _parent.root; } }

	public int childCount { get { return children.Count; } }
	public Transform GetChild(int index) { return children[index]; }
	public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
	public Vector3 InverseTransformPoint(Vector3 p) {
		Vector3 local = rotation.inverse * (p - position);
		Vector3 s = lossyScale;
		return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
	}
	public void Rotate(float xAngle, float yAngle, float zAngle) {
		_localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
	}
	public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
}
}
