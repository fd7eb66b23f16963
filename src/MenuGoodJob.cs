/*
 * Shows the end-of-game result panel, records the result and rewards, and reveals the panel
 * through a chain of tweens in which each end handler starts the next tween. showGoodJob sends
 * analytics, saves gold, distance and level unlocks, resets every tween to its start and fades the
 * background in. The chain then brings in the gold box and score, then the lives box (Story and
 * Multi) or the distance box (other modes), then the title on a win, and last the buttons, whose
 * colliders open at the very end. Every exit sets Manager.transition and then loads the Loading
 * scene.
 */
using UnityEngine;

public class MenuGoodJob : MonoBehaviour
{
	public MenuMoveBtn menuMoveBtn;

	public UIImageButton btnNext;
	public UIImageButton btnHome;
	public UIImageButton btnShop;
	public UIImageButton btnRetry;

	public UILabel labelNbCoins;
	public UILabel labelNbLifes;
	public UILabel labelDistance;

	public GameObject lineLives;
	public GameObject lineDistance;

	public GameObject title;
	public TweenAlpha tweenBG;

	public TweenPosition tweenBoxGold;
	public TweenPosition tweenBoxLives;
	public TweenPosition tweenBoxDistance;

	public TweenScale tweenScoreGold;
	public TweenScale tweenScoreLives;
	public TweenScale tweenScoreDistance;

	public TweenScale tweenBtnPlay;
	public TweenScale tweenBtnShop;
	public TweenScale tweenBtnHome;
	public TweenScale tweenBtnRetry;

	public TweenPosition tweenTitle;

	public UISprite gold;
	public UISprite heart;
	public UISprite clock;

	public UITexture bg;

	/// <summary>
	/// Win flag kept from showGoodJob. It picks the Next or Retry collider, decides whether the
	/// title appears and whether Shop advances the level.
	/// </summary>
	private bool winning;

	private void Start()
	{
		menuMoveBtn.enabled = false;
	}

	private void Update()
	{
		// showGoodJob turns the Home collider off and only OnFinishAppearBtn turns it back on, so
		// Escape cannot leave in the middle of the animation.
		if (Input.GetKey(KeyCode.Escape) && btnHome.GetComponent<Collider>().enabled)
			OnHome();
	}

	public void hide()
	{
		gameObject.SetActive(false);
		transform.localPosition = Vector3.left * 2000f;
	}

	public void showGoodJob(bool win, int nbCoins, int nbLifes, int distance)
	{
		// Builds the analytics path for each mode. Survival logs the distance instead of a win or
		// loss, so a distance of 1200 gives /game/survival/1200.
		switch (Manager.Instance.modeGame)
		{
			case Mode.Multi:
				if (win)
					PluginScript.Instance.track("/game/multi/win");
				else
					PluginScript.Instance.track("/game/multi/loose");
				break;
			case Mode.Survival:
				PluginScript.Instance.track("/game/survival/" + distance);
				break;
			case Mode.Story:
				if (win)
					PluginScript.Instance.track("/game/story/" + Manager.Instance.level + "/win");
				else
					PluginScript.Instance.track("/game/story/" + Manager.Instance.level + "/loose");
				break;
		}
		winning = win;

		// Story and Multi show the lives line, and any other mode shows the distance line.
		// OnFinishAppearGold uses the same test to pick the next box.
		if (Manager.Instance.modeGame == Mode.Story || Manager.Instance.modeGame == Mode.Multi)
		{
			lineLives.SetActive(true);
			lineDistance.SetActive(false);
		}
		else
		{
			lineLives.SetActive(false);
			lineDistance.SetActive(true);
		}

		gameObject.SetActive(true);
		transform.localPosition = Vector3.back * 200f;

		title.SetActive(win);
		// Concatenating with an empty string turns the numbers into label text.
		labelNbCoins.text = "" + nbCoins;
		labelNbLifes.text = "" + nbLifes;
		labelDistance.text = "" + distance;

		// Icons and colliders stay off until their own step in the chain turns them on.
		gold.enabled = false;
		heart.enabled = false;
		clock.enabled = false;

		btnRetry.GetComponent<Collider>().enabled = false;
		btnNext.GetComponent<Collider>().enabled = false;
		btnHome.GetComponent<Collider>().enabled = false;
		btnShop.GetComponent<Collider>().enabled = false;

		// Every animated element is put back at its tween start value, so the chain replays from
		// scratch on each show.
		bg.alpha = tweenBG.from;
		tweenTitle.transform.localPosition = tweenTitle.from;
		tweenBoxGold.transform.localPosition = tweenBoxGold.from;
		tweenBoxLives.transform.localPosition = tweenBoxLives.from;
		tweenBoxDistance.transform.localPosition = tweenBoxDistance.from;

		tweenScoreGold.transform.localScale = tweenScoreGold.from;
		tweenScoreLives.transform.localScale = tweenScoreLives.from;
		tweenScoreDistance.transform.localScale = tweenScoreDistance.from;

		// A win shows the tweenBtnPlay button and a loss shows the tweenBtnRetry button; the other
		// one is deactivated.
		if(winning)
		{
			tweenBtnRetry.gameObject.SetActive(false);
			tweenBtnPlay.gameObject.SetActive(true);
		}
		else
		{
			tweenBtnRetry.gameObject.SetActive(true);
			tweenBtnPlay.gameObject.SetActive(false);
		}
		tweenBtnRetry.transform.localScale = tweenBtnRetry.from;
		tweenBtnPlay.transform.localScale = tweenBtnPlay.from;
		tweenBtnShop.transform.localScale = tweenBtnShop.from;
		tweenBtnHome.transform.localScale = tweenBtnHome.from;

		tweenBG.Play(true);
		tweenBG.Reset();

		if (win)
		{
			// The unlock only ever rises. Winning level 3 with levelUnlock 3 sets it to 4, while
			// replaying level 1 leaves 4 as it is.
			if (Manager.Instance.modeGame == Mode.Story && Manager.Instance.level + 1 > SaveManager.Instance.levelUnlock)
				SaveManager.Instance.levelUnlock = Manager.Instance.level + 1;
		}
		else
		{
			SoundManager.Instance.stopMusic();
			SoundManager.Instance.play3DSound(SoundType.Defeat);
		}

		// Coins are banked on both a win and a loss; distance is added only in Survival.
		SaveManager.Instance.currentGold += nbCoins;
		SaveManager.Instance.totalGold += nbCoins;
		if (Manager.Instance.modeGame == Mode.Survival)
			SaveManager.Instance.totalDistance += distance;
	}

	private void OnFinishAlpha()
	{
		tweenBoxGold.Play(true);
		tweenBoxGold.Reset();
	}

	private void OnFinishMoveGold()
	{
		tweenScoreGold.Play(true);
		tweenScoreGold.Reset();
		gold.enabled = true;
	}

	private void OnFinishAppearGold()
	{
		// Picks the second box with the same mode test as showGoodJob, so the box that animates
		// matches the line that is visible.
		if (Manager.Instance.modeGame == Mode.Story || Manager.Instance.modeGame == Mode.Multi)
		{
			tweenBoxLives.Play(true);
			tweenBoxLives.Reset();
		}
		else
		{
			tweenBoxDistance.Play(true);
			tweenBoxDistance.Reset();
		}
	}

	private void OnFinishMoveLives()
	{
		tweenScoreLives.Play(true);
		tweenScoreLives.Reset();
		heart.enabled = true;
	}

	private void OnFinishAppearLives()
	{
		// A win goes on to the title tween, and a loss skips straight to the Retry, Shop and Home
		// buttons. OnFinishAppearDistance makes the same choice.
		if (winning)
		{
			tweenTitle.Play(true);
			tweenTitle.Reset();
		}
		else
		{
			tweenBtnRetry.Play(true);
			tweenBtnShop.Play(true);
			tweenBtnHome.Play(true);
			tweenBtnRetry.Reset();
			tweenBtnShop.Reset();
			tweenBtnHome.Reset();
		}
	}

	private void OnFinishMoveDistance()
	{
		tweenScoreDistance.Play(true);
		tweenScoreDistance.Reset();
		clock.enabled = true;
	}

	private void OnFinishAppearDistance()
	{
		if (winning)
		{
			tweenTitle.Play(true);
			tweenTitle.Reset();
		}
		else
		{
			tweenBtnRetry.Play(true);
			tweenBtnShop.Play(true);
			tweenBtnHome.Play(true);
			tweenBtnRetry.Reset();
			tweenBtnShop.Reset();
			tweenBtnHome.Reset();
		}
	}

	private void OnFinishMoveTitle()
	{
		// Runs only on the win path: it brings in Play, Shop and Home, and Retry stays hidden.
		tweenBtnPlay.Play(true);
		tweenBtnShop.Play(true);
		tweenBtnHome.Play(true);
		tweenBtnPlay.Reset();
		tweenBtnShop.Reset();
		tweenBtnHome.Reset();
	}

	private void OnFinishAppearBtn()
	{
		// A win opens Next and a loss opens Retry; Home and Shop open in both cases.
		if (winning)
		{
			btnNext.GetComponent<Collider>().enabled = true;
		}
		else
		{
			btnRetry.GetComponent<Collider>().enabled = true;
		}
		btnHome.GetComponent<Collider>().enabled = true;
		btnShop.GetComponent<Collider>().enabled = true;

		// Counts finished result screens. On the 15th the rate prompt shows and the count restarts
		// at 0.
		SaveManager.Instance.nbGames++;

		if (SaveManager.Instance.nbGames >= 15)
		{
			PluginScript.Instance.showAsk4Rate();
			SaveManager.Instance.nbGames = 0;
		}
	}

	private void OnHome()
	{
		Manager.Instance.transition = Manager.TypeTransition.ToMenu;
		Application.LoadLevel("Loading");
	}

	private void OnShop()
	{
		// After a win the level is advanced before the shop opens, so the level counter already
		// points at the following level.
		if(winning)
		{
			Manager.Instance.level++;
		}
		Manager.Instance.transition = Manager.TypeTransition.ToShop;
		Application.LoadLevel("Loading");
	}

	private void OnNext()
	{
		// With maxLevel 10, finishing level 9 makes the level 10, which is not below the maximum,
		// so the conclusion plays.
		Manager.Instance.level++;
		if (Manager.Instance.level >= Manager.Instance.maxLevel)
			Manager.Instance.transition = Manager.TypeTransition.ToConclu;
		else
			Manager.Instance.transition = Manager.TypeTransition.ToGame;
		Application.LoadLevel("Loading");
	}

	private void OnRetry()
	{
		// Retry leaves the level unchanged and replays it.
		Manager.Instance.transition = Manager.TypeTransition.ToGame;
		Application.LoadLevel("Loading");
	}
}
