/*
 * Controls a helper that follows the player, flies at an enemy given by setTarget, kills it on
 * contact and drifts back, for a lifetime taken from the upgrade table. In Idle it stays 40 units
 * right of the player and eases toward 100 units above while bobbing its sprite. Attack steers
 * toward the enemy's middle, and Return eases back until it is behind the follow point. In every
 * state it blinks during its last three seconds and asks GameManager to destroy it once time
 * reaches timeMax.
 */
using UnityEngine;

public class Squirrel : MonoBehaviour {
	public enum State
	{
		Idle,
		Attack,
		Return
	}

	public UIMagmaSpriteAnimation spriteAnim;

	public int step;
	public float velMax;
	float vel;

	public Enemy enemyTarget;
	public float halfHeightEnemy;

	public float speedAttack;

	public State state;

	float time;
	public float timeMax;

	float hideFrame;

	// Use this for initialization
	void Start () {
		step = 0;
		// Starting at half of velMax, the bob first moves down while vel falls to 0, then up while
		// vel climbs back to velMax.
		vel = velMax / 2.0f;
	}

	public void init()
	{
		time = 0;

		// With no matching table entry getTimeBonus returns 0, so the first Update destroys the
		// squirrel.
		timeMax = Manager.Instance.getTimeBonus(TypeBonus.Squirrel, SaveManager.Instance.upgradeSquirrel);

		if(GameManager.Instance.player!=null)
		{
			transform.localPosition = new Vector3(GameManager.Instance.player.rig.transform.localPosition.x+GameManager.Instance.player.transform.localPosition.x+40,Mathf.Lerp(transform.localPosition.y,GameManager.Instance.player.rig.transform.localPosition.y+GameManager.Instance.player.transform.localPosition.y+100,Time.deltaTime),transform.localPosition.z);
		}
	}

	// Update is called once per frame
	void Update () {
		switch(state)
		{
		case State.Idle:

			if(GameManager.Instance.player!=null)
			{
				transform.localPosition = new Vector3(GameManager.Instance.player.rig.transform.localPosition.x+GameManager.Instance.player.transform.localPosition.x+40,Mathf.Lerp(transform.localPosition.y,GameManager.Instance.player.rig.transform.localPosition.y+GameManager.Instance.player.transform.localPosition.y+100,Time.deltaTime),transform.localPosition.z);

				if(step==0)
				{
					vel-=Time.deltaTime;
					if(vel<=0)
					{
						vel=0;
						step=1;
					}
					spriteAnim.transform.localPosition+=Vector3.down*vel;
				}
				else
				if(step==1)
				{
					vel+=Time.deltaTime;
					if(vel>=velMax)
					{
						vel=velMax;
						step=0;
					}
					spriteAnim.transform.localPosition+=Vector3.up*vel;
				}
			}
			break;
		case State.Attack:
			transform.localPosition+=(enemyTarget.transform.position+halfHeightEnemy*Vector3.up-transform.position).normalized*speedAttack*Time.deltaTime;
			break;
		case State.Return:
			if(GameManager.Instance.player!=null)
			{
				transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x,GameManager.Instance.player.rig.transform.localPosition.x+GameManager.Instance.player.transform.localPosition.x+40,Time.deltaTime),Mathf.Lerp(transform.localPosition.y,GameManager.Instance.player.rig.transform.localPosition.y+GameManager.Instance.player.transform.localPosition.y+100,Time.deltaTime),transform.localPosition.z);
				// Return ends once x falls behind the follow point, handing back to Idle's direct
				// x tracking.
				if(transform.localPosition.x < GameManager.Instance.player.rig.transform.localPosition.x+GameManager.Instance.player.transform.localPosition.x+40 )
				{
					state=State.Idle;
				}
			}
			break;
		}
	
		time+=Time.deltaTime;
		if(time>=timeMax)
		{
			GameManager.Instance.destroySquirrel();
		}

		if(timeMax - time <=3)
		{
			hideFrame+=Time.deltaTime;
			// hideFrame keeps its remainder after subtracting 0.1, so the sprite toggles once per
			// 0.1 s; with timeMax 10, blinking starts at time 7.
			if(hideFrame>0.1f)
			{
				spriteAnim.sprite.enabled=!spriteAnim.sprite.enabled;

				hideFrame-=0.1f;
			}
		}
	}

	public void setTarget(Enemy enemy)
	{
		if(enemy!=null)
		{
			enemyTarget=enemy;
			halfHeightEnemy=enemy.GetComponentInChildren<UISprite>().transform.lossyScale.y/2;
			state=State.Attack;
		}
		else
		{
			// A null target switches to Return only if a target was set, so an idle squirrel stays
			// idle.
			if(enemyTarget!=null)
			{
				enemyTarget=null;
				state=State.Return;
			}
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag=="Enemy")
		{
			setTarget(null);
			// The enemy collider sits two levels below the object that holds Enemy, and the target
			// is cleared first so the squirrel returns.
			collision.transform.parent.parent.GetComponent<Enemy>().dead(true);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag=="Enemy")
		{
			setTarget(null);
			other.transform.parent.parent.GetComponent<Enemy>().dead(true);
		}
	}
}
