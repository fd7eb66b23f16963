/*
 * Runs the victory sequence: show activates the object, plays the avatar scale tween and the
 * victory sound, and OnEndAppear reveals the spot. The spot spins at 50 degrees per second for two
 * seconds, then the object hides and the good-job screen opens with coins, lives and distance.
 */
using UnityEngine;

public class EndGame : MonoBehaviour {
	public GameObject 						spot;
	public TweenScale						tweenAvatar;

	private float							time;

	private float							timeEndGame = 2.0f;

	void									Start()
	{
		tweenAvatar.transform.localScale = tweenAvatar.from;
		spot.SetActive(false);
	}

	void									Update()
	{
		if (spot.activeSelf == true)
		{
			spot.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, spot.transform.localRotation.eulerAngles.z + Time.deltaTime * -50.0f));

			time += Time.deltaTime;
			if (time > timeEndGame)
			{
				gameObject.SetActive(false);
				GameMenuManager.Instance.showGoodJob(true, GameManager.Instance.nbCoins, GameManager.Instance.nbLife, GameManager.Instance.distancePlayer);
			}
		}
	}

	public void								show()
	{
		gameObject.SetActive(true);

		tweenAvatar.Play(true);
		tweenAvatar.Reset();

		SoundManager.Instance.stopMusic(0.0f);
		SoundManager.Instance.play3DSound(SoundType.Victory);
	}

	void OnEndAppear()
	{
		spot.SetActive(true);
	}
}
