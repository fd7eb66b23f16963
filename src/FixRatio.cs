/*
 * Checks the screen shape in play and edit mode. When width over height is below ratioMin, it sets
 * this object's scale and records the resolution; otherwise it resets the scale to one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FixRatio : MonoBehaviour {

	public bool repositionNow;
	public float ratioMin;
	public Vector2 resolution=Vector2.zero;

	// Use this for initialization
	void Start () {
	
		repositionNow=true;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (repositionNow || ( resolution.x!=Screen.width || resolution.y!=Screen.height)) {

			float ratio = (float)Screen.width/Screen.height;
			Debug.Log("ratio:"+ratio+" "+Screen.width+" "+Screen.height);

			if(ratio<ratioMin)
			{
				repositionNow = false;

				float nMultX=640;
				float nMultY=960;
				// Doubles the 640x960 base while twice its height is below the screen height, e.g.
				// a screen 2048 high stops at 1280x1920.
				while(nMultY*2<Screen.height)
				{
					nMultY*=2;
					nMultX*=2;
				}

				Vector2 scale = new Vector2(Screen.width/nMultX, Screen.height/nMultY);
				scale = new Vector2(Mathf.Min(scale.x, scale.y), Mathf.Min(scale.x, scale.y));
				scale = Vector2.one;
				transform.localScale = new Vector3(scale.x, scale.y, scale.x);
				resolution = new Vector2(Screen.width,Screen.height);
				Debug.Log("scale:"+scale);
			}
			else
			{
				transform.localScale = Vector3.one;
			}
		}
	}
}
