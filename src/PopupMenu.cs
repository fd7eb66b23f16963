/*
 * Yes/no popup: showYesNo fills the three labels and animates in, and OnEndMove enables both
 * buttons when the move ends. Any choice calls hide, and when that move finishes the popup is
 * deactivated and callback is sent to target with answer.
 */
using UnityEngine;

public class PopupMenu : MonoBehaviour {

	public TweenPosition tweenQuestion;
	public TweenPosition tweenYes;
	public TweenPosition tweenNo;
	public TweenAlpha tweenBG;
	public GameObject boxYes;
	public GameObject boxNo;
	public UILabel labelQuestion;
	public UILabel labelYes;
	public UILabel labelNo;

	public GameObject target;
	public string callback;
	public bool isHiding;

	public int answer;

	public void Start() {
		gameObject.SetActive(false);
	}

	public void showYesNo(string question, string yes, string no) {
		isHiding = false;
		gameObject.SetActive(true);
		transform.localPosition = Vector3.back * 50;
		boxYes.GetComponent<Collider>().enabled = false;
		boxNo.GetComponent<Collider>().enabled = false;
		tweenQuestion.Play(true);
		tweenQuestion.Reset();
		tweenYes.Play(true);
		tweenYes.Reset();
		tweenNo.Play(true);
		tweenNo.Reset();
		tweenBG.Play(true);
		tweenBG.Reset();
		labelQuestion.text = question;
		labelYes.text = yes;
		labelNo.text = no;
	}

	public void hide() {
		isHiding = true;
		boxYes.GetComponent<Collider>().enabled = false;
		boxNo.GetComponent<Collider>().enabled = false;
		tweenQuestion.Play(false);
		tweenQuestion.Reset();
		tweenYes.Play(false);
		tweenYes.Reset();
		tweenNo.Play(false);
		tweenNo.Reset();
		tweenBG.Play(false);
		tweenBG.Reset();
	}

	private void OnEndMove() {
		if(isHiding) {
			gameObject.SetActive(false);
			if(target != null) {
				// answer is 1 for yes, 0 for no and -1 for Escape.
				target.SendMessage(callback, answer, SendMessageOptions.DontRequireReceiver);
			}
		} else {
			boxYes.GetComponent<Collider>().enabled = true;
			boxNo.GetComponent<Collider>().enabled = true;
		}
	}
	
	private void OnYes() {
		SoundManager.Instance.playSound(SoundType.Click);
		hide();
		// answer is read only in OnEndMove on the hiding pass, so it can be set after hide has
		// started the move.
		answer = 1;
	}
	
	private void OnNo() {
		SoundManager.Instance.playSound(SoundType.Click);
		hide();
		answer = 0;
	}

	private void Update() {
		if(Input.GetKey(KeyCode.Escape) && boxNo.GetComponent<Collider>().enabled){
			answer = -1;
			hide ();
		}
	}
}
