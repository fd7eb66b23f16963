/*
 * Passes collision events from its own object on to Player, so that object's contacts also drive
 * ground detection.
 */
using UnityEngine;

public class PlayerTrans : MonoBehaviour {

    public Player player;

    void OnCollisionEnter(Collision collision)
    {
        player.OnCollisionEnter(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        player.OnCollisionStay(collision);
    }

    void OnCollisionExit(Collision collision)
    {
        player.OnCollisionExit(collision);
    }
}
