/*
 * Reacts when an object tagged "Player" enters this trigger. An ordinary plank kills the player. A
 * special plank kills the player unless the player is sliding, and in that case it is knocked away
 * by physics. Once it is knocked away, every plank in listPlanks has its collider turned off, so
 * the rest of the group can no longer kill.
 */
using UnityEngine;
using System.Collections.Generic;

public class Plank : MonoBehaviour {

    public BoxCollider bc;

    public bool special;

    public List<Plank> listPlanks;

	void OnTriggerEnter (Collider other) {
        if (other.tag == "Player")
        {
            if (special)
            {
                // The Player component sits three transforms above the collider that entered, so
                // this lookup depends on that exact nesting.
                Player player = other.transform.parent.parent.parent.GetComponent<Player>();
                if (player.state != Player.State.Slide && player.state != Player.State.Jump_Slide)
                {
                    GameManager.Instance.killPlayer(Vector3.left);
                }
                else
                {
                    SoundManager.Instance.play3DSound(SoundType.Kill_Mob);
                    GetComponent<Rigidbody>().useGravity = true;
                    GetComponent<Rigidbody>().isKinematic = false;
                    // Locking Z position and X/Y rotation keeps the plank moving and spinning only
                    // in the 2D play plane.
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    GetComponent<Rigidbody>().AddRelativeForce((Vector3.right + Vector3.up) * 100);
                    GetComponent<Rigidbody>().AddRelativeTorque(Vector3.forward * 100);
                    bc.gameObject.layer = 18;
                    // Turning off the colliders of the linked planks stops them from killing the
                    // player after this one is broken.
                    foreach (Plank p in listPlanks)
                    {
                        p.bc.enabled = false;
                    }
                }
            }
            else
            {
                GameManager.Instance.killPlayer(Vector3.left);
            }
        }
	}
}
