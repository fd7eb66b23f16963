/*
 * Registers its object with GameManager in Awake. Any Player collision or trigger contact kills
 * the player with a leftward direction, unless noDetect is set.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public bool noDetect;
	public GameObject pf;

	private void Awake()
	{
		GameManager.Instance.setTransObstacle(gameObject);
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (noDetect) return;
		if (collision.gameObject.tag == "Player")
			GameManager.Instance.killPlayer(Vector3.left);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (noDetect) return;
		if (other.tag == "Player")
			GameManager.Instance.killPlayer(Vector3.left);
	}
}
