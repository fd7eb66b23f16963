/*
 * Lays out a scrolling strip of house prefabs in groups separated by random gaps, and removes
 * houses once they scroll off the left. Start registers the prefabs with Spawner and builds a
 * first group. updateBG moves each house left and keeps the cursor x moving with them, and appends
 * a group when x falls below 1.5 display widths. createBG reads rdm from Start on, so rdm must be
 * assigned before then.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGComposerTown : MonoBehaviour {

	public List<GameObject> listPfHouse;
	public List<GameObject> listBG;
	public int sizeMin;
	public int sizeMax;
	public float holeWidthMin;
	public float holeWidthMax;
	public float speed;
	public float scale;
	public float alpha;

	public System.Random rdm;
	public float height = -240;

	/// <summary>
	/// Local x where the next house goes; gaps and house widths advance it and scrolling pulls it
	/// back.
	/// </summary>
	private float x;
	private float displayWidth;
	/// <summary>
	/// Starts at -1 so the first pick is unrestricted; with two or more prefabs, later picks never
	/// repeat the previous one.
	/// </summary>
	private int lastHouse = -1;

	// Use this for initialization
	void Start() {
		foreach (GameObject house in listPfHouse) {
			Spawner.InitPrefab(house);
		}

		// For example, activeHeight 540 on a 1920x1080 screen gives factor 0.5 and displayWidth
		// 960.
		float factor = (float)UIRoot.list[0].activeHeight / (float)Screen.height;
		displayWidth = Mathf.Ceil(Screen.width * factor);
	
		createBG();
	}
	
	// Update is called once per frame
	public void updateBG(float factor) {
		if (!enabled) return;

		// Walks backwards so RemoveAt does not shift an unvisited house into the current index.
		for (int i = listBG.Count - 1; i >= 0; i--) {
			listBG[i].transform.localPosition += speed * factor * Vector3.left;

			if (listBG[i].transform.localPosition.x < -displayWidth * 1.5f) {
				Spawner.Destroy(listBG[i]);
				listBG.RemoveAt(i);
			}
		}

		x -= speed * factor;
		// With displayWidth 960, a group is appended once x drops below 1440; each call appends at
		// most one group.
		if (x < displayWidth*1.5f) {
			createBG();			
		}
	}

	void createBG() {
		x += holeWidthMin + (float)rdm.NextDouble()*(holeWidthMax-holeWidthMin);

		// The upper bound is exclusive, so sizeMin 2 and sizeMax 4 give 2 or 3 houses.
		int size = rdm.Next(sizeMin, sizeMax);
		int iHouse = rdm.Next(0, listPfHouse.Count);
		while (lastHouse == iHouse && listPfHouse.Count > 1) {
			iHouse = rdm.Next(0, listPfHouse.Count);
		}
		lastHouse = iHouse;

		for (int i = 0; i < size; i++) {

			GameObject goHouse = Spawner.Instantiate(listPfHouse[iHouse], gameObject);
			UITexture[] textures = goHouse.GetComponentsInChildren<UITexture>();
			if (textures != null) {
				foreach (UITexture texture in textures) {
					texture.alpha = alpha;
				}
			}

			goHouse.transform.localScale = scale * goHouse.transform.localScale;
	
			goHouse.transform.localPosition = new Vector3(x, height, 1);

			// A prefab of unit scale has its width in the children: use Wall.width if present, else
			// the widest child scale, times the composer's scale.
			if (listPfHouse[iHouse].transform.localScale.x == 1) {
				Wall wall = goHouse.GetComponent<Wall>();
				if (wall == null) {
					float maxWidth = 0;
					foreach (Transform t in goHouse.transform) {
						if (t.localScale.x > maxWidth) maxWidth = t.localScale.x;	
					}
					x += maxWidth * scale;
				} else {
					x += wall.width * scale;
				}
			} else {
				// Otherwise the instance's x scale, already multiplied by scale, is taken as the
				// house's width.
				x+= goHouse.transform.localScale.x;
			}
		
			listBG.Add(goHouse);

			// Picks the next house's prefab now, so with several prefabs each house differs from
			// the one before it.
			iHouse = rdm.Next(0, listPfHouse.Count);
			while (lastHouse == iHouse && listPfHouse.Count > 1) {
				iHouse = rdm.Next(0, listPfHouse.Count);
			}
			lastHouse = iHouse;
		}

		x += holeWidthMin + (float)rdm.NextDouble()*(holeWidthMax-holeWidthMin);
	}


	public void destroyPrefab() {
		foreach (GameObject house in listPfHouse) {
			Spawner.DestroyPrefab(house);
		}
	}
}
