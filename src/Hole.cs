/*
 * Pit trigger: a player entering it is killed and an enemy entering it is destroyed; other tags
 * are ignored.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{

    void Start()
    {
	
    }

    private void OnTriggerEnter(Collider other)
    {
        // Player
        if (other.tag == "Player")
            GameManager.Instance.killPlayer(Vector3.zero);
        // Enemy
        else if (other.tag == "Enemy")
            GameManager.Instance.destroyEnemy(other.GetComponent<Enemy>());
    }
}
