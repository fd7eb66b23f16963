/*
 * Plays frame-based animations on a UISprite from an atlas of named animations, each a list of
 * entries held for nbFrames ticks of the atlas rate. A play overload sets the playback state and
 * shows an entry at once. Update then accumulates time and steps one entry at a time, optionally
 * also applying each entry's collider box, local position, multiplied scale and rotation. At the
 * end of a pass the animation loops forever, repeats a set number of times, or stops and sends
 * functionName to target. stop and resume only toggle the playing flag.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
public class UIMagmaSpriteAnimation : MonoBehaviour
{
	public UIMagmaAtlasAnimation atlasAnim;
	/// <summary>
	/// Number of passes to play: 0 loops forever, while a positive count is decremented at the end
	/// of each pass and playback stops when it reaches zero.
	/// </summary>
	public int nbLoop = 1;
	public bool playOnStart = false;
	public UISprite sprite;
	[HideInInspector]
	public float time = 0;
	bool isPlay= false;
	public bool changePosition = false;
	public bool changeRotation = false;
	public bool changeScale = false;
	public bool changeCollider = false;
	public BoxCollider colliderAnim;
	string mAnimName = "";
	public int animCurrent = 0;
	/// <summary>
	/// Index of the shown entry within animation animCurrent.
	/// </summary>
	int idFSCurrent = 0;
	float timeAnimCurrent =0;

	[HideInInspector]
	public int nbFramesFS = 0;
	/// <summary>
	/// Counts entries advanced since the last play or reset; play's resume overload can seed it.
	/// </summary>
	int nbFramesAnim = 0;
	public GameObject target;
	public string functionName;


	public bool isPlaying
	{
		get {return isPlay;}
	}

	/// <summary>
	/// Falls back to a BoxCollider on the same object. If playOnStart is set, it then starts the
	/// animation chosen in the inspector with the inspector's loop count and callback.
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
	/// Plays the first animation whose name matches exactly. It returns -1 when no name matches,
	/// and otherwise returns the index overload's result.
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
	/// Restarts animation anim from its first entry with a fresh clock. An index outside the list
	/// returns -1 and changes nothing. Otherwise the result is the sum of nbFrames over all
	/// entries, so entries holding 2, 3 and 1 return 6.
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
		if(sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}
		// Shows the first entry at once instead of waiting for Update's first step, so entry 0 has
		// to exist.
		sprite.spriteName = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sprite;
		sprite.MakePixelPerfect();

		if(changeCollider && colliderAnim != null)
		{
			colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sizeCollider;
			colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].centerCollider;
		}
		
		if(changePosition)
		{
			transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].position;
		}
		
		if(changeScale)
		{
			// Scale is multiplied into the current local scale, not assigned, so every applied
			// entry compounds: factors of 2 and then 2 give four times the starting scale.
			transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.x,
			                                  transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.y,
			                                  transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.z);
		}
		
		if(changeRotation)
		{
			transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].rotation;
		}
		int nbF = 0;
		for(int i =0; i < atlasAnim.listAnim[animCurrent].listFrameSprite.Count;i++)
		{
			nbF +=atlasAnim.listAnim[animCurrent].listFrameSprite[i].nbFrames;
		}
		return nbF;
	}

	/// <summary>
	/// Only freezes Update's clock. The shown entry, time and loop count are kept, so resume
	/// continues from the same point.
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
		if(sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}

		// Because of ExecuteInEditMode, Update also runs in the editor; outside play mode it only
		// fetches the sprite.
		if(Application.isPlaying)
		{
			// The animation advances only while it is playing, has at least one entry, and the
			// atlas framesPerSecond is positive.
			if(animCurrent >= 0 && atlasAnim.listAnim[animCurrent].listFrameSprite.Count > 0 && isPlay && atlasAnim.framesPerSecond > 0)
			{
				time += Time.deltaTime;
				// An entry is held for rate times its nbFrames seconds. With rate 0.1 and nbFrames
				// 3 it switches once time passes 0.3. At most one entry is advanced per Update,
				// and the leftover time is kept.
				if((atlasAnim.rate*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].nbFrames) < time)
				{
					nbFramesAnim ++;
					time -= (atlasAnim.rate*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].nbFrames);

					nbFramesFS = 0;
					// The last entry is detected before incrementing, so when playback stops the
					// index stays on the last shown entry.
					if(idFSCurrent+1 >= atlasAnim.listAnim[animCurrent].listFrameSprite.Count)
					{
						//AnimFinished
						if(nbLoop == 0)
						{
							// With nbLoop at 0 the pass restarts endlessly.
							reset();
						}
						else
						{
							nbLoop--;
							// A negative count also stops after one pass, because decrementing
							// keeps it below zero. The callback receives this GameObject, and a
							// missing receiver is ignored.
							if(nbLoop <= 0)
							{
								isPlay = false;
								if(target != null)
								{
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
						// Moves to the next entry and applies the same properties that play
						// applies.
						idFSCurrent ++;
						sprite.spriteName = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sprite;
						sprite.MakePixelPerfect();

						if(changeCollider && colliderAnim != null)
						{
							colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sizeCollider;
							colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].centerCollider;
						}
						
						if(changePosition)
						{
							transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].position;
						}
						
						if(changeScale)
						{
							transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.x,
						   	                                   transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.y,
						    	                                 transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.z);
						}
						
						if(changeRotation)
						{
							transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].rotation;
						}
					}
				}
			}
		}	
	}

	/// <summary>
	/// Rewinds to the first entry of the current animation and reapplies its properties, leaving
	/// isPlay and nbLoop untouched; Update calls it to start another pass.
	/// </summary>
	public void reset()
	{
		idFSCurrent = 0;
		nbFramesFS = 0;
		nbFramesAnim = 0;
		time = 0;

		sprite.spriteName = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sprite;
		sprite.MakePixelPerfect();

		if(changeCollider && colliderAnim != null)
		{
			colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sizeCollider;
			colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].centerCollider;
		}
		
		if(changePosition)
		{
			transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].position;
		}
		
		if(changeScale)
		{
			transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.x,
			                                   transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.y,
			                                   transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.z);
		}
		
		if(changeRotation)
		{
			transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].rotation;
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
	/// The setter selects the first animation with that name but does not start it, and an unknown
	/// name leaves both animCurrent and the stored name unchanged. The getter returns only what was
	/// last set here, because play does not update it.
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
	/// Jumps to an entry and swaps only the sprite name. There is no pixel-perfect resize and no
	/// collider or transform change, and the clock and playing flag keep their values.
	/// </summary>
	public void setAnimFrame(int idAn,int idF)
	{
		animCurrent = idAn;
		idFSCurrent = idF;
		sprite.spriteName = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sprite;
	}

	/// <summary>
	/// Restores a saved playback point: it starts anim at entry frame with ti seconds already
	/// accumulated and nbFrames as the advanced-entry count. It uses the same range check and
	/// returns the same value as the index overload.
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
		if(sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}

		// Logs the animation index and its entry count when frame lies at or past the end of the
		// entry list.
		if(idFSCurrent >= atlasAnim.listAnim[animCurrent].listFrameSprite.Count)
		{
			Debug.Log("Count:"+animCurrent+"   "+atlasAnim.listAnim[animCurrent].listFrameSprite.Count);
		}
		sprite.spriteName = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sprite;
		sprite.MakePixelPerfect();

		if(changeCollider && colliderAnim != null)
		{
			colliderAnim.size = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].sizeCollider;
			colliderAnim.center = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].centerCollider;
		}
		
		if(changePosition)
		{
			transform.localPosition =  atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].position;
		}
		
		if(changeScale)
		{
			transform.localScale = new Vector3(	transform.localScale.x*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.x,
			                                  transform.localScale.y*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.y,
			                                  transform.localScale.z*atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].scale.z);
		}
		
		if(changeRotation)
		{
			transform.localRotation = atlasAnim.listAnim[animCurrent].listFrameSprite[idFSCurrent].rotation;
		}
		int nbF = 0;
		for(int i =0; i < atlasAnim.listAnim[animCurrent].listFrameSprite.Count;i++)
		{
			nbF +=atlasAnim.listAnim[animCurrent].listFrameSprite[i].nbFrames;
		}
		return nbF;
	}
}
