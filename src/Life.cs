/*
 * Life pickup: touching the player adds a life and destroys the pickup.
 */
using UnityEngine;

public class Life : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.Instance.increaseLife();
            GameManager.Instance.destroyBonus(this.gameObject);
        }
    }
}
