/*
 * Runs a fish that follows the player's x and hops: it starts rising at 50 units per second, slows
 * by 50 per second, and rests at its start height, so it peaks 25 units up after one second. While
 * resting it has a 5 in 1000 chance each frame to hop again. It lasts timeMax seconds, blinking
 * over the last three, then asks GameManager to destroy it; touching the player ejects the player.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{
	public UIMagmaSpriteAnimation	spriteAnim;

	private float					speedJump = 50.0f;
	private float					speedCurrent;

	private float					posOriginY;
	public float					timeMax;
	private float					time;
	private float					hideFrame;

	void							Start()
	{
		speedCurrent = speedJump;
		posOriginY = transform.localPosition.y;
	}

	public void						init()
	{
		time = 0;
		timeMax = Manager.Instance.getTimeBonus(TypeBonus.Bridge, SaveManager.Instance.upgradeFish);
	}
	
	void							Update()
	{
		if (GameManager.Instance.player != null)
		{
			transform.localPosition = new Vector3(GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		}

		transform.localPosition += speedCurrent * Time.deltaTime * Vector3.up;

		speedCurrent -= 50.0f * Time.deltaTime;
		if (posOriginY > transform.localPosition.y)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, posOriginY, transform.localPosition.z);
			speedCurrent = 0;
		}

		// An exact zero check works here because the clamp above sets the speed to exactly 0.
		if (speedCurrent == 0)
		{
			float test = Random.Range(0, 1000);
			if (test < 5)
			{
				speedCurrent = speedJump;
			}
		}

		time += Time.deltaTime;
		if (time >= timeMax)
		{
			GameManager.Instance.destroyFish();
		}

		if (timeMax - time <= 3)
		{
			hideFrame += Time.deltaTime;
			if (hideFrame > 0.1f)
			{
				spriteAnim.sprite.enabled = !spriteAnim.sprite.enabled;
				hideFrame -= 0.1f;
			}
		}
	}

	void							OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			GameManager.Instance.player.ejectPlayer();
		}
	}
}
