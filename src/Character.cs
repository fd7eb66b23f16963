/*
 * Drives a side-scrolling runner's motion and sprite animation as a state machine over State,
 * advanced once per physics step in FixedUpdate. The action methods (jump, down, shoot, hurt,
 * dead, ejectPlayer) switch the state and reset stepState, the sub-step counter each state walks
 * through. FixedUpdate then sets horizontal velocity to factorAccel times vel and waits for
 * one-shot clips to end before going back to Run. Collision callbacks raise isOnGround and
 * FixedUpdate clears it at its end, so ground contact has to be reported again every step. Motion
 * and animation only advance while pause is false and GameManager is in its Game state.
 */
using UnityEngine;
using System.Collections.Generic;


public class Character : MonoBehaviour
{
	#region ATTRIBUTS
	/// <summary>
	/// Current behaviour state; the action methods reset stepState to 0 whenever they change it.
	/// </summary>
	public State	state;

	public UISprite	sprite;

	public UIMagmaSpriteAnimation	spriteAnim;

	public Collider			myCollider;

	public GameObject		pfShoot;
	
	/// <summary>
	/// Full running speed; the x velocity written each step is factorAccel times this value.
	/// </summary>
	public float			vel;

	/// <summary>
	/// While true, FixedUpdate skips all movement and animation logic, but isOnGround is still
	/// cleared at the end of the step.
	/// </summary>
	public bool				pause;

	[HideInInspector]
	public bool			isOnGround;

	[HideInInspector]
	public Vector3			posInit;

	protected List<Bounds>	listRectCollider = new List<Bounds>();

	protected bool			reinitPos = true;

	/// <summary>
	/// Physics steps left before a jump may count as landed; jump sets it to 20 so the ground
	/// contact at take-off is not read as a landing (0.4 s at a 0.02 s step).
	/// </summary>
	protected int			waitFrameOnGround;
	protected Vector3		correctPos;

	/// <summary>
	/// Speed multiplier applied to vel: it ramps toward 1 at 1 per second when running or jumping,
	/// and up to 1.5 at 6 per second while sliding; hurt and reinit reset it to 0.
	/// </summary>
	public float			factorAccel;

	/// <summary>
	/// Remaining slide time in seconds, set by down; on the ground it ends the slide, in the air it
	/// ends the gravity-free glide.
	/// </summary>
	private float			timeDowning;

	/// <summary>
	/// Sub-step within the current state; for Hurt, 0 waits for the hurt clip and 1 waits for the
	/// recovery clip.
	/// </summary>
	private int				stepState;

	/// <summary>
	/// Seconds of invulnerability left; while it is positive, dead and hurt do nothing and the
	/// sprite blinks.
	/// </summary>
	public float			timeInvincible;
	/// <summary>
	/// Time accumulated toward the next blink toggle.
	/// </summary>
	private float			hideFrame;

	/// <summary>
	/// Total jump force added during the current jump, capped at 240 unless forced; reset to 0 when
	/// the jump lands.
	/// </summary>
	private float			factorJump;

	/// <summary>
	/// Vertical velocity from the previous physics step, compared with the current one to detect
	/// the top of a jump.
	/// </summary>
	private float			lastVelocityY;

	public enum	State
	{
		Dying,
		Run,
		Run_Shoot,
		Jump,
		Jump_Shoot,
		Slide,
		Jump_Slide,
		Hurt
	}


	#endregion
	#region Start / Update
	/// <summary>
	/// Starts in Run from a standstill, so speed ramps from 0 to full over one second.
	/// </summary>
	void					Start ()
	{
		// Init State
		state = State.Run;
		factorAccel = 0;
	}

	/// <summary>
	/// Puts the character back at posInit in Run at zero speed and clears jump tracking so the next
	/// jump starts fresh; stepState, timeInvincible and rigidbody velocity keep their values.
	/// </summary>
	public virtual void		reinit()
	{
		// Init State
		state = State.Run;
		factorAccel = 0;

		reinitPos = true;
		isAscending = true;
		factorJump = 0;

		transform.localPosition = posInit;

		spriteAnim.stop();
	}

	/// <summary>
	/// True while the current jump is still rising; jump only adds force while it is true, so
	/// holding jump extends a jump only until it peaks.
	/// </summary>
	private bool isAscending = true;

	void					FixedUpdate()
	{
		if (pause == false)
		{
			if (GameManager.Instance.state == GameManager.GameState.Game)
			{
				// Blinks the sprite every 0.1 s while invincible and makes it visible again once
				// the timer runs out.
				if (timeInvincible > 0)
				{
					hideFrame += Time.fixedDeltaTime;
					if (hideFrame > 0.1f)
					{
						sprite.enabled = !sprite.enabled;
						hideFrame = 0;
					}
					timeInvincible -= Time.fixedDeltaTime;
					if (timeInvincible < 0)
					{
						sprite.enabled = true;
						hideFrame = 0;
					}
				}

				if (waitFrameOnGround > 0)
				{
					waitFrameOnGround--;
				}

				// Ground behaviour per state; the x velocity is rewritten every step while y and z
				// are kept from physics.
				if (isOnGround == true)	// On ground
				{
					switch (state)
					{
						// Slide accelerates to 1.5 times full speed (from 1.0 that takes about
						// 0.08 s); after timeDowning runs out it plays Slide_End, then returns to
						// Run once that clip finishes.
						case State.Slide:
							factorAccel += Time.fixedDeltaTime * 6.0f;
							if (factorAccel > 1.5f)
								factorAccel = 1.5f;
							
							if (stepState == 0)
							{
								timeDowning -= Time.deltaTime;
								if (timeDowning < 0)
								{
									spriteAnim.play("Slide_End", 1, null, string.Empty);
									stepState++;
								}
							}
							else if (stepState == 1)
							{
								if (spriteAnim.isPlaying == false)
								{
									spriteAnim.play("Run", 0, null, string.Empty);
									state = State.Run;
									stepState = 0;
								}
							}

							GetComponent<Rigidbody>().velocity = new Vector3(factorAccel * vel, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);
							break;

						// After a running shot, speed above 1 decays at 3 per second down to 1
						// (from 1.5 this takes about 0.17 s); OnShoot sets stepState 1, and the
						// end of the closing clip returns to Run.
						case State.Run_Shoot:
							if (factorAccel > 1.0f)
							{
								factorAccel -= Time.fixedDeltaTime * 3.0f;
								if (factorAccel < 1.0f)
									factorAccel = 1.0f;
							}
							else if (factorAccel < 1.0f)
							{
								factorAccel += Time.fixedDeltaTime;
							}

							GetComponent<Rigidbody>().velocity = new Vector3(factorAccel * vel, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);

							if (stepState == 1)
							{
								if (spriteAnim.isPlaying == false)
								{
									spriteAnim.play("Run", 0, null, string.Empty);
									state = State.Run;
									stepState = 0;
								}
							}
							break;
		
						// Speed ramps by 1 per second up to 1, so from 0 it reaches full speed
						// after one second; the Run clip is restarted whenever no clip is playing.
						case State.Run:
							if (factorAccel > 1)
								factorAccel = 1;
							else if (factorAccel < 1)
							{
								factorAccel += Time.fixedDeltaTime;
							}

							GetComponent<Rigidbody>().velocity = new Vector3(factorAccel * vel, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);

							if (spriteAnim.isPlaying == false)
							{
								spriteAnim.play("Run", 0, null, string.Empty);
							}
							break;
						case State.Jump:
							if (factorAccel > 1)
								factorAccel = 1;
							else if (factorAccel < 1)
							{
								factorAccel += Time.fixedDeltaTime;
							}

							GetComponent<Rigidbody>().velocity = new Vector3(factorAccel * vel, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);

							// Tracks the peak of the jump: once vertical velocity drops below last
							// step's value the jump is no longer ascending and jump stops adding
							// force.
							if (stepState == 0 && isAscending)
							{
								if (GetComponent<Rigidbody>().velocity.y < lastVelocityY)
								{
									isAscending = false;
								}
							}

							// Landing is accepted only after waitFrameOnGround has counted down to
							// 0; then the Landing clip plays and jump tracking resets, and the end
							// of that clip returns to Run.
							if (stepState == 0)
							{
								if (waitFrameOnGround == 0)
								{
									spriteAnim.play("Landing", 1, null, string.Empty);
									stepState++;
									factorJump = 0;
									lastVelocityY = 0;
									isAscending = true;
								}
							}
							else if (stepState == 1)
							{
								if (spriteAnim.isPlaying == false)
								{
									spriteAnim.play("Run", 0, null, string.Empty);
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
								factorAccel = 1;
							else if (factorAccel < 1)
							{
								factorAccel += Time.fixedDeltaTime;
							}

							GetComponent<Rigidbody>().velocity = new Vector3(factorAccel * vel, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);
							
							if (stepState == 0 && isAscending)
							{
								if (GetComponent<Rigidbody>().velocity.y < lastVelocityY)
								{
									isAscending = false;
								}
							}
							// Unlike Jump, Landing starts only if the shooting clip has finished,
							// so a shot in progress is not cut off; stepState advances either way.
							if (stepState == 0)
							{
								if (waitFrameOnGround == 0)
								{
									if (spriteAnim.isPlaying == false)
										spriteAnim.play("Landing", 1, null, string.Empty);
									stepState++;
									factorJump = 0;
									lastVelocityY = 0;
									isAscending = true;
								}
							}
							else if (stepState == 1)
							{
								if (spriteAnim.isPlaying == false)
								{
									spriteAnim.play("Run", 0, null, string.Empty);
									state = State.Run;
									stepState = 0;
									factorJump = 0;
									lastVelocityY = 0;
									isAscending = true;
								}
							}
							break;
						// Once grounded and the Begin_Die clip has finished, the body is stopped,
						// End_Die plays naming OnEndDie on this object, and a ghost is released at
						// the character's position; stepState 1 keeps this from repeating.
						case State.Dying:
							if (stepState == 0)
							{
								if (spriteAnim.isPlaying == false)
								{
									GetComponent<Rigidbody>().velocity = Vector3.zero;
									spriteAnim.play("End_Die", 1, gameObject, "OnEndDie");
									stepState = 1;

									GameManager.Instance.releaseGhost(transform.localPosition);
								}
							}
							break;
						// After the hurt clip, two seconds of invincibility start along with the
						// Recovery clip, whose end returns to Run.
						case State.Hurt:
							if (stepState == 0)
							{
								if (spriteAnim.isPlaying == false)
								{
									timeInvincible = 2;
									spriteAnim.play("Recovery", 1, null, string.Empty);
									stepState = 1;
								}
							}
							else if (stepState == 1)
							{
								if (spriteAnim.isPlaying == false)
								{
									spriteAnim.play("Run", 0, null, string.Empty);
									state = State.Run;
									stepState = 0;
									isAscending = true;
									factorJump = 0;
								}
							}
							break;
						// Steps 1 and 2 play Slide_End and then wait for it to finish before
						// running again.
						case State.Jump_Slide:
							if (stepState == 0)
							{
								// Landing ends the air slide, whether or not its timer has run out.
								GetComponent<Rigidbody>().useGravity = true;
								stepState++;
							}
							else if (stepState == 1)
							{
								spriteAnim.play("Slide_End", 1, null, string.Empty);
								stepState++;
							}
							else if (stepState == 2)
							{
								if (spriteAnim.isPlaying == false)
								{
									spriteAnim.play("Run", 0, null, string.Empty);
									state = State.Run;
									stepState = 0;
									isAscending = true;
									factorJump = 0;
								}
							}
							break;
					}
				}
				else if (isOnGround == false)	// In sky
				{
					// In the air, Run stops its clip, Jump watches for the peak, and Jump_Slide
					// glides.
					if (state == State.Run)
					{
						spriteAnim.stop();
					}
					else if (state == State.Jump)
					{
						// Wait to down the excel
						if (stepState == 0 && waitFrameOnGround <= 0 && isAscending == true)
						{
							// When a jump starts falling, its collider is moved to layer 8;
							// ejectPlayer sets layer 16 instead.
							if (GetComponent<Rigidbody>().velocity.y < lastVelocityY)
							{
								isAscending = false;
								myCollider.gameObject.layer = 8;
							}
						}
					}
					else if (state == State.Jump_Slide)
					{
						// The glide accelerates like a ground slide; once timeDowning runs out,
						// gravity is restored and stepState becomes 1 so this happens only once,
						// and landing then finishes the slide.
						factorAccel += Time.fixedDeltaTime * 6.0f;
						if (factorAccel > 1.5f)
							factorAccel = 1.5f;

						GetComponent<Rigidbody>().velocity = new Vector3(factorAccel * vel, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);

						timeDowning -= Time.deltaTime;
						if (stepState == 0 && timeDowning < 0)
						{
							stepState = 1;
							GetComponent<Rigidbody>().useGravity = true;
						}
					}
				}
			}

			// Stored every unpaused step, even outside the Game state, for the next peak check.
			lastVelocityY = GetComponent<Rigidbody>().velocity.y;
		}

		// Cleared every step; the collision callbacks, which run after FixedUpdate in each physics
		// step, set it again if contact persists.
		isOnGround = false;
	}

	/// <summary>
	/// Only the first contact point is read; an upward normal (positive y) marks the character as
	/// grounded.
	/// </summary>
	void					OnCollisionEnter(Collision collision)
	{
		if (GameManager.Instance.state == GameManager.GameState.Game)
		{
			if (collision.contacts.Length  > 0)
			{
				if (collision.contacts[0].normal.y > 0)
				{
					isOnGround = true;
				}
			}
		}
	}

	void					OnCollisionStay(Collision collision)
	{
		if (GameManager.Instance.state == GameManager.GameState.Game)
		{
			if (collision.contacts.Length  > 0)
			{
				if (collision.contacts[0].normal.y > 0)
				{
					isOnGround = true;
				}
			}
		}
	}

	/// <summary>
	/// Leaving a contact whose first normal points up clears the grounded flag before the
	/// end-of-step reset.
	/// </summary>
	void					OnCollisionExit(Collision collision)
	{
		if (GameManager.Instance.state == GameManager.GameState.Game)
		{
			if (collision.contacts.Length  > 0)
			{
				if (collision.contacts[0].normal.y > 0)
				{
					isOnGround = false;
				}
			}
		}
	}

	#endregion
	#region Actions

	public bool jump(float factor)
	{
		return jump(factor, false);
	}

	/// <summary>
	/// Adds upward impulse for a jump or its extension; unless force is set, it returns false when
	/// the jump is falling, is already at the 240 cap, or the character is hurt or dying. The first
	/// push is raised to at least 100, and a push crossing the cap is trimmed: pushes of 100, 100
	/// and 100 give totals of 100, 200 and 300, so the third push is cut to 40 and its impulse is
	/// 0.8 instead of 2.
	/// </summary>
	public bool jump(float factor, bool force)
	{
		if ((isAscending == true && factorJump < 240 && state != State.Hurt && state != State.Dying) || force)
		{
			if (factorJump == 0 && factor < 100)
			{
				factor = 100.0f;
			}

			factorJump += factor;
			if (factorJump > 240 && force == false)
			{
				factor -= factorJump - 240;
				factorJump = 240;
			}
			// Horizontal speed ramps as in Run, and gravity is turned back on in case a glide
			// turned it off.
			if (factorAccel > 1)
				factorAccel = 1;
			else if (factorAccel < 1)
			{
				factorAccel += Time.fixedDeltaTime;
			}

			GetComponent<Rigidbody>().velocity = new Vector3(factorAccel * vel, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z);

			GetComponent<Rigidbody>().useGravity = true;

			GetComponent<Rigidbody>().AddForce(Vector3.up * 0.02f * factor, ForceMode.Impulse);
			isAscending = true;
			isOnGround = false;

			// Only a new jump, or one in its landing step, replays the clip and resets the 20-step
			// landing delay; extra pushes during the same jump leave the animation alone.
			if ((state != State.Jump && state != State.Jump_Shoot) || stepState == 1)
			{
				spriteAnim.play("Jump", 1, null, string.Empty);
				state = State.Jump;
				stepState = 0;
				waitFrameOnGround = 20;
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// On the ground, starts a slide lasting time seconds unless dying, already sliding, or in a
	/// jump before its landing step. In the air during Jump step 0, it starts a glide for half that
	/// time with gravity off and vertical and depth velocity zeroed.
	/// </summary>
	public void down(float time)
	{
		if (isOnGround == true && state != State.Dying && state != State.Slide && (state != State.Jump || stepState == 1) && (state != State.Jump_Shoot || stepState == 1))
		{
			stepState = 0;
			state = State.Slide;
			spriteAnim.play("Slide_Begin", 1, null, string.Empty);
			timeDowning = time;
		}
		else if (isOnGround == false && state == State.Jump && stepState == 0)
		{
			timeDowning = time / 2.0f;
			stepState = 0;
			state = State.Jump_Slide;
			spriteAnim.play("Slide_Begin", 1, null, string.Empty);

			GetComponent<Rigidbody>().useGravity = false;
			GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, 0);
		}
	}

	/// <summary>
	/// Starts a shot on the ground (not while dying, during the hurt clip, mid-slide or already
	/// shooting) or at any point of a Jump. A jump before its landing step becomes Jump_Shoot,
	/// otherwise Run_Shoot; the projectile itself is spawned by OnShoot, which is named with the
	/// clip.
	/// </summary>
	public void shoot()
	{
		if ((isOnGround == true && state != State.Dying && (state != State.Hurt || stepState == 1) && (state != State.Slide || stepState == 1) && state != State.Run_Shoot) || state == State.Jump)
		{
			if (state != State.Jump_Shoot)
			{
				if (state != State.Jump || stepState == 1)
				{
					spriteAnim.play("Walk_Begin_Pew", 1, gameObject, "OnShoot");
					state = State.Run_Shoot;
					stepState = 0;
				}
				else
				{
					spriteAnim.play("Walk_Begin_Pew", 1, gameObject, "OnShoot");
					state = State.Jump_Shoot;
					stepState = 0;
				}
			}
		}
	}

	/// <summary>
	/// Spawns the projectile, then, if still in a shooting state, plays the closing clip and sets
	/// stepState 1 so FixedUpdate returns to Run after it.
	/// </summary>
	protected void OnShoot()
	{
		GameManager.Instance.generateShoot(pfShoot);

		if ((isOnGround == true && state == State.Run_Shoot) || state == State.Jump_Shoot)
		{
			stepState = 1;
			spriteAnim.play("Walk_End_Pew", 1, null, string.Empty);
		}
	}

	/// <summary>
	/// Ignored while already dying or invincible; otherwise it replaces the current motion with the
	/// given impulse and plays Begin_Die, and FixedUpdate completes the death once the character is
	/// grounded.
	/// </summary>
	public void dead(Vector3 force)
	{
		if (state != State.Dying && timeInvincible <= 0)
		{
			GetComponent<Rigidbody>().useGravity = true;
			state = State.Dying;
			stepState = 0;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().AddForce(force * 1.0f, ForceMode.Impulse);
			this.spriteAnim.play("Begin_Die", 1, null, string.Empty);
		}
	}

	void OnEndDie()
	{
		GameManager.Instance.endGame(false);
	}

	/// <summary>
	/// Like dead, but ends in Hurt with speed reset to 0, so running resumes from a standstill
	/// after recovery.
	/// </summary>
	public void hurt(Vector3 force)
	{
		if (state != State.Dying && timeInvincible <= 0)
		{
			GetComponent<Rigidbody>().useGravity = true;
			factorAccel = 0;
			state = State.Hurt;
			stepState = 0;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().AddForce(force * 1.0f, ForceMode.Impulse);
			this.spriteAnim.play("Hurt", 1, null, string.Empty);
		}
	}

	/// <summary>
	/// Launches the character upward whatever its state: vertical and depth velocity are cleared,
	/// two seconds of invincibility start, and a forced jump of 350 bypasses the cap with an
	/// impulse of 7. The landing delay is set to 20 again because a forced push that continues an
	/// existing jump leaves it unchanged.
	/// </summary>
	public void ejectPlayer()
	{
		GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, 0);

		myCollider.gameObject.layer = 16;
		timeInvincible = 2;
		jump(350, true);
		waitFrameOnGround = 20;
	}
	#endregion
}
