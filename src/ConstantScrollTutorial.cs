/*
 * Caps the target frame rate at 60 on Awake, then each frame scrolls the parallax by scrollVector
 * units per second of elapsed time.
 */
using UnityEngine;

[AddComponentMenu("Thinkscroller Tutorial/Constant Scroll (Tutorial)")]
public class ConstantScrollTutorial : MonoBehaviour {
	public Vector2 scrollVector = Vector2.right;
	
	private void Awake () {
		Application.targetFrameRate = 60;
	}
	
	private void Update () {
		BrireTix.Thinkscroller.Parallax.Scroll (scrollVector * Time.deltaTime);
	}
}
