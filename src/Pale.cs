/*
 * Animates two paddles that trade places to present a bonus. Update advances step as a small state
 * machine, spending timeRotate seconds on each phase. receiveBonus loads the back paddle's sprites
 * and runs steps 1 and 2. exchange then swaps every front and back reference and redoes the
 * depths, so the back paddle becomes the front one. useBonus runs steps 3 and 4, swinging the
 * front paddle away and fading its item, and showBonus fills the front item and opens it for use.
 */
using UnityEngine;

public class Pale : MonoBehaviour 
{
	/// <summary>
	/// Step 0 is idle, steps 1 and 2 bring the back paddle in, and steps 3 and 4 send the front
	/// paddle out. Each nonzero step clamps time to timeRotate and ends exactly at timeRotate.
	/// </summary>
	public int step;
	public GameObject paleFront;
	public GameObject paleBack;
	public UISprite spritePaleFront;
	public UISprite spritePaleBack;
	public UISprite spriteMouleFront;
	public UISprite spriteMouleBack;
	public UISprite spriteItemFront;
	public UISprite spriteItemBack;
	public float timeRotate;
	private float time;
	public bool canUseBonus;

	private void Start()
	{
		step = 0;
	}

	private void Update()
	{
		switch (step)
		{
		case 0:
			break;
		case 1:
			time += Time.deltaTime;
			if (time > timeRotate)
				time = timeRotate;
			// The back paddle swings from -40 degrees to 0. Step 3 leaves it at -40, so this phase
			// starts where the last use ended.
			paleBack.transform.localRotation = Quaternion.Euler(0f, 0f, -40f + time / timeRotate * 40f);

			if (time >= timeRotate)
			{
				step = 2;
				time = 0f;
			}
			break;
		case 2:
			time += Time.deltaTime;
			if (time > timeRotate)
				time = timeRotate;
			
			// OutElastic here runs from 1 to 0 with a wobble, so a goes from 0 to 40 and the
			// rotation settles from 40 to 0.
			float a = (1f - OutElastic(time / timeRotate, 1f, -1f, 1f, 0f, 0f)) * 40f;
			spriteMouleBack.transform.localRotation = Quaternion.Euler(0f, 0f, 40f - a);

			if (time >= timeRotate)
			{
				step = 0;
				time = 0f;
				// The references are swapped only after the back paddle has landed, and that swap
				// makes it the front one.
				exchange();
			}
			break;
		case 3:
			time += Time.deltaTime;
			if (time > timeRotate)
				time = timeRotate;
			
			// The front paddle turns from 0 to -50 while the back paddle moves from -50 to -40.
			// These are the angles each paddle holds after the previous exchange.
			paleFront.transform.localRotation = Quaternion.Euler(0f, 0f, -(time / timeRotate) * 50f);
			paleBack.transform.localRotation = Quaternion.Euler(0f, 0f, -50f + time / timeRotate * 10f);
			spriteItemFront.alpha = 1f - time / timeRotate;

			if (time >= timeRotate)
			{
				step = 4;
				time = 0f;
				spriteItemFront.enabled = false;
			}
			break;
		case 4:
			time += Time.deltaTime;
			if (time > timeRotate)
				time = timeRotate;

			// At time 0 OutElastic gives 1, so a is 100. At the end it gives 0, so a settles at 50
			// after the wobble.
			a = (1f + OutElastic(time / timeRotate, 1f, -1f, 1f, 0f, 0f)) * 50f;
			spriteMouleFront.transform.localRotation = Quaternion.Euler(0f, 0f, a);

			if (time >= timeRotate)
			{
				step = 0;
				time = 0f;
			}
			break;
		}
	}

	public void receiveBonus(TypeBonus bonus)
	{
		// Restarts the bring-in at step 1 whatever step was running, with time reset to 0.
		step = 1;
		time = 0f;

		switch (bonus)
		{
		case TypeBonus.BulletTime:
			spriteMouleBack.spriteName = "Box_EggTimer";
			spriteItemBack.transform.localPosition = new Vector3(74f, 90f, 0f);
			break;
		case TypeBonus.Shield:
			spriteMouleBack.spriteName = "Box_LeafShield";
			spriteItemBack.transform.localPosition = new Vector3(75f, 90f, 0f);
			break;
		case TypeBonus.Boost:
			spriteMouleBack.spriteName = "Box_SpeedBoost";
			spriteItemBack.transform.localPosition = new Vector3(73f, 94f, 0f);
			break;
		case TypeBonus.Mine:
			spriteMouleBack.spriteName = "Box_WolfTrap";
			spriteItemBack.transform.localPosition = new Vector3(73f, 94f, 0f);
			break;
		case TypeBonus.Squirrel:
			spriteMouleBack.spriteName = "Box_SquirrelAttack";
			spriteItemBack.transform.localPosition = new Vector3(72f, 92f, 0f);
			break;
		case TypeBonus.SquirrelBlue:
			spriteMouleBack.spriteName = "Box_SquirrelHoming";
			spriteItemBack.transform.localPosition = new Vector3(71f, 101f, 0f);
			break;
		case TypeBonus.Bridge:
			spriteMouleBack.spriteName = "Box_FishBridge";
			spriteItemBack.transform.localPosition = new Vector3(74f, 99f, 0f);
			break;
		}
		// Resizes the sprite to the native size of its new picture.
		spriteMouleBack.MakePixelPerfect();
	}

	public void useBonus()
	{
		// Blocks reuse and clicks on the front box until showBonus opens them again.
		canUseBonus = false;
		spriteMouleFront.GetComponent<Collider>().enabled = false;
		step = 3;
		time = 0f;
	}

	private void exchange()
	{
		Debug.Log("EXCHANGE");
		GameObject tmp;
		UISprite sprite;

		tmp = paleBack;
		paleBack = paleFront;
		paleFront = tmp;

		sprite = spriteMouleBack;
		spriteMouleBack = spriteMouleFront;
		spriteMouleFront = sprite;

		sprite = spritePaleBack;
		spritePaleBack = spritePaleFront;
		spritePaleFront = sprite;

		sprite = spriteItemBack;
		spriteItemBack = spriteItemFront;
		spriteItemFront = sprite;

		// Depths are fixed by role after the swap: the back layers get 2 to 4 and the front layers
		// 5 to 7, with paddle under box under item.
		spritePaleBack.depth = 2;
		spriteMouleBack.depth = 3;
		spriteItemBack.depth = 4;
		spritePaleFront.depth = 5;
		spriteMouleFront.depth = 6;
		spriteItemFront.depth = 7;
	}

	/// <summary>
	/// Elastic ease-out: t runs from 0 to d, b is the start and b+c is the end. With a and p at 0,
	/// p becomes 0.3d and a takes c. The sine then starts a quarter period in, so the curve begins
	/// exactly at b, and the 2^(-10t) factor damps the wobble toward b+c.
	/// </summary>
	public float OutElastic(float t, float b, float c, float d, float a, float p)
	{
		if (t == 0)
			return b;
		if ((t = t / d) == 1)
			return b + c;
		if (p == 0f)
			p = d * 0.3f;
		float shift;
		if (a < Mathf.Abs(c))
		{
			a = c;
			shift = p / 4f;
		}
		else
		{
			shift = p / 6.28318548f * Mathf.Asin(c / a);
		}

		return a * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - shift) * 6.28318548f / p) + c + b;
	}

	public Vector3 getTargetBonus()
	{
		Debug.Log("GET TARGET");
		// Returns the world position of the front item sprite.
		return spriteItemFront.transform.position;
	}

	public void showBonus(TypeBonus bonus)
	{
		// Opens the front item at full alpha with no rotation, which undoes the fade from step 3.
		canUseBonus = true;
		spriteItemFront.alpha = 1f;
		spriteItemFront.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		switch (bonus)
		{
		case TypeBonus.Shield:
			spriteItemFront.spriteName = "Bonus_LeafShield";
			break;
		case TypeBonus.Boost:
			spriteItemFront.spriteName = "Bonus_SpeedBoost";
			break;
		case TypeBonus.Mine:
			spriteItemFront.spriteName = "Bonus_WolfTrap";
			break;
		case TypeBonus.Squirrel:
			spriteItemFront.spriteName = "Bonus_SquirrelAttack";
			break;
		case TypeBonus.SquirrelBlue:
			spriteItemFront.spriteName = "Bonus_SquirrelHoming";
			break;
		case TypeBonus.Bridge:
			spriteItemFront.spriteName = "Bonus_FishBridge";
			break;
		case TypeBonus.BulletTime:
			spriteItemFront.spriteName = "Bonus_EggTimer";
			break;
		}
		spriteItemFront.MakePixelPerfect();
		spriteItemFront.enabled = true;
		spriteMouleFront.GetComponent<Collider>().enabled = true;
	}
}
