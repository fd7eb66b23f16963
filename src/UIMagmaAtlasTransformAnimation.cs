using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The same per-frame data as UIMagmaFrameSprite, without a sprite name.
/// </summary>
[System.Serializable]
public class UIMagmaFrameTransform {
	public int nbFrames; //nombre de Frame durant lequel le sprite reste
	public Vector3 sizeCollider;
	public Vector3 centerCollider;
	
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;
}

[System.Serializable]
public class UIMagmaTransformAnim {
	public string name;//"Idle", "Attack", "Walk", "TireMouche", 
	public List<UIMagmaFrameTransform> listFrameTransform = new List<UIMagmaFrameTransform>();
}

public class UIMagmaAtlasTransformAnimation : MonoBehaviour {

	public float rate = 0;
	[HideInInspector][SerializeField]
	private int mFPS = 30;

	[SerializeField]public List<UIMagmaTransformAnim> listAnim = new List<UIMagmaTransformAnim>();
	
	/// <summary>
	/// The setter keeps rate in seconds per frame: 30 gives about 0.0333. Only the setter updates
	/// rate, and setting 0 gives infinity.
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
