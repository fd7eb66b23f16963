/*
 * Forwards this object's movement to the parallax system: each Update scrolls by the x and y
 * change in world position since the previous Update, and z is ignored.
 */
using UnityEngine;
using BrireTix.Thinkscroller;

[AddComponentMenu("Thinkscroller Example Project/Scroll With Transform")]
public class ScrollWithTransform : MonoBehaviour {
	private Transform myTransform;
	private Vector3 oldPosition;
	private Vector3 scrollVector;
	
	private void Start () {
		myTransform = transform;
	}
	
	private void Update () {
		scrollVector = (myTransform.position - oldPosition);
		Parallax.Scroll (scrollVector.x, scrollVector.y);
		oldPosition = myTransform.position;
	}
}
