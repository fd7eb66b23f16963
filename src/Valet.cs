/*
 * Moves the object between originY and originY plus height over timeMax seconds each way, but only
 * while it is less than 750 units right of the player.
 */
using UnityEngine;

public class Valet : MonoBehaviour {
	public float timeMax;
	public float height;
	float originY;

	float time;
	bool sens=true;

	// Use this for initialization
	void Start () {
		originY=transform.localPosition.y;
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.localPosition.x - (GameManager.Instance.player.rig.transform.localPosition.x+GameManager.Instance.player.transform.localPosition.x)<750)
		{
			if(sens)
			{
				time+=Time.deltaTime;
				if(time>=timeMax)
				{
					time=timeMax;
					sens=!sens;
				}
			}
			else
			{
				time-=Time.deltaTime;
				if(time<=0)
				{
					time=0;
					sens=!sens;
				}
			}
			// With timeMax 2 and height 100, time 1 puts the object 50 units above its start.
			transform.localPosition=new Vector3(transform.localPosition.x,originY+((time/timeMax)*height),transform.localPosition.z);
		}
	}
}
