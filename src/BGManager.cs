/*
 * Scrolls background layers left by how far a target moved in x since the last frame, or at a
 * fixed rate in the menu. Each BG entry is a layer of objects moved at its own speed ratio and
 * wrapped to the right once it passes 1.5 display widths to the left. Start gives the shared rdm
 * to every composer and converts the screen size to UI units. Update moves the BG layers itself,
 * then passes the same factor to each composer's updateBG. Nothing moves while parallaxStopped is
 * set, or while target is null outside the menu.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BG {
	public List<GameObject> listBG;
	public float speed;
	public float randomMinX;
	public float randomWidth;
	public bool isStick;
	public bool noOverlap;
}

public class BGManager : MonoBehaviour {
	public GameObject target = null;

	public bool isMenu;

	public List<BG> listBG;
	public List<BGComposer> listBGComposer;
	public List<BGComposerTown> listBGComposerTown;
	
	public List<GameObject> listPfPlatform;

	public System.Random rdm;
	public float accelX = 0;

	/// <summary>
	/// Target's local x at the end of the previous Update; the next factor is the difference from
	/// it.
	/// </summary>
	private float lastPosX;
	/// <summary>
	/// The first Update only records lastPosX, so the first delta is not measured from zero.
	/// </summary>
	private bool firstTime = true;
	
	public float displayWidth;
	public float displayHeight;

	public bool parallaxStopped = false;

	private float maxDecal;
	private float curDecal;

	// Use this for initialization
	void Start () {
		foreach (BGComposer bg in listBGComposer) {
			bg.rdm = rdm;
		}
		foreach (BGComposerTown bg in listBGComposerTown) {
			bg.rdm = rdm;
		}

		float factor = (float)UIRoot.list[0].activeHeight / (float)Screen.height;
		displayWidth = Mathf.Ceil(Screen.width * factor);
		displayHeight = Mathf.Ceil(Screen.height * factor);
	}

	
	// Update is called once per frame
	void Update () {
		if (target == null && !isMenu) {
			return;
		}

		if (parallaxStopped) {
			return;
		}

		if (!firstTime) {
			float factor;
			if (isMenu) {
				// The menu has no target, so it scrolls at a fixed rate of 180 units a second.
				factor = Time.deltaTime * 90 * 2;
			} else {
				// For example, if the target moved from 400 to 412, factor is 12 and a layer with
				// speed 0.5 moves 6 units left.
				factor = target.transform.localPosition.x - lastPosX;
			}

			for (int i = 0; i < listBG.Count; i++) {
				for (int j = 0; j < listBG[i].listBG.Count; j++) {
					listBG[i].listBG[j].transform.localPosition += factor * listBG[i].speed * Vector3.left;
					if (listBG[i].listBG[j].transform.localPosition.x < -displayWidth * 1.5f) {
						// move it to the end of the row
						if (listBG[i].isStick) {
							// A piece's x scale is its width here: with three equal pieces laid
							// end to end, the piece leaving jumps to just past the last one.
							listBG[i].listBG[j].transform.localPosition +=  listBG[i].listBG[j].transform.localScale.x * 3 * Vector3.right;
						} else { 
							// For example, displayWidth 960 moves the piece 2880 units right.
							listBG[i].listBG[j].transform.localPosition +=  displayWidth*3 * Vector3.right;
						}
		
						// The extra offset is randomMinX plus a uniform amount in [0,
						// randomWidth).
						if (listBG[i].randomWidth > 0) {
							listBG[i].listBG[j].transform.localPosition += (listBG[i].randomMinX + (float)rdm.NextDouble() * listBG[i].randomWidth) * Vector3.right;
						} else {
							listBG[i].listBG[j].transform.localPosition += listBG[i].randomMinX * Vector3.right;
						}

						// Taking x as the left edge and x scale as the width, each pass moves
						// piece j to the right edge of any piece k it overlaps or sits inside;
						// passes repeat until one finds no overlap, up to 100 passes.
						if (listBG[i].noOverlap) {
							bool overlap = false;

							int idxInfinite = 0;
							do {
								
								overlap = false;
								for (int k = 0; k < listBG[i].listBG.Count; k++) {
									if (j != k) {
										if (listBG[i].listBG[j].transform.localPosition.x + listBG[i].listBG[j].transform.localScale.x > listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x) {
											if (listBG[i].listBG[j].transform.localPosition.x < listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x) {
												overlap = true;
												listBG[i].listBG[j].transform.localPosition = new Vector3(listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x, listBG[i].listBG[j].transform.localPosition.y, listBG[i].listBG[j].transform.localPosition.z);
												// Skips the remaining checks for this k and moves on
												// to the next piece.
												continue;
											}
										}

										if (listBG[i].listBG[j].transform.localPosition.x < listBG[i].listBG[k].transform.localPosition.x) {
											if (listBG[i].listBG[j].transform.localPosition.x + listBG[i].listBG[j].transform.localScale.x > listBG[i].listBG[k].transform.localPosition.x) {
												overlap = true;
												listBG[i].listBG[j].transform.localPosition = new Vector3(listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x, listBG[i].listBG[j].transform.localPosition.y, listBG[i].listBG[j].transform.localPosition.z);
												continue;
											}
										}

										if (listBG[i].listBG[j].transform.localPosition.x > listBG[i].listBG[k].transform.localPosition.x) {
											if (listBG[i].listBG[j].transform.localPosition.x + listBG[i].listBG[j].transform.localScale.x < listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x) {
												overlap = true;
												listBG[i].listBG[j].transform.localPosition = new Vector3(listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x, listBG[i].listBG[j].transform.localPosition.y, listBG[i].listBG[j].transform.localPosition.z);
												continue;
											}
										}

										if (listBG[i].listBG[j].transform.localPosition.x < listBG[i].listBG[k].transform.localPosition.x) {
											if (listBG[i].listBG[j].transform.localPosition.x + listBG[i].listBG[j].transform.localScale.x > listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x) {
												overlap = true;
												listBG[i].listBG[j].transform.localPosition = new Vector3(listBG[i].listBG[k].transform.localPosition.x + listBG[i].listBG[k].transform.localScale.x, listBG[i].listBG[j].transform.localPosition.y, listBG[i].listBG[j].transform.localPosition.z);
											}
										}
									}
								}
								idxInfinite++;
							} while(overlap && idxInfinite < 100);

							// At the cap, j may still overlap a piece; it is logged and left where
							// it is.
							if (idxInfinite >= 100) {
								Debug.Log("ATUTZUION " + listBG[i].listBG[j].name + " : " + listBG[i].listBG[j].transform.localPosition);
							}
						}
					}
				}
			}

			// Composers scroll by the same factor, so they also stop while parallax is stopped and
			// on the first frame.
			foreach (BGComposer bg in listBGComposer) {
				bg.updateBG(factor);
			}
			foreach (BGComposerTown bg in listBGComposerTown) {
				bg.updateBG(factor);
			}
		} else {
			firstTime = false;
		}
		// In the menu with no target, lastPosX keeps its value.
		if (target) {
			lastPosX = target.transform.localPosition.x;
		}
	}

	/// <summary>
	/// Passes prefab cleanup on to every composer.
	/// </summary>
	public void destroyPrefab() {
		foreach (BGComposer bg in listBGComposer) {
			bg.destroyPrefab();
		}

		foreach (BGComposerTown bg in listBGComposerTown) {
			bg.destroyPrefab();
		}
	}
}
