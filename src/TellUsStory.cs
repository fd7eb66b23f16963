/*
 * Plays an intro camera sequence, then stops the music and loads the Loading scene with a ToGame
 * transition. A state machine in Update steps through listPts. After a first wait, it moves along
 * entry 0 while zooming in from a wide view. Each later entry then runs zoom out, move (straight
 * or along a quadratic Bezier), zoom in and wait. The time field builds up from deltaTime and is
 * reset at each state change, and Escape skips straight to the scene load.
 */
using UnityEngine;
using System.Collections.Generic;

public class TellUsStory : MonoBehaviour {

	public Camera camera;

	public enum TypePt
	{
		Linear,
		Bezier
	}

	public enum TypeMove
	{
		ZoomMove,
		Zoom,
		Wait,
		Move
	}

	[System.Serializable]
	public class PtStory{
		public Transform ptStart;
		public Transform ptEnd;
		public Transform ptControl;
		public TypePt type;
	}

	public List<PtStory> listPts;

	private float time;
	private int idPts;

	private TypeMove state;

	private bool zoomIn;

	private float orthoSizeStart = 0.5f;
	private float orthoSizeEnd = 0.4f;
	private float orthoSizeStartFirst = 2.0f;
	private float orthoSizeEndFirst = 0.4f;

	private float timeZoomMove = 2f;
	private float timeZoom = 1f;
	private float timeWait = 1f;
	private float timeMov = 2f;

	void Start () {
		camera.orthographicSize = orthoSizeStartFirst;
		state = TypeMove.Wait;
		zoomIn = true;
		idPts = 0;
		SoundManager.Instance.playMusic(SoundType.Music_Menu,0);
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		switch(state)
		{
		case TypeMove.ZoomMove:
			float oS = orthoSizeStartFirst;
			float oE = orthoSizeEndFirst;
			if(time >= timeZoomMove)
			{
				time = timeZoomMove;
			}
			// Position and zoom use the same fraction, which the clamp above caps at 1, so both
			// end exactly on entry 0's end point and orthoSizeEndFirst.
			this.transform.localPosition = Vector3.Lerp(listPts[idPts].ptStart.localPosition,listPts[idPts].ptEnd.localPosition,time/timeZoomMove);
			camera.orthographicSize = Mathf.Lerp(oS,oE,time/timeZoomMove);

			if(time >= timeZoomMove)
			{
				time = 0;
				state = TypeMove.Wait;
				idPts ++;
			}
		break;
		case TypeMove.Zoom:
			oS = orthoSizeStart;
			oE = orthoSizeEnd;
			// When zoomIn is false, the camera zooms out from orthoSizeEnd back to orthoSizeStart,
			// ahead of a move.
			if(!zoomIn)
			{
				oS  = orthoSizeEnd;
				oE = orthoSizeStart;
			}
			if(time >= timeZoom)
			{
				time = timeZoom;
			}
			camera.orthographicSize = Mathf.Lerp(oS,oE,time/timeZoom);

			if(time >= timeZoom)
			{
				time = 0;
				if(zoomIn)
				{
					state = TypeMove.Wait;
					idPts ++;
				}
				else
				{
					state = TypeMove.Move;
					if(listPts[idPts].type == TypePt.Bezier)
					{
						calculCourbeBezier(listPts[idPts].ptStart.localPosition,listPts[idPts].ptControl.localPosition,listPts[idPts].ptEnd.localPosition);
					}
				}
			}
			break;
		case TypeMove.Wait:
			if(time >= timeWait)
			{
				time = 0;
				if(idPts == 0)
				{
					state = TypeMove.ZoomMove;
				}
				else
				{
					state = TypeMove.Zoom;
				}
				zoomIn = false;

				// idPts only advances after a finished zoom-in, so reaching Count means every
				// entry has been shown.
				if(idPts >= listPts.Count)
				{
					SoundManager.Instance.stopMusic(1f);
					Manager.Instance.transition = Manager.TypeTransition.ToGame;
					Application.LoadLevel("Loading");
				}
			}
			break;
		case TypeMove.Move:
			if(time >= timeMov)
			{
				time = timeMov;
			}
			if(listPts[idPts].type == TypePt.Linear)
			{
				this.transform.localPosition = Vector3.Lerp(listPts[idPts].ptStart.localPosition,listPts[idPts].ptEnd.localPosition,time/timeMov);
			}
			else
			{
				// Finds the chord that holds t by walking the chord times, which sum to 1. newtime
				// ends as the offset inside that chord. For example, with chords 0.3 and 0.7 and t
				// 0.5, n becomes 1 and newtime becomes 0.2, giving a fraction of 0.2/0.7.
				float t = time/timeMov;
				float newtime = t;
				float ti = 0f;
				int n = 0;
				while(ti <= t && n < listPtsBezier.Count)
				{
					ti += listPtsBezier[n].time;
					if(ti < t)
					{
						newtime -= listPtsBezier[n].time;
						n++;
					}
				}
				// When t is near 1, rounding can carry the walk past the last chord, so n is
				// pulled back to the last index.
				if(n>=listPtsBezier.Count)n--;
				this.transform.localPosition = Vector3.Lerp(listPtsBezier[n].ptStart,listPtsBezier[n].ptEnd,newtime/listPtsBezier[n].time);
			}

			if(time >= timeMov)
			{
				time = 0;
				state = TypeMove.Zoom;
				zoomIn = true;
			}
			break;
		}
		if(Input.GetKey(KeyCode.Escape))
		{
			OnSkip();
		}
	}

	void OnSkip()
	{
		SoundManager.Instance.stopMusic(1f);
		Manager.Instance.transition = Manager.TypeTransition.ToGame;
		Application.LoadLevel("Loading");
	}

	Vector3 bezier(Vector3 begin, Vector3 pt, Vector3 end, float t)
	{
		// Computes (1-t)²·begin + 2t(1-t)·pt + t²·end for x and y only. The result's z is always
		// 0.
		return new Vector3((1-t)*(1-t)*begin.x +2*t*(1-t)*pt.x+t*t*end.x,(1-t)*(1-t)*begin.y +2*t*(1-t)*pt.y+t*t*end.y);
	}

	static int NB_PTS = 100;

	public class PtBezier
	{
		public Vector3 ptStart;
		public Vector3 ptEnd;
		public float time;
	}

	List<PtBezier> listPtsBezier = new List<PtBezier>();

	void calculCourbeBezier(Vector3 begin, Vector3 pt, Vector3 end)
	{
		listPtsBezier.Clear();
		Vector3 pts1 = begin;
		Vector3 pts2;
		float totalTime = 0;
		float add = 1f/NB_PTS;
		float n = 0;
		// Samples NB_PTS points starting at n = 0 and joins each to the previous point. Before the
		// final sample, n is forced to exactly 1, so summed float steps still finish on end.
		for(int i=0;i<NB_PTS;i++)
		{
			pts2 = bezier(begin,pt,end,n);

			PtBezier ptBezier = new PtBezier();
			ptBezier.ptStart = pts1;
			ptBezier.ptEnd = pts2;
			ptBezier.time = (pts2-pts1).magnitude;

			totalTime += ptBezier.time;

			listPtsBezier.Add(ptBezier);
			pts1 = pts2;
			n+=add;

			if(i == NB_PTS - 2)
			{
				n = 1;
			}
		}

		// Dividing by the total length turns each time into that chord's share of the arc. This
		// makes Move cover equal distances in equal time.
		foreach(PtBezier ptBezier in listPtsBezier)
		{
			ptBezier.time /= totalTime;
		}

	}

}
