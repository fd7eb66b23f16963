/*
 * Every six seconds this picks a random active button and plays a two-leg wobble on it. The button
 * turns to a random z angle while shrinking to 0.8, then returns to rest. listRotButtons and
 * listScaleButtons are paired by index. Tweens passed to OnFinishRot and OnFinishScale are queued
 * and handled on the next Update, which reverses outward legs and treats return legs as the end of
 * the wobble; stopAnim cuts a wobble short.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuMoveBtn : MonoBehaviour {

	float time = 0;
	public List<TweenRotation> listRotButtons = new List<TweenRotation>();
	public List<TweenScale> listScaleButtons = new List<TweenScale>();
	float timeWaitMove = 6;
	int lastIndex = -1;
	List<TweenRotation> listRot = new List<TweenRotation>();
	List<TweenScale> listSca = new List<TweenScale>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		if(time > timeWaitMove){
			// Random.Range with ints excludes the upper bound, so the index covers every list slot
			// and the angle below falls between 60 and 109 degrees.
			int index = Random.Range(0, listRotButtons.Count);
			while(!listRotButtons[index].gameObject.activeInHierarchy){
				index = Random.Range(0, listRotButtons.Count);
			}
			listRotButtons[index].from = Vector3.zero;
			listRotButtons[index].to = Vector3.forward * Random.Range(60, 110);
			listRotButtons[index].Play(true);
			listRotButtons[index].Reset();
			listScaleButtons[index].from = Vector3.one;
			listScaleButtons[index].to = new Vector3(0.8f, 0.8f, 1);
			listScaleButtons[index].Play(true);
			listScaleButtons[index].Reset();
			time = 0;
			lastIndex = index;
		}
		foreach(TweenRotation rot in listRot){
			// A positive target z marks the outward leg; the return leg targets zero, so it lands
			// in the else branch, which clears lastIndex.
			if(rot.to.z > 0){
				rot.from = rot.to;
				rot.to = Vector3.zero;
				rot.Play(true);
				rot.Reset();
			}else{
				lastIndex = -1;
			}
		}
		listRot.Clear();
		foreach(TweenScale sc in listSca){
			// Outward scale legs start at 1 and go to 0.8; the return leg starts at 0.8, so it
			// falls to the else branch.
			if(sc.from.y == 1){
				sc.from = sc.to;
				sc.to = Vector3.one;
				sc.Play(true);
				sc.Reset();
			}else{
				lastIndex = -1;
			}
		}
		listSca.Clear();
	}
	
	void OnFinishRot(TweenRotation rot){
		listRot.Add(rot);
	}
	
	void OnFinishScale(TweenScale sc){
		listSca.Add(sc);
	}
	
	public void stopAnim(){
		if(lastIndex >= 0){
			listRotButtons[lastIndex].Reset();
			listScaleButtons[lastIndex].Reset();
			lastIndex = -1;
			listRot.Clear();
			listSca.Clear();
		}
	}
}
