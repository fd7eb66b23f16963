/*
 * Reacts only to the Boss tag: a collision makes the boss attack and a trigger makes it attack at
 * random. Either one disables this collider, so it fires once.
 */
using UnityEngine;

public class ObstacleBoss : Obstacle
{
	private void Awake()
	{
		GameManager.Instance.setTransObstacle(gameObject);
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "Boss")
		{
			GameManager.Instance.boss.attack();
			GetComponent<Collider>().enabled = false;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Boss")
		{
			GameManager.Instance.boss.randomAttack();
			GetComponent<Collider>().enabled = false;
		}
	}
}
