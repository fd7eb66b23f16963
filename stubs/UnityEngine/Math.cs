// Stand-in for the game engine's maths types (UnityEngine): vectors, quaternions, colours,
// rectangles, boxes and Mathf, with the members the game's scripts call.
using System;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) : this(x, y, 0f) { }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 down { get { return new Vector3(0, -1, 0); } }
	public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 back { get { return new Vector3(0, 0, -1); } }
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		t = Mathf.Clamp(t, 0f, 1f);
		return a + (b - a) * t;
	}
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	/// <summary>
	/// Unity's Vector3.Scale, Dot and Cross are public, but here they are internal, so only code in
	/// this assembly can call them.
	/// </summary>
	internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	internal static Vector3 Cross(Vector3 a, Vector3 b) {
		return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator *(float d, Vector3 a) { return a * d; }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero { get { return new Vector2(0, 0); } }
	public static Vector2 one { get { return new Vector2(1, 1); } }
	public static Vector2 up { get { return new Vector2(0, 1); } }
	public static Vector2 right { get { return new Vector2(1, 0); } }
	public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
}

public struct Vector4 {
	public float x, y, z, w;
	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}

public struct Quaternion {
	public float x, y, z, w;
	/// <summary>
	/// Unity's Quaternion constructor is public, but this one is internal, so code outside this
	/// assembly gets rotations only through identity, Euler, FromToRotation and the product
	/// operator.
	/// </summary>
	internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	static Quaternion Axis(Vector3 axis, float degrees) {
		float h = degrees * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
	}
	// Rotation about z, then x, then y, as the engine composes Euler angles.
	public static Quaternion Euler(float x, float y, float z) {
		return Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);
	}
	public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

	public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
		Vector3 a = fromDirection.normalized, b = toDirection.normalized;
		float d = Vector3.Dot(a, b);
		if (d < -0.99999f) {
			Vector3 axis = Vector3.Cross(Vector3.right, a);
			if (axis.magnitude < 1e-5f) axis = Vector3.Cross(Vector3.up, a);
			return Axis(axis.normalized, 180f);
		}
		Vector3 c = Vector3.Cross(a, b);
		Quaternion q = new Quaternion(c.x, c.y, c.z, 1f + d);
		float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	public Vector3 eulerAngles {
		get {
			// Inverse of Euler(): x from the rotated forward axis, then y and z.
			float sinX = 2f * (w * x - y * z);
			float ex, ey, ez;
			if (Math.Abs(sinX) > 0.9999f) {
				ex = (float)Math.Asin(Math.Sign(sinX)) ;
				ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
				ez = 0f;
			} else {
				ex = (float)Math.Asin(sinX);
				ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
				ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
			}
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
	}
	static float Wrap(float a) { a %= 360f; if (a < 0) a += 360f; return a >= 359.9995f ? 0f : a; }

	internal Quaternion inverse { get { return new Quaternion(-x, -y, -z, w); } }

	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color black { get { return new Color(0, 0, 0, 1); } }
	public static Color white { get { return new Color(1, 1, 1, 1); } }
}

public struct Rect {
	float _x, _y, _w, _h;
	public Rect(float x, float y, float width, float height) { _x = x; _y = y; _w = width; _h = height; }
	public float x { get { return _x; } set { _x = value; } }
	public float y { get { return _y; } set { _y = value; } }
	public float width { get { return _w; } set { _w = value; } }
	public float height { get { return _h; } set { _h = value; } }
	public float xMin { get { return _x; } set { float r = xMax; _x = value; _w = r - value; } }
	public float yMin { get { return _y; } set { float t = yMax; _y = value; _h = t - value; } }
	public float xMax { get { return _x + _w; } set { _w = value - _x; } }
	public float yMax { get { return _y + _h; } set { _h = value - _y; } }
	public static bool operator ==(Rect a, Rect b) { return a._x == b._x && a._y == b._y && a._w == b._w && a._h == b._h; }
	public static bool operator !=(Rect a, Rect b) { return !(a == b); }
	public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
	public override int GetHashCode() { return _x.GetHashCode() ^ _y.GetHashCode() ^ _w.GetHashCode() ^ _h.GetHashCode(); }
}

public struct Bounds {
	Vector3 _center, _extents;
	public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }
	public Vector3 center { get { return _center; } set { _center = value; } }
	public Vector3 extents { get { return _extents; } set { _extents = value; } }
	public Vector3 min { get { return _center - _extents; } set { SetMinMax(value, max); } }
	public Vector3 max { get { return _center + _extents; } set { SetMinMax(min, value); } }
	void SetMinMax(Vector3 lo, Vector3 hi) { _extents = (hi - lo) * 0.5f; _center = lo + _extents; }
}

public static class Mathf {
	public const float Deg2Rad = (float)(Math.PI / 180.0);
	public const float Rad2Deg = (float)(180.0 / Math.PI);
	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
	public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	public static float Round(float f) { return (float)Math.Round(f); }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static float Abs(float f) { return Math.Abs(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	public static float Asin(float f) { return (float)Math.Asin(f); }
}
}
