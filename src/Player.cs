/*
 * Runs a side-scrolling runner character as a state machine. State picks the behaviour, and
 * stepState picks the phase inside that state, which moves forward when an animation on spriteAnim
 * ends. Calls from outside (jump, releaseJump, down, shoot, hurt, dead, ejectPlayer, stop, rez)
 * switch the state and start animations. FixedUpdate then applies speed (factorAccel times vel)
 * and moves through the phases. The collision callbacks, which PlayerTrans also forwards, set
 * isOnGround. FixedUpdate clears it at the end of every step, so contact has to be reported again
 * on each physics step. Update smooths the drawn transform towards the physics body.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public enum State
    {
        Dying = 0,
        Run = 1,
        Run_Shoot = 2,
        Jump = 3,
        Jump_Shoot = 4,
        Slide = 5,
        Jump_Slide = 6,
        Hurt = 7,
        Stop = 8
    }

    public State state;

    public UISprite sprite;
    public UIMagmaSpriteAnimation spriteAnim;
    public UIMagmaSpriteAnimation spriteAnim2;
    public Collider myCollider;

    [HideInInspector]
    public bool isOnGround = false;

    public GameObject pfShoot;

    public float factorAccel = 0;

    public float vel;

    [HideInInspector]
    public Vector3 posInit;

    public bool pause;

    protected int waitFrameOnGround = 0;

    protected bool reinitPos = true;

    protected Vector3 correctPos;

    bool isAscending = true;

    float timeDowning = 0;

    /// <summary>
    /// Phase inside the current state; its meaning depends on the state, e.g. in Jump, 0 is
    /// airborne and 1 is the landing animation.
    /// </summary>
    int stepState = 0;

    /// <summary>
    /// Seconds of invulnerability left. dead and hurt are ignored while it is above zero, and the
    /// sprite blinks in FixedUpdate.
    /// </summary>
    public float timeInvincible = 0;
    float hideFrame;
    /// <summary>
    /// Builds up while the jump button is held. Zero means no jump is in progress, and 10000 means
    /// no more boost is allowed (see jump and releaseJump).
    /// </summary>
    float factorJump = 0;
    float lastVelocityY = 0;

    /// <summary>
    /// Vertical speed used only by the manual jump integration in FixedUpdate. It is reset to 550
    /// when a jump starts.
    /// </summary>
    float speedY;

    float jumpTime = 0;

    bool isEjecting = false;

    bool isJumping = false;

    bool isJumpingManual;

    /// <summary>
    /// Set when a jump press cancels an air slide, so down cannot start another air slide until the
    /// player is grounded again.
    /// </summary>
    bool cancelSlide;

    public LeafShield leafShield;

    public int nbLife;

    /// <summary>
    /// Life count captured in Start, which rez restores.
    /// </summary>
    int nbLifeInit;

    float curCorrect;

    float stepCorrect;

    public UISprite cursor;

    public Rigidbody rig;

    public Transform transDisplay;

    private void Awake()
    {
        // Registers this object with GameManager as soon as it exists.
        GameManager.Instance.setTransPlayer(gameObject);
    }

    public void setIdPlayer(int idPlayer)
    {
        if (GameManager.Instance.offline)
        {
            cursor.enabled = false;
        }
        else
        {
            // Labels the cursor from a zero-based id, e.g. idPlayer 0 gives "ArrowP1".
            cursor.spriteName = "ArrowP" + (idPlayer + 1);
        }
    }

    // Use this for initialization
	void Start () {
        state = State.Run;
        factorAccel = 0;
        // Keeps the life count set in the Inspector so rez can restore it later.
        nbLifeInit = nbLife;
	}

    public virtual void reinit()
    {
        state = State.Run;
        factorAccel = 0;
        reinitPos = true;
        transform.localPosition = posInit;
        spriteAnim.stop();
        spriteAnim2.stop();
    }

    void FixedUpdate()
    {
        if (!pause)
        {
            if (GameManager.Instance.state == GameManager.GameState.Game || GameManager.Instance.state == GameManager.GameState.WaitEnd)
            {

                if (timeInvincible > 0)
                {
                    // Blinking: the second sprite is toggled each time the accumulated time passes
                    // 0.1 s, so it flashes for the whole invincibility time, e.g. 4 s.
                    hideFrame += Time.fixedDeltaTime;
                    if (hideFrame > 0.1f)
                    {
                        spriteAnim2.sprite.enabled = !spriteAnim2.sprite.enabled;
                        hideFrame = 0;
                    }
                    timeInvincible -= Time.fixedDeltaTime;
                    if (timeInvincible < 0)
                    {
                        // Shows the sprite again when the timer runs out, so the character does
                        // not stay hidden after a toggle.
                        spriteAnim2.sprite.enabled = true;
                        hideFrame = 0;
                    }
                }


                // waitFrameOnGround counts fixed steps. jump sets it to 20, and while it is above
                // zero landing is not detected and factorJump is not reset, so the take-off
                // contact is not taken as a landing.
                if (waitFrameOnGround > 0)
                {
                    waitFrameOnGround--;
                }
                if (isOnGround)
                {
                    if (waitFrameOnGround == 0)
                    {
                        if (factorJump > 0)
                        {
                            factorJump = 0;
                        }
                    }
                    cancelSlide = false;
                    switch (state)
                    {
                        case State.Slide:
                            // A slide raises speed at 6 per second up to 1.5 times vel, e.g. from
                            // 1.0 it reaches 1.5 in about 0.083 s.
                            factorAccel += Time.fixedDeltaTime * 6;
                            if (factorAccel > 1.5f)
                            {
                                factorAccel = 1.5f;
                            }
                            if (stepState == 0)
                            {
                                // timeDowning holds the slide length given to down. When it runs
                                // out, Slide_End plays, and once that ends the state goes back to
                                // Run.
                                timeDowning -= Time.fixedDeltaTime;
                                if (timeDowning < 0)
                                {
                                    spriteAnim.play("Slide_End", 1, null, "");
                                    spriteAnim2.play("Slide_End", 1, null, "");
                                    stepState++;
                                }
                            }
                            else if (stepState == 1)
                            {
                                if (!spriteAnim.isPlaying)
                                {

                                    spriteAnim.play("Run", 0, null, "");
                                    spriteAnim2.play("Run", 0, null, "");
                                    state = State.Run;
                                    stepState = 0;
                                }
                            }
                            rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
                            break;
                        case State.Run_Shoot:
                            // After shooting, a speed above 1 decays at 3 per second and a speed
                            // below 1 grows at 1 per second. stepState 1 is set by OnShoot, and
                            // the end of Walk_End_Pew returns to Run.
                            if (factorAccel > 1)
                            {
                                factorAccel -= Time.fixedDeltaTime * 3;
                                if (factorAccel < 1)
                                {
                                    factorAccel = 1;
                                }
                            }
                            else if (factorAccel < 1)
                            {
                                factorAccel += Time.fixedDeltaTime;
                            }
                            rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
                            if (stepState == 1)
                            {
                                if (!spriteAnim.isPlaying)
                                {
                                    spriteAnim.play("Run", 0, null, "");
                                    spriteAnim2.play("Run", 0, null, "");
                                    state = State.Run;
                                    stepState = 0;
                                }
                            }
                            break;
                        case State.Run:
                            // Unlike Run_Shoot, Run drops any boost above 1 at once, e.g. 1.5
                            // after a slide becomes 1 on the first grounded step.
                            if (factorAccel > 1)
                            {
                                factorAccel = 1;
                            }
                            else if (factorAccel < 1)
                            {
                                factorAccel += Time.fixedDeltaTime;
                            }

                            isAscending = true;

                            rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
                            if (!spriteAnim.isPlaying)
                            {
                                spriteAnim.play("Run", 0, null, "");
                                spriteAnim2.play("Run", 0, null, "");
                            }
                            break;
                        case State.Jump:
                            factorAccel += Time.fixedDeltaTime * 6;
                            if (factorAccel > 1)
                            {
                                factorAccel = 1;
                            }
                            else if (factorAccel < 1)
                            {
                                factorAccel += Time.fixedDeltaTime;
                            }

                            rig.useGravity = true;

                            isJumpingManual = false;

                            rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
                            if (stepState == 0 && isAscending)
                            {
                                if (rig.velocity.y < lastVelocityY)
                                {
                                    isAscending = false;
                                }
                            }
                            // Landing only counts once the 20-step grace after take-off has run
                            // out. The Landing animation then plays and the jump values are reset.
                            // The end of that animation returns to Run.
                            if (stepState == 0)
                            {
                                if (waitFrameOnGround == 0)
                                {
                                    spriteAnim.play("Landing", 1, null, "");
                                    spriteAnim2.play("Landing", 1, null, "");
                                    stepState++;
                                    factorJump = 0;
                                    lastVelocityY = 0;
                                    isAscending = true;
                                }
                            }
                            else if (stepState == 1)
                            {
                                if (!spriteAnim.isPlaying)
                                {

                                    spriteAnim.play("Run", 0, null, "");
                                    spriteAnim2.play("Run", 0, null, "");
                                    state = State.Run;
                                    stepState = 0;
                                    factorJump = 0;
                                    lastVelocityY = 0;
                                    isAscending = true;
                                }
                            }
                            break;
                        case State.Jump_Shoot:
                            if (factorAccel > 1)
                            {
                                factorAccel = 1;
                            }
                            else if (factorAccel < 1)
                            {
                                factorAccel += Time.fixedDeltaTime;
                            }
                            rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
                            if (stepState == 0 && isAscending)
                            {
                                if (rig.velocity.y < lastVelocityY)
                                {
                                    isAscending = false;
                                }
                            }
                            if (stepState == 0)
                            {
                                if (waitFrameOnGround == 0)
                                {
                                    // The Landing animation plays only if nothing is playing, so a
                                    // shot animation in progress is not cut off, but the landing
                                    // phase still moves forward.
                                    if (!spriteAnim.isPlaying)
                                    {
                                        spriteAnim.play("Landing", 1, null, "");
                                        spriteAnim2.play("Landing", 1, null, "");
                                    }
                                    stepState++;
                                    factorJump = 0;
                                    lastVelocityY = 0;
                                    isAscending = true;
                                }
                            }
                            else if (stepState == 1)
                            {
                                if (!spriteAnim.isPlaying)
                                {
                                    spriteAnim.play("Run", 0, null, "");
                                    spriteAnim2.play("Run", 0, null, "");
                                    state = State.Run;
                                    stepState = 0;
                                    factorJump = 0;
                                    lastVelocityY = 0;
                                    isAscending = true;
                                }
                            }
                            break;
                        case State.Dying:
                            // Death moves forward only while grounded. Once Begin_Die ends, the
                            // body is stopped, End_Die calls OnEndDie when done, and a ghost is
                            // released at the current position.
                            if (stepState == 0)
                            {
                                if (!spriteAnim.isPlaying)
                                {
                                    rig.velocity = Vector3.zero;
                                    spriteAnim.play("End_Die", 1, gameObject, "OnEndDie");
                                    spriteAnim2.play("End_Die", 1, null, "");
                                    stepState = 1;
                                    GameManager.Instance.releaseGhost(transform.localPosition);
                                }
                            }
                            break;
                        case State.Hurt:
                            // Hurt leads to Recovery and then to Run, each step waiting for the
                            // previous animation to end.
                            if (stepState == 0)
                            {
                                if (!spriteAnim.isPlaying)
                                {
                                    spriteAnim.play("Recovery", 1, null, "");
                                    spriteAnim2.play("Recovery", 1, null, "");
                                    stepState = 1;
                                }
                            }
                            else if (stepState == 1)
                            {
                                if (!spriteAnim.isPlaying)
                                {

                                    spriteAnim.play("Run", 0, null, "");
                                    spriteAnim2.play("Run", 0, null, "");
                                    state = State.Run;
                                    stepState = 0;
                                    isAscending = true;
                                    factorJump = 0;
                                }
                            }
                            break;
                        case State.Jump_Slide:
                            // Landing from an air slide moves one phase per grounded step: gravity
                            // comes back, Slide_End plays, then the state returns to Run once it
                            // ends.
                            if (stepState == 0)
                            {
                                rig.useGravity = true;
                                stepState++;
                            }
                            else if (stepState == 1)
                            {
                                spriteAnim.play("Slide_End", 1, null, "");
                                spriteAnim2.play("Slide_End", 1, null, "");
                                stepState++;
                            }
                            else if (stepState == 2)
                            {
                                if (!spriteAnim.isPlaying)
                                {
                                    spriteAnim.play("Run", 0, null, "");
                                    spriteAnim2.play("Run", 0, null, "");

                                    state = State.Run;
                                    stepState = 0;
                                    isAscending = true;
                                    factorJump = 0;
                                }
                            }
                            break;

                        case State.Stop: 
                            // Stopping slows down at 3 per second to zero, e.g. from speed 1 the
                            // character halts in about 0.33 s.
                            factorAccel -= Time.fixedDeltaTime * 3;
                            if (factorAccel < 0)
                            {
                                factorAccel = 0;
                            }
                            rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
                            break;
                    }
                }
                else if (!isOnGround)
                {
                    // Running off an edge turns gravity back on and freezes the run animation
                    // while falling.
                    if (state == State.Run)
                    {
                        rig.useGravity = true;
                        spriteAnim.stop();
                        spriteAnim2.stop();
                    }
                    else if (state == State.Slide)
                    {
                        rig.useGravity = true;
                    }
                    else if (state == State.Jump)
                    {
                        if (isJumpingManual)
                        {
                            float k = Physics.gravity.y;
                            float bonus = 0;
                            if (GameManager.Instance.pressUp || GameManager.Instance.touchJump)
                            {
                                bonus = 55;
                            }
                            jumpTime += Time.fixedDeltaTime;
                            float factorTime = jumpTime * 1.5f;
                            factorTime = Time.fixedDeltaTime * 2;
                            k *= 200;
                            // Manual jump integration with factorTime equal to 2 times
                            // fixedDeltaTime. With gravity -9.81 and a 0.02 s step, k is -1962, so
                            // each step speedY changes by -78.48, or by -23.48 while jump is held
                            // (bonus 55). From 550 the first step moves up by 471.52 × 0.04 ≈ 18.9
                            // units, or by 526.52 × 0.04 ≈ 21.1 units when held.
                            speedY += k * factorTime + bonus;

                            float correctSpeedYOrigin = speedY * factorTime;
                            transform.localPosition += new Vector3(0, correctSpeedYOrigin, 0);
                        }
                        if (stepState == 0 && waitFrameOnGround <= 0)
                        {
                            if (isAscending)
                            {
                                // lastVelocityY holds the previous step's local y (see the
                                // assignment after this block), so a lower y means the apex has
                                // passed. From there the jump counts as falling and can no longer
                                // be boosted.
                                if (rig.transform.localPosition.y < lastVelocityY)
                                {
                                    isAscending = false;
                                    isEjecting = false;
                                    isJumping = false;
                                    myCollider.gameObject.layer = 8;
                                }
                            }
                        }
                    }
                    else if (state == State.Jump_Slide)
                    {
                        // An air slide speeds up like a ground slide. Gravity stays off (set in
                        // down) until the halved timeDowning runs out, and then gravity comes
                        // back.
                        factorAccel += Time.fixedDeltaTime * 6;
                        if (factorAccel > 1.5f)
                        {
                            factorAccel = 1.5f;
                        }
                        rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
                        timeDowning -= Time.fixedDeltaTime;
                        if (stepState == 0)
                        {
                            if (timeDowning < 0)
                            {
                                stepState = 1;
                                rig.useGravity = true;
                            }
                        }
                    }
                }
            }
            // Stores the local height for the next step's apex check.
            lastVelocityY = rig.transform.localPosition.y;
        }
        // Cleared every step, even when paused. The collision callbacks that run after this
        // physics step set it again if the contact is still there.
        isOnGround = false;
    }

    void Update()
    {
        // Moves the drawn transform 20 × deltaTime of the way to the body each frame, e.g. about a
        // third of the gap at 60 fps, and keeps it at z 0.
        transDisplay.localPosition = Vector3.Lerp(transDisplay.localPosition, rig.transform.localPosition, 20f * Time.deltaTime);
        transDisplay.localPosition = new Vector3(transDisplay.localPosition.x, transDisplay.localPosition.y, 0);
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (GameManager.Instance.state == GameManager.GameState.Game || GameManager.Instance.state == GameManager.GameState.WaitEnd)
        {
            if (collision.contacts.Length > 0)
            {
                // Only the first contact is checked. It counts as ground only if its normal is
                // almost vertical (|x| ≤ 0.01) and points up, so walls and ceilings do not ground
                // the player.
                if (Mathf.Abs(collision.contacts[0].normal.x) <= 0.01f)
                {
                    if (collision.contacts[0].normal.y > 0)
                    {
                        isOnGround = true;
                    }
                }

            }
        }
    }

    public void OnCollisionStay(Collision collision)
    {
        if (GameManager.Instance.state == GameManager.GameState.Game || GameManager.Instance.state == GameManager.GameState.WaitEnd)
        {
            if (collision.contacts.Length > 0)
            {
                if (Mathf.Abs(collision.contacts[0].normal.x) <= 0.01f)
                {
                    if (collision.contacts[0].normal.y > 0)
                    {
                        isOnGround = true;
                    }
                }
            }
        }
    }

    public void OnCollisionExit(Collision collision)
    {
        if (GameManager.Instance.state == GameManager.GameState.Game || GameManager.Instance.state == GameManager.GameState.WaitEnd)
        {
            if (collision.contacts.Length > 0)
            {
                if (Mathf.Abs(collision.contacts[0].normal.x) <= 0.01f)
                {
                    if (collision.contacts[0].normal.y > 0)
                    {
                        isOnGround = false;
                    }
                }
            }
        }
    }

    public bool jump(float factor)
    {
        // Shortcut for a normal button jump: not forced, and integrated by hand in FixedUpdate.
        return jump(factor, false, false);
    }


    public bool jump(float factor, bool force, bool physic)
    {
        // Without force, a jump can only start on the ground; in the air a jump already in
        // progress can only keep building.
        if (factorJump == 0 && !isOnGround && !force)
        {
            return false;
        }
        float maxFactor = 10000;
        // The jump keeps building while the character is rising and factorJump is below 10000. It
        // is blocked in Jump_Slide or Hurt unless grounded and always blocked while Dying. force
        // skips all of these checks.
        if (isAscending && factorJump < maxFactor && ((state != State.Jump_Slide || (state == State.Jump_Slide && isOnGround)) && (state != State.Hurt || (state == State.Hurt && isOnGround)) && state != State.Dying) || force)
        {
            rig.useGravity = false;
            isJumping = true;
            // Only the first call of a jump, or a forced one, resets the take-off speed, so
            // repeated calls while held add to factorJump without restarting the arc.
            if (factorJump == 0 || force)
            {
                speedY = 550;
                jumpTime = 0;

            }
            if (physic)
            {
                factorJump += factor;
            }
            else
            {
                factorJump += factor * Time.deltaTime;
            }

            if (factorAccel > 1)
            {
                factorAccel = 1;
            }
            else if (factorAccel < 1)
            {
                factorAccel += Time.deltaTime;
            }

            // A falling body has its vertical and depth velocity zeroed, so the jump starts from
            // rest vertically.
            if (rig.velocity.y < 0)
            {
                rig.velocity = new Vector3(factorAccel * vel, 0f, 0f);
            }
            else
            {
                rig.velocity = new Vector3(factorAccel * vel, rig.velocity.y, rig.velocity.z);
            }
            if (physic)
            {
                rig.useGravity = true;
                // A physics jump is a single velocity change of 0.02 × factorJump upward, e.g. 360
                // gives 7.2 and 560 gives 11.2. factorJump is then set to the maximum so there is
                // no follow-up boost.
                rig.AddRelativeForce(Vector3.up * 0.02f * factorJump, ForceMode.VelocityChange);
            }
            else
            {
                isJumpingManual = true;
            }
            
            isAscending = true;
            isOnGround = false;
            // Animation and state switch only when the character is not already in the air;
            // re-entering during the landing step (stepState 1) starts a new jump.
            if ((state != State.Jump && state != State.Jump_Shoot) || stepState == 1)
            {

                spriteAnim.play("Jump", 1, null, "");
                spriteAnim2.play("Jump", 1, null, "");
                state = State.Jump;

                stepState = 0;

                waitFrameOnGround = 20;
            }
            if (physic)
            {
                factorJump = maxFactor;
            }
            return true;
        }
        else
        {
            // A jump press during an air slide it cannot boost ends the slide, turns gravity back
            // on and blocks further air slides until landing.
            if (state == State.Jump_Slide)
            {
                rig.useGravity = true;
                spriteAnim.play("Jump", 1, null, "");
                spriteAnim2.play("Jump", 1, null, "");
                state = State.Jump;
                cancelSlide = true;
                stepState = 0;
            }
            return false;
        }
    }

    public void releaseJump()
    {
        // Letting go while rising sets factorJump to the maximum, so later jump calls add no more
        // height.
        if (isJumping && isAscending)
        {
            factorJump = 10000f;
        }
    }

    public void down(float time, bool force, bool jumped)
    {

        // A ground slide starts when forced without a jump, or when grounded and not Dying or
        // already sliding. During Jump or Jump_Shoot it is allowed only in the landing step.
        if ((force && !jumped) || (isOnGround && state != State.Dying && state != State.Slide && ((state != State.Jump) || stepState == 1) && ((state != State.Jump_Shoot) || stepState == 1)))
        {
            stepState = 0;
            state = State.Slide;
            spriteAnim.play("Slide_Begin", 1, null, "");
            spriteAnim2.play("Slide_Begin", 1, null, "");
            timeDowning = time;
        }
        else if ((force == true && jumped == true) || ((!isOnGround && state != State.Jump_Slide && state != State.Dying &&
            (state == State.Jump ||
             state == State.Run) &&
            stepState == 0 && !isEjecting && !cancelSlide)))
        {
            timeDowning = time / 2f;
            stepState = 0;
            state = State.Jump_Slide;
            spriteAnim.play("Slide_Begin", 1, null, "");
            spriteAnim2.play("Slide_Begin", 1, null, "");
            rig.useGravity = false;
            rig.velocity = new Vector3(rig.velocity.x, 0f, 0f);
            myCollider.gameObject.layer = 8;
        }
    }

    public void shoot()
    {
        // && binds tighter than ||, so during Jump a shot is allowed in any phase. On the ground
        // it needs Hurt and Slide to be in their second phase.
        if (isOnGround && state != State.Dying && ((state != State.Hurt || stepState == 1) && (state != State.Slide || stepState == 1)) || state == State.Jump)
        {

            // A shot already in progress is not restarted. Landing or grounded leads to Run_Shoot,
            // and mid-air leads to Jump_Shoot.
            if (state != State.Jump_Shoot && state != State.Run_Shoot)
            {
                if (state != State.Jump || stepState == 1)
                {
                    spriteAnim.play("Walk_Begin_Pew", 1, gameObject, "OnShoot");
                    spriteAnim2.play("Walk_Begin_Pew", 1, null, "");
                    state = State.Run_Shoot;
                    stepState = 0;
                }
                else
                {
                    spriteAnim.play("Walk_Begin_Pew", 1, gameObject, "OnShoot");
                    spriteAnim2.play("Walk_Begin_Pew", 1, null, "");

                    state = State.Jump_Shoot;
                    stepState = 0;
                }
            }
        }
    }



    /// <summary>
    /// Called by spriteAnim when Walk_Begin_Pew ends (set up in shoot). It spawns the projectile
    /// and moves to the Walk_End_Pew phase, which FixedUpdate waits on.
    /// </summary>
    void OnShoot()
    {
        GameManager.Instance.generateShoot(pfShoot);

        if ((isOnGround && state == State.Run_Shoot) || state == State.Jump_Shoot)
        {
            stepState = 1;
            spriteAnim.play("Walk_End_Pew", 1, null, "");
            spriteAnim2.play("Walk_End_Pew", 1, null, "");
        }
    }

    public void dead(Vector3 force)
    {
        // Ignored while already dying or invincible. The push is an impulse applied after the
        // velocity is zeroed.
        if (state != State.Dying && timeInvincible <= 0)
        {
            SoundManager.Instance.play3DSound(SoundType.Dead_Player);
            rig.useGravity = true;
            state = State.Dying;
            stepState = 0;

            rig.velocity = Vector3.zero;
            rig.AddForce(force * 1f, ForceMode.Impulse);
            spriteAnim.play("Begin_Die", 1, null, "");
            spriteAnim2.play("Begin_Die", 1, null, "");
        }
    }

    /// <summary>
    /// Called when End_Die ends (see the Dying case).
    /// </summary>
    void OnEndDie()
    {
        GameManager.Instance.endGame(false);
    }

    public void hurt(Vector3 force)
    {
        if (state != State.Dying && timeInvincible <= 0)
        {
            SoundManager.Instance.play3DSound(SoundType.Hurt_Player);
            rig.useGravity = true;
            // Zeroing factorAccel makes the character speed up from a standstill after recovery,
            // and 4 s of invincibility starts.
            factorAccel = 0;
            state = State.Hurt;
            timeInvincible = 4;
            stepState = 0;
            rig.velocity = Vector3.zero;
            rig.AddForce(force * 1f, ForceMode.Impulse);
            spriteAnim.play("Hurt", 1, null, "");
            spriteAnim2.play("Hurt", 1, null, "");
            myCollider.gameObject.layer = 8;
        }
    }

    public void ejectPlayer()
    {
        // The jump height depends on screen height relative to the UI height, e.g. 2160/1080 = 2
        // uses 560, otherwise 360.
        float ratio = (float)Screen.height / (float)UIRoot.list[0].activeHeight;
        Debug.Log("ratio:" + ratio);
        isJumpingManual = false;
        isEjecting = true;
        rig.velocity = new Vector3(0f, 0f, 0f);
        myCollider.gameObject.layer = 16;
        timeInvincible = 4f;
        factorJump = 0;
        if (ratio >= 2f)
        {
            // Forced physics jump; factorJump was just zeroed, so the velocity change depends only
            // on this value.
            jump(560, true, true);
        }
        else
        {
            jump(360, true, true);
        }
        rig.AddRelativeForce(Vector3.right * 0.5f, ForceMode.VelocityChange);
        // Set again here because jump sets the grace count only when it changes the state.
        waitFrameOnGround = 20;
    }

    public void stop()
    {
        Debug.Log("STOP");
        // FixedUpdate slows the character to zero in this state.
        state = State.Stop;
        spriteAnim.play("Stop", 1, null, "");
        spriteAnim2.play("Stop", 1, null, "");
    }

    public void disableShield()
    {
        leafShield.gameObject.SetActive(false);
    }

    public void enableShield()
    {
        leafShield.gameObject.SetActive(true);
    }

    public void rez()
    {
        state = State.Run;
        factorAccel = 0;
        // Restores lives and gives 4 s of invincibility so the revived character is not hit at
        // once.
        nbLife = nbLifeInit;
        spriteAnim.play("Run", 0, null, "");
        spriteAnim2.play("Run", 0, null, "");
        state = State.Run;
        stepState = 0;
        factorJump = 0;
        lastVelocityY = 0;
        isAscending = true;
        timeInvincible = 4f;
    }
}
