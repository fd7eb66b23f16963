/*
 * Pause menu panel. show brings the panel to the centre, tracks the view, may show an ad, and
 * tweens the background and buttons in while every box, label and collider stays off. When the
 * tweens end, OnEndAnimPause turns them on. hide plays the tweens in reverse with input off and
 * sets resumed, so the same callback then deactivates the panel, moves it aside and hands control
 * to GameMenuManager. The button handlers resume, go home, open settings, show other games or
 * reload the level.
 */
using UnityEngine;

public class ManagerPause : MenuType
{
    public MenuMoveBtn menuMoveBtn;
    public UIImageButton btnHome;
    public UIImageButton btnMoreGames;
    public UIImageButton btnSettings;
    public UIImageButton btnResume;
    public UIImageButton btnRestart;

    public UISprite boxHome;
    public UISprite boxMoreGames;
    public UISprite boxSettings;
    public UISprite boxResume;

    public UILabel labelHome;
    public UILabel labelMoreGames;
    public UILabel labelSettings;
    public UILabel labelResume;

    public TweenAlpha tweenBG;

    public TweenScale tweenBtnHome;
    public TweenScale tweenBtnMoreGames;
    public TweenScale tweenBtnSettings;
    public TweenScale tweenBtnResume;
    public TweenScale tweenBtnRestart;

    /// <summary>
    /// Tells OnEndAnimPause which way the tweens just played: true after hide, false after show.
    /// </summary>
    public bool resumed;

    void Start()
    {
        // Starting inactive keeps the menu hidden until show activates it.
        this.gameObject.SetActive(false);
    }

    public override void hide()
    {
        this.boxHome.enabled = false;
        this.boxMoreGames.enabled = false;
        this.boxSettings.enabled = false;
        this.boxResume.enabled = false;

        this.labelHome.enabled = false;
        this.labelMoreGames.enabled = false;
        this.labelSettings.enabled = false;
        this.labelResume.enabled = false;

        // Colliders go off before the reverse tweens, so no button can be pressed while the menu
        // closes.
        this.btnHome.GetComponent<Collider>().enabled = false;
        this.btnMoreGames.GetComponent<Collider>().enabled = false;
        this.btnSettings.GetComponent<Collider>().enabled = false;
        this.btnResume.GetComponent<Collider>().enabled = false;
        this.btnRestart.GetComponent<Collider>().enabled = false;

        this.tweenBG.Play(false);
        this.tweenBG.Reset();
        this.tweenBtnHome.Play(false);
        this.tweenBtnHome.Reset();
        this.tweenBtnMoreGames.Play(false);
        this.tweenBtnMoreGames.Reset();
        this.tweenBtnSettings.Play(false);
        this.tweenBtnSettings.Reset();
        this.tweenBtnResume.Play(false);
        this.tweenBtnResume.Reset();
        this.tweenBtnRestart.Play(false);
        this.tweenBtnRestart.Reset();

        this.resumed = true;
    }

    public override void show()
    {
        PluginScript.Instance.track("/game/pause");
        // An ad is shown only when the save data's noPub flag is false.
        if (!SaveManager.Instance.noPub)
            PluginScript.Instance.showPub(0, 0, 0);

        this.resumed = false;

        this.gameObject.SetActive(true);
        // Centred with a 300-unit offset along negative z; OnEndAnimPause moves it 4000 units left
        // when closing.
        this.transform.localPosition = Vector3.zero + Vector3.back * 300.0f;
        
        // Boxes, labels and colliders stay off during the opening tweens and are enabled by
        // OnEndAnimPause once they finish.
        this.boxHome.enabled = false;
        this.boxMoreGames.enabled = false;
        this.boxSettings.enabled = false;
        this.boxResume.enabled = false;
        
        this.labelHome.enabled = false;
        this.labelMoreGames.enabled = false;
        this.labelSettings.enabled = false;
        this.labelResume.enabled = false;
        
        this.btnHome.GetComponent<Collider>().enabled = false;
        this.btnMoreGames.GetComponent<Collider>().enabled = false;
        this.btnSettings.GetComponent<Collider>().enabled = false;
        this.btnResume.GetComponent<Collider>().enabled = false;
        this.btnRestart.GetComponent<Collider>().enabled = false;
        
        this.tweenBG.Play(true);
        this.tweenBG.Reset();
        this.tweenBtnHome.Play(true);
        this.tweenBtnHome.Reset();
        this.tweenBtnMoreGames.Play(true);
        this.tweenBtnMoreGames.Reset();
        this.tweenBtnSettings.Play(true);
        this.tweenBtnSettings.Reset();
        this.tweenBtnResume.Play(true);
        this.tweenBtnResume.Reset();
        this.tweenBtnRestart.Play(true);
        this.tweenBtnRestart.Reset();
    }

    public override void disableButtons()
    {
    }

    public override void enableButtons()
    {
    }

    /// <summary>
    /// Runs when the pause tweens end; resumed tells a closing animation from an opening one.
    /// </summary>
    private void OnEndAnimPause()
    {
        if (this.resumed)
        {
            gameObject.SetActive(false);
            this.transform.localPosition = Vector3.left * 4000;
            // GameMenuManager then opens settings if that panel was chosen, or resumes the game.
            GameMenuManager.Instance.OnEndHide();
        }
        else
        {
            this.btnHome.GetComponent<Collider>().enabled = true;
            this.btnMoreGames.GetComponent<Collider>().enabled = true;
            this.btnSettings.GetComponent<Collider>().enabled = true;
            this.btnResume.GetComponent<Collider>().enabled = true;
            this.btnRestart.GetComponent<Collider>().enabled = true;

            this.boxHome.enabled = true;
            this.boxMoreGames.enabled = true;
            this.boxSettings.enabled = true;
            this.boxResume.enabled = true;
            
            this.labelHome.enabled = true;
            this.labelMoreGames.enabled = true;
            this.labelSettings.enabled = true;
            this.labelResume.enabled = true;
        }
    }

    private void OnResume()
    {
        PluginScript.Instance.hidePub(0);
        GameMenuManager.Instance.hidePause();
    }

    private void OnHome()
    {
        PluginScript.Instance.hidePub(0);
        GameManager.Instance.destroyGame();
        // Time scale goes back to 1 before loading the Loading scene, with the transition marked
        // as going to the menu.
        Time.timeScale = 1f;
        Manager.Instance.transition = Manager.TypeTransition.ToMenu;
        Application.LoadLevel("Loading");
    }

    private void OnSettings()
    {
        GameMenuManager.Instance.showSettings();
    }

    private void OnMoreGames()
    {
        PluginScript.Instance.showOtherGames();
    }

    private void OnRestart()
    {
        PluginScript.Instance.hidePub(0);
        // Restart reloads the Game scene directly, without calling GameManager.
        Application.LoadLevel("Game");
    }

    void Update()
    {
        // Escape resumes only while the Home collider is on, that is after the opening animation
        // ends and before hide starts.
        if (Input.GetKey(KeyCode.Escape) && this.btnHome.GetComponent<Collider>().enabled)
            OnResume();
    }
}
