/*
 * Turns off its own collider on the first Player contact, so unactiveSlide is called once.
 */
using UnityEngine;

public class NoSlide : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GetComponent<Collider>().enabled = false;
			GameManager.Instance.unactiveSlide();
		}
	}
}
