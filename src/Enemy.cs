/*
 * Runs an enemy that waits, paused and kinematic, until its x comes within half a screen width to
 * the right of the camera, then runs and jumps using the same state machine and jump rules as
 * Character. Touching the player either kills the player or, when the player is sliding and the
 * enemy is not invincible, kills the enemy. A dead enemy tumbles away, moves its colliders to
 * layer 18 and, when online, reports its id to GameManager. Collision callbacks set isOnGround and
 * FixedUpdate clears it each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {
	#region ATTRIBUTS
	/// <summary>
	/// Appended to "Run_" to pick this enemy's run clip.
	/// </summary>
	public string						suffixName;

	public State						state;

	public UISprite						sprite;

	// Animation of monster
	public UIMagmaSpriteAnimation		spriteAnim;

	public List<Collider>				listCollider;

	public List<UIMagmaSpriteAnimation>	listSpriteAnim;
	
	public float						vel;

	public bool							pause;

	/// <summary>
	/// Optional object activated when the enemy dies.
	/// </summary>
	public GameObject						ps;

	[HideInInspector]
	public bool						isOnGround;

	[HideInInspector]
	public Vector3					posInit;

	protected bool						reinitPos = true;

	/// <summary>
	/// When true, the body stays kinematic until the enemy comes into view, and then gravity is
	/// enabled.
	/// </summary>
	public bool						useGravity;
	/// <summary>
	/// Composed enemies skip registering themselves with GameManager in Awake.
	/// </summary>
	public bool						enemyComposed;

	protected int						waitFrameOnGround;
	protected Vector3					correctPos;

	public float						factorAccel;



	private int							stepState;
	private float						factorJump;
	private float						lastVelocityY;

	/// <summary>
	/// Id reported to GameManager when this enemy dies online.
	/// </summary>
	public int							idEnemy;
	private float						displayWidth;

	/// <summary>
	/// When true, even a sliding player is killed on contact.
	/// </summary>
	public bool							invincible;

	public enum	State
	{
		Dying,		// Dying
		Run,		// Run
		Jump,		// Jump
		Hurt,		// Hit by the other
	}


	#endregion
	#region Start / Update
	/// <summary>
	/// Runs before Start, which then sets state to Run and factorAccel to 0, so the 1 set here is
	/// overwritten on first spawn.
	/// </summary>
	void					Awake ()
	{
		if (enemyComposed == false)
		{
			GameManager.Instance.setTransEnemy(gameObject);
		}
		// Init State
		factorAccel = 1;

		if (useGravity == true)
			GetComponent<Rigidbody>().isKinematic = true;
		pause = true;

		float factor = UIRoot.list[0].activeHeight / (float)Screen.height;
		displayWidth = Mathf.Ceil(Screen.width * factor);
	}

	/// <summary>
	/// Unpauses the enemy once its x is less than the camera's x plus half the UI screen width,
	/// which is the right edge of the view.
	/// </summary>
	void									Update()
	{
		if (pause == true && UICamera.currentCamera != null)
		{
			if (transform.localPosition.x < UICamera.currentCamera.transform.localPosition.x + displayWidth / 2)
			{
				pause = false;

				if (useGravity == true)
				{
					GetComponent<Rigidbody>().isKinematic = false;
					GetComponent<Rigidbody>().useGravity = true;
				}
			}
		}
	}

	/// <summary>
	/// Restores posInit and pauses again until the enemy is back in view; it ends with factorAccel
	/// 1, and no Start follows, so the enemy runs at full speed at once.
	/// </summary>
	public void		reinit()
	{
		// Init State
		state = State.Run;
		factorAccel = 0;

		reinitPos = true;

		transform.localPosition = posInit;

		spriteAnim.stop();

		pause = true;

		// Init State
		factorAccel = 1;

		if (useGravity == true)
			GetComponent<Rigidbody>().isKinematic = true;
	}

	/// <summary>
	/// The player's collider sits three levels below the object holding Player, and that Player's
	/// state decides the outcome.
	/// </summary>
	public void										OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Player.State stPlayer = other.transform.parent.parent.parent.GetComponent<Player>().state;
			if (invincible == true || (stPlayer != Player.State.Slide && stPlayer != Player.State.Jump_Slide))
			{
				GameManager.Instance.killPlayer(Vector3.left);
			}
			else
			{
				dead(true);
			}
		}
	}

	/// <summary>
	/// Launches the body with a relative force up and forward plus a spin about z, turns gravity on
	/// and frees in-plane motion, and stops every listed animation; the id is sent only when rpc is
	/// true and the game is not offline.
	/// </summary>
	public void								dead(bool rpc)
	{
		if (ps != null)
		{
			ps.SetActive(true);
		}

		SoundManager.Instance.play3DSound(SoundType.Kill_Mob);
		SoundManager.Instance.play3DSound(SoundType.Kill_Mob2);

		state = State.Dying;
		stepState = 0;
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		GetComponent<Rigidbody>().AddRelativeForce((Vector3.right + Vector3.up) * 100);
		GetComponent<Rigidbody>().AddRelativeTorque(Vector3.forward * 100);

		foreach(Collider col in listCollider)
		{
			col.gameObject.layer = 18;
		}

		foreach (UIMagmaSpriteAnimation spriteAnim in listSpriteAnim)
		{
			spriteAnim.stop();
		}

		if (rpc == true && GameManager.Instance.offline == false)
		{
			GameManager.Instance.deadEnemy(idEnemy);
		}
	}

	void					Start ()
	{
		// Init State
		state = State.Run;
		factorAccel = 0;
	}

	/// <summary>
	/// Same per-step state machine as Character, with cases only for Run, Jump and Dying.
	/// </summary>
	void					FixedUpdate()
	{
		if (pause == false)
		{
			if (GameManager.Instance.state == GameManager.GameState.Game)
			{
				if (waitFrameOnGround > 0)
				{
					waitFrameOnGround--;
				}

				if (isOnGround == true)	// On ground
				{
					switch (state)
					{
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
								spriteAnim.play("Run_" + suffixName, 0, null, string.Empty);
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

							if (stepState == 0 && isAscending)
							{
								if (GetComponent<Rigidbody>().velocity.y < lastVelocityY)
								{
									isAscending = false;
								}
							}

							// Landing counts only after the 20-step delay set by jump has run out.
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
									spriteAnim.play("Run_" + suffixName, 0, null, string.Empty);
									state = State.Run;
									stepState = 0;
									factorJump = 0;
									lastVelocityY = 0;
									isAscending = true;
								}
							}
							break;
						// Once grounded and the death clip has finished, End_Die plays naming
						// OnEndDie and a ghost is released; stepState 1 stops this from repeating.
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
					}
				}
				else if (isOnGround == false)	// In sky
				{
					// An airborne runner stops its clip only if it uses gravity.
					if (state == State.Run)
					{
						if (useGravity == true)
						{
							spriteAnim.stop();
						}
					}
					else if (state == State.Jump)
					{
						// Wait to down the excel
						if (stepState == 0 && waitFrameOnGround <= 0 && isAscending == true)
						{
							if (GetComponent<Rigidbody>().velocity.y < lastVelocityY)
							{
								isAscending = false;
							}
						}
					}
				}
			}

			// Kept even outside the Game state for the next peak check.
			lastVelocityY = GetComponent<Rigidbody>().velocity.y;
		}

		// Cleared each step; the collision callbacks set it again while contact with an upward
		// normal persists.
		isOnGround = false;
	}

	void					OnCollisionEnter(Collision collision)
	{
		if (GameManager.Instance.state == GameManager.GameState.Game)
		{
			if (collision.contacts.Length > 0)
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
			if (collision.contacts.Length > 0)
			{
				if (collision.contacts[0].normal.y > 0)
				{
					isOnGround = true;
				}
			}
		}
	}

	void					OnCollisionExit(Collision collision)
	{
		if (GameManager.Instance.state == GameManager.GameState.Game)
		{
			if (collision.contacts.Length > 0)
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
	/// True until vertical speed starts dropping; jump only adds force while it holds.
	/// </summary>
	private bool isAscending = true;

	/// <summary>
	/// Same rules as Character.jump: the first push is at least 100 and the total is capped at 240
	/// unless forced, so 200 followed by 100 gives a trimmed push of 40. It returns false once the
	/// jump is falling or capped, or the enemy is hurt or dying.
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

			// Only a new jump, or one in its landing step, replays the clip and sets the 20-step
			// landing delay.
			if (state != State.Jump || stepState == 1)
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
	#endregion
}
