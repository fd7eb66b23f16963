/*
 * Spins the object about its Y axis along with the parallax. Start blacks out ambient light and
 * caches the ScrollLayer. Each LateUpdate passes a per-second upward speed through
 * Parallax.GetRawScrollVector for that layer and uses the result's y as degrees of yaw.
 */
using UnityEngine;
using BrireTix.Thinkscroller;

[RequireComponent(typeof(ScrollLayer))]
[AddComponentMenu("Thinkscroller Example Project/Planet Movement")]
public class PlanetMovement : MonoBehaviour {
	private ScrollLayer scrollLayer;
	public float rotationSpeed = 1000f;
	
	// Use this for initialization
	void Start () {
		RenderSettings.ambientLight = Color.black;
		scrollLayer = GetComponent<ScrollLayer> ();
	}
	
	private void LateUpdate () {
		// smoothDeltaTime is used instead of deltaTime, which keeps the spin even when single
		// frames take longer.
		Vector2 scrollVector = Parallax.GetRawScrollVector (scrollLayer, Vector2.up * rotationSpeed * Time.smoothDeltaTime);
		transform.Rotate (0.0f, scrollVector.y, 0.0f);
	}
}
