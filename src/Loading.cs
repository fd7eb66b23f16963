/*
 * Loads the scene chosen by Manager's transition asynchronously while lighting progress sprites in
 * order; ToShop and ToMenu both load Menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Loading : MonoBehaviour {
	public List<UISprite> listProgress;

	// Use this for initialization
	void Start () {
		foreach(UISprite sprite in listProgress)
        {
            // Every sprite starts hidden, and the coroutine turns them on as loading advances.
            sprite.enabled = false;
        }

		StartCoroutine(loading());

		Resources.UnloadUnusedAssets();
	}

	IEnumerator loading()
	{
		AsyncOperation async=null;

		switch(Manager.Instance.transition)
		{
		case Manager.TypeTransition.ToMenu:
			async=Application.LoadLevelAsync("Menu");
			break;
		case Manager.TypeTransition.ToGame:
			async=Application.LoadLevelAsync("Game");
			break;
		case Manager.TypeTransition.ToShop:
			async=Application.LoadLevelAsync("Menu");
			break;
		case Manager.TypeTransition.ToStory:
			async=Application.LoadLevelAsync("Intro");
			break;
		case Manager.TypeTransition.ToConclu:
			async=Application.LoadLevelAsync("Conclu");
			break;
		}

		while(!async.isDone)
		{
			// The number of sprites lit is progress times their count, rounded down: progress 0.45
			// with 10 sprites lights the first 4.
			int nb=Mathf.FloorToInt(async.progress*listProgress.Count);
			for(int i=0;i<nb;)
			{
                listProgress[i].enabled = true;
				i++;
			}
			yield return null;
		}
	}

}
