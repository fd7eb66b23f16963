/*
 * Game-services popup with achievement, leaderboard and sign-in or sign-out entries. showPopupGPS
 * activates it, blocks every collider, starts the in tweens and styles the achievement and
 * leaderboard entries by sign-in state. OnEndMove then enables the colliders once the move
 * finishes. hide plays the tweens backwards and blocks the colliders, and the next OnEndMove
 * deactivates the popup and sends callback to target. OnGooglePlus toggles sign-in, and OnSignIn,
 * driven by the sign-in success event, lights up the entries when a login completes.
 */
using UnityEngine;

public class PopupGPS : MonoBehaviour {

	public MenuHome menuHome;
	public TweenPosition tweenAchievement;
	public TweenPosition tweenLeaderboard;
	public TweenScale tweenGooglePlus;
	public TweenAlpha tweenBG;
	public UISprite boxAchievement;
	public UISprite boxLeaderboard;
	public UILabel labelAchievement;
	public UILabel labelLeaderboard;
	public UIImageButton btnGooglePlus;
	public UILabel labelGooglePlus;
	
	public GameObject target;
	public string callback;
	public bool isHiding;

	public void Start() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Each call takes OnSignIn off the event before adding it, so repeated opens keep one handler;
	/// OnDestroy removes it.
	/// </summary>
	public void showPopupGPS() {
		isHiding = false;
		gameObject.SetActive(true);
		// Places the popup at z -50 relative to its parent.
		transform.localPosition = Vector3.back * 50;
		boxAchievement.GetComponent<Collider>().enabled = false;
		boxLeaderboard.GetComponent<Collider>().enabled = false;
		btnGooglePlus.GetComponent<Collider>().enabled = false;
		tweenAchievement.Play(true);
		tweenAchievement.Reset();
		tweenLeaderboard.Play(true);
		tweenLeaderboard.Reset();
		tweenGooglePlus.Play(true);
		tweenGooglePlus.Reset();
		tweenBG.Play(true);
		tweenBG.Reset();
		// The sign-in or sign-out label stays hidden until the in move ends.
		labelGooglePlus.enabled = false;

		if(PluginScript.Instance.isSignedIn()){
            boxAchievement.alpha = 1;
            boxLeaderboard.alpha = 1;
            labelAchievement.alpha = 1;
            labelLeaderboard.alpha = 1;
			labelGooglePlus.text = TextManager.translate["res_sign_out"];
		}else{
			// While signed out, achievements and leaderboards are drawn at half alpha and stay
			// unclickable; OnEndMove also leaves them disabled.
			boxAchievement.alpha = 0.5f;
			boxLeaderboard.alpha = 0.5f;
			labelAchievement.alpha = 0.5f;
			labelLeaderboard.alpha = 0.5f;
			labelGooglePlus.text = TextManager.translate["res_sign_in"];
            boxAchievement.GetComponent<Collider>().enabled = false;
            boxLeaderboard.GetComponent<Collider>().enabled = false;
        }
		
		CollectionEventManager.eventGameServices_onSignInSucceeded -= OnSignIn;
		CollectionEventManager.eventGameServices_onSignInSucceeded += OnSignIn;
	}
	
	void OnDestroy(){
		CollectionEventManager.eventGameServices_onSignInSucceeded -= OnSignIn;
	}

	public void hide() {
		isHiding = true;
		tweenAchievement.Play(false);
		tweenAchievement.Reset();
		tweenLeaderboard.Play(false);
		tweenLeaderboard.Reset();
		tweenGooglePlus.Play(false);
		tweenGooglePlus.Reset();
		tweenBG.Play(false);
		tweenBG.Reset();
		boxAchievement.GetComponent<Collider>().enabled = false;
		boxLeaderboard.GetComponent<Collider>().enabled = false;
		btnGooglePlus.GetComponent<Collider>().enabled = false;
	}

	private void OnEndMove() {
		if(isHiding) {
			gameObject.SetActive(false);
			if(target != null) {
				// DontRequireReceiver means a target without a matching method produces no error.
				target.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
			}
		} else {
            if (PluginScript.Instance.isSignedIn())
            {
                boxAchievement.GetComponent<Collider>().enabled = true;
                boxLeaderboard.GetComponent<Collider>().enabled = true;
            }
			// The Google Plus collider is the readiness flag that Update checks before Escape
			// closes the popup.
			btnGooglePlus.GetComponent<Collider>().enabled = true;
			labelGooglePlus.enabled = true;
		}
	}
	
	private void OnAchievement() {
		SoundManager.Instance.playSound(SoundType.Click);
		hide();
		PluginScript.Instance.showAchievements();
	}
	
	private void OnLeaderboard() {
		SoundManager.Instance.playSound(SoundType.Click);
		hide();
		PluginScript.Instance.showLeaderboards();
	}
	
	private void OnGooglePlus() {
		SoundManager.Instance.playSound(SoundType.Click);
		if(PluginScript.Instance.isSignedIn()){
			// Signing out updates the popup at once; signing in only starts GPGSLogin, and the
			// entries light up later in OnSignIn.
			PluginScript.Instance.GPGSLogout();
			boxAchievement.alpha = 0.5f;
			boxLeaderboard.alpha = 0.5f;
			labelAchievement.alpha = 0.5f;
			labelLeaderboard.alpha = 0.5f;
			boxAchievement.GetComponent<Collider>().enabled = false;
			boxLeaderboard.GetComponent<Collider>().enabled = false;
			labelGooglePlus.text = TextManager.translate["res_sign_in"];
			menuHome.signOut();
		}else{
			PluginScript.Instance.GPGSLogin();
		}
	}
	
	private void Update() {
		// GetKey is true every frame the key is held, but hide disables the Google Plus collider,
		// so a held key triggers hide once.
		if(Input.GetKey(KeyCode.Escape) && btnGooglePlus.GetComponent<Collider>().enabled){
			hide ();
		}
	}
	
	private void OnSignIn(){
        boxAchievement.alpha = 1;
        boxLeaderboard.alpha = 1;
        labelAchievement.alpha = 1;
        labelLeaderboard.alpha = 1;
        boxAchievement.GetComponent<Collider>().enabled = true;
        boxLeaderboard.GetComponent<Collider>().enabled = true;
		labelGooglePlus.text = TextManager.translate["res_sign_out"];
	}
}
