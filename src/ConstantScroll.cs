/*
 * Scrolls the parallax system every frame by scrollVector per second of elapsed time, so the speed
 * does not depend on frame rate.
 */
using UnityEngine;

[AddComponentMenu("Thinkscroller Example Project/Constant Scroll")]
public class ConstantScroll : MonoBehaviour {
	public Vector2 scrollVector = Vector2.one;
	
	private void Update () {
		BrireTix.Thinkscroller.Parallax.Scroll (scrollVector * Time.deltaTime);
	}
}
