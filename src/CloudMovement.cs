/*
 * Adds a sine-of-time offset to the world position every frame, bobbing the object vertically.
 */
using UnityEngine;

[AddComponentMenu("Thinkscroller Example Project/Cloud Movement")]
public class CloudMovement : MonoBehaviour {
	
	public float scale = 0.0005f;
	
	void Update () {
		transform.position += Vector3.up*Mathf.Sin(Time.time)*scale;
	}
}
