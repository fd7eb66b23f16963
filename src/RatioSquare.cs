/*
 * Scales its object uniformly so a 640 by 960 layout fits the screen. It recomputes when the
 * resolution changes or repositionNow is set, and runs in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RatioSquare : MonoBehaviour {
	public bool repositionNow = false;
	public Vector2 resolution = Vector2.zero;
	// Use this for initialization
	void Start () {
		repositionNow = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(repositionNow || (resolution.x != Screen.width || resolution.y != Screen.height)){
			repositionNow = false;
			
			Vector2 ratio = new Vector2((float)Screen.width/640, (float)Screen.height/960);
			// The smaller axis ratio wins: at 1080 by 1920 the ratios are 1.6875 and 2, so every
			// axis gets 1.6875.
			ratio = new Vector2(Mathf.Min(ratio.x,ratio.y), Mathf.Min(ratio.x,ratio.y));
			
			transform.localScale = new Vector3(ratio.x, ratio.y, ratio.x);
			resolution = new Vector2(Screen.width, Screen.height);
		}
	}
}
