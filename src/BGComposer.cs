/*
 * Scrolls a strip of background pieces leftward and keeps it filled. updateBG moves every piece,
 * drops those far past the left edge and appends new runs at the cursor x, which shifts by the
 * same amount so that runs join up.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGComposer : MonoBehaviour {

	public List<GameObject> listPfBGMiddle;
	public List<GameObject> listPfBGBorder;
	public List<GameObject> listBG;
	public int sizeMin;
	public int sizeMax;
	public float holeWidthMin;
	public float holeWidthMax;

	public float speed;

	public System.Random rdm;

	private float x;
	private float displayWidth;

	// Use this for initialization
	void Start () {
	
		foreach(GameObject go in listPfBGMiddle)
		{
			Spawner.InitPrefab(go);
		}
		foreach(GameObject go in listPfBGBorder)
		{
			Spawner.InitPrefab(go);
		}

		// Converts screen pixels to UI units; e.g. an active height of 640 on a 1280x720 screen
		// gives 0.889 and a display width of 1138.
		float ratio = (float)UIRoot.list[0].activeHeight/Screen.height;
		displayWidth = Mathf.Ceil(Screen.width*ratio);

		createBG();
	}
	
	public void updateBG (float factor) {
	
		// Runs backwards so RemoveAt does not skip the next piece.
		for(int i=listBG.Count-1;i>=0;i--)
		{
			listBG[i].transform.localPosition+=speed*factor*Vector3.left;
			if(listBG[i].transform.localPosition.x<-displayWidth*1.5f)
			{
				Spawner.Destroy(listBG[i]);
				listBG.RemoveAt(i);
			}
		}

		x-=speed*factor;
		if(x<displayWidth*1.5f)
		{
			createBG();
		}
	}

	void createBG()
	{
		// Each run is a left border, then count middles alternating between styles n and 1-n, then
		// a right border, with a random gap before and after. x advances by each piece's
		// localScale.x.
		x+=holeWidthMin+((float)rdm.NextDouble())*(holeWidthMax-holeWidthMin);
		int count = rdm.Next(sizeMin,sizeMax);
		int n = rdm.Next(0,listPfBGMiddle.Count);
		for(int i=0;i<count;i++)
		{
			if(i==0)
			{
				GameObject goBorder = Spawner.Instantiate(listPfBGBorder[0+n*2],gameObject);
				goBorder.transform.localPosition=new Vector3(x,-240,1);
				x+=goBorder.transform.localScale.x;
				listBG.Add(goBorder);
			}

			GameObject go = Spawner.Instantiate(listPfBGMiddle[n],gameObject);
			go.transform.localPosition=new Vector3(x,-240,1);
			x+=go.transform.localScale.x;
			listBG.Add(go);

			if(i==count-1)
			{
				GameObject goBorder = Spawner.Instantiate(listPfBGBorder[1+n*2],gameObject);
				goBorder.transform.localPosition=new Vector3(x,-240,1);
				x+=goBorder.transform.localScale.x;
				listBG.Add(goBorder);
			}
			n=1-n;
		}
		x+=holeWidthMin+((float)rdm.NextDouble())*(holeWidthMax-holeWidthMin);
	}

	public void destroyPrefab()
	{
		foreach(GameObject go in listPfBGMiddle)
		{
			Spawner.DestroyPrefab(go);
		}
		foreach(GameObject go in listPfBGBorder)
		{
			Spawner.DestroyPrefab(go);
		}
	}
}
