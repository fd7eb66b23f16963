/*
 * Makes an enemy jump once, after a random delay, unless it is already dying.
 */
using UnityEngine;

public class JumpRandom : MonoBehaviour
{
    public Enemy enemy;
    private float time;
    private bool isFinish = false;

    void Start()
    {
        // With integer arguments Random.Range excludes the max, so the delay is 2, 3 or 4 seconds.
        this.time = Random.Range(2, 5);
    }

    void Update()
    {
        if (!this.isFinish)
        {
            this.time -= Time.deltaTime;
            if (this.time < 0 && this.enemy.state != Enemy.State.Dying)
            {
                this.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * 200);
                this.isFinish = true;
            }

        }
    }
}
