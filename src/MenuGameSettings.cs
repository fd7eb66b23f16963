/*
 * Drives a settings panel that flips the saved sound, music and vibration flags, and animates in
 * and out through a chain of tweens steered by one isHiding flag. show fades the background in.
 * The end of the fade scales the four buttons up, and the end of the scale reveals the boxes,
 * labels, title, drag control and colliders. hide runs the chain backwards: the buttons scale
 * down, then the background fades out, then the panel is parked out of view and GameMenuManager is
 * told the hide is over.
 */
using UnityEngine;

public class MenuGameSettings : MenuType
{
	public MenuMoveBtn menuMoveBtn;

	public UISprite btnSound;
	public UISprite btnMusic;
	public UISprite btnVibration;
	public UIImageButton btnBack;

	public TweenAlpha tweenAlphaBG;
	public TweenScale tweenSound;
	public TweenScale tweenMusic;
	public TweenScale tweenVibration;
	public TweenScale tweenBack;

	public UISprite boxSound;
	public UISprite boxMusic;
	public UISprite boxVibration;
	public UILabel labelSound;
	public UILabel labelMusic;
	public UILabel labelVibration;

	public GameObject title;

	/// <summary>
	/// Chooses which way OnFinishAlphaBG and OnFinishScaleBtn continue: false continues the show
	/// chain, true continues the hide chain.
	/// </summary>
	private bool isHiding;

	public void Start()
	{
		// Only flags that are off change a sprite here; a flag that is on keeps whatever sprite
		// the button already has.
		gameObject.SetActive(false);

		if (!SaveManager.Instance.sound)
			btnSound.spriteName = "Picto_Sfx_Off";
		if (!SaveManager.Instance.music)
			btnMusic.spriteName = "Picto_Music_Off";
		if (!SaveManager.Instance.vibration)
			btnVibration.spriteName = "Picto_Vibration_Off";
	}

	public override void show()
	{
		PluginScript.Instance.track("/game/settings");
		isHiding = false;

		gameObject.SetActive(true);
		// Sits at z -300 while shown; the hide branch of OnFinishAlphaBG moves it 2000 units left
		// instead.
		transform.localPosition = Vector3.back * 300f;

		// Each button is snapped to its tween start scale, so the appear tween starts from the
		// same size every time.
		tweenSound.transform.localScale = tweenSound.from;
		tweenMusic.transform.localScale = tweenMusic.from;
		tweenVibration.transform.localScale = tweenVibration.from;
		tweenBack.transform.localScale = tweenBack.from;

		boxSound.enabled = false;
		boxMusic.enabled = false;
		boxVibration.enabled = false;
		labelSound.enabled = false;
		labelMusic.enabled = false;
		labelVibration.enabled = false;

		title.SetActive(false);

		// Play picks the direction and Reset restarts the tween from the start of that direction;
		// every tween in this class uses this pair.
		tweenAlphaBG.Play(true);
		tweenAlphaBG.Reset();
	}

	public override void hide()
	{
		isHiding = true;
		// The drag control and every collider go off at once, so nothing can be pressed while the
		// panel animates out.
		menuMoveBtn.enabled = false;
		tweenSound.Play(false);
		tweenSound.Reset();
		tweenMusic.Play(false);
		tweenMusic.Reset();
		tweenVibration.Play(false);
		tweenVibration.Reset();
		tweenBack.Play(false);
		tweenBack.Reset();
		boxSound.enabled = false;
		boxMusic.enabled = false;
		boxVibration.enabled = false;
		labelSound.enabled = false;
		labelMusic.enabled = false;
		labelVibration.enabled = false;

		btnSound.GetComponent<Collider>().enabled = false;
		btnMusic.GetComponent<Collider>().enabled = false;
		btnVibration.GetComponent<Collider>().enabled = false;
		btnBack.GetComponent<Collider>().enabled = false;

		title.SetActive(false);
	}

	public override void disableButtons()
	{
	}

	public override void enableButtons()
	{
	}

	private void OnFinishAlphaBG()
	{
		// When the background fade ends while showing, the buttons appear next; while hiding, the
		// panel is now fully gone.
		if (!isHiding)
		{
			// Appear buttons
			tweenSound.Play(true);
			tweenSound.Reset();
			tweenMusic.Play(true);
			tweenMusic.Reset();
			tweenVibration.Play(true);
			tweenVibration.Reset();
			tweenBack.Play(true);
			tweenBack.Reset();
		}
		else
		{
			gameObject.SetActive(false);
			// The panel is parked 2000 units left before GameMenuManager hears that the hide has
			// ended.
			transform.localPosition = Vector3.left * 2000f;
			GameMenuManager.Instance.OnEndHide();
		}
	}

	private void OnFinishScaleBtn()
	{
		// When the button scale ends while hiding, the background fades out, which leads back to
		// the hide branch of OnFinishAlphaBG.
		if (isHiding)
		{
			tweenAlphaBG.Play(false);
			tweenAlphaBG.Reset();
		}
		else
		{
			// Appear box
			boxSound.enabled = true;
			boxMusic.enabled = true;
			boxVibration.enabled = true;
			labelSound.enabled = true;
			labelMusic.enabled = true;
			labelVibration.enabled = true;

			// Enable move
			menuMoveBtn.enabled = true;

			// Colliders come on last, after the show animation; this also opens the Escape check
			// in Update.
			btnSound.GetComponent<Collider>().enabled = true;
			btnMusic.GetComponent<Collider>().enabled = true;
			btnVibration.GetComponent<Collider>().enabled = true;
			btnBack.GetComponent<Collider>().enabled = true;

			title.SetActive(true);
		}
	}

	private void OnSound()
	{
		SaveManager.Instance.sound = !SaveManager.Instance.sound;
		// The sprite is chosen from the new value, so toggling sound on shows Picto_Sfx.
		btnSound.spriteName = (SaveManager.Instance.sound) ? "Picto_Sfx" : "Picto_Sfx_Off";
		SoundManager.Instance.playSound(SoundType.Click);
	}

	private void OnMusic()
	{
		SaveManager.Instance.music = !SaveManager.Instance.music;
		btnMusic.spriteName = (SaveManager.Instance.music) ? "Picto_Music" : "Picto_Music_Off";

		// Music changes at once: off stops the current track, and on starts the menu track.
		if (!SaveManager.Instance.music)
		{
			SoundManager.Instance.stopMusic();
		}
		else
		{
			SoundManager.Instance.playMusic(SoundType.Music_Menu);
		}
	}

	private void OnVibration()
	{
		SaveManager.Instance.vibration = !SaveManager.Instance.vibration;
		SoundManager.Instance.vibrate();
		btnVibration.spriteName = (SaveManager.Instance.vibration) ? "Picto_Vibration" : "Picto_Vibration_Off";
	}

	private void OnBack()
	{
		SoundManager.Instance.playSound(SoundType.Click);
		GameMenuManager.Instance.hideSettings();
	}

	private void Update()
	{
		// GetKey is true on every frame the key is held. The collider test lets Escape act only
		// while the back button can be pressed, and hide switches that off.
		if (Input.GetKey(KeyCode.Escape) && btnBack.GetComponent<Collider>().enabled)
			OnBack();
	}
}
