/*
 * Turns off its own collider on the first Player contact, so unactiveJump is called once.
 */
using UnityEngine;

public class NoJump : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GetComponent<Collider>().enabled = false;
			GameManager.Instance.unactiveJump();
		}
	}
}
