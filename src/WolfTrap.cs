/*
 * Registers with GameManager on Awake and calls killPlayer with Vector3.left on Player contact
 * unless its animation is playing; a trigger contact also starts that animation.
 */
using UnityEngine;

public class WolfTrap : Obstacle {
	public UIMagmaSpriteAnimation spriteAnim;

	// Use this for initialization
	void Awake () {
		GameManager.Instance.setTransObstacle(gameObject);
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag=="Player" && !spriteAnim.isPlaying)
		{
			GameManager.Instance.killPlayer(Vector3.left);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag=="Player" && !spriteAnim.isPlaying)
		{
			GameManager.Instance.killPlayer(Vector3.left);
			spriteAnim.play("WolfTrap",1,null,string.Empty);
		}
	}
}
