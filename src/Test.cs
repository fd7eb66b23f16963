using UnityEngine;

public class Test : MonoBehaviour {

	public BGComposerTown town1;
	public BGComposerTown town2;
	public BGComposerTown town3;

	// Use this for initialization
	void Awake () {
		// Each town gets its own generator, set in Awake so it exists before any Start runs.
		town1.rdm = new System.Random();
		town2.rdm = new System.Random();
		town3.rdm = new System.Random();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
