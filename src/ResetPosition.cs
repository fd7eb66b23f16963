/*
 * Wraps the object horizontally: once local x reaches -resetValue it moves right by resetValue, so
 * with 20 an x of -20 becomes 0.
 */
using UnityEngine;

[AddComponentMenu("Thinkscroller Tutorial/Reset Position")]
public class ResetPosition : MonoBehaviour {
	public float resetValue;

	void Update () {
		if (transform.localPosition.x <= -resetValue) {
			transform.localPosition += Vector3.right*resetValue;
		}
	}
}
