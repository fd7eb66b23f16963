/*
 * Plays menu music on the ending screen and starts the tsEnd fade after five seconds. Once
 * OnEndAlpha sets bWait, it waits five more seconds, then loads the Loading scene toward the menu;
 * Escape skips straight there.
 */
using UnityEngine;

public class Conclu : MonoBehaviour {

	bool bTween;
	bool bWait;
	float time;
	public TweenAlpha tsEnd;

	// Use this for initialization
	void Start () {

		SoundManager.Instance.playMusic(SoundType.Music_Menu,0);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!bTween)
		{
			time+=Time.deltaTime;
			if(time>5)
			{
				tsEnd.Play(true);
				bTween = true;
				time = 0;
			}
		}

		if(bWait)
		{
			time+=Time.deltaTime;
			if(time>5)
			{
				Manager.Instance.transition = Manager.TypeTransition.ToMenu;
				Application.LoadLevel("Loading");
			}
		}

		if(Input.GetKey(KeyCode.Escape))
		{
			OnSkip();
		}
	}

	void OnEndAlpha()
	{ 
		bWait=true;
	}

	void OnSkip()
	{
		Manager.Instance.transition = Manager.TypeTransition.ToMenu;
		Application.LoadLevel("Loading");
	}
}
