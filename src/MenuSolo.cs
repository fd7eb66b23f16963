/*
 * Solo-mode menu panel that animates in two stages. show resets the three button scales, hides
 * boxes and labels and fades the background in. When that fade ends, OnFinishAlphaBG scales the
 * buttons in, and OnFinishScaleBtn then reveals boxes, labels, colliders and the menuMoveBtn
 * wobble. hide runs the chain backwards: the buttons scale out, the background fades out, and the
 * panel is deactivated, parked off screen and reported to MenuManager.OnEndHide. isHiding decides
 * which direction each finish handler takes.
 */
using UnityEngine;

public class MenuSolo : MenuType
{
	public MenuMoveBtn menuMoveBtn;
	public UIImageButton btnStory;
	public UIImageButton btnSurvival;
	public UIImageButton btnBack;
	public TweenAlpha tweenAlphaBG;
	public TweenScale tweenStory;
	public TweenScale tweenSurvival ;
	public TweenScale tweenBack;
	public UISprite boxStory;
	public UISprite boxSurvival;
	public UILabel labelStory;
	public UILabel labelSurvival;

	private bool isHiding = false;

	public void Start(){
		// init to false
		gameObject.SetActive(false);
	}

	public override void show(){
		PluginScript.Instance.track("/menu/solo");
		// The ad is shown only when SaveManager.noPub is false.
		if(!SaveManager.Instance.noPub){
			PluginScript.Instance.showPub(0, 0, 0);
		}
		isHiding = false;
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		// Setting each scale to its tween's from value keeps the buttons at their start size until
		// the background fade ends.
		tweenStory.transform.localScale = tweenStory.from;
		tweenSurvival.transform.localScale = tweenSurvival.from;
		tweenBack.transform.localScale = tweenBack.from;
		boxStory.enabled = false;
		boxSurvival.enabled = false;
		labelStory.enabled = false;
		labelSurvival.enabled = false;
		tweenAlphaBG.Play(true);
		tweenAlphaBG.Reset();
	}
	
	public override void hide(){
		isHiding = true;
		menuMoveBtn.enabled = false;
		tweenStory.Play(false);
		tweenStory.Reset();
		tweenSurvival.Play(false);
		tweenSurvival.Reset();
		tweenBack.Play(false);
		tweenBack.Reset();
		boxStory.enabled = false;
		boxSurvival.enabled = false;
		labelStory.enabled = false;
		labelSurvival.enabled = false;
		btnStory.GetComponent<Collider>().enabled = false;
		btnSurvival.GetComponent<Collider>().enabled = false;
		btnBack.GetComponent<Collider>().enabled = false;
	}
	
	public override void disableButtons(){
	}
	
	public override void enableButtons(){
	}
	
	private void OnFinishAlphaBG(){
		if(!isHiding){
			tweenStory.Play(true);
			tweenStory.Reset();
			tweenSurvival.Play(true);
			tweenSurvival.Reset();
			tweenBack.Play(true);
			tweenBack.Reset();
		}else{
			gameObject.SetActive(false);
			// Parks the panel at (-2000, 2000) in local space while it is inactive.
			transform.localPosition = Vector3.up * 2000f + Vector3.left * 2000;
			MenuManager.Instance.OnEndHide();
		}
	}
	
	private void OnFinishScaleBtn(){
		if(isHiding){
			tweenAlphaBG.Play(false);
			tweenAlphaBG.Reset();
		}else{
			boxStory.enabled = true;
			boxSurvival.enabled = true;
			labelStory.enabled = true;
			labelSurvival.enabled = true;
			menuMoveBtn.enabled = true;
			btnStory.GetComponent<Collider>().enabled = true;
			btnSurvival.GetComponent<Collider>().enabled = true;
			btnBack.GetComponent<Collider>().enabled = true;
		}
	}
	
	private void OnStory(){
		SoundManager.Instance.playSound(SoundType.Click);
		MenuManager.Instance.showSelectLevel();
	}
	
	private void OnSurvival(){
		SoundManager.Instance.playSound(SoundType.Click);
		PluginScript.Instance.hidePub(0);
		// Survival always starts at level 0 and goes through the Loading scene with a ToGame
		// transition.
		Manager.Instance.level = 0;
		Manager.Instance.modeGame = Mode.Survival;
		Manager.Instance.transition = Manager.TypeTransition.ToGame;
		Application.LoadLevel("Loading");
	}
	
	private void OnBack(){
		SoundManager.Instance.playSound(SoundType.Click);
		MenuManager.Instance.showHome();
	}
	
	void Update () {
		// The back collider is enabled only when the show chain finishes and is disabled again by
		// hide, so Escape does nothing while the panel animates.
		if(Input.GetKey(KeyCode.Escape) && btnBack.GetComponent<Collider>().enabled){
			OnBack();
		}
	}
}
