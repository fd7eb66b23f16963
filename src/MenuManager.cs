/*
 * Owns the menu screens and switches between them in two phases. A show method calls hide() on the
 * current screen and records the next screen in menuCur. When the old screen finishes hiding, it
 * calls OnEndHide, which shows whatever menuCur now holds. Awake picks a random world background,
 * and Start opens the shop or home screen depending on Manager's transition. Yes/no popups disable
 * the current screen's buttons and route the answer back to it by message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
	public List<GameObject> listPfWorld;
	public GameObject parentWorld;
	
	public BGManager bgManager;
	
	public MenuHome menuHome;
	public MenuSoloMulti menuSoloMulti;
	public MenuLobby menuLobby;
	public MenuSelectLevel menuSelectLevel;
	public MenuSolo menuSolo;
	public MenuSettings menuSettings;
	public MenuShop menuShop;
	public PopupMenu popup;
	
	private MenuType menuCur;
	
	private static MenuManager instance = null;
	public static MenuManager Instance
	{
		get { return instance; }
	}
	
	void Awake ()
	{
		instance = this;
		
		// Random.Range with int arguments excludes the maximum, so id is always a valid index into
		// listPfWorld.
		int id = UnityEngine.Random.Range (0, listPfWorld.Count);
		GameObject world = NGUITools.AddChild(parentWorld, listPfWorld[id]);
		world.transform.localPosition = Vector3.forward*200;
		bgManager = world.GetComponent<BGManager>();
	}
	
	void Start ()
	{
		bgManager.rdm = new System.Random();
		bgManager.isMenu = true;
		
		switch (Manager.Instance.transition)
		{
			case Manager.TypeTransition.ToShop:
				menuShop.fixShow();
				menuCur = menuShop;
				break;
			case Manager.TypeTransition.ToMenu:
				menuHome.fixShow();
				menuCur = menuHome;
				break;
		}
	}
	
	public void showHome()
	{
		// menuCur must be reassigned here, before the old screen's hide animation ends and calls
		// OnEndHide.
		menuCur.hide();
		menuCur = menuHome;
	}
	
	public void showSolo()
	{
		menuCur.hide();
		menuCur = menuSolo;
	}
	
	public void showSoloMulti()
	{
		menuCur.hide();
		menuCur = menuSoloMulti;
	}
	
	public void showLobby()
	{
		menuCur.hide();
		menuCur = menuLobby;
	}
	
	public void showSelectLevel()
	{
		menuCur.hide();
		menuCur = menuSelectLevel;
	}
	
	public void showSettings()
	{
		menuCur.hide();
		menuCur = menuSettings;
	}
	
	public void showShop()
	{
		menuCur.hide();
		menuCur = menuShop;
	}

	public void showPopupYesNo(string question, string yes, string no)
	{
		menuCur.disableButtons();
		popup.target = gameObject;
		popup.callback = "OnAnswer";
		popup.showYesNo(question, yes, no);
	}
	
	private void OnAnswer(int answer)
	{
		menuCur.enableButtons();
		menuCur.SendMessage("OnAnswer", answer, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnEndHide()
	{
		menuCur.show();
	}
}
