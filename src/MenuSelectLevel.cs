/*
 * Lists the story levels of one world at a time, and the arrow handlers keep the world index
 * idWorld within 0 to 2. Start numbers the selectors from 1 in child order and marks each one
 * locked, unlocked or finished against SaveManager.levelUnlock. Switching world plays the title
 * and selectors out. The title's end handler sees changedWorld, recomputes the states and plays
 * them back in, and the next end of the title tween shows the arrows and enables input. Picking a
 * level stores a global level index in Manager and loads the Loading scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSelectLevel : MenuType
{
	public GameObject listLevels;
	public List<SelectorLevel> listSelectorLevels;
	
	/// <summary>
	/// Index of the world shown; index 0 is displayed as world 1 in txtWorld.
	/// </summary>
	private int idWorld = 0;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public TweenPosition tweenTitle;
	public TweenAlpha tweenBG;
	public MenuMoveBtn menuMoveBtn;
	
	/// <summary>
	/// Tells OnEndMoveTitle that the title tween ended because of a world change rather than
	/// because of show() or hide().
	/// </summary>
	private bool changedWorld = false;
	
	public UILabel txtWorld;
	public UIImageButton btnBack;
	public TweenScale tweenBack;
	
	private bool isHiding = false;
	
	// Use this for initialization
	void Start ()
	{
		int id = 1;
		foreach (Transform child in listLevels.transform)
		{
			SelectorLevel s = child.GetComponent<SelectorLevel>();
			s.idLevel = id;
			listSelectorLevels.Add(s);
			id++;
		}
		
		for (int i = 0; i < listSelectorLevels.Count; i++)
		{
			// A selector's global index is idWorld*Count + i. With 10 selectors, idWorld 1 and
			// levelUnlock 12, indexes 10 and 11 are finished, 12 is unlocked but unfinished, and
			// 13 onward are locked.
			if (SaveManager.Instance.levelUnlock >= idWorld*listSelectorLevels.Count + i)
			{
				if (SaveManager.Instance.levelUnlock > idWorld*listSelectorLevels.Count + i)
					listSelectorLevels[i].finished = true;
				else
					listSelectorLevels[i].finished = false;
				
				listSelectorLevels[i].locked = false;
			}
			else
			{
				listSelectorLevels[i].locked = true;
				listSelectorLevels[i].finished = false;
			}
			
			// Each selector's first grandchild holds the rotation and scale tweens that
			// MenuMoveBtn animates.
			menuMoveBtn.listRotButtons.Add(listSelectorLevels[i].transform.GetChild(0).GetChild(0).GetComponent<TweenRotation>());
			menuMoveBtn.listScaleButtons.Add(listSelectorLevels[i].transform.GetChild(0).GetChild(0).GetComponent<TweenScale>());
		}
		
		txtWorld.text = TextManager.translate["res_world"] + " " + (idWorld + 1).ToString();
		
		gameObject.SetActive(false);
	}
	
	public override void show()
	{
		PluginScript.Instance.track("/menu/selectLevel");
		
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		isHiding = false;
		
		tweenBG.Play(true);
		tweenBG.Reset();
		
		tweenTitle.Play(true);
		tweenTitle.Reset();
		
		foreach (SelectorLevel s in listSelectorLevels)
		{
			s.tween.Play(true);
			s.tween.Reset();
			
			// Selectors stay unclickable until the title tween finishes and OnEndMoveTitle turns
			// their colliders back on.
			s.GetComponent<Collider>().enabled = false;
		}
		
		tweenBack.Play(true);
		tweenBack.Reset();
		
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
	}
	
	public override void hide()
	{
		isHiding = true;
		tweenBG.Play(false);
		tweenBG.Reset();
		
		tweenTitle.Play(false);
		tweenTitle.Reset();
		
		foreach (SelectorLevel s in listSelectorLevels)
		{
			s.tween.Play(false);
			s.tween.Reset();
			
			s.GetComponent<Collider>().enabled = false;
		}
		
		tweenBack.Play(false);
		tweenBack.Reset();
		
		btnBack.GetComponent<Collider>().enabled = false;
		menuMoveBtn.enabled = false;
	}
	
	public override void disableButtons()
	{
	}
	
	public override void enableButtons()
	{
	}
	
	private void OnEndAlpha()
	{
		menuMoveBtn.enabled = true;
	}
	
	private void OnEndMoveTitle()
	{
		if (!changedWorld)
		{
			if (isHiding)
			{
				gameObject.SetActive(false);
				transform.localPosition = Vector3.up*2000;
				MenuManager.Instance.OnEndHide();
			}
			else
			{
				if (idWorld == 0)
					leftArrow.SetActive(false);
				else
					leftArrow.SetActive(true);
				
				// The right arrow is hidden on world index 2, which matches the upper limit
				// checked in OnRight.
				if (idWorld < 2)
					rightArrow.SetActive(true);
				else
					rightArrow.SetActive(false);
					
				foreach (SelectorLevel s in listSelectorLevels)
				{
					s.GetComponent<Collider>().enabled = true;
				}
				
				btnBack.GetComponent<Collider>().enabled = true;
			}
		}
		else
		{
			changedWorld = false;
			
			for (int i = 0; i < listSelectorLevels.Count; i++)
			{
				if (SaveManager.Instance.levelUnlock >= idWorld*listSelectorLevels.Count + i)
				{
					if (SaveManager.Instance.levelUnlock > idWorld*listSelectorLevels.Count + i)
						listSelectorLevels[i].finished = true;
					else
						listSelectorLevels[i].finished = false;
					
					listSelectorLevels[i].locked = false;
				}
				else
				{
					listSelectorLevels[i].finished = false;
					listSelectorLevels[i].locked = true;
				}
			}
			
			txtWorld.text = TextManager.translate["res_world"] + " " + (idWorld + 1).ToString();
			
			tweenTitle.Play(true);
			tweenTitle.Reset();
			
			menuMoveBtn.stopAnim();
			foreach (SelectorLevel s in listSelectorLevels)
			{
				s.tween.Play(true);
				s.tween.Reset();
			}
		}
	}
	
	private void OnLeft()
	{
		SoundManager.Instance.playSound(SoundType.Click);
		
		if (idWorld > 0)
		{
			idWorld--;
			changeWorld();
		}
	}
	
	private void OnRight()
	{
		SoundManager.Instance.playSound(SoundType.Click);
		
		if (idWorld < 2)
		{
			idWorld++;
			changeWorld();
		}
	}
	
	private void changeWorld()
	{
		changedWorld = true;
		
		foreach (SelectorLevel s in listSelectorLevels)
		{
			s.tween.Play(false);
			s.tween.Reset();
			
			s.GetComponent<Collider>().enabled = false;
		}
		
		tweenTitle.Play(false);
		tweenTitle.Reset();
		
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		// Back waits for the slide to end, as it does after show.
		btnBack.GetComponent<Collider>().enabled = false;
	}
	
	private void OnLevel(int idLevel)
	{
		SoundManager.Instance.playSound(SoundType.Click);
		PluginScript.Instance.hidePub(0);
		Manager.Instance.modeGame = Mode.Story;
		// idLevel starts at 1. With 10 selectors, world index 1 and idLevel 3 give level 12, the
		// same index used for the locked state. The first level of each world takes the story
		// transition.
		Manager.Instance.level = idWorld*listSelectorLevels.Count + idLevel - 1;
		if (idLevel == 1)
			Manager.Instance.transition = Manager.TypeTransition.ToStory;
		else
			Manager.Instance.transition = Manager.TypeTransition.ToGame;
		Application.LoadLevel("Loading");
	}

	private void OnBack()
	{
		SoundManager.Instance.playSound(SoundType.Click);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		MenuManager.Instance.showSolo();
	}
	
	void Update()
	{
		// The back collider doubles as the guard, so Escape only works while the screen accepts
		// input.
		if (Input.GetKey(KeyCode.Escape) && btnBack.GetComponent<Collider>().enabled)
		{
			OnBack();
		}
	}
}
