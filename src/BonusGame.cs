using UnityEngine;

public class BonusGame : MonoBehaviour {
	public TypeBonus type;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Gives the bonus before destroying the pickup, since the effect is spawned from this
	/// position.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			SoundManager.Instance.play3DSound(SoundType.Bonus);
			GameManager.Instance.addBonus(transform.position, type);
			GameManager.Instance.destroyBonus (gameObject);
		}
	}
}
