/*
 * Plays the on-screen animation for a collected bonus, as a step machine that Update advances.
 * Step 0 slides the object from its start position to the parent's origin while the star's expand
 * animation plays; step 1 spins the star and grows the item sprite from near zero. In multiplayer,
 * step 2 flies it to paleBonus's target and hands over the type with showBonus; otherwise
 * useLastBonus is called and step 3 spins for a second. Both paths end in Spawner.Destroy, and
 * time is reset to 0 at each step change.
 */
using UnityEngine;

public class BonusHUD : MonoBehaviour {
	public int step = 0;

	public UIMagmaSpriteAnimation spriteStar;
	public UISprite spriteItem;

	public Pale paleBonus;

	public float timeMoveMax;
	public float timeScaleMaxItem;
	public float timeLeftMax;
	public float time = 0;

	public float speedRotate;
	public float speedScaleStar;
	public float speedScaleShield;
	
	private float speedCurScale;

	private Vector2 scaleOriginStar;
	private Vector2 scaleOriginShield;

	private Vector3 posOrigin;
	private Vector3 posTarget;

	private TypeBonus _type;
	/// <summary>
	/// Setting the type picks the item sprite and resizes it with MakePixelPerfect; a type not
	/// listed keeps the current sprite name but is still stored.
	/// </summary>
	public TypeBonus type {
		get {
			return _type;
		}
		set {
			switch (value) {
			case TypeBonus.Shield:
				spriteItem.spriteName = "Bonus_LeafShield";
				break;
			case TypeBonus.Boost:
				spriteItem.spriteName = "Bonus_SpeedBoost";
				break;
			case TypeBonus.Mine:
				spriteItem.spriteName = "Bonus_WolfTrap";
				break;
			case TypeBonus.Squirrel:
				spriteItem.spriteName = "Bonus_SquirrelAttack";
				break;
			case TypeBonus.SquirrelBlue:
				spriteItem.spriteName = "Bonus_SquirrelHoming";
				break;
			case TypeBonus.Bridge:
				spriteItem.spriteName = "Bonus_FishBridge";
				break;
			case TypeBonus.BulletTime:
				spriteItem.spriteName = "Bonus_EggTimer";
				break;
			}

			spriteItem.MakePixelPerfect();
			_type = value;
		}
	}

	// Use this for initialization
	void Start () {
		// The start position is captured once; step 0 lerps from it to the parent origin.
		posOrigin = transform.localPosition;

		scaleOriginStar = spriteStar.transform.localScale;
		scaleOriginShield = spriteItem.transform.localScale;
		spriteItem.enabled = false;

		spriteStar.play("Bonus_Expand", 1);
		
	}
	
	// Update is called once per frame
	void Update () {
		switch(step) {
		case 0: // monte puis attente
		{
			time += Time.deltaTime;
			if(time > timeMoveMax) time = timeMoveMax;
			// time is clamped so the lerp fraction never passes 1.
			this.transform.localPosition = Vector3.Lerp(posOrigin, Vector3.zero, time / timeMoveMax);
			
			// Advances only when the star animation has finished and the move is complete.
			if (spriteStar.isPlaying == false && time >= timeMoveMax) {
				step++;
				time = 0;
				spriteItem.transform.localScale = new Vector3(0.001f, 0.001f, 1);
				spriteItem.enabled = true;
			}
		}
			break;
		case 1: // item qui grossit
		{
			spriteStar.transform.localRotation =  Quaternion.Euler(0, 0, spriteStar.transform.localRotation.eulerAngles.z + speedRotate * Time.deltaTime);

			time += Time.deltaTime;
			if(time > timeScaleMaxItem) time = timeScaleMaxItem;
			// Grows linearly to the item's Start scale: at half of timeScaleMaxItem it is half
			// size.
			spriteItem.transform.localScale = new Vector3(time / timeScaleMaxItem * scaleOriginShield.x, time / timeScaleMaxItem * scaleOriginShield.y, 1);
			
			if (time >= timeScaleMaxItem) {
				if (Manager.Instance.modeGame == Mode.Multi) {
					step++;
					time = 0;
					// getTargetBonus is converted into the parent's local space so step 2 can lerp
					// localPosition toward it.
					posTarget = transform.parent.InverseTransformPoint(paleBonus.getTargetBonus());
				} else {
					time = 0;
					// Outside multiplayer the bonus is used at once and step 2's flight is
					// skipped.
					step = 3;
					GameManager.Instance.useLastBonus();
				}
			}
		}
			break;
		case 2: // go to the target
		{	
			spriteStar.transform.localRotation =  Quaternion.Euler(0, 0, spriteStar.transform.localRotation.eulerAngles.z + speedRotate * Time.deltaTime);

			time += Time.deltaTime;
			if(time > timeLeftMax) time = timeLeftMax;

			// The star shrinks as the object flies; at the end t would be 0, so it is held at
			// 0.001.
			float t = 1 - time / timeLeftMax;
			if (t <= 0) {
				t = 0.001f;
			}
			
			spriteStar.transform.localScale = new Vector3(t * scaleOriginStar.x, t * scaleOriginStar.y, 1);
			
			this.transform.localPosition = Vector3.Lerp(Vector3.zero, posTarget, time / timeLeftMax);		
			
			if (time >= timeLeftMax) {
				step++;
				
				// On arrival the bonus type goes to paleBonus before this object is destroyed.
				paleBonus.showBonus(type);
				spriteStar.sprite.enabled = false;
				spriteItem.enabled = false;
				
				Spawner.Destroy(gameObject);
			}
		}
			break;
		case 3:
		{
			spriteStar.transform.localRotation =  Quaternion.Euler(0, 0, spriteStar.transform.localRotation.eulerAngles.z + speedRotate * Time.deltaTime);
			
			time += Time.deltaTime;
			// Step 3 spins for one second, then hides both sprites and destroys the object.
			if (time > 1) {
				time = 1;
				spriteStar.sprite.enabled = false;
				spriteItem.enabled = false;
				Spawner.Destroy(gameObject);
			}
		}
			break;
		}
	}
}
