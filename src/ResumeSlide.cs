/*
 * The first player contact turns off this trigger and enables sliding through GameManager.
 */
using UnityEngine;

public class ResumeSlide : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
        if (other.tag == "Player")
        {
            GetComponent<Collider>().enabled = false;
            GameManager.Instance.activeSlide();
        }
	}
}
