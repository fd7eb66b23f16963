/*
 * Runs the settings screen, whose sound, music and vibration toggles are stored in SaveManager.
 * Showing runs in stages: show() resets the buttons to their start scale and fades the background
 * in, OnFinishAlphaBG then scales the buttons in, and OnFinishScaleBtn reveals the boxes, labels
 * and title and enables the colliders. Hiding runs the same chain backwards, with the buttons
 * shrinking before the background fades out. After that the screen is moved aside and MenuManager
 * is told to show the next screen. An ad is shown on entry unless noPub is set, and hidden on
 * exit.
 */
using UnityEngine;

public class MenuSettings : MenuType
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
	
	private bool isHiding = false;
	
	public void Start()
	{
		gameObject.SetActive(false);
		// Only disabled settings change the icon here, while the toggle handlers set both the on
		// and the off names.
		if (!SaveManager.Instance.sound)
			btnSound.spriteName = "Picto_Sfx_Off";
		
		if (!SaveManager.Instance.music)
			btnMusic.spriteName = "Picto_Music_Off";
		
		if (!SaveManager.Instance.vibration)
			btnVibration.spriteName = "Picto_Vibration_Off";
	}
	
	public override void show()
	{
		PluginScript.Instance.track("/menu/settings");
		if (!SaveManager.Instance.noPub)
			PluginScript.Instance.showPub(0,0,0);
		isHiding = false;
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
				
		// Setting localScale to each tween's from value keeps the buttons at their start size
		// while the background fades in, since their tweens only play once the fade ends.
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
		
		tweenAlphaBG.Play(true);
		tweenAlphaBG.Reset();
	}
	
	public override void hide()
	{
		PluginScript.Instance.hidePub(0);
		isHiding = true;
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
		
		// Colliders go off at once, so no toggle or back press can land during the hide chain.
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
		if (!isHiding)
		{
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
			transform.localPosition = Vector3.left*2000;
			MenuManager.Instance.OnEndHide();
		}
	}
	
	private void OnFinishScaleBtn()
	{
		// isHiding picks the direction: when hiding, the shrink has ended and the background
		// fade-out starts next.
		if (isHiding)
		{
			tweenAlphaBG.Play(false);
			tweenAlphaBG.Reset();
		}
		else
		{
			boxSound.enabled = true;
			boxMusic.enabled = true;
			boxVibration.enabled = true;
			labelSound.enabled = true;
			labelMusic.enabled = true;
			labelVibration.enabled = true;
			menuMoveBtn.enabled = true;
			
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
		btnSound.spriteName = SaveManager.Instance.sound ? "Picto_Sfx" : "Picto_Sfx_Off";
		SoundManager.Instance.playSound(SoundType.Click);
	}
	
	private void OnMusic()
	{
		SaveManager.Instance.music = !SaveManager.Instance.music;
		btnMusic.spriteName = SaveManager.Instance.music ? "Picto_Music" : "Picto_Music_Off";
		// Music stops or restarts at once, so the change is heard without leaving the menu.
		if (!SaveManager.Instance.music)
			SoundManager.Instance.stopMusic(0);
		else
			SoundManager.Instance.playMusic(SoundType.Music_Menu, 0);
	}
	
	private void OnVibration()
	{
		// Each press flips the flag and calls vibrate() whichever way the flag went, then updates
		// the icon.
		SaveManager.Instance.vibration = !SaveManager.Instance.vibration;
		SoundManager.Instance.vibrate();
		btnVibration.spriteName = SaveManager.Instance.vibration ? "Picto_Vibration" : "Picto_Vibration_Off";
	}
	
	private void OnBack()
	{
		SoundManager.Instance.playSound(SoundType.Click);
		MenuManager.Instance.showHome();
	}
	
	void Update()
	{
		// Escape follows the back collider, so it only works after the show chain has finished and
		// before hide().
		if (Input.GetKey(KeyCode.Escape) && btnBack.GetComponent<Collider>().enabled)
		{
			OnBack();
		}
	}
}
