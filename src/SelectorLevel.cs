/*
 * Level-select cell whose idLevel, locked and finished setters store the value and update the
 * number label, lock icon and finish icon. Clicking an unlocked cell sends callback with the level
 * id to target; clicking a locked one plays the bad-click sound.
 */
using UnityEngine;

public class SelectorLevel : MonoBehaviour {
	
	public UILabel txtLevel;
	public UISprite picto;
	public UISprite lockSprite;
	public UISprite finishSprite;
	public TweenScale tween;

	private int _idLevel;
	private bool _locked;
	private bool _finished;
	public GameObject target;
	public string callback;

	private void Awake() {
		// Going through the property rather than the field also hides the finish icon from the
		// start.
		finished = false;
	}

	private void OnClick() {
		if(!_locked) {
			target.SendMessage(callback, _idLevel, SendMessageOptions.DontRequireReceiver);
		} else {
			SoundManager.Instance.playSound(SoundType.BadClick);
		}
	}

	public int idLevel {
		get {
			return _idLevel;
		}
		set {
			_idLevel = value;
			// Concatenating with an empty string turns the id into its decimal text, so 7 shows as
			// "7".
			txtLevel.text = "" + _idLevel;
		}
	}

	public bool locked {
		get {
			return _locked;
		}
		set {
			_locked = value;
			lockSprite.enabled = _locked;
		}
	}

	public bool finished {
		get {
			return _finished;
		}
		set {
			_finished = value;
			finishSprite.enabled = _finished;
		}
	}
}
