/*
 * Runs the in-game HUD: hearts for the player's and the fish boss's lives, the distance label,
 * jump and slide indicators, the bonus pale, the pause button, four limited-use bonus buttons and
 * a second-luck counter. Start hides the widgets ruled out by the game mode, the level or the save
 * data. Each bonus handler spends one use, updates its label, greys out the button at zero and
 * asks GameManager to apply the bonus. Pausing turns off all button colliders and hands over to
 * GameManager and GameMenuManager. activateButtons turns back on only the buttons with uses left.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerUI : MonoBehaviour
{
    // Singleton
    private static ManagerUI instance;
    public static ManagerUI Instance
    {
        get { return ManagerUI.instance; }
    }

    // private members
    private int nbShield = 2;
    private int nbSlow = 2;
    private int nbSquirrel = 2;
    private int nbFish = 2;
    private int nb2ndLuck = 1;

	public UIPanel panel;

	// Bonus
	public Pale paleBonus;
    public GameObject pfBonus;
   
	// HUD
	public List<UISprite> listHearts;
	
	/// <summary>
	/// Set by hide; Update then deactivates the object, so hiding takes effect on the next frame.
	/// </summary>
	public bool isHiding = false;

    public TweenScale tsJump;
    public TweenScale tsSlide;

    public UISprite sprJumpOff;
    public UISprite sprSlideOff;

    public UIImageButton btnPause;
    public UIImageButton btnShield;
    public UIImageButton btnSlow;
    public UIImageButton btnSquirrel;
    public UIImageButton btnFish;

    public UISprite spr2ndLuck;

    public UILabel labelShield;
    public UILabel labelSlow;
    public UILabel labelSquirrel;
    public UILabel labelFish;
    public UILabel label2ndLuck;

    // bonus
    public GameObject goDistance;
    public UILabel labelDistance;

    public GameObject goShield;
    public GameObject goSlow;
    public GameObject goSquirrel;
    public GameObject goFish;
    public GameObject go2ndLuck;

    // boss
    public List<UISprite> listLifeFish;

    // tuto
    public TweenPosition handSpr;
    public UISprite gaugeSpr;
    public GameObject goTutoJump;
    private bool bAnimGauge = false;
    private float lastTimeGauge;


	void Awake()
	{
		ManagerUI.instance = this;
		// Registers the bonus prefab with Spawner before addBonus instantiates it.
		Spawner.InitPrefab(this.pfBonus);

        // Boss life icons start hidden; setLifeBossMax shows as many as the boss has.
        foreach (UISprite life in this.listLifeFish)
            life.enabled = false;

        // Jump and slide start available, with their "off" overlays hidden.
        this.activeJump();
        this.activeSlide();
	}

	void Start()
	{
        // The pale appears only outside Story and Survival modes; the distance counter appears
        // only in Survival.
        if (Manager.Instance.modeGame == Mode.Story || Manager.Instance.modeGame == Mode.Survival)
			this.paleBonus.gameObject.SetActive(false);

        if (Manager.Instance.modeGame != Mode.Survival)
            this.goDistance.SetActive(false);

        // Each bonus widget stays only if it is owned in the save data and the game is not on
        // Story level 0 or 1.
        if (!SaveManager.Instance.bonusShield || (Manager.Instance.modeGame == Mode.Story && (Manager.Instance.level == 0 || Manager.Instance.level == 1)))
            this.goShield.SetActive(false);

        if (!SaveManager.Instance.bonusSlow || (Manager.Instance.modeGame == Mode.Story && (Manager.Instance.level == 0 || Manager.Instance.level == 1)))
            this.goSlow.SetActive(false);

        if (!SaveManager.Instance.bonusSquirrel || (Manager.Instance.modeGame == Mode.Story && (Manager.Instance.level == 0 || Manager.Instance.level == 1)))
            this.goSquirrel.SetActive(false);

        if (!SaveManager.Instance.bonusFish || (Manager.Instance.modeGame == Mode.Story && (Manager.Instance.level == 0 || Manager.Instance.level == 1)))
            this.goFish.SetActive(false);

        if (!SaveManager.Instance.bonus2ndLuck || (Manager.Instance.modeGame == Mode.Story && (Manager.Instance.level == 0 || Manager.Instance.level == 1)))
            this.go2ndLuck.SetActive(false);

        this.disableTutoJump();
	}

	void Update()
	{
		if(this.isHiding)
			gameObject.SetActive(false);

        // anim gauge
        if (this.bAnimGauge)
        {
            // Fill rises from 0 to 1 over one real-time second and then restarts. For example, 0.4
            // s after lastTimeGauge it is 0.4. Real time keeps it moving even if the time scale is
            // 0.
            float diff = Time.realtimeSinceStartup - this.lastTimeGauge;
            this.gaugeSpr.fillAmount = diff / 1.0f; 
            if (diff > 1.0f)
                this.lastTimeGauge = Time.realtimeSinceStartup;
        }
	}


	// Bonus
	public Vector3 getTargetPale()
	{
		return this.paleBonus.getTargetBonus();
	}

	public void useBonus()
	{
		this.paleBonus.useBonus();
	}

	public bool canUseBonus()
	{
		return this.paleBonus.canUseBonus;
	}

	public void addBonus(TypeBonus bonus, Vector3 position)
	{
		GameObject go = Spawner.Instantiate(this.pfBonus, position, this.gameObject);
		BonusHUD bHUD = go.GetComponent<BonusHUD>();
		bHUD.paleBonus = this.paleBonus;
        bHUD.type = bonus;

        // In Multi mode the pale is also given the bonus at once.
        if (Manager.Instance.modeGame == Mode.Multi)
            this.paleBonus.receiveBonus(bonus);
	}

	// lifes
	public void setLifeMax(int nbLifeMax)
	{
        // Hearts whose index is below nbLifeMax show full and the rest are hidden. For example,
        // max 3 with 5 hearts keeps hearts 0 to 2 and hides 3 and 4; hidden hearts are not
        // re-enabled here.
        int h = 0;
		foreach(UISprite heart in this.listHearts)
		{
			if (nbLifeMax > h)
				heart.spriteName = "Life_Picto_Heart";
			else
				heart.enabled = false;
			
			++h;
		}
	}

	public void setLife(int nbLife)
	{
		int h = 0;
		foreach(UISprite heart in this.listHearts)
		{
			// With 2 lives, hearts 0 and 1 are full and the rest empty; only the sprite name
			// changes, so hidden hearts stay hidden.
			if(nbLife > h)
                heart.spriteName = "Life_Picto_Heart";
			else
                heart.spriteName = "Life_Picto_Heart_empty";
			
			++h;
		}
	}

    public void setLifeBossMax(int nbLifeMax)
    {
        int h = 0;
        foreach (UISprite heart in this.listLifeFish)
        {
            // Unlike setLifeMax, this re-enables icons below the max, so a later call with a
            // larger boss life shows more icons.
            if (nbLifeMax > h)
            {
                heart.enabled = true;
                heart.spriteName = "Icon_FishLife_Filled";
            }
            else
                heart.enabled = false;

            ++h;
        }
    }

    public void setLifeBoss(int nbLife)
    {
        int h = 0;
        foreach (UISprite heart in this.listLifeFish)
        {
            if (nbLife > h)
                heart.spriteName = "Icon_FishLife_Filled";
            else
                heart.spriteName = "Icon_FishLife_Empty";

            ++h;
        }
    }

	// pause and settings
	public void OnPause()
	{
        SoundManager.Instance.playSound(SoundType.Click);
        this.pause();
	}

    public void pause()
    {
        // disable buttons
        this.btnShield.GetComponent<Collider>().enabled = false;
        this.btnSlow.GetComponent<Collider>().enabled = false;
        this.btnSquirrel.GetComponent<Collider>().enabled = false;
        this.btnFish.GetComponent<Collider>().enabled = false;
        this.btnPause.GetComponent<Collider>().enabled = false;

        GameManager.Instance.pause();
        GameMenuManager.Instance.showPause();
    }

	public void activateButtons()
	{
		// A bonus button comes back only if uses remain and the bonus is owned; the pause button
		// always does.
		if(this.nbShield > 0 && SaveManager.Instance.bonusShield)
            this.btnShield.GetComponent<Collider>().enabled = true;
		if(this.nbSlow > 0 && SaveManager.Instance.bonusSlow)
            this.btnSlow.GetComponent<Collider>().enabled = true;
		if(this.nbSquirrel > 0 && SaveManager.Instance.bonusSquirrel)
            this.btnSquirrel.GetComponent<Collider>().enabled = true;
        if (this.nbFish > 0 && SaveManager.Instance.bonusFish)
            this.btnFish.GetComponent<Collider>().enabled = true;

        this.btnPause.GetComponent<Collider>().enabled = true;
	}

	private void destroyPrefab()
	{
		Spawner.DestroyPrefab(this.pfBonus);
	}

	public void hide()
	{
		// Only flags the hide; show clears the flag and reactivates at once.
		this.isHiding = true;
	}

	public void show()
	{
		this.isHiding = false;
		gameObject.SetActive(true);
	}

    public void activeTweenJump()
    {
        this.tsJump.Play(true);
    }

    public void deactiveTweenJump()
    {
        // Disabling the tween stops it wherever it was, so the scale is set back to one by hand.
        this.tsJump.enabled = false;
        this.tsJump.transform.localScale = Vector3.one;
    }

    public void activeTweenSlide()
    {
        this.tsSlide.Play(true);
    }

    public void deactiveTweenSlide()
    {
        this.tsSlide.enabled = false;
        this.tsSlide.transform.localScale = Vector3.one;
    }

	// Squirrel
	public void OnSquirrel()
	{
        SoundManager.Instance.play3DSound(SoundType.Bonus);
		// The count drops and the label shows "X n"; at zero the button loses its collider and is
		// drawn at half alpha.
		this.nbSquirrel--;
		this.labelSquirrel.text = "X " + this.nbSquirrel;
		if (this.nbSquirrel <= 0)
        {
            this.btnSquirrel.GetComponent<Collider>().enabled = false;
			this.btnSquirrel.target.color = new Color(1f, 1f, 1f, 0.5f);
            this.labelSquirrel.alpha = 0.5f;
        }

		GameManager.Instance.useBonus (TypeBonus.Squirrel);
	}

	// Fish
	public void OnFish()
	{
        SoundManager.Instance.play3DSound(SoundType.Bonus);
		this.nbFish--;
		this.labelFish.text = "X " + this.nbFish;
		if (this.nbFish <= 0)
        {
            this.btnFish.GetComponent<Collider>().enabled = false;
            this.btnFish.target.color = new Color(1f, 1f, 1f, 0.5f);
            this.labelFish.alpha = 0.5f;
        }

		// The fish button applies the Bridge bonus.
		GameManager.Instance.useBonus (TypeBonus.Bridge);
	}

	// Bouclier
	public void OnShield()
	{
        SoundManager.Instance.play3DSound(SoundType.Bonus);
		this.nbShield--;
		this.labelShield.text = "X " + this.nbShield;
		if (this.nbShield <= 0)
        {
            this.btnShield.GetComponent<Collider>().enabled = false;
			this.btnShield.target.color = new Color(1f, 1f, 1f, 0.5f);
            this.labelShield.alpha = 0.5f;
        }

		GameManager.Instance.useBonus (TypeBonus.Shield);
	}

	// Slow
	public void OnSlow()
	{
        SoundManager.Instance.play3DSound(SoundType.Bonus);
		this.nbSlow--;
		this.labelSlow.text = "X " + this.nbSlow;
		if (this.nbSlow <= 0)
        {
            this.btnSlow.GetComponent<Collider>().enabled = false;
            this.btnSlow.target.color = new Color(1f, 1f, 1f, 0.5f);
            this.labelSlow.alpha = 0.5f;
        }

        // The slow button applies BulletTime.
        GameManager.Instance.useBonus(TypeBonus.BulletTime);
	}

    public void On2ndLuck()
    {
        // Second luck only updates its counter and greys out at zero; it calls nothing on
        // GameManager.
        this.nb2ndLuck--;
        this.label2ndLuck.text = "X " + this.nb2ndLuck;
        if (this.nb2ndLuck <= 0)
        {
            this.spr2ndLuck.color = new Color(1f, 1f, 1f, 0.5f);
            this.label2ndLuck.alpha = 0.5f;
        }
    }

    public void activeJump()
    {
        this.sprJumpOff.enabled = false;
    }

    public void deactiveJump()
    {
        this.sprJumpOff.enabled = true;
    }

    public void activeSlide()
    {
        this.sprSlideOff.enabled = false;
    }

    public void deactiveSlide()
    {
        this.sprSlideOff.enabled = true;
    }

    public void setDistance(int dist)
    {
        // For example, 125 shows as "125m".
        this.labelDistance.text = string.Empty + dist + "m";
    }

    public void disableTutoJump()
    {
        this.goTutoJump.SetActive(false);
    }

    public void startTutoJump()
    {
        this.goTutoJump.SetActive(true);
        // The hand moves to the jump indicator's position, found by adding its parent's local
        // position to its own.
        this.handSpr.to = this.sprJumpOff.transform.parent.localPosition + this.sprJumpOff.transform.localPosition;
        this.handSpr.Play(true);

        // The gauge starts empty; setGaugeJump then sets its fill directly.
        this.gaugeSpr.fillAmount = 0f;
    }

    public void setGaugeJump(float val)
    {
        this.gaugeSpr.fillAmount = val;
    }

    private void OnEndMoveHand()
    {
    }
}
