/*
 * Runs a menu sprite back and forth across the screen, turning past each edge and waiting
 * off-screen a random 3 or 4 seconds before each pass. Update spends that delay first, then
 * applies any jump or slide, moves horizontally, turns at the edges and counts down to the next
 * random jump or slide. The move flags share the countdown timeSpecialMoving, which is reset to 1,
 * 2 or 3 seconds whenever running resumes.
 */
using UnityEngine;

public class FoxMenu : MonoBehaviour {

	public UIMagmaSpriteAnimation spriteAnim;

	bool back;
	float speedRun=500;
	float displayWidth;
	float displayHeight;

	float timeSpecialMoving;
	float timeSliding=0.5f;
	bool isSpecialMoving;

	bool isJumping;

	bool isSliding;
	int step;
	float accelX=1;

	float speedY;

	float timeAppear;
	// Use this for initialization
	void Start () {
		// Screen pixels become UI units: activeHeight 640 on a 1280x720 screen gives displayWidth
		// 1138 and displayHeight 640.
		float sizeScreen=(float)UIRoot.list[0].activeHeight/(float)Screen.height;
		displayWidth = Mathf.Ceil(Screen.width * sizeScreen);
		displayHeight = Mathf.Ceil(Screen.height * sizeScreen);

		timeSpecialMoving=Random.Range(1,4);
		timeAppear=Random.Range(3,5);

		transform.localPosition=new Vector3(-displayWidth/2-displayWidth/4,-displayHeight/2,-1);
	}
	
	// Update is called once per frame
	void Update () {
		if(timeAppear>0)
		{
			timeAppear-=Time.deltaTime;
			if(timeAppear<0)
			{
				timeAppear=0;
			}
			else
			{
				return;
			}
		}

		if(isJumping)
		{
			float acceleration = 0;
			float delta = Time.deltaTime * 2f;
			// With gravity at -9.81, speed falls by about 392 per second from 350, so a jump lands
			// after about 1.8 seconds.
			float speedInstanced = Physics.gravity.y * 20;
			speedY += speedInstanced * delta + acceleration;
			float posDeltaY = speedY * delta ; 
			transform.localPosition += posDeltaY * Vector3.up ;


			if(transform.localPosition.y < -displayHeight/2)
			{
				transform.localPosition=new Vector3(transform.localPosition.x,-displayHeight/2,transform.localPosition.z);
				isJumping=false;
				isSpecialMoving=false;
				timeSpecialMoving=Random.Range(1,4);

				spriteAnim.play("Run",0,null,string.Empty);
			}
		}


		if(isSliding)
		{
			// Step 0 raises the speed factor toward 1.5 for timeSliding seconds and then starts
			// Slide_End; step 1 waits for that animation to finish.
			if(step==0)
			{
				//Accelerer
				accelX+=Time.deltaTime*6;
				if(accelX>1.5f)
					accelX=1.5f;

				timeSpecialMoving-=Time.deltaTime;
				if(timeSpecialMoving<0)
				{
					spriteAnim.play("Slide_End",1,null,string.Empty);

					step++;
				}
			}
			else
			{
				if(!spriteAnim.isPlaying)
				{
					spriteAnim.play("Run",0,null,string.Empty);
					isSpecialMoving=false;
					isSliding=false;
					timeSpecialMoving=Random.Range(1,4);
				}
			}
		}
		else
		{
				// Outside a slide the boost decays at 3 per second until it is back to 1.
				if(accelX>1)
				{
					accelX-=Time.deltaTime*3;
					if(accelX<1)
						accelX=1;
				}
		}

		transform.localPosition+=(back?-1:1)*speedRun*accelX*Time.deltaTime*Vector3.right;

		if(!back)
		{
			// Past three quarters of the width the sprite snaps to that edge, turns around and
			// resets every move state.
			if(transform.localPosition.x>displayWidth/2+displayWidth/4)
			{
				transform.localPosition=new Vector3(displayWidth/2+displayWidth/4,-displayHeight/2,-1);
				back=true;
				transform.localRotation=Quaternion.Euler(0,180,0);

				isJumping=false;
				isSliding=false;
				isSpecialMoving=false;
				timeSpecialMoving=Random.Range(1,4);

				spriteAnim.play("Run",0,null,string.Empty);

				accelX=1;

				timeAppear=Random.Range(3,5);
			}
		}
		else
		{
			if(transform.localPosition.x<-displayWidth/2-displayWidth/4)
			{
				transform.localPosition=new Vector3(-displayWidth/2-displayWidth/4,-displayHeight/2,-1);
				back=false;
				transform.localRotation=Quaternion.Euler(0,0,0);

				isJumping=false;
				isSliding=false;
				isSpecialMoving=false;
				timeSpecialMoving=Random.Range(1,4);

				spriteAnim.play("Run",0,null,string.Empty);

				accelX=1;

				timeAppear=Random.Range(3,5);
			}
		}

		if(!isSpecialMoving)
		{
			timeSpecialMoving-=Time.deltaTime;
			if(timeSpecialMoving<0)
			{
				isSpecialMoving=true;
				// Random.Range(0,2) yields 0 or 1, so jump and slide are equally likely.
				int rand=Random.Range(0,2);
				if(rand==0)
				{
					spriteAnim.play("Jump",1,null,string.Empty);

					isJumping=true;
					speedY=350;
				}
				else
				{
					isSliding=true;
					step=0;

					spriteAnim.play("Slide_Begin",1,null,string.Empty);

					timeSpecialMoving=timeSliding;
				}
			}
		}

	}
}
