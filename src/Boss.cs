/*
 * Controls a boss that runs ahead of the player and cycles through moving, attacking, swooping,
 * hurt and dying. move, attack, attackSwoop, hurt and die set state and swap the atlases and
 * animations of the body, eye and optional lid. Update then acts on state and stepState each frame
 * while a player exists. attack and attackSwoop act only from Move, and Attack, Hurt and the swoop
 * return to Move when they finish. y eases over one second from originY to targetY, and setTargetY
 * sets the target.
 */
using UnityEngine;

public class Boss : MonoBehaviour {
	public enum State {
		Dying,
		Hurt,
		Attack,
		AttackSwoop,
		Move
	}

	/// <summary>
	/// Lives left; each sliding hit takes one, and at 0 or below die is called instead of hurt.
	/// </summary>
	public int nbLife = 5;

	/// <summary>
	/// Prefix of every animation name ("Boss" + idBoss + "_Move"). It also selects attacks: 1
	/// lunges at once, 2 or more wait two seconds first, and above 2 randomAttack may swoop
	/// instead.
	/// </summary>
	public int idBoss;

	/// <summary>
	/// Rightward rigidbody speed, applied each frame except during the swoop's descent.
	/// </summary>
	public float vel = 2;
	public UIMagmaTransformAnimation eyePivot;
	public UIMagmaSpriteAnimation lid;
	public UIMagmaSpriteAnimation boss;
	public UIMagmaSpriteAnimation eye;

	public State state;
	/// <summary>
	/// Phase within Attack or AttackSwoop.
	/// </summary>
	public int stepState;
	private float originY;
	private float targetY;
	/// <summary>
	/// Seconds since the vertical move began, capped at 1 and used as the lerp fraction.
	/// </summary>
	private float timeY;

	/// <summary>
	/// Set to 1 by hurt; while it is positive the body blinks every 0.1 s and contact is ignored.
	/// </summary>
	private float timeInvincible = 0;
	private float hideFrame = 0;

	/// <summary>
	/// Once a type-1 attack sets it, lunges go 500 instead of 1000 units a second and stop 200
	/// units ahead of the player.
	/// </summary>
	private bool movedNear = false;
	/// <summary>
	/// Swoop progress counts Update calls against the frame count that play returns, so its pace
	/// follows the frame rate.
	/// </summary>
	private int nbFramesTotal;
	private int nbFrames;
	private float originX;

	public UIAtlas atlasHurt;
	public UIAtlas atlasAttack;
	public UIAtlas atlasSwoop;
	public UIAtlas atlasMove;

	/// <summary>
	/// 90% of the display width in UI units, for example 0.9 × 960 = 864; the boss is kept at most
	/// this far right of the player.
	/// </summary>
	private float limitX;
	
	private float time;

	// Use this for initialization
	void Start () {
		float factor = (float)UIRoot.list[0].activeHeight / (float)Screen.height;
		limitX = 0.9f * Mathf.Ceil(Screen.width * factor);

		originY = transform.localPosition.y;
		targetY = transform.localPosition.y;
		move();
	}
	
	// Update is called once per frame
	void Update () {
		// All behaviour waits until a player exists.
		if (GameManager.Instance.player != null) {
			if (timeInvincible > 0) {
				hideFrame += Time.deltaTime;
				if (hideFrame > 0.1f) {
					boss.sprite.enabled = !boss.sprite.enabled;
					hideFrame = 0;
				}

				timeInvincible -= Time.deltaTime;
				// When the timer runs out the body is made visible, whatever the blink phase was.
				if (timeInvincible < 0) {
					boss.sprite.enabled = true;
					hideFrame = 0;
				}
			}

			// True in every case except the swoop's descent (stepState 2), where velocity stays
			// zero and x is not clamped.
			if (state != State.AttackSwoop || (state == State.AttackSwoop && stepState != 2)) {
				GetComponent<Rigidbody>().velocity = vel * Vector3.right;
				// The player's x is the sum of its rig's local x and its own local x.
				if (transform.localPosition.x > GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x + limitX) {
					transform.localPosition = new Vector3(GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x + limitX, transform.localPosition.y, transform.localPosition.z);
				}
			}

			if (state != State.AttackSwoop) {
				// AttackSwoop drives y itself, so the shared ease is skipped there.
				if (targetY != transform.localPosition.y) {
					timeY += Time.deltaTime;
					if (timeY >= 1) {
						timeY = 1;
					} 
					transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(originY, targetY, timeY), transform.localPosition.z);
				}
			}

			switch (state) {
				case State.Attack:
				{
					if (stepState == 0) {
						// idBoss 2 and up pause two seconds before lunging.
						time += Time.deltaTime;
						if (time > 2) {
							stepState++;
						}
					} else if (stepState == 1) {
						if (movedNear) {
							transform.localPosition += Vector3.left * 500 * Time.deltaTime;
						} else {
							transform.localPosition += Vector3.left * 1000 * Time.deltaTime;
						}

						float limit = GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x;
						if (movedNear) { 
							limit += 200;
						}
						// The lunge stops at the player's x, plus 200 when movedNear, and the boss
						// goes back to Move.
						if (transform.localPosition.x < limit) {
							transform.localPosition = new Vector3(limit, transform.localPosition.y, transform.localPosition.z);
							move();
						}
					}
				}
				break;
				case State.Move:
				{

					// The eye pivot turns toward the player's display in the xy plane, measured
					// from the left direction; its z angle is then mirrored, for example 30
					// becomes 330.
					Vector3 dir = GameManager.Instance.player.transDisplay.position - eyePivot.transform.position;
					dir = new Vector3(dir.x, dir.y, 0);
					eyePivot.transform.rotation = Quaternion.FromToRotation(Vector3.left, dir);
					eyePivot.transform.localRotation = Quaternion.Euler(0, 0, 360 - eyePivot.transform.localRotation.eulerAngles.z);

					// Move and Hurt push right at 1000 units a second, clamped to limitX past the
					// player's display position.
					transform.localPosition += Vector3.right * 1000 * Time.deltaTime;
					if (transform.localPosition.x > GameManager.Instance.player.transDisplay.localPosition.x + GameManager.Instance.player.transform.localPosition.x + limitX) {
						transform.localPosition = new Vector3(GameManager.Instance.player.transDisplay.localPosition.x + GameManager.Instance.player.transform.localPosition.x + limitX, transform.localPosition.y, transform.localPosition.z);
					}
				}
				break;
				case State.Hurt:
				{
					transform.localPosition += Vector3.right * 1000 * Time.deltaTime;
					if (transform.localPosition.x > GameManager.Instance.player.transDisplay.localPosition.x + GameManager.Instance.player.transform.localPosition.x + limitX) {
						transform.localPosition = new Vector3(GameManager.Instance.player.transDisplay.localPosition.x + GameManager.Instance.player.transform.localPosition.x + limitX, transform.localPosition.y, transform.localPosition.z);
					}

					// Hurt ends when its one-shot animation finishes.
					if (!boss.isPlaying) {
						move();
					}
				}
					break;
				case State.Dying:
				{
					// if position is out the ground
					// end game
					if (timeY >= 1) {
						GameManager.Instance.endGame(true);
					}
				}
					break;
				case State.AttackSwoop:
				{
					if (stepState == 0) {
						// Phase 0 rises toward 400 above targetY while flying left at 1000 units a
						// second.
						if (targetY + 400 != transform.localPosition.y) {
							timeY += Time.deltaTime;
							if (timeY >= 1) {
								timeY = 1;
							} 
							transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(originY, targetY + 400, timeY), transform.localPosition.z);
						}


						transform.localPosition += Vector3.left * 1000 * Time.deltaTime;

						float limit = GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x;
						limit += 300;
						// Within 300 units of the player the swoop starts: swoop atlas, a one-shot
						// animation, eye and lid hidden, and x snapped to the limit.
						if (transform.localPosition.x < limit) {
							eye.sprite.atlas = atlasSwoop;
							boss.sprite.atlas = atlasSwoop;
							nbFramesTotal = boss.play("Boss" + idBoss + "_Attack_Swoop", 1);
							nbFrames = 0;
							originX = limit;
							if (lid != null) {
								lid.sprite.enabled = false;
							}
							eye.sprite.enabled = false;
							stepState++;

							transform.localPosition = new Vector3(limit, transform.localPosition.y, transform.localPosition.z);
						}
					} else if (stepState == 1) {
						float endX = GameManager.Instance.player.rig.transform.localPosition.x + GameManager.Instance.player.transform.localPosition.x;
						endX += 100;
						// x eases from originX to 100 past the player by frame count; for example,
						// 10 of 20 frames is halfway.
						transform.localPosition = new Vector3(Mathf.Lerp(originX, endX, nbFrames / (float)nbFramesTotal), transform.localPosition.y, transform.localPosition.z);
						if (nbFrames >= nbFramesTotal) {
							stepState++;
							timeY = 0;
							originY = transform.localPosition.y;
							// Velocity is zeroed here, and since the clamp at the top is skipped
							// in this phase, it stays zero during the descent.
							GetComponent<Rigidbody>().velocity = Vector3.zero;
						}
						nbFrames++;
					} else if (stepState == 2) {
						// Drops from the height reached in phase 0 to 800 below targetY, then
						// resumes Move at the end; targetY is left unchanged.
						if (targetY - 800 != transform.localPosition.y) {
							timeY += Time.deltaTime;
							if (timeY >= 1) {
								timeY = 1;
								move();
							} 
							transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(originY, targetY - 800, timeY), transform.localPosition.z);
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Plays the hurt animation once and grants one second of invincibility; Update returns to Move
	/// when the animation ends.
	/// </summary>
	public void hurt() {
		Debug.Log("Hurt");
		if (lid != null) {
			lid.sprite.enabled = false;
		}
		eye.sprite.enabled = false;
		eye.sprite.atlas = atlasHurt;
		boss.sprite.atlas = atlasHurt;
		boss.play("Boss" + idBoss + "_Hurt", 1);
		state = State.Hurt;
		timeInvincible = 1f;
	}


	public void die() {
		Debug.Log("Die");
		if (lid != null) {
			lid.sprite.enabled = false;
		}
		eye.sprite.enabled = false;
		eye.sprite.atlas = atlasHurt;
		boss.sprite.atlas = atlasHurt;
		boss.play("Boss" + idBoss + "_Hurt", 1);
		setTargetY(-600);
		state = State.Dying;
	}

	/// <summary>
	/// Only acts from Move. idBoss 2 and up wait in stepState 0 with attack animations. idBoss 1
	/// skips the wait, animates only the lid and sets movedNear. Other ids change nothing but time.
	/// </summary>
	public void attack() {
		time = 0;
		if (state == State.Move) {
			Debug.Log("Attack");
			if (idBoss >= 2) {
				stepState = 0;
				if (lid != null) {
					lid.sprite.enabled = true;
					lid.play("Boss" + idBoss + "_Attack_Lid", 0);
				}
				eye.changePosition = true;
				eye.sprite.enabled = true;
				eye.play("Boss" + idBoss + "_Attack_Eye", 0);
				eyePivot.play("Boss" + idBoss + "_Attack_Eye", 0);
				eye.sprite.atlas = atlasAttack;
				boss.sprite.atlas = atlasAttack;
				boss.play("Boss" + idBoss + "_Attack", 0);
				state = State.Attack;
			} else if (idBoss == 1) {
				stepState = 1;

				if (lid != null) {
					lid.sprite.enabled = true;
					lid.play("Boss" + idBoss + "_Attack_Lid", 0);
				}
				movedNear = true;
				state = State.Attack;
			}
		}
	}

	public void attackSwoop() {
		if (state == State.Move) {
			Debug.Log("Attack Swoop");
			stepState = 0;
			if (lid != null) {
				lid.sprite.enabled = true;
				lid.play("Boss" + idBoss + "_Attack_Lid", 0);
			}
			eye.changePosition = true;
			eye.sprite.enabled = true;
			eye.play("Boss" + idBoss + "_Attack_Eye", 0);
			eyePivot.play("Boss" + idBoss + "_Attack_Eye", 0);
			eye.sprite.atlas = atlasAttack;
			boss.sprite.atlas = atlasAttack;
			boss.play("Boss" + idBoss + "_Attack", 0);
			state = State.AttackSwoop;
			// timeY restarts so phase 0's rise begins at fraction 0; originY is not reset here.
			timeY = 0;
		}
	}

	public void randomAttack() {
		if (idBoss <= 2) {
			attack();
		} else {
		
			// Range's int upper bound is exclusive, so nb is 0 or 1 with even odds.
			int nb = UnityEngine.Random.Range(0, 2);
			if (nb == 0) {
				attack();
			} else {
				attackSwoop();
			}
		}
	}

	/// <summary>
	/// Returns to the running pose: lid hidden, eye reset 10 units right and shown, and move
	/// animations on the body, eye and pivot.
	/// </summary>
	public void move() {
		Debug.Log("Move");
		if (lid != null) {
			lid.sprite.enabled = false;			
		}
		eye.transform.localPosition = Vector3.right * 10;
		eye.sprite.enabled = true;
		eye.changePosition = true;
		eye.play("Boss" + idBoss + "_Move_Eye", 0);
		eye.changePosition = false;
		eyePivot.play("Boss" + idBoss + "_Move_Eye", 0);
		eye.sprite.atlas = atlasMove;
		boss.sprite.atlas = atlasMove;
		boss.play("Boss" + idBoss + "_Move", 0);
		state = State.Move;
	}

	public void setTargetY(float y) {
		// Ignored when unchanged or while Dying; otherwise restarts the one-second ease from the
		// current y.
		if (targetY != y && state != State.Dying) {
			originY = transform.localPosition.y;
			targetY = y;
			timeY = 0;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player" && timeInvincible <= 0) {
			// The Player component sits three parents above the touching collider.
			Player.State playerState = other.transform.parent.parent.parent.GetComponent<Player>().state;
			// Slide or Jump_Slide hurts the boss; any other state kills the player with
			// Vector3.left.
			if (playerState != Player.State.Slide && playerState != Player.State.Jump_Slide) {
				GameManager.Instance.killPlayer(Vector3.left);
			} else {
				SoundManager.Instance.play3DSound(SoundType.Kill_Mob);
				SoundManager.Instance.play3DSound(SoundType.Queen_Hurt);

				nbLife--;
				ManagerUI.Instance.setLifeBoss(nbLife);
				if (nbLife <= 0) {
					die();
				} else {
					hurt();
				}
			}
		}
	}

}
