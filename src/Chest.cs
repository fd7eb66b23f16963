/*
 * Stops the parallax once the chest's x falls behind the camera's x; on first contact with the
 * player it disables its collider and starts the end-game wait.
 */
using UnityEngine;

public class Chest : MonoBehaviour 
{
	public Collider				col;

	void						Update()
	{
		if (UICamera.currentCamera != null)
		{
			if (transform.parent.localPosition.x + transform.localPosition.x < UICamera.currentCamera.transform.localPosition.x)
			{
				GameManager.Instance.stopParrallax();
			}
		}
	}

	void							OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			col.enabled = false;
			GameManager.Instance.waitEndGame();
		}
	}
}
