/*
 * On first Player contact, disables its own collider and calls GameManager.stopBonus.
 */
using UnityEngine;

public class StopBonus : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if(other.tag=="Player")
		{
			GetComponent<Collider>().enabled=false;
			GameManager.Instance.stopBonus();
		}
	}
}
