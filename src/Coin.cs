/*
 * Keeps a coin still until it nears the right edge of the screen, then spins it; touching the
 * player plays a sound, adds a coin and removes the coin.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	public UIMagmaSpriteAnimation		spriteAnim;

	private float						displayWidth;

	void						Start()
	{
		spriteAnim.stop();

		float factor = UIRoot.list[0].activeHeight / (float)Screen.height;
		// UI width of the screen: for example, activeHeight 720 on a 1920x1080 screen gives a
		// factor of 0.667 and a width of 1280.
		displayWidth = Mathf.Ceil(Screen.width * factor);
	}

	void						Update()
	{
		if (spriteAnim.isPlaying == false && UICamera.currentCamera != null)
		{
			if (transform.localPosition.x < UICamera.currentCamera.transform.localPosition.x + displayWidth / 2)
			{
				spriteAnim.play("MoneyTurn", 0, null, string.Empty);
			}
		}
	}

	void							OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			SoundManager.Instance.play3DSound(SoundType.Coin);

			GameManager.Instance.addCoin();

			GameManager.Instance.destroyBonus(gameObject); // destroy this coin
		}
	}
}
