using UnityEngine;

public class Test : MonoBehaviour {

	public BGComposerTown town1;
	public BGComposerTown town2;
	public BGComposerTown town3;

	// Use this for initialization
	void Awake () {
		// Each town gets its own generator with its own seed, set in Awake so it exists before any
		// Start runs.
		town1.rdm = new System.Random(Random.Range(0, int.MaxValue));
		town2.rdm = new System.Random(Random.Range(0, int.MaxValue));
		town3.rdm = new System.Random(Random.Range(0, int.MaxValue));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
