/*
 * Abstract base that menu panels implement so they can be shown, hidden and have their buttons
 * toggled.
 */
using UnityEngine;

public abstract class MenuType : MonoBehaviour {
	
	public abstract void show();
	public abstract void hide();
	
	public abstract void enableButtons();
	public abstract void disableButtons();
}
