// Stand-in for the UI toolkit's tweens (NGUI, global namespace), written from its callers: a tween
// moves its value from `from` to `to` over `duration` of real time, then sends callWhenFinished
// to eventReceiver with itself as the argument and switches off.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor;
	bool forward = true;

	/// <summary>Plays from the current point towards the end of that direction.</summary>
	public void Play(bool forward) {
		this.forward = forward;
		enabled = true;
	}
	/// <summary>Goes back to the start of the current direction.</summary>
	public void Reset() {
		factor = forward ? 0f : 1f;
		Sample(factor);
	}

	void Update() {
		factor += (duration > 0f ? Time.realDelta / duration : 1f) * (forward ? 1f : -1f);
		bool done = forward ? factor >= 1f : factor <= 0f;
		if (done) factor = forward ? 1f : 0f;
		Sample(factor);
		if (!done) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}
	protected abstract void Sample(float f);
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void Sample(float f) { transform.localScale = from + (to - from) * f; }
}
public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;
	protected override void Sample(float f) { transform.localPosition = from + (to - from) * f; }
}
public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;
	protected override void Sample(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }
}
/// <summary>Fades the widget on its object, or every widget under it.</summary>
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;
	protected override void Sample(float f) {
		UIWidget own = GetComponent<UIWidget>();
		UIWidget[] widgets = own != null ? new UIWidget[] { own } : GetComponentsInChildren<UIWidget>(true);
		foreach (UIWidget w in widgets) w.alpha = from + (to - from) * f;
	}
}
