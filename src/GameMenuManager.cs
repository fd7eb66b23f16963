/*
 * Routes the in-game menus: it holds the end-of-run panels and tracks in menuCur which of the
 * pause and settings panels is current. showPause sets menuCur. Switching to or from settings
 * hides the current panel and points menuCur at the next one. When a panel's hide animation ends,
 * OnEndHide shows whatever menuCur names, or resumes the game if it is null.
 */
using UnityEngine;

public class GameMenuManager : MonoBehaviour
{
    // Singleton
    private static GameMenuManager instance;
    public static GameMenuManager Instance
    {
        get { return GameMenuManager.instance; }
    }

    // Panel
    public MenuGoodJob panelGoodJob;
    public EndGame panelEndGame;

    // Panels Pause
    public ManagerPause managerPause;
    public MenuGameSettings panelSettings;

    // private members
    private MenuType menuCur;

    private void Awake()
    {
        GameMenuManager.instance = this;
        this.panelGoodJob.gameObject.SetActive(false);
        this.panelEndGame.gameObject.SetActive(false);
    }

    private void OnRetry()
    {
        this.panelGoodJob.hide();
        GameManager.Instance.restartGame();
    }

    public void showGoodJob(bool win, int nbCoins, int nbLife, int distance)
    {
        this.panelGoodJob.showGoodJob(win, nbCoins, nbLife, distance);
    }

    public void showEndGame()
    {
        this.panelEndGame.show();
    }

    public void showPause()
    {
        this.menuCur = this.managerPause;
        this.menuCur.show();
    }

    public void hidePause()
    {
        this.menuCur.hide();
        // Clearing menuCur here is what makes OnEndHide resume play instead of reopening a panel.
        this.menuCur = null;
    }

    public void showSettings()
    {
        this.menuCur.hide();

        this.menuCur = this.panelSettings;
    }

    public void hideSettings()
    {
        this.menuCur.hide();

        this.menuCur = this.managerPause;
    }

    public void OnEndHide()
    {
        if(this.menuCur != null)
            this.menuCur.show();
        else
            GameManager.Instance.resume();
    }
}
