/*
 * Runs a piranha that stays idle until the player is within 750 units. It then waits up to a
 * second, playing its attack animation and a single splash. After that it jumps along a gravity
 * arc sized to reach a target height in one second, lands and jumps again. Touching the player
 * kills them unless they are sliding, and in that case the piranha itself is knocked away by
 * physics.
 */
using UnityEngine;

public class Pirahna : MonoBehaviour
{
    public GameObject piranha;
    public UIMagmaSpriteAnimation splash;
    public UIMagmaSpriteAnimation sprPiranha;
    private float jumpTime;
    private float timeWait;
    private bool activate;
    private float posInitY;

    private float speedY = 500f;

    public GameObject ps;
    public BoxCollider bc;

    private void Start()
    {
        jumpTime = 0f;
        splash.sprite.enabled = false;

        posInitY = piranha.transform.localPosition.y;
        setHeight(transform.localPosition.y + 200f - piranha.transform.parent.localPosition.y);

        // Random.Range with int arguments excludes 2, so the wait is 0 or 1 second.
        timeWait = Random.Range(0, 2);
    }

    private void Update()
    {
        if (!activate)
        {
            // Compares its own x with the player's rig x plus body x. Once the gap is under 750 it
            // stays active.
            if (transform.localPosition.x - (GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x) < 750f)
                activate = true;
            else
                return;
        }

        if (timeWait >= 0f)
        {
            timeWait -= Time.deltaTime;
            if (timeWait <= 0f)
            {
                splash.sprite.enabled = true;
                splash.play("Splash", 1, gameObject, "OnEndSplash");
            }
            sprPiranha.play("Mob7_Attack", 0);
            return;
        }

        // Gravity is scaled up, so a gravity of 9.81 pointing down gives -490.5.
        float gravity = Physics.gravity.y * 50f;

        jumpTime += Time.deltaTime;
        // Ballistic height. Once it drops below 0 the fish snaps back to its start and the jump
        // restarts.
        float y = 0.5f * gravity * jumpTime * jumpTime + speedY * jumpTime;

        piranha.transform.localPosition = new Vector3(0f, posInitY + y, -10f);
        if (y < 0f)
        {
            piranha.transform.localPosition = new Vector3(0f, posInitY, -10f);
            jumpTime = 0f;
        }
    }

    private void OnEndSplash()
    {
        splash.sprite.enabled = false;
    }

    private void setHeight(float h)
    {
        h -= posInitY;
        float time = 1f;
        float gravity = Physics.gravity.y * 50f;

        // Picks speedY so that y reaches h at time 1. With gravity -490.5 and h 300, speedY is
        // 545.25, and 545.25 - 245.25 = 300.
        speedY = (h - 0.5f * gravity * time * time) / time;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The Player component sits three parents above the collider that touched this
            // trigger.
            Player.State stateP = other.transform.parent.parent.parent.GetComponent<Player>().state;
            if (stateP != Player.State.Slide && stateP != Player.State.Jump_Slide)
            {
                GameManager.Instance.killPlayer(Vector3.left);
            }
            else
            {
                dead(true);
            }
        }
    }

    public void dead(bool rpc)
    {
        if (ps != null) ps.SetActive(true);
        sprPiranha.stop();
        SoundManager.Instance.play3DSound(SoundType.Kill_Mob);
        SoundManager.Instance.play3DSound(SoundType.Kill_Mob2);
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
        // Freezes depth and X/Y rotation so it tumbles only in the screen plane. The bc collider
        // is then switched off so it cannot hit again.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        GetComponent<Rigidbody>().AddRelativeForce((Vector3.right + Vector3.up) * 100);
        GetComponent<Rigidbody>().AddRelativeTorque(Vector3.forward * 100f);
        bc.GetComponent<Collider>().enabled = false;
    }
}
