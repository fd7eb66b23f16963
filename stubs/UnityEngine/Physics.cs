// Stand-in for the game engine's physics (UnityEngine): rigidbodies, box colliders, collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Collider : Component {
	public bool enabled { get; set; } = true;
	public bool isTrigger { get; set; }
	public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
}

public class BoxCollider : Collider {
	public Vector3 center { get; set; }
	public Vector3 size { get; set; } = Vector3.one;
	/// <summary>The world box: centre and size through the object's position and lossy scale.</summary>
	public override Bounds bounds {
		get {
			Vector3 s = transform.lossyScale;
			Vector3 world = Vector3.Scale(s, size);
			return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(world.x), Math.Abs(world.y), Math.Abs(world.z)));
		}
	}
}

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }
[Flags]
public enum RigidbodyConstraints { FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32 }

public class Rigidbody : Component {
	public Vector3 velocity { get; set; }
	public bool useGravity { get; set; } = true;
	public bool isKinematic { get; set; }
	public RigidbodyConstraints constraints { get; set; }
	public void AddForce(Vector3 force, ForceMode mode) {
		// A body of mass 1: a force acts over one physics step, an impulse or velocity change at once.
		velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
	}
	public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
	public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
	/// <summary>Boxes do not rotate here, so a spin changes nothing.</summary>
	public void AddRelativeTorque(Vector3 torque) { }
}

public struct ContactPoint {
	public Vector3 normal { get; internal set; }
}

public class Collision {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public ContactPoint[] contacts { get; internal set; }
}

/// <summary>
/// A plain step: rigidbodies move by velocity and gravity, then boxes that overlap in x and y raise
/// triggers, or, when solid, push the dynamic body out along the axis of least overlap and cancel its
/// velocity into the contact. No rotation of boxes, no friction, no bounce.
/// </summary>
public static class Physics {
	public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
	static HashSet<int> ignored = new HashSet<int>();
	static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
	static Dictionary<(Collider, Collider), Vector3> contacts = new Dictionary<(Collider, Collider), Vector3>();
	const float Touch = 1e-5f;

	/// <summary>The scene's layer settings: bodies on these two layers pass through each other.</summary>
	public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
		int key = Math.Min(layer1, layer2) * 64 + Math.Max(layer1, layer2);
		if (ignore) ignored.Add(key); else ignored.Remove(key);
	}
	internal static void Reset() {
		gravity = new Vector3(0, -9.81f, 0);
		ignored.Clear(); triggers.Clear(); contacts.Clear();
	}
	static bool Ignores(int a, int b) { return ignored.Contains(Math.Min(a, b) * 64 + Math.Max(a, b)); }

	static Rigidbody Body(Collider c) {
		for (Transform t = c.transform; t != null; t = t.parent) {
			Rigidbody r = t.GetComponent<Rigidbody>();
			if (r != null) return r;
		}
		return null;
	}
	static bool Dynamic(Rigidbody r) { return r != null && !r.isKinematic; }

	internal static void Step(float dt) {
		List<Collider> colliders = new List<Collider>();
		List<Rigidbody> bodies = new List<Rigidbody>();
		foreach (GameObject go in Engine.Objects()) {
			if (!go.activeInHierarchy) continue;
			foreach (Component c in go.components) {
				if (c is Rigidbody && !c.destroyed) bodies.Add((Rigidbody)c);
				if (c is BoxCollider && ((Collider)c).enabled && !c.destroyed) colliders.Add((Collider)c);
			}
		}
		foreach (Rigidbody r in bodies) {
			if (r.isKinematic) continue;
			if (r.useGravity) r.velocity += gravity * dt;
			Vector3 v = r.velocity;
			if ((r.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			r.velocity = v;
			r.transform.position += v * dt;
		}

		Rigidbody[] owner = new Rigidbody[colliders.Count];
		for (int i = 0; i < colliders.Count; i++) owner[i] = Body(colliders[i]);
		HashSet<(Collider, Collider)> nowTriggers = new HashSet<(Collider, Collider)>();
		Dictionary<(Collider, Collider), Vector3> nowContacts = new Dictionary<(Collider, Collider), Vector3>();
		List<Action> events = new List<Action>();
		for (int i = 0; i < colliders.Count; i++)
			for (int j = i + 1; j < colliders.Count; j++) {
				Collider a = colliders[i], b = colliders[j];
				Rigidbody ra = owner[i], rb = owner[j];
				if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
				if (Ignores(a.gameObject.layer, b.gameObject.layer)) continue;
				Bounds ba = a.bounds, bb = b.bounds;
				float ox = Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x);
				float oy = Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y);
				var pair = (a, b);
				if (a.isTrigger || b.isTrigger) {
					if (!(ox > 0 && oy > 0)) continue;
					nowTriggers.Add(pair);
					if (!triggers.Contains(pair)) events.Add(() => { Trigger(a, ra, b); Trigger(b, rb, a); });
					continue;
				}
				if (!Dynamic(ra) && !Dynamic(rb)) continue;
				if (!(ox >= -Touch && oy >= -Touch)) continue;
				// The normal points from b towards a, along the axis of least overlap.
				Vector3 n = ox < oy
					? new Vector3(ba.center.x >= bb.center.x ? 1f : -1f, 0f, 0f)
					: new Vector3(0f, ba.center.y >= bb.center.y ? 1f : -1f, 0f);
				float depth = Math.Max(0f, Math.Min(ox, oy));
				bool both = Dynamic(ra) && Dynamic(rb);
				if (Dynamic(ra)) Push(ra, n, both ? depth / 2f : depth);
				if (Dynamic(rb)) Push(rb, -n, both ? depth / 2f : depth);
				nowContacts[pair] = n;
				string message = contacts.ContainsKey(pair) ? "OnCollisionStay" : "OnCollisionEnter";
				events.Add(() => { Collide(a, ra, b, n, message); Collide(b, rb, a, -n, message); });
			}
		foreach (KeyValuePair<(Collider, Collider), Vector3> old in contacts)
			if (!nowContacts.ContainsKey(old.Key)) {
				Collider a = old.Key.Item1, b = old.Key.Item2;
				Vector3 n = old.Value;
				events.Add(() => { Collide(a, Body(a), b, n, "OnCollisionExit"); Collide(b, Body(b), a, -n, "OnCollisionExit"); });
			}
		triggers = nowTriggers;
		contacts = nowContacts;
		foreach (Action e in events) e();
	}

	static void Push(Rigidbody r, Vector3 n, float depth) {
		r.transform.position += n * depth;
		float into = Vector3.Dot(r.velocity, n);
		if (into < 0) r.velocity -= n * into;
	}

	static void Trigger(Collider self, Rigidbody body, Collider other) {
		if (self.destroyed || other.destroyed) return;
		Engine.Send(self.gameObject, "OnTriggerEnter", other, true, SendMessageOptions.DontRequireReceiver);
		if (body != null && body.gameObject != self.gameObject)
			Engine.Send(body.gameObject, "OnTriggerEnter", other, true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Sent to the body's object, or to the collider's own when it has no body; the collision names the other collider's object.</summary>
	static void Collide(Collider self, Rigidbody body, Collider other, Vector3 normal, string message) {
		if (self.destroyed || other.destroyed) return;
		Collision c = new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { normal = normal } } };
		Engine.Send(body != null ? body.gameObject : self.gameObject, message, c, true, SendMessageOptions.DontRequireReceiver);
	}
}
}
