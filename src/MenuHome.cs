/*
 * Drives the main menu screen: it shows and hides itself through chained tweens, routes button
 * presses to the plugin, sound and menu managers, and mirrors the game services sign-in state on
 * the GPS button icon. Showing plays the background and logo tweens forward, and OnFinishAlpha and
 * OnFinishScaleBtn continue by scaling the buttons in and then enabling their colliders. Hiding
 * runs the chain in reverse and ends by deactivating the object and calling MenuManager.OnEndHide.
 * The isHiding flag tells these shared handlers which direction is running, and isExiting marks
 * that the next popup answer belongs to the quit prompt.
 */
using UnityEngine;

public class MenuHome : MenuType {

	public UIPanel panel;

	public PopupGPS popupGPS;

	public MenuMoveBtn menuMoveBtn;

	public UIImageButton btnPlay;
	public UIImageButton btnMoreGames;
	public GameObject btnAppOfDay;
	public UIImageButton btnGPS;
	public UIImageButton btnGameCenter;
	public UIImageButton btnFacebook;
	public UIImageButton btnShare;
	public UIImageButton btnShop;
	public UIImageButton btnSettings;

	public TweenScale tweenPlay;
	public TweenScale tweenMoreGames;
	public TweenScale tweenAppOfDay;
	public TweenScale tweenGPS;
	public TweenScale tweenGameCenter;
	public TweenScale tweenFacebook;
	public TweenScale tweenShare;
	public TweenScale tweenShop;
	public TweenScale tweenSettings;

	public TweenPosition tweenLogo;
	public TweenAlpha tweenBg;

	public UIGrid grid;

	bool isHiding;

	bool isShowingAppOfDay;

	bool isExiting;

	// Use this for initialization
	void Awake () {
		// The object starts inactive, so Start runs only when show or fixShow first activates it.
		gameObject.SetActive(false);
	}

	void Start () {

		// The app-of-the-day button stays at its collapsed scale until OnShowAppOfDay plays its
		// tween.
		tweenAppOfDay.transform.localScale=tweenAppOfDay.from;

		// The Game Center entry is switched off and the GPS one on, and the grid is repositioned
		// after the change so the layout reflects it.
		tweenGameCenter.gameObject.SetActive(false);
		tweenGPS.gameObject.SetActive(true);
        grid.Reposition();

		PluginScript.Instance.showPromo();

		// Sign-in events are hooked only off Amazon, and an automatic login is tried only while
		// noFirstGame is still false, that is, before the first Play press.
		if(!AndroidPlugin.Core.IsAmazon())
		{
			CollectionEventManager.eventGameServices_onSignInSucceeded+=OnSignIn;
			CollectionEventManager.eventGameServices_onSignInCanceled+=signOut;
			CollectionEventManager.eventGameServices_onSignInFailed+=signOut;

			if(!SaveManager.Instance.noFirstGame)
			{
				PluginScript.Instance.GPGSLogin();
			}
		}

        if (PluginScript.Instance.isSignedIn())
        {
			OnSignIn();
        }

		SoundManager.Instance.playMusic(SoundType.Music_Menu,0);
	}

	void OnDestroy()
	{
		// Unhooks under the same condition that Start used to hook.
		if(!AndroidPlugin.Core.IsAmazon())
		{
			CollectionEventManager.eventGameServices_onSignInSucceeded-=OnSignIn;
			CollectionEventManager.eventGameServices_onSignInCanceled-=signOut;
			CollectionEventManager.eventGameServices_onSignInFailed-=signOut;
		}
	}

	public void fixShow()
	{
		gameObject.SetActive(true);
		transform.localPosition=Vector3.zero;
	}

	public override void show()
	{
		PluginScript.Instance.track("/menu/main");

		PluginScript.Instance.hidePub(0);
		 
        gameObject.SetActive(true);
		transform.localPosition=Vector3.zero;
		isHiding=false;

		// Buttons are reset to their collapsed scale before the background and logo tweens play,
		// so they only grow once OnFinishAlpha runs.
		tweenPlay.transform.localScale=tweenPlay.from;
		tweenMoreGames.transform.localScale=tweenMoreGames.from;
		tweenAppOfDay.transform.localScale=tweenAppOfDay.from;
		tweenGPS.transform.localScale=tweenGPS.from;
		tweenGameCenter.transform.localScale=tweenGameCenter.from;
		tweenFacebook.transform.localScale=tweenFacebook.from;
		tweenShare.transform.localScale=tweenShare.from;
		tweenShop.transform.localScale=tweenShop.from;
		tweenSettings.transform.localScale=tweenSettings.from;

		tweenBg.Play(true);
		tweenBg.Reset();

		tweenLogo.Play(true);
		tweenLogo.Reset();
	}

	public override void hide()
	{
		// Colliders and menuMoveBtn are turned off first, so no press can land during the closing
		// tweens.
		isHiding=true;
		menuMoveBtn.enabled=false;
		btnPlay.GetComponent<Collider>().enabled=false;
		btnMoreGames.GetComponent<Collider>().enabled=false;
		btnAppOfDay.GetComponent<Collider>().enabled=false;
		btnGPS.GetComponent<Collider>().enabled=false;
		btnGameCenter.GetComponent<Collider>().enabled=false;
		btnFacebook.GetComponent<Collider>().enabled=false;
		btnShare.GetComponent<Collider>().enabled=false;
		btnShop.GetComponent<Collider>().enabled=false;
		btnSettings.GetComponent<Collider>().enabled=false;
		
		tweenPlay.Play(false);
		tweenPlay.Reset();
		tweenMoreGames.Play(false);
		tweenMoreGames.Reset();
		if(isShowingAppOfDay)
		{
		tweenAppOfDay.Play(false);
		tweenAppOfDay.Reset();
		}
		tweenGPS.Play(false);
		tweenGPS.Reset();
		tweenGameCenter.Play(false);
		tweenGameCenter.Reset();
		tweenFacebook.Play(false);
		tweenFacebook.Reset();
		tweenShare.Play(false);
		tweenShare.Reset();
		tweenShop.Play(false);
		tweenShop.Reset();
		tweenSettings.Play(false);
		tweenSettings.Reset();
	}

	void OnFinishAlpha()
	{
		// isHiding picks the direction: showing continues with the button scale-in, while hiding
		// ends by deactivating the menu, moving it 2000 units down and calling
		// MenuManager.OnEndHide.
		if(!isHiding)
		{
		tweenPlay.Play(true);
		tweenPlay.Reset();
		tweenMoreGames.Play(true);
		tweenMoreGames.Reset();
		if(isShowingAppOfDay)
		{
		tweenAppOfDay.Play(true);
		tweenAppOfDay.Reset();
		}

		tweenGPS.gameObject.SetActive(true);
		tweenGPS.Play(true);
		tweenGPS.Reset();

        tweenFacebook.Play(true);
		tweenFacebook.Reset();
		tweenShare.Play(true);
		tweenShare.Reset();
		tweenShop.Play(true);
		tweenShop.Reset();
		tweenSettings.Play(true);
		tweenSettings.Reset();
		}
		else
		{
			gameObject.SetActive(false);
			transform.localPosition=Vector3.down*2000;

			MenuManager.Instance.OnEndHide();
		}
	}

	void OnFinishScaleBtn()
	{
		// When hiding, the buttons have just shrunk, so the background and logo play back. When
		// showing, input is restored, the Game Center collider stays off and the app-of-the-day
		// collider follows isShowingAppOfDay.
		if(isHiding)
		{
			tweenBg.Play(false);
			tweenBg.Reset();

			tweenLogo.Play(false);
			tweenLogo.Reset();
		}
		else
		{
			btnPlay.GetComponent<Collider>().enabled=true;
			btnMoreGames.GetComponent<Collider>().enabled=true;
			btnAppOfDay.GetComponent<Collider>().enabled=isShowingAppOfDay;
			btnGPS.GetComponent<Collider>().enabled=true;
			btnFacebook.GetComponent<Collider>().enabled=true;
			btnShare.GetComponent<Collider>().enabled=true;
			btnShop.GetComponent<Collider>().enabled=true;
			btnSettings.GetComponent<Collider>().enabled=true;

			menuMoveBtn.enabled=true;
		}
	}

	public override void disableButtons()
	{
		btnPlay.GetComponent<Collider>().enabled=false;
		btnMoreGames.GetComponent<Collider>().enabled=false;
		btnAppOfDay.GetComponent<Collider>().enabled=false;
		btnGPS.GetComponent<Collider>().enabled=false;
		btnGameCenter.GetComponent<Collider>().enabled=false;
		btnFacebook.GetComponent<Collider>().enabled=false;
		btnShare.GetComponent<Collider>().enabled=false;
		btnShop.GetComponent<Collider>().enabled=false;
		btnSettings.GetComponent<Collider>().enabled=false;
	}

	public override void enableButtons()
	{
		btnPlay.GetComponent<Collider>().enabled=true;
		btnMoreGames.GetComponent<Collider>().enabled=true;
		// The app-of-the-day collider ends up on only when isShowingAppOfDay is set, and the Game
		// Center collider is left untouched.
		btnAppOfDay.GetComponent<Collider>().enabled=false;
		btnGPS.GetComponent<Collider>().enabled=true;
		btnFacebook.GetComponent<Collider>().enabled=true;
		btnShare.GetComponent<Collider>().enabled=true;
		btnShop.GetComponent<Collider>().enabled=true;
		btnSettings.GetComponent<Collider>().enabled=true;

		if(isShowingAppOfDay)
		{
			btnAppOfDay.GetComponent<Collider>().enabled=true;
		}
	}

	void OnPlay()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		// The first Play press sets noFirstGame, selects story mode at level 0 and loads the
		// Loading scene, whose ToStory transition makes it load Intro; later presses open the solo
		// menu.
		if(!SaveManager.Instance.noFirstGame)
		{
			SaveManager.Instance.noFirstGame=true;

			Manager.Instance.modeGame=Mode.Story;
			Manager.Instance.level=0;
			Manager.Instance.transition=Manager.TypeTransition.ToStory;

			Application.LoadLevel("Loading");
		}
		else
		{
			MenuManager.Instance.showSolo();
		}
	}

	void OnMoreGames()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		PluginScript.Instance.showMoreGames();
	}

	void OnGameCenter()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		PluginScript.Instance.showLeaderboardAchievements();
	}

	void OnGooglePlayServices()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		// Buttons stay disabled until OnEndPopupGPS re-enables them.
		disableButtons();
		popupGPS.showPopupGPS();
	}

	void OnEndPopupGPS()
	{
		enableButtons();
	}

	void OnGooglePlus()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		if(PluginScript.Instance.isSignedIn())
		{
			PluginScript.Instance.GPGSLogout();
		}
		else
		{
			PluginScript.Instance.GPGSLogin();
		}
	}

	void OnFacebook()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		PluginScript.Instance.showFacebook("YOUR_FACEBOOK_PAGE_ID");
	}

	void OnShare()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		PluginScript.Instance.share(TextManager.translate["res_share_txt"], "Fun game","Dafox","http://games.example/Dafox/");
	}

	void OnShop()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		MenuManager.Instance.showShop();
	}

	void OnSettings()
	{
		SoundManager.Instance.playSound(SoundType.Click);

		MenuManager.Instance.showSettings();
	}

	void OnShowAppOfDay()
	{
		if(!isHiding)
		{
			// Ignored while hiding. Otherwise the button scales in and becomes clickable, and
			// isShowingAppOfDay keeps it included in later show and enable passes.
			tweenAppOfDay.Play(true);
			tweenAppOfDay.Reset();
			btnAppOfDay.GetComponent<Collider>().enabled=true;
			isShowingAppOfDay=true;
		}
	}
	public GameObject test;
	float timeRefresh;
	// Update is called once per frame
	void Update () {
		if (Input.GetKey(KeyCode.Escape))
		{

			// The share collider serves as the test that the menu accepts input, so Escape does
			// nothing during tweens or while a popup has disabled the buttons.
			if(btnShare.GetComponent<Collider>().enabled)
			{
			isExiting=true;
			MenuManager.Instance.showPopupYesNo(TextManager.translate["res_quit"],TextManager.translate["res_yes"],TextManager.translate["res_no"]);
			}
		}
		// timeRefresh only grows while it is under 2, so test is switched on once after one second
		// of updates, switched off at two, and then left alone.
		if (timeRefresh < 2)
            {
                timeRefresh += Time.deltaTime;

                if (timeRefresh >= 1.0f && !test.activeSelf)
                {
                    test.SetActive(true);
                    test.transform.localPosition = new Vector3(1, 1, -5);
                }
                else if (timeRefresh >= 2.0f && test.activeSelf)
                {
                    test.SetActive(false);
                }
            }

	}

	void OnAnswer(int answer)
	{
		// An answer to the Escape prompt clears isExiting and quits on 1; any other answer opens
		// achievements on 1 or leaderboards on 0.
		if(isExiting)
		{
		isExiting=false;
		if(answer==1)
		{
		   Application.Quit();
		}
		}
		else
		{
		if(answer==1)
		{
			PluginScript.Instance.showAchievements();
		}
		else
		if(answer==0)
		{
               PluginScript.Instance.showLeaderboards();
		}
		}
	}

    public void signOut()
	{
		// All four button states and the shown sprite get the same picture, so hover and press
		// keep the signed-out icon.
		btnGPS.disabledSprite="Picto_Android";
		btnGPS.hoverSprite="Picto_Android";
		btnGPS.normalSprite="Picto_Android";
		btnGPS.pressedSprite="Picto_Android";
		btnGPS.target.spriteName="Picto_Android";
	}

    private void OnSignIn()
	{
		btnGPS.disabledSprite="Picto_Android_Activated";
		btnGPS.hoverSprite="Picto_Android_Activated";
		btnGPS.normalSprite="Picto_Android_Activated";
		btnGPS.pressedSprite="Picto_Android_Activated";
		btnGPS.target.spriteName="Picto_Android_Activated";
	}

	void OnApplicationPause()
	{
        // Unity calls this on pausing and on resuming, so the icon is re-synced with the current
        // sign-in state each time.
        if (PluginScript.Instance.isSignedIn())
        {
			OnSignIn();
        }
        else
        {
			signOut();
        }
	}
}
