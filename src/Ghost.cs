/*
 * Hides the ghost sprite when its animation calls back at the end.
 */
using UnityEngine;

public class Ghost : MonoBehaviour
{
	public UISprite sprite;

    private void OnEndAnim()
    {
        this.sprite.enabled = false;
    }
}
