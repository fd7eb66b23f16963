/*
 * Kills the player with a leftward direction whenever an object tagged Player collides with it or
 * enters its trigger.
 */
using UnityEngine;

public class ObstacleEnemy : MonoBehaviour {
	
	public Enemy enemy;

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "Player")
			GameManager.Instance.killPlayer(Vector3.left);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
			GameManager.Instance.killPlayer(Vector3.left);
	}
}
