/*
 * Runs the multiplayer lobby screen. show() hides every element and fades the background in. The
 * fade's end handler checks isHiding: after show() it reveals the title, searching indicator and
 * back button and asks ManagerLobby to join a room, and after hide() it deactivates the screen and
 * hands control back to MenuManager. Back, by button or Escape, leaves the room and returns to the
 * solo/multi menu. A disconnect resets the view and joins again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuLobby : MenuType
{
	public TweenAlpha tweenBG;
	public GameObject btnBack;
	public GameObject title;
	public GameObject waiting;
	public GameObject searching;
	public UILabel labelWaiting;
	
	public List<GameObject> listPlayers = new List<GameObject>();
	
	private bool isHiding = false;
	
	private int nbPlayers;
	private float timeWaiting;
	
	
	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive(false);
	}
	
	public override void show()
	{
		PluginScript.Instance.track("/menu/lobby");
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		isHiding = false;
		btnBack.SetActive(false);
		title.SetActive(false);
		waiting.SetActive(false);
		searching.SetActive(false);
		foreach (GameObject player in listPlayers) {
			player.SetActive(false);
		}
		tweenBG.Play(true);
		tweenBG.Reset();
	}
	
	public override void hide()
	{
		isHiding = true;
		btnBack.SetActive(false);
		title.SetActive(false);
		waiting.SetActive(false);
		searching.SetActive(false);
		tweenBG.Play(false);
		tweenBG.Reset();
	}
	
	public override void disableButtons()
	{
	}
	
	public override void enableButtons()
	{
	}
	
	private void OnFinishAlphaBG()
	{
		// isHiding is set by both show() and hide(), so this one handler serves both fade
		// directions.
		if (!isHiding) {
			title.SetActive(true);
			searching.SetActive(true);
			btnBack.SetActive(true);
			foreach (GameObject player in listPlayers) {
				player.SetActive(false);
			}
			
			ManagerLobby.Instance.target = gameObject;
			ManagerLobby.Instance.joinRoom();
		} else {
			gameObject.SetActive(false);
			transform.localPosition = Vector3.down*2000;
			
			MenuManager.Instance.OnEndHide();
		}
	}
	
	private void FixedUpdate()
	{
	}
	
	private void OnBack()
	{
		ManagerLobby.Instance.leaveRoom();
		MenuManager.Instance.showSoloMulti();
	}
	
	private void OnJoinedRoom()
	{
		searching.SetActive(false);
	}
	
	private void OnDisconnected()
	{
		searching.SetActive(true);
		waiting.SetActive(false);
		
		for (int i = 0; i < listPlayers.Count; i++) {
			listPlayers[i].SetActive(false);
		}
		
		ManagerLobby.Instance.joinRoom();
	}
	
	void Update()
	{
		// btnBack is only active between the end of the show fade and hide(), so Escape does
		// nothing during transitions.
		if (Input.GetKey(KeyCode.Escape) && btnBack.activeSelf) {
			OnBack();
		}
	}
}
