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

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
[Flags]
public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

public class Rigidbody : Component {
	public Vector3 velocity { get; set; }
	public Vector3 angularVelocity { get; set; }
	public float mass { get; set; } = 1f;
	public bool useGravity { get; set; } = true;
	public bool isKinematic { get; set; }
	public RigidbodyConstraints constraints { get; set; }
	public void AddForce(Vector3 force, ForceMode mode) {
		switch (mode) {
		case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
		case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
		case ForceMode.Impulse: velocity += force / mass; break;
		default: velocity += force; break;
		}
	}
	public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
	public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
	public void AddRelativeTorque(Vector3 torque) { angularVelocity += transform.rotation * torque * (Time.fixedDeltaTime / mass); }
}

public struct ContactPoint {
	public Vector3 point { get; internal set; }
	public Vector3 normal { get; internal set; }
}

public class Collision {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public Collider collider { get; internal set; }
	public ContactPoint[] contacts { get; internal set; }
}

public static class Physics {
	public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
	internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); }
	internal static void Step(float dt) { }
}
}
