/*
 * Steps a GameObject's collider box, local position, scale and rotation through keyframe lists
 * taken from an atlas of named animations. A play overload sets the playback state and applies an
 * entry at once. Update accumulates time and moves one entry at a time, each held for rate times
 * its nbFrames. When a pass ends it loops endlessly for nbLoop 0, repeats while the count stays
 * positive, or stops on the last entry and sends functionName to target. The four change flags
 * decide which properties are touched.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIMagmaTransformAnimation : MonoBehaviour
{
	public UIMagmaAtlasTransformAnimation atlasAnim;
	/// <summary>
	/// Number of passes to play: 0 loops forever, while a positive count is decremented at the end
	/// of each pass and playback stops when it reaches zero.
	/// </summary>
	public int nbLoop = 1;
	public bool playOnStart = false;
	[HideInInspector]
	public float time = 0;
	bool isPlay= false;
	public bool changePosition = false;
	public bool changeRotation = false;
	public bool changeScale = false;
	public bool changeCollider = false;
	/// <summary>
	/// Filled from this object's BoxCollider in Start when left empty; collider updates are skipped
	/// while it is null.
	/// </summary>
	public BoxCollider colliderAnim;
	string mAnimName = "";
	public int animCurrent = 0;
	/// <summary>
	/// Index of the current entry within animation animCurrent.
	/// </summary>
	int idFSCurrent = 0;
	float timeAnimCurrent =0;
	
	[HideInInspector]
	public int nbFramesFS = 0;
	int nbFramesAnim = 0;
	public GameObject target;
	public string functionName;
	
	
	public bool isPlaying
	{
		get {return isPlay;}
	}
	
	/// <summary>
	/// Fetches a collider if none is assigned. If playOnStart is set, it then plays the inspector's
	/// animCurrent with the inspector's loop count and callback.
	/// </summary>
	public void Start()
	{
		if(colliderAnim == null)
		{
			colliderAnim = GetComponent<BoxCollider>();
		}
		if(playOnStart)
		{
			play(animCurrent,nbLoop,target,functionName);
		}
		
	}
	
	/// <summary>
	/// Plays the first animation whose name matches exactly, or returns -1 when none matches.
	/// </summary>
	public int play(string anim,int nb = 1,GameObject t = null,string fct ="")
	{
		for(int i =0; i < atlasAnim.listAnim.Count;i++)
		{
			if(atlasAnim.listAnim[i].name == anim)
			{
				return play(i,nb,t,fct);
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Restarts anim from entry 0 with a fresh clock and applies that entry's enabled properties at
	/// once. An index outside the list returns -1 and changes nothing. Otherwise the result is the
	/// summed nbFrames of all entries, so entries holding 4 and 4 return 8.
	/// </summary>
	int play(int anim,int nb = 1,GameObject t = null,string fct ="")
	{
		if(anim >= atlasAnim.listAnim.Count || anim < 0)
			return -1;
		
		target = t;
		functionName = fct;
		nbLoop = nb;
		time =0;
		animCurrent = anim;
		idFSCurrent = 0;
		nbFramesFS = 0;
		nbFramesAnim = 0;
		isPlay = true;

		if(changeCollider && colliderAnim != null)
		{
			colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].sizeCollider;
			colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].centerCollider;
		}
		
		if(changePosition)
		{
			transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].position;
		}
		
		if(changeScale)
		{
			// Scale is multiplied into the current local scale, not assigned, so applied entries
			// compound: factors of 0.5 and then 0.5 leave a quarter of the starting scale.
			transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.x,
			                                   transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.y,
			                                   transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.z);
		}
		
		if(changeRotation)
		{
			transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].rotation;
		}
		int nbF = 0;
		for(int i =0; i < atlasAnim.listAnim[animCurrent].listFrameTransform.Count;i++)
		{
			nbF +=atlasAnim.listAnim[animCurrent].listFrameTransform[i].nbFrames;
		}
		return nbF;
	}
	
	/// <summary>
	/// Only halts Update's clock. The entry, time and loop count are kept, so resume continues from
	/// the same point.
	/// </summary>
	public void stop()
	{
		isPlay = false;
	}
	
	public void resume()
	{
		isPlay = true;
	}
	
	void Update() 
	{

		
		// Because of ExecuteInEditMode, Update also runs in the editor, but entries only advance
		// in play mode.
		if(Application.isPlaying)
		{
			// The animation advances only while it is playing, has at least one entry, and the
			// atlas framesPerSecond is positive.
			if(animCurrent >= 0 && atlasAnim.listAnim[animCurrent].listFrameTransform.Count > 0 && isPlay && atlasAnim.framesPerSecond > 0)
			{
				time += Time.deltaTime;
				// With rate 0.05 and nbFrames 4 an entry lasts 0.2 seconds. At time 0.23 the entry
				// advances and 0.03 is kept. At most one entry is advanced per Update.
				if((atlasAnim.rate*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].nbFrames) < time)
				{
					time -= (atlasAnim.rate*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].nbFrames);
					nbFramesAnim ++;
					// The index is incremented before the bounds check, so at the end of a pass it
					// equals the entry count, and each branch below brings it back into range.
					idFSCurrent ++;
					if(idFSCurrent >= atlasAnim.listAnim[animCurrent].listFrameTransform.Count)
					{
						//AnimFinished
						if(nbLoop == 0)
						{
							// With nbLoop at 0 the animation rewinds to entry 0 and keeps playing.
							reset();
						}
						else
						{
							nbLoop--;
							// A negative count also stops after one pass, because decrementing
							// keeps it below zero.
							if(nbLoop <= 0)
							{
								// Back on the last frame, so a later resume reads a valid frame.
								idFSCurrent --;
								isPlay = false;
								if(target != null)
								{
									// Passes this GameObject to the receiver; a missing receiver
									// is ignored.
									target.SendMessage(functionName,gameObject, SendMessageOptions.DontRequireReceiver);
								}
							}
							else
							{
								reset();
							}
						}
					}
					else
					{
						// Applies the newly reached entry's enabled properties.
						if(changeCollider && colliderAnim != null)
						{
							colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].sizeCollider;
							colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].centerCollider;
						}
						
						if(changePosition)
						{
							transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].position;
						}
						
						if(changeScale)
						{
							transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.x,
							                                   transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.y,
							                                   transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.z);
						}
						
						if(changeRotation)
						{
							transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].rotation;
						}
					}
				}
			}
		}	
	}
	
	/// <summary>
	/// Rewinds to entry 0 and reapplies its enabled properties without touching isPlay or nbLoop;
	/// Update uses it to begin another pass.
	/// </summary>
	public void reset()
	{
		idFSCurrent = 0;
		nbFramesFS = 0;
		nbFramesAnim = 0;
		time = 0;
		
		if(changeCollider && colliderAnim != null)
		{
			colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].sizeCollider;
			colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].centerCollider;
		}
		
		if(changePosition)
		{
			transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].position;
		}
		
		if(changeScale)
		{
			transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.x,
			                                   transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.y,
			                                   transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.z);
		}
		
		if(changeRotation)
		{
			transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].rotation;
		}
	}
	
	public int idAnim
	{
		get{return animCurrent;}
	}
	
	public int idFrame
	{
		get{return idFSCurrent;}
	}

	
	/// <summary>
	/// The setter selects the first animation with that name but does not play it, and an unknown
	/// name changes nothing. The getter returns only names set here.
	/// </summary>
	public string animName
	{
		get {return mAnimName;}
		set
		{
			for(int i =0; i < atlasAnim.listAnim.Count;i++)
			{
				if(atlasAnim.listAnim[i].name == value)
				{
					mAnimName = value;
					animCurrent = i;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Only moves the indices. Nothing is applied until Update next advances, and that step moves
	/// from idF to idF+1.
	/// </summary>
	public void setAnimFrame(int idAn,int idF)
	{
		animCurrent = idAn;
		idFSCurrent = idF;
	}
	
	/// <summary>
	/// Restores a saved point: it starts anim at entry frame with ti seconds already accumulated
	/// and nbFrames as the advanced-entry count, then applies that entry. It uses the same range
	/// check and returns the same value as the index overload.
	/// </summary>
	public int play(int anim,int frame,int nbFrames,float ti,int nb = 1,GameObject t = null,string fct ="")
	{
		if(anim >= atlasAnim.listAnim.Count || anim < 0)
			return -1;
		
		target = t;
		functionName =fct;
		nbLoop = nb;
		time =ti;
		animCurrent = anim;
		idFSCurrent = frame;
		nbFramesFS = 0;
		nbFramesAnim = nbFrames;
		isPlay = true;
		
		if(changeCollider && colliderAnim != null)
		{
			colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].sizeCollider;
			colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].centerCollider;
		}
		
		if(changePosition)
		{
			transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].position;
		}
		
		if(changeScale)
		{
			transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.x,
			                                   transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.y,
			                                   transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].scale.z);
		}
		
		if(changeRotation)
		{
			transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameTransform[idFSCurrent].rotation;
		}
		int nbF = 0;
		for(int i =0; i < atlasAnim.listAnim[animCurrent].listFrameTransform.Count;i++)
		{
			nbF +=atlasAnim.listAnim[animCurrent].listFrameTransform[i].nbFrames;
		}
		return nbF;
	}
}
