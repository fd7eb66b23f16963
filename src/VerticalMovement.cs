using UnityEngine;

[AddComponentMenu("Thinkscroller Tutorial/VerticalMovement")]
public class VerticalMovement : MonoBehaviour {
	public float jitter = 1f;
	public float scale = 0.1f;
	void Awake () {
		// The limit is replaced by a random phase within plus or minus that limit, so objects bob
		// out of step.
		jitter = Random.Range(-jitter,jitter);
	}
	
	void Update () {
		transform.localPosition += Vector3.up*Mathf.Sin(Time.time+jitter)*scale;
	}
}
