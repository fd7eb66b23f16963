/*
 * Drives a swinging vine. Once the player comes within 200 units of the vine's parent along x, it
 * swaps the start sprite for the vine and plays the tentacle animation and the rotation tween.
 * Each finished swing calls OnEndSwing, which flags a flip. The next Update mirrors the tween on y
 * between 0 and 180 degrees and replays it, so the vine alternates sides.
 */
using UnityEngine;

public class Liana : MonoBehaviour
{
    public UISprite start;
    public UIMagmaSpriteAnimation tentacle;

    public UISprite liana;

    public TweenRotation tweenRotate;

    private bool activate = false;
    private bool mustRotate = false;

    // Use this for initialization
    void Start()
    {
        // Starting at the tween's start angle keeps the first frame aligned with the swing.
        this.transform.rotation = Quaternion.Euler(this.tweenRotate.from);
        this.tentacle.sprite.enabled = false;
        this.liana.enabled = false;
    }

    void Update()
    {
        if (!this.activate)
        {
            // The player's x is its rig's local x plus its own local x; this runs once, as
            // activate is never cleared.
            if ((transform.parent.localPosition.x) - (GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x) < 200)
            {
                this.activate = true;
                this.start.enabled = false;
                this.tentacle.sprite.enabled = true;
                this.liana.enabled = true;
                this.tentacle.play("Tentacle", 1, this.gameObject, "OnEndTentacle");

                this.tweenRotate.Play(true);
                this.tweenRotate.Reset();
            }
        }

        if (this.mustRotate)
        {
            if (this.tweenRotate.from.y == 0)
            {
                this.tweenRotate.from = new Vector3(this.tweenRotate.from.x, 180, this.tweenRotate.from.z);
                this.tweenRotate.to = new Vector3(this.tweenRotate.to.x, 180, this.tweenRotate.to.z);
            }
            else
            {
                this.tweenRotate.from = new Vector3(this.tweenRotate.from.x, 0, this.tweenRotate.from.z);
                this.tweenRotate.to = new Vector3(this.tweenRotate.to.x, 0, this.tweenRotate.to.z);
            }

            this.tweenRotate.Reset();
            this.tweenRotate.Play(true);
            this.mustRotate = false;
        }
    }

    private void OnEndSwing()
    {
        this.mustRotate = true;
    }

    private void OnEndTentacle()
    {
        this.tentacle.sprite.enabled = false;
    }
}
