/*
 * Menu panel for choosing solo or multiplayer, using the same two-stage show and hide chain as the
 * solo menu: a background fade, then a button scale, with isHiding steering OnFinishAlphaBG and
 * OnFinishScaleBtn. Only the solo and multi buttons scale. The back box is shown, hidden and made
 * clickable together with the other boxes and labels. When hidden, the panel is parked 2000 units
 * to the left and MenuManager.OnEndHide is called.
 */
using UnityEngine;

public class MenuSoloMulti : MenuType
{
	public MenuMoveBtn menuMoveBtn;
	public UIImageButton btnSolo;
	public UIImageButton btnMulti;
	public TweenAlpha tweenAlphaBG;
	public TweenScale tweenSolo;
	public TweenScale tweenMulti ;
	public UISprite boxSolo;
	public UISprite boxMulti;
	public UISprite boxBack;
	public UILabel labelSolo;
	public UILabel labelMulti;
	public UILabel labelBack;

	private bool isHiding = false;
	
	
	public void Start(){
		// init to false
		gameObject.SetActive(false);
	}
	
	public override void show(){
		PluginScript.Instance.track("/menu/multisolo");
		isHiding = false;
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		tweenSolo.transform.localScale = tweenSolo.from;
		tweenMulti.transform.localScale = tweenMulti.from;
		boxSolo.enabled = false;
		boxMulti.enabled = false;
		boxBack.enabled = false;
		labelSolo.enabled = false;
		labelMulti.enabled = false;
		labelBack.enabled = false;
		tweenAlphaBG.Play(true);
		tweenAlphaBG.Reset();
	}
	
	public override void hide(){
		isHiding = true;
		menuMoveBtn.enabled = false;
		tweenSolo.Play(false);
		tweenSolo.Reset();
		tweenMulti.Play(false);
		tweenMulti.Reset();
		boxSolo.enabled = false;
		boxMulti.enabled = false;
		boxBack.enabled = false;
		labelSolo.enabled = false;
		labelMulti.enabled = false;
		labelBack.enabled = false;
		btnSolo.GetComponent<Collider>().enabled = false;
		btnMulti.GetComponent<Collider>().enabled = false;
		// The back action uses boxBack's own collider, since this panel has no separate back
		// button.
		boxBack.GetComponent<Collider>().enabled = false;
	}
	
	public override void disableButtons(){
	}
	
	public override void enableButtons(){
	}
	
	private void OnFinishAlphaBG(){
		if(!isHiding){
			tweenSolo.Play(true);
			tweenSolo.Reset();
			tweenMulti.Play(true);
			tweenMulti.Reset();
		}else{
			gameObject.SetActive(false);
			transform.localPosition = Vector3.left * 2000;
			MenuManager.Instance.OnEndHide();
		}
	}
	
	private void OnFinishScaleBtn(){
		if(isHiding){
			tweenAlphaBG.Play(false);
			tweenAlphaBG.Reset();
		}else{
			boxSolo.enabled = true;
			boxMulti.enabled = true;
			boxBack.enabled = true;
			labelSolo.enabled = true;
			labelMulti.enabled = true;
			labelBack.enabled = true;
			menuMoveBtn.enabled = true;
			btnSolo.GetComponent<Collider>().enabled = true;
			btnMulti.GetComponent<Collider>().enabled = true;
			boxBack.GetComponent<Collider>().enabled = true;
		}
	}
	
	/// <summary>
	/// Unlike the solo menu, these handlers play no click sound.
	/// </summary>
	private void OnSolo(){
		MenuManager.Instance.showSolo();
	}
	
	private void OnMulti(){
		MenuManager.Instance.showLobby();
	}
	
	private void OnBack(){
		MenuManager.Instance.showHome();
	}
	
	void Update () {
		// Escape only acts once the show chain has enabled boxBack's collider.
		if(Input.GetKey(KeyCode.Escape) && boxBack.GetComponent<Collider>().enabled){
			OnBack();
		}
	}
}
