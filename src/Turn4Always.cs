using UnityEngine;

public class Turn4Always : MonoBehaviour {
	public float speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins continuously about z at speed degrees per second.
		transform.localRotation=Quaternion.Euler(0,0,transform.localRotation.eulerAngles.z+speed*Time.deltaTime);
	}
}
