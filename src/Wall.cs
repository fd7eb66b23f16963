using UnityEngine;

public class Wall : MonoBehaviour {
	/// <summary>
	/// Only data; width is read by other scripts.
	/// </summary>
	public float width;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
