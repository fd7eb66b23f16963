using UnityEngine;
using System.Collections;

// This script fixes wrong-rendered Shuriken effects when Shuriken system is prewarmed singlethreaded.
//
// Shuriken does not have this problem when 'No Dynamic Batch' option is checked,
// however this is workaround should be used whenever possible.

public class CFX_ShurikenThreadFix : MonoBehaviour {

	// List of anabled Shuriken systems
	ParticleSystem[] systems;

	void Awake () {
		// Get child particle systems
		systems = GetComponentsInChildren<ParticleSystem>();

		// Turn them off and start waiting
		foreach (ParticleSystem ps in systems) ps.enableEmission = false;
		// Started by name, so renaming WaitFrame stops it from running without an error.
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame () {
		// Wait 1 frame
		yield return null;

		// Then turn them back on and play to make sure they prewarm in main thread
		foreach (ParticleSystem ps in systems) {
			ps.enableEmission = true;
			// Passing true also plays every child system.
			ps.Play(true);
		}
	}
}
