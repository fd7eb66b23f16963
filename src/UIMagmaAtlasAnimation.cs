using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class UIMagmaFrameSprite {
	public string sprite; //frame du sprite
	public int nbFrames; //nombre de Frame durant lequel le sprite reste
	public Vector3 sizeCollider;
	public Vector3 centerCollider;
	
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;
}

[System.Serializable]
public class UIMagmaAnim {
	public string name;//"Idle", "Attack", "Walk", "TireMouche", 
	public List<UIMagmaFrameSprite> listFrameSprite = new List<UIMagmaFrameSprite>();
	
}

public class UIMagmaAtlasAnimation : MonoBehaviour {
	public float rate = 0;
	[SerializeField][HideInInspector]
	private int mFPS = 30;
	[SerializeField]public List<UIMagmaAnim> listAnim = new List<UIMagmaAnim>();
	
	/// <summary>
	/// The setter keeps rate in seconds per frame: 30 gives about 0.0333. A serialized mFPS alone
	/// leaves rate at its field value, and 0 gives infinity.
	/// </summary>
	public int framesPerSecond {
		get {
			return mFPS;
		}
		set {
			mFPS = value;
			rate = 1f / mFPS;
		}
	}
	
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
