// Stand-in for the parallax asset (namespace BrireTix.Thinkscroller), written from its callers:
// Parallax keeps a base speed and scrolls every active ScrollLayer by its own factor.
using UnityEngine;

namespace BrireTix.Thinkscroller {

public class Parallax : MonoBehaviour {
	static Parallax current;
	public float baseSpeed = 1f;
	public static Parallax instance { get { return current; } }
	void Awake() { current = this; }
	public float GetBaseSpeed() { return baseSpeed; }
	public void SetBaseSpeed(float speed) { baseSpeed = speed; }

	public static void Scroll(Vector2 scrollVector) {
		foreach (Object o in FindObjectsOfType(typeof(ScrollLayer))) {
			ScrollLayer layer = (ScrollLayer)o;
			if (layer.enabled) layer.transform.localPosition += (Vector3)GetRawScrollVector(layer, scrollVector);
		}
	}
	public static void Scroll(float x, float y) { Scroll(new Vector2(x, y)); }
	/// <summary>The vector times the base speed times the layer's own factor.</summary>
	public static Vector2 GetRawScrollVector(ScrollLayer layer, Vector2 scrollVector) {
		float speed = current != null ? current.baseSpeed : 1f;
		return new Vector2(scrollVector.x * speed * layer.factor.x, scrollVector.y * speed * layer.factor.y);
	}
}

public class ScrollLayer : MonoBehaviour {
	public Vector2 factor = Vector2.one;
}
}
