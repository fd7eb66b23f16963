/*
 * A shot effect registers itself with GameManager, plays the one-shot "Shoot" animation, and is
 * handed back to GameManager once that animation stops. destroyWeapon lets other code end it early
 * the same way.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {

    public UIMagmaSpriteAnimation spriteAnim;

    Vector3 correctPos;

    Vector3[] listPos = new Vector3[] { new Vector3(49f, 16f), new Vector3(97f, 7f), new Vector3(110f, 4f), new Vector3(146f, -31f) };

	// Use this for initialization
	void Awake () {
        GameManager.Instance.setTransWeapon(gameObject);
        spriteAnim.play("Shoot", 1, null, "");
        // The offset is taken from listPos by the starting frame index, so there must be an entry
        // for that index.
        spriteAnim.transform.localPosition = listPos[spriteAnim.idFrame];
	}

    void Update()
    {
        if (!spriteAnim.isPlaying)
        {
            GameManager.Instance.destroyWeapon(gameObject);
        }
    }

    public void destroyWeapon()
    {
        GameManager.Instance.destroyWeapon(gameObject);
    }
}
