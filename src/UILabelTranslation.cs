/*
 * Replaces the text of a UILabel on the same object with the TextManager.translate entry keyed by
 * that text, optionally upper-cased; translate() runs the same step again.
 */
using UnityEngine;

public class UILabelTranslation: MonoBehaviour{
	public bool upperCase = false;
    public bool translateMe = true;

	void Start()
	{
        if (GetComponent<UILabel>() != null && translateMe)
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                label.text = TextManager.translate[label.text];
            }

            if (upperCase && label != null)
            {
                label.text = label.text.ToUpper();
            }
        }
	}

    public void translate() {
        Start();

    }

}
