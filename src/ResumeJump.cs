/*
 * The first player contact turns off this trigger and enables jumping through GameManager.
 */
using UnityEngine;

public class ResumeJump : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
        if (other.tag == "Player")
        {
            GetComponent<Collider>().enabled = false;
            GameManager.Instance.activeJump();
        }
	}
}
