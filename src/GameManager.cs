/*
 * Drives one run of a side-scrolling runner as a scene-wide singleton. Awake registers prefabs
 * with Spawner, picks a background world and sets the life cap, and Start seeds two System.Random
 * generators per mode and tunes the spawn odds. Update then steps a state machine from CreateGame
 * through Game to WaitEnd and End. During Game, manageUser turns keyboard and touch input into
 * jump, slide and bonus calls, manageCam trails the player, and manageGame culls objects left
 * behind and calls createPlatform to lay new ground ahead along the transEndPattern cursor,
 * filling it with weighted random dangers, coins and bonuses. Tutorial waits freeze Time.timeScale
 * until the matching continue method restores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake: true in every mode except Multi. It chooses whether CreateGame goes straight
    /// to Game and how restartGame resets the run.
    /// </summary>
    public bool offline = false;
    public Player player;
    public GameObject gun;
    public GameObject ghost;
    public UICamera cameraMain;
    public UIPanel panelGame;
    public UILabel ping;
    /// <summary>
    /// Each of these helpers is null while inactive; manageGame, stopBonus and destroyGame test for
    /// null before touching them.
    /// </summary>
    public Squirrel squirrel = null;
    public Boss boss = null;
    public Fish fish = null;
    /// <summary>
    /// While true, killPlayer ignores every hit; cleared by stopBonus and destroyShield.
    /// </summary>
    bool shieldIsActive = false;
    bool bulletTimeIsActive = false;
    /// <summary>
    /// Counted down in manageGame with Time.deltaTime, which is already scaled, so the duration
    /// runs in slowed game time: 5 at a time scale of 0.4 lasts 12.5 real seconds.
    /// </summary>
    float timeBulletTime = 0f;

    /// <summary>
    /// Component of the background instantiated in Awake; its listPfPlatform supplies the ground
    /// tiles that createPlatform lays.
    /// </summary>
    public BGManager bgManager;
    
    /// <summary>
    /// Spawn point for the player in CreateGame, and the reset position used by restartGame.
    /// </summary>
    public Transform transPosPlayer;
    /// <summary>
    /// Only its y and z are used: the fish spawned by the Bridge bonus takes the player's x and
    /// this anchor's height and depth.
    /// </summary>
    public Transform transPosFish;
    /// <summary>
    /// These parents group spawned objects by kind; transPattern's child count also gates the coin
    /// arc over a gap in createPlatform.
    /// </summary>
    public Transform transEnemies;
    public Transform transShoots;
    public Transform transPattern;
    public Transform transObstacles;
    public Transform transCoins;

    /// <summary>
    /// Cursor at the right end of the last ground laid. createPlatform reads it as the start of
    /// each new segment and moves it right after every piece or gap it adds.
    /// </summary>
    public Transform transEndPattern;

    /// <summary>
    /// Ground heights are clamped to the band from heightMinPattern to heightMinPattern +
    /// heightPattern; segments without dangers and tutorial segments sit at the bottom of it.
    /// </summary>
    public float heightMinPattern;
    public float heightPattern;

    public GameObject pfPlayer;
    public GameObject pfGun;
    public GameObject pfGhost;

    /// <summary>
    /// Weighted pool for the danger fill. Awake resets each probability to 100 minus difficulty,
    /// Start raises it per Story level, and every fill iteration in createPlatform raises it again,
    /// so the weights keep climbing through a run.
    /// </summary>
    public List<TypePfDanger> listPfDanger;
    /// <summary>
    /// Tutorial script for Story level 0; createPlatform builds one entry per segment, indexed by
    /// idTuto.
    /// </summary>
    public List<PatternObstacle> listTutoLevel1;

    /// <summary>
    /// Tutorial marker prefabs. Pattern children are matched to them by GameObject name, so a
    /// pattern child must share its prefab's name to be spawned.
    /// </summary>
    public GameObject pfWaitJump;
    public GameObject pfWaitSlide;
    public GameObject pfWaitALittle;
    public GameObject pfNoJump;
    public GameObject pfNoSlide;
    public GameObject pfNoBonus;
    public GameObject pfYesJump;
    public GameObject pfYesSlide;

    /// <summary>
    /// Raised platform pieces; createPlatformHigh lays them left, middle, right to form one ledge.
    /// </summary>
    public GameObject pfPlatformHigh;
    public GameObject pfPlatformHighLeft;
    public GameObject pfPlatformHighRight;
    public GameObject pfHole;

    /// <summary>
    /// Coins, bonus boxes and lives are all parented under transCoins and tracked in listBonus.
    /// </summary>
    public GameObject pfCoin;
    public GameObject pfBonus;


    public GameObject pfLife;

	public GameObject pfMine;
    public GameObject pfSquirrel;
    public GameObject pfFish;
    public GameObject pfCloud;
    public GameObject pfChest;

    /// <summary>
    /// Indexed by level / 20, so boss levels 19, 39 and 59 pick entries 0, 1 and 2.
    /// </summary>
    public List<GameObject> listPfBosses;
    /// <summary>
    /// Survival picks an entry at random; other modes index it by level / 20, so the list needs one
    /// entry per block of 20 levels.
    /// </summary>
    public List<GameObject> listPfWorld;

    /// <summary>
    /// Spawned objects in creation order. manageGame checks only index 0 of each list, so at most
    /// one object of each kind is culled per frame.
    /// </summary>
    List<GameObject> listShoots = new List<GameObject>();
    List<Enemy> listEnemies = new List<Enemy>();
    List<EnemyComposed> listEnemiesComposed = new List<EnemyComposed>();
    List<Obstacle> listObstacles = new List<Obstacle>();
    List<GameObject> listBonus = new List<GameObject>();

    /// <summary>
    /// Ground and raised pieces in the order added. The front entry is the only one checked for
    /// culling, and the last one decides when a new segment is needed.
    /// </summary>
    List<PlatformInfo> listPlatform = new List<PlatformInfo>();

    /// <summary>
    /// Copied from the player in endGame and passed to the result screen.
    /// </summary>
    public int nbLife = 0;
    /// <summary>
    /// 2 plus the heart upgrade level, set in Awake: with upgrade 1 the player starts and caps at 3
    /// lives.
    /// </summary>
    public int nbLifeMax;

    /// <summary>
    /// Jump gates for touch (lastJump) and keys (lastJumpKey): each holds what player.jump
    /// returned, so jump is called again every frame while it keeps returning true and stops until
    /// the input is released.
    /// </summary>
    bool lastJump;
    bool lastJumpKey;
    /// <summary>
    /// True while the up key is held; the release branch uses it to call releaseJump once and to
    /// reset the tutorial gauge.
    /// </summary>
    public bool pressUp;
    /// <summary>
    /// True while a touch jump is held or a forced jump is running; it lets the release path call
    /// releaseJump.
    /// </summary>
    public bool touchJump;
    /// <summary>
    /// Raised by 2 for every danger placed and capped at 200; nothing shown reads it.
    /// </summary>
    public float diffCur;
    /// <summary>
    /// Set once the end chest is placed; after that createPlatform adds no mini-platforms, holes,
    /// trap pieces or dangers.
    /// </summary>
    bool chestIsActive;
    bool lastUpArrow;
    bool lastDownArrow;
    /// <summary>
    /// While true, manageCam returns at once so the camera stops following.
    /// </summary>
    bool parallaxStoped;
    /// <summary>
    /// Set by pause(): Update returns before doing anything, so the whole game loop halts.
    /// </summary>
    bool paused;
    /// <summary>
    /// Tutorial freeze. Update still runs manageUser so the awaited input can be read, but skips
    /// manageCam and manageGame.
    /// </summary>
    bool pausedTuto;
    /// <summary>
    /// Set while the tutorial awaits a jump or a slide; manageUser routes input to the hold gauge
    /// or to continueSlide.
    /// </summary>
    bool waitedJump;
    bool waitedSlide;
    /// <summary>
    /// Real time at which the tutorial hold began; -1 means no hold is running.
    /// </summary>
    float waitedTimeJump;
    /// <summary>
    /// Countdown in scaled seconds after a tutorial jump hold completes; while positive, manageUser
    /// calls player.jump every frame and holds back the release.
    /// </summary>
    float timeMiniJump;
    /// <summary>
    /// Input locks set for Story level 0 and lifted by the tutorial through activeJump and
    /// activeSlide.
    /// </summary>
    bool deactiveJump;
    bool deactiveSlide;
    /// <summary>
    /// Short tutorial freeze: manageUser ignores input and resumes play after 2 real seconds.
    /// </summary>
    bool waitedLittle;
    float lastTimeWaited;
    int nbReady;
    /// <summary>
    /// Counter handing every spawned enemy, plain or composed, a unique id.
    /// </summary>
    int idEnemy;
    /// <summary>
    /// Next id given to a player by setTransPlayer.
    /// </summary>
    int idPlayer;
    /// <summary>
    /// Index of the next tutorial pattern; it advances once per createPlatform call that reaches
    /// the danger fill, and once it reaches the list's count the end chest is placed.
    /// </summary>
    int idTuto;
    /// <summary>
    /// Game-time seconds spent in WaitEnd; endGame(true) runs once it reaches 2.
    /// </summary>
    float time;
    /// <summary>
    /// Whether the last danger placed was a "nothing" entry; the next pick excludes such entries,
    /// so two never come back to back.
    /// </summary>
    bool lastNothing;
    /// <summary>
    /// Last danger placed, used to space the next one; cleared when a new segment starts after a
    /// gap.
    /// </summary>
    TypePfDanger dangerPrec;
    /// <summary>
    /// Its local position is where the boss spawns.
    /// </summary>
    public GameObject posBoss;
    /// <summary>
    /// x of the last boss attack, last bonus and last life; a new one needs at least 10000 units
    /// past it.
    /// </summary>
    float distanceLastAttackBoss;
    float distanceLastBonus;
    float distanceLastLife;
    /// <summary>
    /// After a tutorial wait starts, manageUser ignores input for 1 real second from
    /// timeUnactiveUser so a press already held does not end the wait at once.
    /// </summary>
    bool unactiveUser;
    float timeUnactiveUser;

    /// <summary>
    /// Base Time.timeScale; each danger placed raises it, capped at 1.2, and the tutorial, bonus
    /// and pause code restores to it.
    /// </summary>
    float speed = 0.8f;
    /// <summary>
    /// Tile set of the previous segment, reused when a segment continues without a gap so the
    /// ground stays visually continuous.
    /// </summary>
    int lastIdTypePlatform = -1;
    /// <summary>
    /// Chances out of 100, tested against rdmPlatform.Next(0, 100); Start rescales several of them
    /// by Story level.
    /// </summary>
    int probMiniPlatform = 20;
    int probHole = 20;
    int probHoleTrap = 10;
    int probCloud = 5;
    int probHighPlatform = 20;
    /// <summary>
    /// Tested with &lt;=, so a value of 60 accepts 61 of the 100 possible draws.
    /// </summary>
    int probMoneyOrBonus = 60;
    /// <summary>
    /// Life and bonus share one draw: with 5 and 10, draws 0 to 5 give a life and 6 to 10 a bonus,
    /// when the 10000-unit spacing allows each.
    /// </summary>
    int probLife = 5;
    int probBonus = 10;

    /// <summary>
    /// Assigned in Awake, so other components can reach it from their own Start onward.
    /// </summary>
    static GameManager instance = null;
    public static GameManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Sets up everything createPlatform and the first Update need: registered prefabs, the
    /// background world, danger weights and the life cap.
    /// </summary>
    void Awake()
    {
        UIRoot.list.ForEach(delegate(UIRoot uir) {
            // Fixes the virtual UI height to 1200 times the aspect ratio, so the UI is always 1200
            // units wide: a 1920x1080 screen gives 675.
            uir.maximumHeight = uir.minimumHeight = uir.manualHeight = Mathf.FloorToInt(((float)Screen.height / (float)Screen.width)*1200f);
        });


        if (Manager.Instance.modeGame!=Mode.Multi)
		{
			offline = true;
		}
		else {
			offline = false;
		}
        // The first Update call then builds the player and the opening ground.
        state = GameState.CreateGame;
        instance = this;
        // Every prefab later spawned through Spawner.Instantiate is registered here first, some
        // with an extra argument of 1.
        Spawner.InitPrefab(pfPlatformHigh);
        Spawner.InitPrefab(pfPlatformHighLeft);
        Spawner.InitPrefab(pfPlatformHighRight);

        Spawner.InitPrefab(pfCoin);
        Spawner.InitPrefab(pfBonus);

        Spawner.InitPrefab(pfLife);
        Spawner.InitPrefab(pfGhost, 1);
        Spawner.InitPrefab(pfGun, 1);
        Spawner.InitPrefab(pfFish, 1);
        Spawner.InitPrefab(pfChest, 1);
        Spawner.InitPrefab(pfCloud);

        Spawner.InitPrefab(pfWaitJump, 1);
        Spawner.InitPrefab(pfWaitSlide, 1);
        Spawner.InitPrefab(pfWaitALittle, 1);
        Spawner.InitPrefab(pfNoJump, 1);
        Spawner.InitPrefab(pfNoSlide, 1);
        Spawner.InitPrefab(pfNoBonus, 1);
        Spawner.InitPrefab(pfYesJump, 1);
        Spawner.InitPrefab(pfYesSlide, 1);

		GameObject bg;
		// Survival gets a random world each run; Story takes world level / 20, so levels 0 to 19
		// use world 0 and 20 to 39 world 1.
		if (Manager.Instance.modeGame==Mode.Survival) {
			bg = 
				(GameObject)GameObject.Instantiate (
						listPfWorld[Random.Range(0, listPfWorld.Count)]);
		} else {
			bg = 
				(GameObject)GameObject.Instantiate (
						listPfWorld[Manager.Instance.level / 20]);
		}
        // Parented to the main camera at unit scale and zero offset so the background moves with
        // the view.
        bg.transform.parent = Camera.main.transform;
        bg.transform.localScale = Vector3.one;
        bg.transform.localPosition = Vector3.zero;
        bgManager = bg.GetComponent<BGManager>();
        // Ground tiles come from the chosen world, so they can only be registered once the world
        // is known.
        foreach(GameObject pfPlat in bgManager.listPfPlatform)
        {
            Spawner.InitPrefab(pfPlat);
        }

        foreach(TypePfDanger tpDanger in listPfDanger)
        {
            // The base weight falls as difficulty rises: difficulty 30 gives 70 and difficulty 0
            // gives 100.
            tpDanger.probability = 100-tpDanger.difficulty;
            if (tpDanger.pf != null)
            {
                // Pattern entries are never instantiated; their PatternObstacle component is read
                // as a template in createPlatform, so only other types are registered.
                if (tpDanger.type != TypeDanger.Pattern)
                {
                    Spawner.InitPrefab(tpDanger.pf);
                }
            }
        }

        // The UI needs the cap before any life is shown.
        nbLifeMax = 2+SaveManager.Instance.upgradeHeart;
        ManagerUI.Instance.setLifeMax(nbLifeMax);
        // Play starts at the base speed of 0.8; the frame rate is capped at 30.
        Time.timeScale = speed;
        Application.targetFrameRate = 30;

        // The tutorial level starts with both moves locked; its markers unlock them one at a time.
        if (Manager.Instance.modeGame == Mode.Story && Manager.Instance.level == 0)
        {
            deactiveJump = true;
            deactiveSlide = true;
        }
    }

    /// <summary>
    /// Chooses the random sources and the level length before the first segment is built in Update,
    /// and adjusts the spawn odds to the Story level.
    /// </summary>
    void Start()
    {
        switch (Manager.Instance.modeGame)
        {
            case Mode.Story:
                PluginScript.Instance.track("/game/story/" + Manager.Instance.level);
                // Fixed seeds per level make rdmPlatform yield the same sequence every time a
                // given Story level is played; tile set choice and random bonuses use
                // UnityEngine.Random and are not tied to these seeds.
                rdmBG = new System.Random(13300 + Manager.Instance.level);
                rdmPlatform = new System.Random(5444 + Manager.Instance.level);
                if (Manager.Instance.level == 0)
                {
                    // The tutorial ends after 1000 units; other Story levels run 40000 plus 800
                    // per level, so level 5 ends at 44000.
                    distanceMax = 1000f;
                }
                else
                {
                    distanceMax = 40000 + (Manager.Instance.level * 800);
                }

                // Harder dangers gain weight with level: difficulty 35 at level 10 goes from 65 to
                // 65 + 10 * 3 = 95, since difficulty / 10 is integer division. Difficulty 0 loses
                // one point per level, so at level 10 it falls from 100 to 90.
                for (int i = 0; i < listPfDanger.Count; i++)
                {
                    if (listPfDanger[i].difficulty > 0)
                        listPfDanger[i].probability += (Manager.Instance.level * (listPfDanger[i].difficulty / 10));
                    else
                        listPfDanger[i].probability -= (Manager.Instance.level);
                }

                // Progress through the campaign from 0 to 1. At level 30 of 60 (0.5):
                // mini-platforms and holes 30, trap holes 15, clouds 8, money 50.
                float pourc = ((float)Manager.Instance.level / (float)Manager.Instance.maxLevel);
                probMiniPlatform = 20 + Mathf.CeilToInt(pourc * 20);
                probHole = 20 + Mathf.CeilToInt(pourc * 20);
                probHoleTrap = 10 + Mathf.CeilToInt(pourc * 10);
                probCloud = 5 + Mathf.CeilToInt(pourc * 5);
                probHighPlatform = 20;
                probMoneyOrBonus = 60 - Mathf.CeilToInt(pourc * 20);
                probLife = 5;
                probBonus = 10;

                // Boss levels close each block of 20; the boss is placed at posBoss and turned 180
                // degrees to face the player.
                if (Manager.Instance.level == 19 || Manager.Instance.level == 39 || Manager.Instance.level == 59)
                {
                    GameObject gobj =
                    (GameObject)GameObject.Instantiate(
                        listPfBosses[Manager.Instance.level / 20],
                        new Vector3(0, 0, 0),
                        Quaternion.identity)
                    ;

                    gobj.transform.parent = transEnemies;
                    gobj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    gobj.transform.localPosition = posBoss.transform.localPosition;
                    gobj.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);

                    // manageGame later steers this boss's height, and the boss's life count sets
                    // the UI gauge.
                    boss = gobj.GetComponent<Boss>();
                    ManagerUI.Instance.setLifeBossMax(boss.nbLife);
                }

                // Shows the jump and slide buttons as locked, matching the flags set in Awake.
                if (Manager.Instance.modeGame == Mode.Story && Manager.Instance.level == 0)
                {
                    ManagerUI.Instance.deactiveJump();
                    ManagerUI.Instance.deactiveSlide();
                }
                break;
            case Mode.Survival:
                PluginScript.Instance.track("/game/survival");
                // Survival seeds both generators from UnityEngine.Random, so each run differs.
                rdmBG = new System.Random(Random.Range(0, 99999));
                rdmPlatform = new System.Random(Random.Range(0, 99999));
                break;
            case Mode.Multi:
                PluginScript.Instance.track("/game/multi");
                // Multi uses the Story seed formula with a longer course: level 2 ends at 52000.
                rdmBG = new System.Random(13300 + Manager.Instance.level);
                rdmPlatform = new System.Random(5444 + Manager.Instance.level);
                distanceMax = 50000 + (Manager.Instance.level * 1000);
                break;
        }

        // One revive in endGame if the saved bonus is owned, never in the tutorial level.
        nb2ndLuck = SaveManager.Instance.bonus2ndLuck ? 1 : 0;
        if (Manager.Instance.modeGame == Mode.Story && Manager.Instance.level == 0)
            nb2ndLuck = 0;

        // The background draws from rdmBG, keeping it apart from the ground sequence.
        bgManager.rdm = rdmBG;

        // Both jump gates start open so the first press can jump.
        lastJump = true;
        lastJumpKey = true;

        SoundManager.Instance.playMusic(SoundType.Music_InGame);
    }

    /// <summary>
    /// State machine stepped once per frame unless paused.
    /// </summary>
    void Update()
    {
        if (paused)
            return;

        switch (state)
        {

            // Builds the player, records its offset from the camera, and lays the opening ground.
            case GameState.CreateGame:

                //creation du joueur
                GameObject gobj =
                    (GameObject)GameObject.Instantiate(
                        pfPlayer,
                        transPosPlayer.position,
                        transPosPlayer.rotation)
                    ;


                player = gobj.GetComponent<Player>();
                // posInit is the origin for every distance shown or submitted.
                player.posInit = player.transform.localPosition;
                player.nbLife = nbLifeMax;
				
				// manageCam holds the camera at this offset behind the player.
				dist = player.transform.localPosition - cameraMain.transform.localPosition;

                // The first segment has no dangers and lies flat at the band's floor; the loop
                // adds one normal segment after it.
                createPlatform(true);
                for (int i = 0; i < 1; i++)
                {
                    createPlatform(false);
                }

                bgManager.target = Camera.main.gameObject;


				// Offline play begins at once; online the player spends one frame in Waiting with
				// gravity off.
				if (offline) {
					state = GameState.Game;
				}
				else {
					gobj.GetComponent<Rigidbody>().useGravity = false;
					state = GameState.Waiting;
				}
                break;

            case GameState.Waiting:
                // Waiting lasts exactly one Update: gravity comes back and play begins.
                player.GetComponent<Rigidbody>().useGravity = true;
                state = GameState.Game;
                break;

            case GameState.Game:

				// Input is read even during a tutorial freeze so the awaited jump or slide can end
				// it; camera and world updates stop meanwhile.
				manageUser();
                if (!pausedTuto)
                {
                    manageCam();
                    manageGame();
                }

                break;
            case GameState.WaitEnd:
                time += Time.deltaTime;
                // Time.deltaTime is scaled, so the 2 seconds run in game time before the win
                // screen.
                if (time >= 2f)
                {
                    endGame(true);
                }
                break;
        }
    }

    /// <summary>
    /// These setTrans methods reparent a spawned object under its group at unit scale.
    /// </summary>
    public void setTransWeapon(GameObject w)
    {
        w.transform.parent = transShoots;
        w.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void setTransPlayer(GameObject p)
    {
        p.transform.parent = panelGame.transform;
        p.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Gives each player passed in a sequential id starting at 0.
        p.GetComponent<Player>().setIdPlayer(idPlayer);
        idPlayer++;
    }

    public void setTransEnemy(GameObject e)
    {
        e.transform.parent = transEnemies;
        e.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void setTransObstacle(GameObject o)
    {
        o.transform.parent = transObstacles;
        o.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

	/// <summary>
	/// Player-to-camera offset captured in CreateGame.
	/// </summary>
	Vector3 dist;
	/// <summary>
	/// Moves the camera along x only, easing toward the player minus the stored offset and minus an
	/// extra lead that a slide adds.
	/// </summary>
	void manageCam ()
	{
        // Stops following while the parallax is halted or the player is gone.
        if (parallaxStoped)
            return;

        if (player == null)
			return;

		// Slide kick: accelX climbs 300 per second up to 200, then falls 150 per second back to 0,
		// about 0.67 and 1.33 seconds of game time.
		if (isAccelering == 1) {
			accelX += (Time.deltaTime * 300f);
			if (accelX > 200f)
			{
				accelX = 200f;
				isAccelering = 2;
			}
		}
		else if (isAccelering == 2) {
			accelX -= (Time.deltaTime * 150f);
			if (accelX < 0f)
			{
				accelX = 0f;
				isAccelering = 0;
			}
		}

        float camX = cameraMain.transform.localPosition.x;
        float camY = cameraMain.transform.localPosition.y;

        // The player's x is the root's local x plus its rigidbody child's local x; subtracting
        // accelX lets the camera lag during the kick. The Lerp factor of deltaTime * 6 closes
        // about 16% of the gap per frame at 30 fps and speed 0.8.
        camX = Mathf.Lerp(camX, player.transform.localPosition.x + player.rig.transform.localPosition.x - dist.x - accelX, Time.deltaTime * 6f);

        cameraMain.transform.localPosition = new Vector3(camX, camY, cameraMain.transform.localPosition.z);
	}

    Vector2 oldTp;
    bool oldPressed = false;

    float accelX = 0f;
    int isAccelering = 0;

    /// <summary>
    /// Previous segment's isHole value. When true, the next segment skips its start piece, keeps
    /// the tile set and height, and begins its danger fill at 0.
    /// </summary>
    bool lastPlatformNoHole = false;
    /// <summary>
    /// Gap width of the previous segment; it raises the coin arc built over the next gap.
    /// </summary>
    float lastWidthHole = 0f;
    /// <summary>
    /// Start point of that coin arc: 110 units above the right end of the previous segment's middle
    /// piece.
    /// </summary>
    Vector3 lastPosForCoin;
    public enum GameState
    {
        CreateGame,
        Waiting,
        Game,
        WaitEnd,
        End
    };

    /// <summary>
    /// Current phase; createPlatform does nothing once it reaches End.
    /// </summary>
    public GameState state;

	/// <summary>
	/// Reads input every Game frame and calls the matching player actions; tutorial waits turn held
	/// inputs into one-second hold gauges.
	/// </summary>
	void manageUser ()
	{
        if (player == null)
            return;

        // Real time is used because tutorial waits set Time.timeScale to 0.
        if (unactiveUser && Time.realtimeSinceStartup - timeUnactiveUser < 1f)
            return;

        // The short tutorial freeze blocks input for 2 real seconds, then lifts itself.
        if (waitedLittle)
        {
            if(Time.realtimeSinceStartup - lastTimeWaited > 2f)
            {
                continueALittle();
            }
            else
            {
                return;
            }
        }

        // Escape only pauses while the pause button is enabled.
        if (Input.GetKey(KeyCode.Escape) && ManagerUI.Instance.btnPause.enabled)
        {
            ManagerUI.Instance.OnPause();
        }

        // The mouse position is the first entry, but pressed is replaced by the touch count below,
        // so only touches reach the touch handling.
        bool pressed = false;
        List<Vector2> touchs = new List<Vector2>();
        pressed = Input.GetMouseButton(0);
        touchs.Add(Input.mousePosition);

        // Space spends the held bonus.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnUseBonus();
        }

        bool upPressed = Input.GetKey(KeyCode.UpArrow);
        bool downPressed = Input.GetKey(KeyCode.DownArrow);
        bool bothPressed = false;
        // With both arrows held, the arrow held the previous frame is dropped so the newly pressed
        // one wins; lastUpArrow and lastDownArrow stay frozen until one is released, keeping that
        // choice.
        if (upPressed && downPressed)
        {
            bothPressed = true;
            if (lastUpArrow)
                upPressed = false;
            if (lastDownArrow)
                downPressed = false;
        }
        if (!deactiveJump)
        {
            if (upPressed)
            {
                // Tutorial jump wait: the first held frame records the start, and after 1 real
                // second of holding the freeze ends and 1 second of forced jumping follows. The
                // gauge shows the fraction held.
                if (waitedJump)
                {
                    if(waitedTimeJump == -1f)
                        waitedTimeJump = Time.realtimeSinceStartup;
                    else
                    {
                        float endTime = Time.realtimeSinceStartup;
                        float ret = endTime - waitedTimeJump;
                        if (ret >= 1f)
                        {
                            ret = 1f;
                            continueJump();
                            timeMiniJump = 1f;
                        }
                        ManagerUI.Instance.setGaugeJump(ret / 1f);
                    }
                }
                
                pressUp = true;
                // Jumps keep being requested while player.jump returns true, giving a higher jump
                // for a longer hold.
                if (lastJumpKey)
                {
                    lastJumpKey = player.jump(800f);
                }
            }
            else if(!bothPressed)
            {
                // On release the gauge and timer reset, so an interrupted hold starts over.
                if (pressUp && waitedJump)
                {
                    ManagerUI.Instance.setGaugeJump(0f);
                    waitedTimeJump = -1f;
                }
                // Releasing mid-jump calls releaseJump on the player.
                if (pressUp && player.state == Player.State.Jump)
                    player.releaseJump();
                if (pressUp)
                    pressUp = false;
                lastJumpKey = true;
            }
        }

        // Slide needs the down arrow and an unlocked slide; the up arrow has no such guard around
        // its own branch.
        if (downPressed && !deactiveSlide)
        {
            slide();
        }
        if(!bothPressed)
        {
            lastUpArrow = upPressed;
            lastDownArrow = downPressed;
        }
        


        //TOUCH
        pressed = (Input.touchCount > 0);
        // Each active touch is added after the mouse entry; only the last one added is used below.
        if (pressed)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                touchs.Add(Input.GetTouch(i).position);
            }
        }
        if (pressed)
        {
            Vector2 touch = touchs[touchs.Count - 1];
            // Left half of the screen jumps, right half slides. Touch y counts up from the bottom
            // edge.
            if (touch.x < Screen.width / 2)
            {

                // Touches in the top 15% of the left half are ignored, as is any jump touch while
                // jumping is locked.
                if ((touch.x < 0.5 * Screen.width && touch.y > 0.85 * Screen.height) || deactiveJump)
                {
                    //rien
                }
                else
                {
                    if (!waitedJump)
                    {

                        touchJump = true;
                        // A touch only starts jumps once any forced jump has run out.
                        if (timeMiniJump <= 0f)
                            if (lastJump)
                            {
                                lastJump = player.jump(800f);
                            }

                    }
                    else
                    {
                        // Same one-second hold as the keyboard path, but the forced jump lasts 0.5
                        // seconds and the touch gates are reset.
                        if (waitedTimeJump == -1f)
                            waitedTimeJump = Time.realtimeSinceStartup;
                        else
                        {
                            float endTime = Time.realtimeSinceStartup;
                            float ret = endTime - waitedTimeJump;
                            if (ret >= 1f)
                            {
                                ret = 1f;
                                continueJump();
                                timeMiniJump = 0.5f;
                                touchJump = false;
                                lastJump = true;
                            }
                            ManagerUI.Instance.setGaugeJump(ret / 1f);
                        }
                    }

                }
            }
            else
            {
                //on arrête le timer à gauche de l'écran
                if (waitedJump)
                {
                    // A touch on the right half cancels a running jump hold.
                    ManagerUI.Instance.setGaugeJump(0f);
                    waitedTimeJump = -1f;
                }

                // No slide while a jump is awaited, for touches in a box 160 pixels wide just
                // right of centre in the bottom 20%, or while slide is locked.
                if (waitedJump ||   //on est en pause tuto
                    (touch.x > 0.5 * Screen.width &&
                    touch.x < 0.5 * Screen.width + 160 &&
                    touch.y < 0.2 * Screen.height) ||      //pas de slide sur le joystick
                    deactiveSlide)
                {

                }
                else
                {
                    slide();
                }
            }
        }
        else
        {
            //on arrête le timer à gauche de l'écran
            if (waitedJump)
            {
                // With no touch, a running hold resets.
                ManagerUI.Instance.setGaugeJump(0f);
                waitedTimeJump = -1f;
            }

            // While a forced jump is counting down, the release and gate reset are held back so
            // the jump keeps going.
            if (timeMiniJump <= 0f)
                if (touchJump)
                    if (player.state == Player.State.Jump)
                        player.releaseJump();
            if (timeMiniJump <= 0f)
                if (touchJump)
                    touchJump = false;
            if (timeMiniJump <= 0f)
                lastJump = true;
        }

        // Forced jump: player.jump is called every frame until the countdown, in scaled seconds,
        // runs out.
        if (timeMiniJump > 0f)
        {
            touchJump = true;
            timeMiniJump -= Time.deltaTime;
            lastJump = player.jump(800f);
        }
    }

    /// <summary>
    /// Per-frame world upkeep: ends bullet time, culls what is far behind, extends the ground,
    /// keeps the player out of ground pieces, steers the boss and squirrel, and reports Survival
    /// distance.
    /// </summary>
    void manageGame()
    {
        //bullet time
        if (bulletTimeIsActive)
        {
            // The countdown runs in slowed time; when it ends, the time scale returns to speed.
            timeBulletTime -= Time.deltaTime;
            if (timeBulletTime < 0)
            {
                timeBulletTime = 0f;
                bulletTimeIsActive = false;
                Time.timeScale = speed;
            }
        }

        //supr des platforms
        if (listPlatform.Count > 0)
        {
            if (player != null)
            {
                // A piece's local scale.x is used as its width. The front piece is freed once its
                // right edge is more than half the screen width behind the player: 960 units on a
                // 1920-pixel screen.
                if (listPlatform[0].transform.localPosition.x + (listPlatform[0].transform.localScale.x) - (player.transform.localPosition.x + player.rig.transform.localPosition.x) < -Screen.width * 0.5f)
                {
                    Spawner.Destroy(listPlatform[0].gameObject);
                    listPlatform.RemoveAt(0);
                }
            }
        }

        //creation des platforms
        if (listPlatform[listPlatform.Count - 1].transform.localPosition.x + (listPlatform[listPlatform.Count - 1].transform.localScale.x) - (player.transform.localPosition.x + player.rig.transform.localPosition.x) < Screen.width * 1.5f)
        {
            // A new segment is built when the last piece's right edge is less than 1.5 screen
            // widths ahead. At most one segment per frame, and the list is expected to be
            // non-empty here, which CreateGame ensures.
            createPlatform(false);
        }

        // Unless invincible, a player whose collider sits inside the first child collider of a
        // Down piece is lifted onto its top.
        if (listPlatform.Count > 0)
        {
            if (player != null)
            {
                if (player.timeInvincible <= 0f)
                {
                    foreach (PlatformInfo plat in listPlatform)
                    {
                        //si c'est une plateform du haut on force à rester en dessous
                        if (plat.type == TypePlatform.Down)
                        {
                            // Horizontal test: the collider centre plus 45% of its half-width has
                            // reached the piece's world x, and the player's x is within the first
                            // 95% of its width.
                            if (player.myCollider.bounds.center.x + 0.45f * player.myCollider.bounds.extents.x >= plat.transform.position.x)
                            {
                                if(player.transform.localPosition.x + player.rig.transform.localPosition.x <= plat.transform.localPosition.x + 0.95f*plat.transform.localScale.x)
                                {
                                    if(plat.transform.GetChild(0).GetComponent<Collider>()!=null)
                                    { 
                                        // Vertical test: the player's top is more than 0.1 below
                                        // the collider's top and its bottom more than 0.1 above
                                        // the collider's bottom, so it is fully inside.
                                        if (player.myCollider.bounds.max.y < plat.transform.GetChild(0).GetComponent<Collider>().bounds.max.y - 0.1f)
                                        {
                                            if (player.myCollider.bounds.min.y > plat.transform.GetChild(0).GetComponent<Collider>().bounds.min.y + 0.1f)
                                            {
                                                
                                                 Debug.Log("player.myCollider.bounds.max.y :" + player.myCollider.bounds.max.y + " " + (plat.transform.GetChild(0).GetComponent<Collider>().bounds.max.y - 0.1f));
                                                 // The rig is moved to 0.01 above the top and its
                                                 // velocity cleared so it does not sink again next
                                                 // frame.
                                                 player.rig.transform.position = new Vector3(player.rig.transform.position.x, plat.transform.GetChild(0).GetComponent<Collider>().bounds.max.y + 0.01f, player.rig.transform.position.z);
                                                 player.rig.velocity = Vector3.zero;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        if (boss)
        {
            if (player != null)
            {
                if (listPlatform.Count > 4)
                {
                    // Once the fifth piece in the list is within 1.25 screen widths ahead, the
                    // boss aims for 180 units above it.
                    if (listPlatform[4].transform.localPosition.x - (player.transform.localPosition.x + player.rig.transform.localPosition.x) < Screen.width * 1.25f)
                    {
                        boss.setTargetY(listPlatform[4].transform.localPosition.y + 180);
                    }
                }
            }
        }

        //supr des enemies
        if (player != null)
        {
            if (listEnemies.Count > 0)
            {
                // The front enemy is removed once it is half a screen width behind the player or
                // has fallen below minus the screen height.
                if (listEnemies[0].transform.localPosition.x - (player.transform.localPosition.x + player.rig.transform.localPosition.x) < -Screen.width * 0.5f)
                {
                    destroyEnemy(listEnemies[0]);
                }
                else if ((listEnemies[0].transform.localPosition.y < -Screen.height))
                {
                   destroyEnemy(listEnemies[0]);
                }
            }
        }

        //supr des enemiesComposed
        if (player != null)
        {
            if (listEnemiesComposed.Count > 0)
            {
                if (listEnemiesComposed[0].transform.localPosition.x - (player.transform.localPosition.x + player.rig.transform.localPosition.x) < -Screen.width * 0.5f)
                {
                    destroyEnemyComposed(listEnemiesComposed[0]);
                }
                else if ((listEnemiesComposed[0].transform.localPosition.y < -Screen.height))
                {
                    destroyEnemyComposed(listEnemiesComposed[0]);
                }
            }
        }

        //supr des obstacle
        if (player != null)
        {
            if (listObstacles.Count > 0)
            {
                // Obstacles and bonuses use the same half-screen cull but no fall test.
                if (listObstacles[0].transform.localPosition.x - (player.transform.localPosition.x + player.rig.transform.localPosition.x) < -Screen.width * 0.5f)
                {
                    destroyObstacle(listObstacles[0]);
                }

            }
        }

        //supr des bonus
        if (player != null)
        {
            if (listBonus.Count > 0)
            {
                if (listBonus[0].transform.localPosition.x - (player.transform.localPosition.x + player.rig.transform.localPosition.x) < -Screen.width * 0.5f)
                {
                    destroyBonus(listBonus[0]);
                }
            }
        }

        //player en trou
        if (player != null)
        {
            // Falling below minus the screen height costs a life.
            if (player.transform.localPosition.y + (player.rig.transform.localPosition.y) < -Screen.height)
            {
                SoundManager.Instance.play3DSound(SoundType.Plouf);
                ejectPlayer();
            }
        }

        //ecureil
        if (squirrel != null)
        {
            // While not attacking, the squirrel targets the first living enemy, in list order,
            // that is ahead of the player and within one screen width.
            if (squirrel.state != Squirrel.State.Attack)
            {
                Enemy closesEnemy = null;
                // Starts above any distance in range, so any in-range composed enemy passes the
                // check below.
                float distClose = Screen.width + 1;
                foreach (Enemy e in listEnemies)
                {
                    if (e.state != Enemy.State.Dying)
                    {
                        if (e.transform.localPosition.x > player.transform.localPosition.x + player.rig.transform.localPosition.x)
                        {
                            if (player.transform.localPosition.x + player.rig.transform.localPosition.x + Screen.width > e.transform.localPosition.x)
                            {
                                closesEnemy = e;
                                distClose = e.transform.localPosition.x - (player.transform.localPosition.x + player.rig.transform.localPosition.x);
                                break;
                            }
                        }
                    }
                }

                // Composed enemies are only considered when no plain enemy qualified.
                foreach (EnemyComposed e in listEnemiesComposed)
                {
                    if (e.enemy.state != Enemy.State.Dying)
                    {
                        if (e.transform.localPosition.x > player.transform.localPosition.x + player.rig.transform.localPosition.x)
                        {
                            if (player.transform.localPosition.x + player.rig.transform.localPosition.x + Screen.width > e.transform.localPosition.x)
                            {
                                if (closesEnemy == null)
                                {
                                    if (distClose > e.transform.localPosition.x - (player.transform.localPosition.x + player.rig.transform.localPosition.x))
                                    {
                                        closesEnemy = e.enemy;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (closesEnemy != null)
                {
                    squirrel.setTarget(closesEnemy);
                }
            }
        }

        if (player != null)
        {
            if (Manager.Instance.modeGame == Mode.Survival)
            {
                // Survival distance in thousands of units, floored and never negative: 45300 units
                // travelled shows 45.
                int dist = Mathf.FloorToInt((player.transform.localPosition.x + player.rig.transform.localPosition.x -  player.posInit.x) / 1000 );
                if (dist < 0)
                    dist = 0;
                ManagerUI.Instance.setDistance(dist);

            }
            
        }
    }

    /// <summary>
    /// Fires the player's weapon.
    /// </summary>
    void OnAttack()
    {
        player.shoot();
    }

    /// <summary>
    /// Spawns a shot at the player under transShoots and tracks it until destroyWeapon.
    /// </summary>
    public void generateShoot(GameObject pf)
    {
        GameObject go = Spawner.Instantiate(pf, player.transform.position, Quaternion.identity, transShoots.gameObject);
        listShoots.Add(go);
    }

    public void destroyWeapon(GameObject w)
    {
        Spawner.Destroy(w);
        listShoots.Remove(w);
    }

    /// <summary>
    /// Quadratic Bezier in x and y with control point pt; z is left at 0. At t = 0.5 it returns
    /// 0.25 begin + 0.5 pt + 0.25 end, so a control 200 above a flat line peaks at 100.
    /// </summary>
    Vector3 bezier(Vector3 begin, Vector3 pt, Vector3 end, float t)
    {
        Vector3 ret = new Vector3();

        ret.x = (1f - t) * (1f - t) * begin.x + 2f * t * (1f - t) * pt.x + t * t * end.x;
        ret.y = (1f - t) * (1f - t) * begin.y + 2f * t * (1f - t) * pt.y + t * t * end.y;

        return ret;
    }


    /// <summary>
    /// rdmBG feeds the background; rdmPlatform feeds every ground and spawn draw, so the order of
    /// draws decides the layout for a given seed.
    /// </summary>
    System.Random rdmBG;
    System.Random rdmPlatform;
    /// <summary>
    /// Builds one ground segment after transEndPattern. World tiles come in groups of five per tile
    /// set: +0 stretched middle, +1 start piece, +2 hole edge, +3 trap piece, +4 mini middle. It
    /// lays an optional start piece, the middle, then an optional hole edge and gap or trap piece,
    /// fills the middle with dangers and pickups, and records state for the next call. noEnemy
    /// gives a flat, empty segment.
    /// </summary>
    public void createPlatform(bool noEnemy)
    {
        // No ground is built once the run has ended.
        if (state == GameState.End)
            return;

        
        List<PatternObstacle> pattern = null;
        bool tuto = false;
        // Story level 0 builds from the tutorial list instead of random dangers.
        if (Manager.Instance.modeGame == Mode.Story && Manager.Instance.level == 0)
        {
            tuto = true;
            pattern = listTutoLevel1;
        }

        bool isHole = false;
        bool platHigh = false;

        int idParallax;
        // A segment joined without a gap keeps the previous tile set; otherwise one is chosen with
        // UnityEngine.Random from Count / 5 sets.
        if (lastPlatformNoHole)
        {
            idParallax = lastIdTypePlatform;
        }
        else
        {
            idParallax = Random.Range(0, bgManager.listPfPlatform.Count / 5);
        }
        lastIdTypePlatform = idParallax;

        bool miniPlatform = false;
        PlatformInfo platformInfoPf0 = null;
        // A start piece only follows a gap; it may become a mini-platform instead, except in the
        // tutorial, the first segment or after the chest.
        if (!lastPlatformNoHole)
        {
            int rdmMiniPlat = rdmPlatform.Next(0, 100);
            if (rdmMiniPlat < probMiniPlatform && !tuto && !noEnemy && !chestIsActive)
            {
                miniPlatform = true;
            }
            else
            {
                //creation premier bout
                GameObject gobj = Spawner.Instantiate(bgManager.listPfPlatform[idParallax * 5 + 1], transPattern.gameObject);

                // Every ground piece is typed Down, which opts it into the position correction in
                // manageGame.
                platformInfoPf0 = gobj.GetComponent<PlatformInfo>();
                platformInfoPf0.type = TypePlatform.Down;
            }
        }
        


        //platform du milieu
        PlatformInfo platformInfoPf1 = null;
        // A mini-platform uses tile +4 and no start piece, and always ends with a gap.
        if (miniPlatform)
        {
            GameObject gobj = Spawner.Instantiate(bgManager.listPfPlatform[idParallax * 5 + 4], transPattern.gameObject);          //le pattern 4 est la platform du bas mini

            platformInfoPf1 = gobj.GetComponent<PlatformInfo>();
        }
        else
        {
            GameObject gobj = Spawner.Instantiate(bgManager.listPfPlatform[idParallax * 5], transPattern.gameObject);          //le pattern 0 est la platform du bas

            platformInfoPf1 = gobj.GetComponent<PlatformInfo>();
        }


        platformInfoPf1.type = TypePlatform.Down;



        //creation deuxieme bout
        PlatformInfo platformInfoPf2 = null;
        int rdmHole;
        // Without a mini-platform, the hole edge comes on a probHole draw, or in the tutorial when
        // the current pattern is flagged forHole. isHole is false when the edge is spawned and
        // true when it is not.
        if (!miniPlatform)
        {
            rdmHole = rdmPlatform.Next(0, 100);
            // && binds tighter than ||, so the tutorial term is separate and only applies while
            // idTuto is inside the list.
            if (rdmHole < probHole && !tuto && !chestIsActive || (tuto && (idTuto) < pattern.Count && pattern[(idTuto)].forHole))
            {

                GameObject hole = Spawner.Instantiate(bgManager.listPfPlatform[idParallax * 5 + 2], transPattern.gameObject);          //le pattern 2 est le trou
                platformInfoPf2 = hole.GetComponent<PlatformInfo>();
                platformInfoPf2.type = TypePlatform.Down;

                isHole = false;
            }
            else
            {
                isHole = true;
            }
        }
        else
        {
            isHole = false;
        }

        // Pieces enter listPlatform left to right before being placed.
        if (platformInfoPf0)
        {
            listPlatform.Add(platformInfoPf0);
        }
        listPlatform.Add(platformInfoPf1);
        if (platformInfoPf2)
        {
            listPlatform.Add(platformInfoPf2);
        }

        // Height stays within 100 of the previous end and inside the band: end at 50 with band 0
        // to 300 gives 0 to 150, drawn uniformly.
        float maxY = transEndPattern.localPosition.y + 100;
        float minY = transEndPattern.localPosition.y - 100;

        if (maxY > heightMinPattern + heightPattern)
        {
            maxY = heightMinPattern + heightPattern;
        }

        if (minY < heightMinPattern)
        {
            minY = heightMinPattern;
        }
        float yPos = minY + (float)rdmPlatform.NextDouble() * (maxY - minY);
        // The opening segment and the tutorial sit at the floor of the band.
        if (noEnemy || tuto)
            yPos = heightMinPattern;

        // A segment with no gap before it must meet the previous end, so it keeps that height.
        if (lastPlatformNoHole)
        {
            yPos = transEndPattern.localPosition.y;
        }
        else
        {
            // After a gap, spacing starts fresh with no previous danger.
            dangerPrec = null;
        }

        if (platformInfoPf0)
        {
            // The start piece is placed at the cursor at the chosen height, and the cursor moves
            // past its width.
            platformInfoPf0.transform.localPosition = transEndPattern.localPosition;
            platformInfoPf0.transform.localPosition = new Vector3(platformInfoPf0.transform.localPosition.x, yPos, platformInfoPf0.transform.localPosition.z);
            transEndPattern.localPosition = new Vector3(platformInfoPf0.transform.localPosition.x + platformInfoPf0.transform.localScale.x, yPos, transEndPattern.localPosition.z);
        }
        //pattern1
        platformInfoPf1.transform.localPosition = transEndPattern.localPosition;

        // Middle length in tiles: 3 to 7 at random, 4 for the opening segment, and in the tutorial
        // 3 before a hole pattern, otherwise 8.
        int patternNb = 1;
        if (!miniPlatform)
        {
            patternNb = rdmPlatform.Next(3, 8);
            if (noEnemy)
            {
                patternNb = 4;
            }

            if (tuto)
            {
                if ((idTuto+1) < pattern.Count && pattern[(idTuto+1)].forHole)
                {
                    patternNb = 3;
                }
                else
                    patternNb = 8;
            }

            // Width becomes n tiles minus 2 units each: tile width 400 and n = 5 give 1990.
            platformInfoPf1.transform.localScale = new Vector3((patternNb * platformInfoPf1.transform.localScale.x) - (2 * patternNb), platformInfoPf1.transform.localScale.y, platformInfoPf1.transform.localScale.z);
        }


        // The cursor now marks the end of the middle piece.
        transEndPattern.localPosition = new Vector3(platformInfoPf1.transform.localPosition.x + platformInfoPf1.transform.localScale.x, platformInfoPf1.transform.localPosition.y, transEndPattern.localPosition.z);

        // With no hole edge, a trap piece may follow at Story level 10 and above or in other
        // modes; probHoleTrap is tested with <.
        if (isHole && !chestIsActive && !tuto)
        {
            if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 10) || Manager.Instance.modeGame == Mode.Survival || Manager.Instance.modeGame == Mode.Multi)
            {
                rdmHole = rdmPlatform.Next(0, 100);
                if (rdmHole < probHoleTrap || tuto)
                {
                    platHigh = true;
                    GameObject hole = Spawner.Instantiate(bgManager.listPfPlatform[idParallax * 5 + 3], transPattern.gameObject);          //le pattern 3 est le trou du milieu
                    PlatformInfo plat = hole.GetComponent<PlatformInfo>();
                    plat.type = TypePlatform.Down;
                    plat.transform.localPosition = transEndPattern.localPosition;
                    transEndPattern.localPosition = new Vector3(plat.transform.localPosition.x + plat.transform.localScale.x, plat.transform.localPosition.y, transEndPattern.localPosition.z);
                    listPlatform.Add(plat);

                    rdmHole = rdmPlatform.Next(0, 100);
                    // Tested with <=: probCloud 5 accepts 6 of 100 draws. From Story level 30 a
                    // cloud sits over the trap piece's centre, 5 units toward the camera.
                    if (rdmHole <= probCloud)
                    {
                        if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 30) || Manager.Instance.modeGame == Mode.Survival || Manager.Instance.modeGame == Mode.Multi)
                        {
                            GameObject cloudGo = Spawner.Instantiate(pfCloud,  transObstacles.gameObject);
                            cloudGo.transform.localPosition = new Vector3(plat.transform.localPosition.x + plat.transform.localScale.x / 2, plat.transform.localPosition.y, -5f);
                            listObstacles.Add(cloudGo.GetComponent<Obstacle>());
                        }
                    }
                }
            }
        }

        if (platformInfoPf2)
        {
            // The hole edge starts 1 unit left of the cursor, overlapping the middle.
            platformInfoPf2.transform.localPosition = transEndPattern.localPosition + (Vector3.left);
            transEndPattern.localPosition = new Vector3(
                platformInfoPf2.transform.localPosition.x + platformInfoPf2.transform.localScale.x,
                transEndPattern.localPosition.y,
                transEndPattern.localPosition.z);
        }



        /////////////////////
        //pattern du milieu//
        /////////////////////

        int holeWidth = 0;
        // After a hole edge or a mini-platform comes a gap. In the tutorial its width comes from
        // the pattern's "Hole" child; otherwise it is 150 to 249, widened in Story to 150 to 249 +
        // level, so level 20 gives up to 269.
        if (!isHole)
        {
            if(tuto)
            {
                // Tutorial items are placed relative to the gap's start, 29 up and 2 toward the
                // camera. This branch only runs when the hole edge was spawned, which in the
                // tutorial requires idTuto inside the list, so pattern[idTuto] is in range.
                Vector3 posEnemy = transEndPattern.localPosition + (Vector3.up * 29f) + (2 * Vector3.back);

                PatternObstacle po = (pattern[idTuto]);
                foreach (GameObject g in po.listTuto)
                {
                    if(g.name == pfWaitJump.name)
                    {
                        GameObject go = Spawner.Instantiate(pfWaitJump, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.GetComponent<PauseJump>().tuto = g.GetComponent<PauseJump>().tuto;
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    if(g.name == pfWaitSlide.name)
                    {
                        GameObject go = Spawner.Instantiate(pfWaitSlide, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    if (g.name == pfWaitALittle.name)
                    {
                        GameObject go = Spawner.Instantiate(pfWaitALittle, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                }

                // Coins and bonuses copied from the pattern at their offsets; bonuses keep the
                // pattern's bonus type.
                foreach (Coin c in po.listCoins)
                {
                    GameObject go = Spawner.Instantiate(pfCoin);
                    go.transform.parent = transCoins;
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    go.transform.localPosition = posEnemy + c.transform.localPosition;

                    listBonus.Add(go);
                }

                foreach (BonusGame b in po.listBonus)
                {
                    GameObject go = Spawner.Instantiate(pfBonus);
                    go.transform.parent = transCoins;
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    go.transform.localPosition = posEnemy + b.transform.localPosition;
                    go.GetComponent<BonusGame>().type = b.type;

                    listBonus.Add(go);
                }

                // Markers are matched by name to one of the eight marker prefabs, with the
                // jump-wait tuto flag copied; names matching none are skipped.
                foreach(GameObject g in po.listTuto)
                {
                    if (g.name == pfWaitJump.name)
                    {
                        GameObject go = Spawner.Instantiate(pfWaitJump, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.GetComponent<PauseJump>().tuto = g.GetComponent<PauseJump>().tuto;
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    else if (g.name == pfWaitSlide.name)
                    {
                        GameObject go = Spawner.Instantiate(pfWaitSlide, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    else if (g.name == pfWaitALittle.name)
                    {
                        GameObject go = Spawner.Instantiate(pfWaitALittle, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    else if (g.name == pfNoJump.name)
                    {
                        GameObject go = Spawner.Instantiate(pfNoJump, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    else if (g.name == pfNoSlide.name)
                    {
                        GameObject go = Spawner.Instantiate(pfNoSlide, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    else if (g.name == pfNoBonus.name)
                    {
                        GameObject go = Spawner.Instantiate(pfNoBonus, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    else if (g.name == pfYesJump.name)
                    {
                        GameObject go = Spawner.Instantiate(pfYesJump, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                    else if (g.name == pfYesSlide.name)
                    {
                        GameObject go = Spawner.Instantiate(pfYesSlide, posEnemy + g.transform.localPosition, transObstacles.gameObject);
                        go.transform.localPosition = posEnemy + g.transform.localPosition;
                    }
                }

                // Raised pieces from the pattern are typed Up, so the position correction ignores
                // them.
                foreach (GameObject g in po.listPlatforms)
                {
                    if (g.name == pfPlatformHigh.name)
                    {
                        PlatformInfo plat = (Spawner.Instantiate(pfPlatformHigh, transPattern.gameObject)).GetComponent<PlatformInfo>();
                        plat.type = TypePlatform.Up;
                        plat.transform.localPosition = posEnemy + g.transform.localPosition;

                        listPlatform.Add(plat);
                    }
                    else if (g.name == pfPlatformHighLeft.name)
                    {
                        PlatformInfo plat = (Spawner.Instantiate(pfPlatformHighLeft, transPattern.gameObject)).GetComponent<PlatformInfo>();
                        plat.type = TypePlatform.Up;
                        plat.transform.localPosition = posEnemy + g.transform.localPosition;

                        listPlatform.Add(plat);
                    }
                    else if (g.name == pfPlatformHighRight.name)
                    {
                        PlatformInfo plat = (Spawner.Instantiate(pfPlatformHighRight, transPattern.gameObject)).GetComponent<PlatformInfo>();
                        plat.type = TypePlatform.Up;
                        plat.transform.localPosition = posEnemy + g.transform.localPosition;

                        listPlatform.Add(plat);
                    }
                    else if (g.name == "Hole")
                    {
                        // The "Hole" child carries no object; its x scale only sets the gap width.
                        holeWidth = (int)g.transform.localScale.x;
                    }
                }

        }
        else if (Manager.Instance.modeGame == Mode.Story)
        {
            // Upper bound of Next is exclusive.
            holeWidth = rdmPlatform.Next(150, 250 + (Manager.Instance.level * 1));
        }
        else
        {
            holeWidth = rdmPlatform.Next(150, 250);
        }

            // Moving the cursor by the gap width leaves empty space before the next segment.
            transEndPattern.localPosition = new Vector3(transEndPattern.localPosition.x + holeWidth, transEndPattern.localPosition.y, transEndPattern.localPosition.z);
        }

        // Skipped for the opening segment and after the chest, so those get neither pickups nor
        // dangers, and idTuto does not advance.
        if (!noEnemy && !chestIsActive)
        {
            // Over the gap just crossed, a pickup arc may appear: only after a real gap, outside
            // the tutorial, and on a probMoneyOrBonus draw.
            if (transPattern.childCount > 3 && !lastPlatformNoHole && !tuto)
            {
                rdmHole = rdmPlatform.Next(0, 100);
                if (rdmHole <= probMoneyOrBonus)
                {
                    if (transPattern.childCount > 3)
                    {
                        PlatformInfo platPrec = platformInfoPf1;

                        // The arc runs from 50 left of the previous end, 110 up, to 50 right of
                        // this middle's start, 110 up. Its control point is the midpoint raised by
                        // (150 + last gap) * 1.2: a 200 gap raises it 420.
                        Vector3 pt1 = lastPosForCoin + (50 * Vector3.left);
                        Vector3 pt3 = platPrec.transform.localPosition + (110 * Vector3.up) + (50 * Vector3.right);
                        Vector3 pt2 = lastPosForCoin + ((platPrec.transform.localPosition - (lastPosForCoin)) / 2) + Vector3.up * (150 + lastWidthHole) * 1.2f;
                        int nbCoins = 5;

                        rdmHole = rdmPlatform.Next(0, 100);
                        // One draw picks a life, a bonus or coins; a life or bonus also needs
                        // 10000 units since the last one.
                        if (rdmHole <= probLife && distanceLastLife + 10000f <= pt2.x)
                        {
                            GameObject life = Spawner.Instantiate(pfLife);
                            life.transform.parent = transCoins;
                            life.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            Vector3 pos = bezier(pt1, pt2, pt3, 0.5f);
                            life.transform.localPosition = pos;
                            listBonus.Add(life);
                        }
                        else if (rdmHole <= probBonus && distanceLastBonus + 10000f <= pt2.x)
                        {
                            GameObject bonus = Spawner.Instantiate(pfBonus);
                            bonus.transform.parent = transCoins;
                            bonus.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            Vector3 pos = bezier(pt1, pt2, pt3, 0.5f);
                            bonus.transform.localPosition = pos;
                            listBonus.Add(bonus);
                        }
                        else
                        {
                            // Five coins at t = 0, 0.25, 0.5, 0.75 and 1, so both ends of the arc
                            // get one.
                            for (int i = 0; i < nbCoins; i++)
                            {
                                GameObject go = Spawner.Instantiate(pfCoin);
                                go.transform.parent = transCoins;
                                go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                Vector3 pos = bezier(pt1, pt2, pt3, (float)i / (float)(nbCoins - 1));
                                go.transform.localPosition = pos;
                                listBonus.Add(go);
                            }
                        }
                    }
                }
            }

            if (tuto) //TUTORIAL QUI MET LES PIECES
            {
                float deltaPos = 200;
                Vector3 pos = platformInfoPf1.transform.localPosition + (deltaPos * Vector3.right) + (Vector3.up * 29f) + (2 * Vector3.back);

                // When the tutorial list runs out, the chest appears 200 units into the middle;
                // setting chestIsActive stops further holes and dangers.
                if (idTuto >= pattern.Count)
                {
                    GameObject go = Spawner.Instantiate(pfChest, transCoins.gameObject);
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    go.transform.localPosition = pos;
                    chestIsActive = true;
                    listBonus.Add(go);
                }
                else if (!pattern[idTuto].forHole)
                {
                    // Dangers are matched by prefab name to listPfDanger entries so the same
                    // creation code runs; the first match wins.
                    PatternObstacle po = (pattern[idTuto]);
                    foreach (Obstacle o in po.listObstacle)
                    {
                        for (int i = 0; i < listPfDanger.Count; i++)
                        {
                            if (listPfDanger[i].pf != null && listPfDanger[i].pf.name == o.name)
                            {
                                Obstacle obs = createObstacle(listPfDanger[i], pos + o.transform.localPosition);

                                // A Sign keeps the pattern's idCasse.
                                Sign s = obs.GetComponent<Sign>();
                                if (s != null)
                                {
                                    s.idCasse = o.GetComponent<Sign>().idCasse;
                                }
                                break;
                            }
                        }
                    }

                    foreach (Enemy o in po.listEnemies)
                    {
                        for (int i = 0; i < listPfDanger.Count; i++)
                        {
                            if (listPfDanger[i].pf != null && listPfDanger[i].pf.name == o.name)
                            {
                                createEnemy(listPfDanger[i], pos + o.transform.localPosition);
                                break;
                            }
                        }
                    }

                    foreach (EnemyComposed o in po.listEnemiesComposed)
                    {
                        for (int i = 0; i < listPfDanger.Count; i++)
                        {
                            if (listPfDanger[i].pf != null && listPfDanger[i].pf.name == o.name)
                            {
                                createEnemyComposed(listPfDanger[i], pos + o.transform.localPosition);
                                break;
                            }
                        }
                    }

                    foreach (GameObject g in po.listTuto)
                    {
                        if (g.name == pfWaitJump.name)
                        {
                            GameObject go = Spawner.Instantiate(pfWaitJump, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.GetComponent<PauseJump>().tuto = g.GetComponent<PauseJump>().tuto;
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                        else if (g.name == pfWaitSlide.name)
                        {
                            GameObject go = Spawner.Instantiate(pfWaitSlide, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                        else if (g.name == pfWaitALittle.name)
                        {
                            GameObject go = Spawner.Instantiate(pfWaitALittle, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                        else if (g.name == pfNoJump.name)
                        {
                            GameObject go = Spawner.Instantiate(pfNoJump, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                        else if (g.name == pfNoSlide.name)
                        {
                            GameObject go = Spawner.Instantiate(pfNoSlide, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                        else if (g.name == pfNoBonus.name)
                        {
                            GameObject go = Spawner.Instantiate(pfNoBonus, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                        else if (g.name == pfYesJump.name)
                        {
                            GameObject go = Spawner.Instantiate(pfYesJump, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                        else if (g.name == pfYesSlide.name)
                        {
                            GameObject go = Spawner.Instantiate(pfYesSlide, pos + g.transform.localPosition, transObstacles.gameObject);
                            go.transform.localPosition = pos + g.transform.localPosition;
                        }
                    }

                    foreach (Coin c in po.listCoins)
                    {
                        GameObject go = Spawner.Instantiate(pfCoin);
                        go.transform.parent = transCoins;
                        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        go.transform.localPosition = pos + c.transform.localPosition;

                        listBonus.Add(go);
                    }

                    foreach (BonusGame b in po.listBonus)
                    {
                        GameObject go = Spawner.Instantiate(pfBonus);
                        go.transform.parent = transCoins;
                        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        go.transform.localPosition = pos + b.transform.localPosition;
                        go.GetComponent<BonusGame>().type = b.type;

                        listBonus.Add(go);
                    }

                    foreach (GameObject g in po.listPlatforms)
                    {
                        PlatformInfo plat;
                        // Any name other than the two named high pieces builds the right-hand
                        // piece.
                        if (g.name == pfPlatformHigh.name)
                        {
                            plat = (Spawner.Instantiate(pfPlatformHigh, transPattern.gameObject)).GetComponent<PlatformInfo>();

                        }
                        else if (g.name == pfPlatformHighLeft.name)
                            plat = (Spawner.Instantiate(pfPlatformHighLeft, transPattern.gameObject)).GetComponent<PlatformInfo>();
                        else
                            plat = (Spawner.Instantiate(pfPlatformHighRight, transPattern.gameObject)).GetComponent<PlatformInfo>();
                        plat.type = TypePlatform.Up;
                        plat.transform.localPosition = pos + g.transform.localPosition;

                        listPlatform.Add(plat);
                    }
                }
            }
            else if (patternNb > 1)
            {
                // Random danger fill along the middle. The usable length is its width minus 300,
                // or the full width when neither a hole edge nor a trap piece follows. The first
                // danger starts 200 in, or at 0 when continuing a segment with no gap.
                float maxDist = platformInfoPf1.transform.localScale.x - 300f;
                float distCur = 200f; //une petite platform d'abord

                bool first = true;
                if (isHole && !platHigh)
                {
                    maxDist = platformInfoPf1.transform.localScale.x;
                }

                if (lastPlatformNoHole)
                {
                    distCur = 0f;
                }


                // Candidates are rebuilt each iteration. The loop ends when the length is used up,
                // no candidate fits, or after 100 iterations.
                List<TypePfDanger> listPfSpawn = new List<TypePfDanger>();
                bool lastPlatHigh = false;
                int nbIter = 0;
                while (distCur < maxDist
                    && (listPfSpawn.Count > 0 || first) && nbIter < 100)
                {
                    //augmente les proba pour la fin
                    for (int i = 0; i < listPfDanger.Count; i++)
                    {
                        // Every iteration raises all weights further, by difficulty / 10 or by 1,
                        // and the change persists across segments.
                        if (listPfDanger[i].difficulty > 0)
                            listPfDanger[i].probability += (listPfDanger[i].difficulty / 10);
                        else
                            listPfDanger[i].probability++;
                    }


                    first = false;
                    nbIter++;
                    listPfSpawn.Clear();
                    for (int i = 0; i < listPfDanger.Count; i++)
                    {
                        // Entries without a prefab are skipped. Boss entries only count while a
                        // boss is present, and need more than 10000 units since the last boss
                        // attack.
                        if (listPfDanger[i].pf != null)
                        {
                            //le boss et sa salle
                            if ((boss == null && !listPfDanger[i].boss) ||
                                (boss != null))
                            {

                                //un boss
                                if (listPfDanger[i].boss)
                                {
                                    if (!listPfDanger[i].boss)
                                        continue;

                                    if (platformInfoPf1.transform.localPosition.x -
                                        distanceLastAttackBoss <= 10000)
                                        continue;
                                }

                                // After a "nothing" entry, other "nothing" entries are excluded.
                                if (
                                    (
                                        !lastNothing
                                    )
                                    ||
                                    (
                                        (lastNothing && !listPfDanger[i].nothing)
                                    )
                                    )
                                {
                                    // Story filters by each entry's minimum level; other modes
                                    // take everything.
                                    if (Manager.Instance.modeGame == Mode.Multi ||
                                        Manager.Instance.modeGame == Mode.Survival ||
                                       (Manager.Instance.modeGame == Mode.Story &&
                                        Manager.Instance.level >= listPfDanger[i].levelMin))//on filtre de niveaux les ennemis
                                    {
                                        // The entry must fit with its spacing before and after: at
                                        // 1200 with 300 before and 200 after, the length must
                                        // exceed 1700.
                                        if (distCur + listPfDanger[i].widthBefore + listPfDanger[i].widthAfter < maxDist)
                                        {
                                            // Raised platforms are only offered while the middle
                                            // sits in the lower half of the band.
                                            if (listPfDanger[i].type == TypeDanger.Platform)
                                            {
                                                if (platformInfoPf1.transform.localPosition.y < heightMinPattern + heightPattern / 2f)
                                                {
                                                    listPfSpawn.Add(listPfDanger[i]);
                                                }
                                            }
                                            else
                                            {
                                                listPfSpawn.Add(listPfDanger[i]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Weighted pick: with weights 70, 20 and 10, a draw of 85 passes 70 and stops
                    // under 90, choosing the second entry. An empty list gives a total of 0 and no
                    // pick, and the Count check below skips placement.
                    int total = 0;
                    for (int i = 0; i < listPfSpawn.Count; i++)
                    {
                        total += listPfSpawn[i].probability;
                    }

                    int rndId = rdmPlatform.Next(0, total);

                    total = 0;
                    for (int i = 0; i < listPfSpawn.Count; i++)
                    {

                        total += listPfSpawn[i].probability;
                        if (rndId < total)
                        {
                            rndId = i;
                            break;
                        }
                    }


                    //accel
                    diffCur += 2f;
                    // Each danger placed speeds the game: Story adds 0.025 times progress, 0.0125
                    // at level 30 of 60, so 0.8 reaches the 1.2 cap after 32 dangers; other modes
                    // add 0.0025 and need 160. Bullet time keeps its own scale.
                    if (diffCur >= 200f)
                    {
                        diffCur = 200f;
                    }

                    if (Manager.Instance.modeGame == Mode.Story)
                    {
                        speed += 0.025f * ((float)Manager.Instance.level / (float)Manager.Instance.maxLevel);
                    }
                    else
                    {
                        speed += 0.0025f;
                    }
                    if (speed >= 1.2f)
                    {
                        speed = 1.2f;
                    }
                    if (!bulletTimeIsActive)
                    {
                        Time.timeScale = speed;
                    }
					

                    //add
                    if (listPfSpawn.Count > 0)
                    {

                        // Spacing: after a raised platform with both widths under 600, 600 is
                        // added; otherwise the larger of the previous widthAfter and this
                        // widthBefore.
                        if (lastPlatHigh && dangerPrec.widthAfter < 600f && listPfSpawn[rndId].widthBefore < 600f)
                            distCur += 600f;
                        else if (dangerPrec != null && listPfSpawn[rndId].widthBefore < dangerPrec.widthAfter)
                            distCur += dangerPrec.widthAfter;
                        else
                            distCur += listPfSpawn[rndId].widthBefore;
                        Vector3 posEnemy = platformInfoPf1.transform.localPosition + (distCur * Vector3.right) + (Vector3.up * 29f) + (2 * Vector3.back);

                        
                        //fin du monde
                        if (Manager.Instance.modeGame == Mode.Story || Manager.Instance.modeGame == Mode.Multi)
                        {
                            // In Story and Multi, a danger past distanceMax ends the level: a
                            // chest takes its place if 500 units remain, and the fill loop stops.
                            if (posEnemy.x > distanceMax)
                            {
                                
                                if(distCur+500f < maxDist)
                                {
                                    GameObject go = Spawner.Instantiate(pfChest, transCoins.gameObject);
                                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                    go.transform.localPosition = posEnemy;
                                    chestIsActive = true;
                                    listBonus.Add(go);
                                }
                                break;
                            }
                        }

                        // The chosen entry is built by type, with pickups around it.
                        switch (listPfSpawn[rndId].type)
                        {
                            case TypeDanger.Enemy:
                                // Enemies flagged for platforms may get a centred ledge on a
                                // probHighPlatform draw; half the time the enemy rides 175 up on
                                // it with coins below, otherwise it stays under it.
                                if (listPfSpawn[rndId].platform)
                                {
                                    rdmHole = rdmPlatform.Next(0, 100);
                                    if (rdmHole <= probHighPlatform)
                                    {
                                        lastPlatHigh = true;
                                        createPlatformHigh(posEnemy, true);
                                        rdmHole = rdmPlatform.Next(0, 100);
                                        if (rdmHole < 50)
                                        {
                                            createCoins(posEnemy, listPfSpawn[rndId].height, 300, false);
                                            posEnemy += (Vector3.up * 175);
                                            createEnemy(listPfSpawn[rndId], posEnemy);
                                            createCoins(posEnemy, listPfSpawn[rndId].height, listPfSpawn[rndId].width, false);
                                        }
                                        else
                                        {
                                            createCoins(posEnemy, listPfSpawn[rndId].height, listPfSpawn[rndId].width, false);
                                            createEnemy(listPfSpawn[rndId], posEnemy);
                                        }

                                        rdmHole = rdmPlatform.Next(0, 100);
                                        if (rdmHole <= probCloud)
                                        {
                                            if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 30) || Manager.Instance.modeGame == Mode.Survival || Manager.Instance.modeGame == Mode.Multi)
                                            {
                                                GameObject cloudGo = Spawner.Instantiate(pfCloud, posEnemy, transObstacles.gameObject);
                                                cloudGo.transform.localPosition = posEnemy + (Vector3.back * 5f);
                                                listObstacles.Add(cloudGo.GetComponent<Obstacle>());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        lastPlatHigh = false;
                                        createEnemy(listPfSpawn[rndId], posEnemy);
                                        createCoins(posEnemy, listPfSpawn[rndId].height, listPfSpawn[rndId].width, false);

                                        rdmHole = rdmPlatform.Next(0, 100);
                                        if (rdmHole <= probCloud)
                                        {
                                            if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 30) || Manager.Instance.modeGame == Mode.Survival || Manager.Instance.modeGame == Mode.Multi)
                                            {
                                                GameObject cloudGo = Spawner.Instantiate(pfCloud, posEnemy, transObstacles.gameObject);
                                                cloudGo.transform.localPosition = posEnemy + (Vector3.back * 5f);
                                                listObstacles.Add(cloudGo.GetComponent<Obstacle>());
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    lastPlatHigh = false;
                                    createEnemy(listPfSpawn[rndId], posEnemy);
                                    createCoins(posEnemy, listPfSpawn[rndId].height, listPfSpawn[rndId].width, false);
                                }
                                break;
                            case TypeDanger.Obstacle:
                                // Obstacles follow the same ledge rule; with a ledge, a boss entry
                                // records its x for the 10000-unit boss spacing, and "nothing"
                                // entries always get coins.
                                if (listPfSpawn[rndId].platform)
                                {
                                    rdmHole = rdmPlatform.Next(0, 100);
                                    if (rdmHole <= probHighPlatform)
                                    {
                                        lastPlatHigh = true;
                                        createPlatformHigh(posEnemy, true);

                                        if (listPfSpawn[rndId].boss)
                                        {
                                            distanceLastAttackBoss = posEnemy.x;
                                        }

                                        rdmHole = rdmPlatform.Next(0, 100);
                                        if (rdmHole < 50)
                                        {
                                            createCoins(posEnemy, 0f, 300, listPfSpawn[rndId].nothing);
                                            posEnemy += (Vector3.up * 175);
                                            createObstacle(listPfSpawn[rndId], posEnemy);
                                            if (listPfSpawn[rndId].nothing)
                                                createCoins(posEnemy, 0, listPfSpawn[rndId].width, false);
                                        }
                                        else
                                        {
                                            if (listPfSpawn[rndId].nothing)
                                                createCoins(posEnemy, 0, listPfSpawn[rndId].width, false);
                                            createObstacle(listPfSpawn[rndId], posEnemy);
                                            posEnemy += (Vector3.up * 175);
                                            createCoins(posEnemy, 0f, 300f, listPfSpawn[rndId].nothing);
                                        }

                                        rdmHole = rdmPlatform.Next(0, 100);
                                        if (rdmHole <= probCloud)
                                        {
                                            if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 30) || Manager.Instance.modeGame == Mode.Survival || Manager.Instance.modeGame == Mode.Multi)
                                            {
                                                GameObject cloudGo = Spawner.Instantiate(pfCloud, posEnemy, transObstacles.gameObject);
                                                cloudGo.transform.localPosition = posEnemy + (Vector3.back * 5f);
                                                listObstacles.Add(cloudGo.GetComponent<Obstacle>());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        lastPlatHigh = false;
                                        createObstacle(listPfSpawn[rndId], posEnemy);
                                        createCoins(posEnemy, listPfSpawn[rndId].height, listPfSpawn[rndId].width, listPfSpawn[rndId].nothing);

                                        rdmHole = rdmPlatform.Next(0, 100);
                                        if (rdmHole <= probCloud)
                                        {
                                            if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 30) || Manager.Instance.modeGame == Mode.Survival || Manager.Instance.modeGame == Mode.Multi)
                                            {
                                                GameObject cloudGo = Spawner.Instantiate(pfCloud, posEnemy, transObstacles.gameObject);
                                                cloudGo.transform.localPosition = posEnemy + (Vector3.back * 5f);
                                                listObstacles.Add(cloudGo.GetComponent<Obstacle>());
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    lastPlatHigh = false;
                                    createObstacle(listPfSpawn[rndId], posEnemy);
                                    createCoins(posEnemy, listPfSpawn[rndId].height, listPfSpawn[rndId].width, listPfSpawn[rndId].nothing);
                                }
                                break;
                            case TypeDanger.EnemyComposed:
                                lastPlatHigh = false;
                                createEnemyComposed(listPfSpawn[rndId], posEnemy);
                                createCoins(posEnemy, listPfSpawn[rndId].height, listPfSpawn[rndId].width, false);
                                break;
                            // A pattern places each of its obstacles at its offset, matched by
                            // name like the tutorial.
                            case TypeDanger.Pattern:
                                lastPlatHigh = false;
                                PatternObstacle pt = listPfSpawn[rndId].pf.GetComponent<PatternObstacle>();
                                foreach (Obstacle o in pt.listObstacle)
                                {
                                    for (int i = 0; i < listPfDanger.Count; i++)
                                    {
                                        if (listPfDanger[i].pf != null && listPfDanger[i].pf.name == o.name)
                                        {
                                            Obstacle obs = createObstacle(listPfDanger[i], posEnemy + o.transform.localPosition);
                                            createCoins(posEnemy + o.transform.localPosition, listPfDanger[i].height, listPfDanger[i].width, listPfDanger[i].nothing);

                                            Sign s = obs.GetComponent<Sign>();
                                            if (s != null)
                                            {
                                                s.idCasse = o.GetComponent<Sign>().idCasse;
                                            }
                                            break;
                                        }
                                    }
                                }
                                break;
                            // A standalone ledge starts at the position instead of centring on it.
                            case TypeDanger.Platform:
                                lastPlatHigh = true;
                                createPlatformHigh(posEnemy, false);
                                break;
                        }
                        // Remembered for the next entry's spacing and the "nothing" rule.
                        dangerPrec = listPfSpawn[rndId];
                        lastNothing = dangerPrec.nothing;
                    }
                }
            }

            //MAJ tuto
            if (tuto)
            {
                // One tutorial step per segment that reaches the fill.
                idTuto++;
            }

        }

        // Next arc start: 110 above the right end of this middle.
        lastPosForCoin = new Vector3(platformInfoPf1.transform.localPosition.x + platformInfoPf1.transform.localScale.x, platformInfoPf1.transform.localPosition.y, platformInfoPf1.transform.localPosition.z) + Vector3.up * 110;

        // Gap width and the isHole flag carry to the next call.
        lastWidthHole = holeWidth;
        lastPlatformNoHole = isHole;
    }

    /// <summary>
    /// Coins collected, counted by addCoin. The local nbCoins in createCoins is a separate count.
    /// </summary>
    public int nbCoins = 0;
    /// <summary>
    /// Places pickups around a danger on a probMoneyOrBonus draw, or always when force is set: an
    /// arc if height is positive, else a flat row if width is positive, else nothing. A life or
    /// bonus replaces the coins when the draw and the 10000-unit spacing allow.
    /// </summary>
    public void createCoins(Vector3 posEnemy, float height, float width, bool force)
    {


        int rdmCoin = rdmPlatform.Next(0, 100);
        if (force || rdmCoin <= probMoneyOrBonus)
        {
            if (height > 0f)
            {
                Vector3 v1 = posEnemy + 81f * Vector3.up + width * Vector3.left;
                Vector3 v3 = posEnemy + 81f * Vector3.up + width * Vector3.right;
                Vector3 v2 = posEnemy + (Vector3.up * height * 1.5f);
                // The arc count is made odd so one coin sits on the apex: height 200 gives 5, 240
                // gives 6 then 5, 100 gives 2 then 1, and 20 gives 0 then -1, which places no
                // coins.
                int nbCoins = (int)((height / 200f) * 5f);
                if ((nbCoins & 1) == 0) //pair 
                {
                    nbCoins--;
                }

                rdmCoin = rdmPlatform.Next(0, 100);
                // This draw is made even when no life or bonus can fit, so the sequence always
                // advances.
                if (rdmCoin <= probLife && distanceLastLife + 10000f < v2.x)
                {
                    GameObject go = Spawner.Instantiate(pfLife);
                    go.transform.parent = transCoins;
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    Vector3 pos = bezier(v1, v2, v3, 0.5f);
                    go.transform.localPosition = pos;
                    listBonus.Add(go);
                    distanceLastLife = pos.x;
                }
                else if (rdmCoin <= probBonus && distanceLastBonus + 10000f < v2.x)
                {
                    GameObject go = Spawner.Instantiate(pfBonus);
                    go.transform.parent = transCoins;
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    Vector3 pos = bezier(v1, v2, v3, 0.5f);
                    go.transform.localPosition = pos;
                    listBonus.Add(go);
                    distanceLastBonus = pos.x;
                }
                else
                {
                    for (int i = 0; i < nbCoins; i++)
                    {
                        GameObject go = Spawner.Instantiate(pfCoin);
                        go.transform.parent = transCoins;
                        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        // Coins span t = 0 to 1 across the arc, ends 81 up at width to either
                        // side, control 1.5 times height above the danger.
                        Vector3 pos = bezier(v1, v2, v3, nbCoins > 1 ? (float)i / (float)(nbCoins - 1) : 0.5f);
                        go.transform.localPosition = pos;
                        listBonus.Add(go);
                    }
                }
            }
            else if (width > 0f)
            {

                // The flat row spans 80% of the width each side, 81 up.
                Vector3 v1 = posEnemy + 81f * Vector3.up + width * 0.8f * Vector3.left;
                Vector3 v2 = posEnemy + 81f * Vector3.up + width * 0.8f * Vector3.right;

                // The row count is 1.6 width / 100, made odd: width 300 gives 4.8, 4, then 3 coins
                // at t = 0, 0.5 and 1.
                int nbCoins = (int)(((v2.x - v1.x) / 500f) * 5f);
                if ((nbCoins & 1) == 0) //pair
                {
                    nbCoins--;
                }
                rdmCoin = rdmPlatform.Next(0, 100);
                if (rdmCoin <= probLife && distanceLastLife + 10000f < v1.x)
                {
                    GameObject go = Spawner.Instantiate(pfLife);
                    go.transform.parent = transCoins;
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    Vector3 pos = Vector3.Lerp(v1, v2, 0.5f);
                    go.transform.localPosition = pos;
                    listBonus.Add(go);
                    distanceLastLife = pos.x;
                }
                else if (rdmCoin <= probBonus && distanceLastBonus + 10000f < v1.x)
                {
                    GameObject go = Spawner.Instantiate(pfBonus);
                    go.transform.parent = transCoins;
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    Vector3 pos = Vector3.Lerp(v1, v2, 0.5f);
                    go.transform.localPosition = pos;
                    listBonus.Add(go);
                    distanceLastBonus = pos.x;
                }
                else
                {
                    for (int i = 0; i < nbCoins; i++)
                    {
                        GameObject go = Spawner.Instantiate(pfCoin);
                        go.transform.parent = transCoins;
                        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        Vector3 pos = Vector3.Lerp(v1, v2, nbCoins > 1 ? (float)i / (float)(nbCoins - 1) : 0.5f);
                        go.transform.localPosition = pos;
                        listBonus.Add(go);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The enemy is parked under transEnemies with movement paused, its start position kept and a
    /// unique id given.
    /// </summary>
    public void createEnemy(TypePfDanger pfDanger, Vector3 posEnemy)
    {
        GameObject go = Spawner.Instantiate(pfDanger.pf, posEnemy, Quaternion.identity);
        Enemy e = go.GetComponent<Enemy>();
        e.transform.parent = transEnemies;
        e.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        e.transform.localPosition = posEnemy;

        //on pause le moving c :
        e.pause = true;
        e.posInit = e.transform.localPosition;
        e.idEnemy = idEnemy;
        idEnemy++;

        listEnemies.Add(e);
    }

    public void createEnemyComposed(TypePfDanger pfDanger, Vector3 posEnemy)
    {
        GameObject go = Spawner.Instantiate(pfDanger.pf, posEnemy, Quaternion.identity);
        EnemyComposed e = go.GetComponent<EnemyComposed>();

        e.transform.parent = transEnemies;
        e.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        e.transform.localPosition = posEnemy;

        //on pause le moving c :
        e.enemy.pause = true;
        e.enemy.posInit = e.transform.localPosition;
        e.enemy.idEnemy = idEnemy;
        idEnemy++;

        listEnemiesComposed.Add(e);
    }

    /// <summary>
    /// Returned so callers can set fields, such as a Sign's idCasse.
    /// </summary>
    public Obstacle createObstacle(TypePfDanger pfDanger, Vector3 posEnemy)
    {
        GameObject go = Spawner.Instantiate(pfDanger.pf, posEnemy, Quaternion.identity, transObstacles.gameObject);
        Obstacle o = go.GetComponent<Obstacle>();

        o.transform.localPosition = posEnemy;

        listObstacles.Add(o);
        return o;
    }

    /// <summary>
    /// Builds a three-piece ledge 150 up, laid left, middle, right by each piece's width; with
    /// middle set, it is shifted by half the total width so it is centred on the position. Pieces
    /// are typed Up and added to listPlatform.
    /// </summary>
    public void createPlatformHigh(Vector3 posEnemy, bool middle)
    {
        //pattern1
        PlatformInfo plat1 = (Spawner.Instantiate(pfPlatformHighLeft, transPattern.gameObject)).GetComponent<PlatformInfo>();
        PlatformInfo plat2 = (Spawner.Instantiate(pfPlatformHighRight, transPattern.gameObject)).GetComponent<PlatformInfo>();
        PlatformInfo plat = (Spawner.Instantiate(pfPlatformHigh, transPattern.gameObject)).GetComponent<PlatformInfo>();

        plat1.type = TypePlatform.Up;
        plat.type = TypePlatform.Up;
        plat2.type = TypePlatform.Up;

        listPlatform.Add(plat2);
        listPlatform.Add(plat1);
        listPlatform.Add(plat);
        if (middle)
        {
            float totalX = plat1.transform.localScale.x + plat.transform.localScale.x + plat2.transform.localScale.x;
            posEnemy += (totalX / 2f) * Vector3.left;
        }

        plat1.transform.localPosition = posEnemy + (Vector3.up * 150);
        plat.transform.localPosition = plat1.transform.localPosition + (plat1.transform.localScale.x * Vector3.right);
        plat2.transform.localPosition = plat.transform.localPosition + (plat.transform.localScale.x * Vector3.right);
    }

    public void deadEnemy(int idE)
    {
    }

    /// <summary>
    /// A composed enemy's child is removed through its parent, so both go together; otherwise the
    /// enemy is freed, dropped from the list, and the squirrel loses it as a target.
    /// </summary>
    public void destroyEnemy(Enemy e)
    {
        if (!e.enemyComposed)
        {
            Spawner.Destroy(e.gameObject);
            if (squirrel != null && squirrel.enemyTarget == e)
            {
                squirrel.setTarget(null);
            }
            listEnemies.Remove(e);
        }
        else
        {
            destroyEnemyComposed(e.transform.parent.GetComponent<EnemyComposed>());
        }
    }

    public void destroyEnemyComposed(EnemyComposed e)
    {
        Spawner.Destroy(e.gameObject);
        if (squirrel != null && squirrel.enemyTarget == e.enemy)
        {
            squirrel.setTarget(null);
        }
        listEnemiesComposed.Remove(e);
        
    }

    public void destroyObstacle(Obstacle o)
    {
        Spawner.Destroy(o.gameObject);
        listObstacles.Remove(o);
    }

    public void addCoin()
    {
        nbCoins++;
    }

    public void destroyBonus(GameObject bonus)
    {
        Spawner.Destroy(bonus);
        listBonus.Remove(bonus);
    }

    /// <summary>
    /// Hits are ignored while dying, hurt, invincible or shielded. Otherwise a life is lost: 3
    /// becomes 2 with a hurt reaction, 1 becomes 0 and the player dies.
    /// </summary>
    public void killPlayer(Vector3 force)
    {
        if (player.state != Player.State.Dying && player.state != Player.State.Hurt && player.timeInvincible <= 0 && !shieldIsActive)
        {
            player.nbLife--;
            ManagerUI.Instance.setLife(player.nbLife);
            if (player.nbLife > 0)
            {
                player.hurt(force);
            }
            else
            {
                player.nbLife = 0;
                player.dead(force);
            }
        }
    }

    /// <summary>
    /// A fall into a hole costs a life. With lives left the player returns to play; at 0,
    /// endGame(false) runs, which may still use the revive.
    /// </summary>
    public void ejectPlayer()
    {
        // The rig is set so root y plus rig y equals minus the screen height, exactly at the fall
        // threshold in manageGame, which uses a strict <.
        player.rig.transform.localPosition = new Vector3(player.rig.transform.localPosition.x, -Screen.height - player.transform.localPosition.y, player.rig.transform.localPosition.z);
        player.nbLife--;
        ManagerUI.Instance.setLife(player.nbLife);
        if (player.nbLife > 0)
        {
            player.ejectPlayer();
        }
        else
        {
            endGame(false);
        }
    }

    /// <summary>
    /// Adds one life, never above nbLifeMax.
    /// </summary>
    public void increaseLife()
    {
        SoundManager.Instance.play3DSound(SoundType.Heart);
        player.nbLife++;
        if (player.nbLife > nbLifeMax)
            player.nbLife = nbLifeMax;
        ManagerUI.Instance.setLife(player.nbLife);
    }

    /// <summary>
    /// Stops the player; Update calls endGame(true) after 2 seconds of game time.
    /// </summary>
    public void waitEndGame()
    {
        state = GameState.WaitEnd;
        time = 0;
        player.stop();
    }

    float distanceMax;
    public int distancePlayer = 0;
    /// <summary>
    /// Revives left, set in Start.
    /// </summary>
    public int nb2ndLuck = 0;
    /// <summary>
    /// Spends a revive if one is left; otherwise ends the run, tears down the level and shows
    /// results.
    /// </summary>
    public void endGame(bool win)
    {
        if (nb2ndLuck > 0)
        {
            nb2ndLuck--;
            player.rez();
            ManagerUI.Instance.setLife(player.nbLife);
            ManagerUI.Instance.On2ndLuck();

            // With a gun dropped, the revive removes the gun and the ghost; otherwise it returns
            // the player to play.
            if (gun != null)
            {
                Spawner.Destroy(gun);
                Spawner.Destroy(ghost);
                gun = null;
                ghost = null;
            }
            else
            {
                player.ejectPlayer();
            }
        }
        else
        {
            state = GameState.End;
            nbLife = player.nbLife;

            ManagerUI.Instance.hide();

            // Distance must be computed before destroyGame destroys and clears the player.
            distancePlayer = Mathf.FloorToInt((player.transform.localPosition.x + player.rig.transform.localPosition.x - player.posInit.x) / 1000);

            destroyGame();
            bgManager.isMenu = true;
            restartParallax();
            PluginScript.Instance.submitScore(0, distancePlayer);
            // A loss shows coins, lives and distance; a win shows the end screen.
            if (!win)
            {
                GameMenuManager.Instance.showGoodJob(win, nbCoins, nbLife, distancePlayer);
            }
            else
            {
                GameMenuManager.Instance.showEndGame();
            }
        }
    }

    /// <summary>
    /// Frees everything the run spawned; the player and squirrel use GameObject.Destroy, matching
    /// how they were created.
    /// </summary>
    public void destroyGame()
    {
        for (int i = listPlatform.Count - 1; i >= 0; i--)
        {
            Spawner.Destroy(listPlatform[i].gameObject);
        }
        listPlatform.Clear();
        foreach (Obstacle o in listObstacles)
        {
            Spawner.Destroy(o.gameObject);
        }
        foreach (GameObject o in listBonus)
        {
            Spawner.Destroy(o);
        }
        foreach (Enemy o in listEnemies)
        {
            Spawner.Destroy(o.gameObject);
        }
        foreach (EnemyComposed o in listEnemiesComposed)
        {
            Spawner.Destroy(o.gameObject);
        }
        if (squirrel != null)
        {
            GameObject.Destroy(squirrel.gameObject);
            squirrel = null;
        }
        if (fish != null)
        {
            Spawner.Destroy(fish.gameObject);
            fish = null;
        }
        GameObject.Destroy(player.gameObject);
        player = null;
    }

    /// <summary>
    /// Online the player is reset to the spawn point and the camera snapped to the stored offset;
    /// offline the "Game" scene is reloaded.
    /// </summary>
    public void restartGame()
    {
		if (!offline) {
			player.transform.localPosition = transPosPlayer.localPosition;
			player.reinit();

			float camX = cameraMain.transform.position.x;
			float camY = cameraMain.transform.position.y;

			camX = player.transform.position.x - dist.x;
			camY = player.transform.position.y - dist.y;
			
			cameraMain.transform.position = new Vector3 (camX, camY, cameraMain.transform.position.z);
		} else {
			foreach (Enemy o in listEnemies) {
				Spawner.Destroy(o.gameObject);
			}
			GameObject.Destroy(player.gameObject);
			Application.LoadLevel ("Game");
		}
    }

    #region Slide
    /// <summary>
    /// A slide also ends a tutorial slide wait and starts the camera kick in manageCam.
    /// </summary>
    void slide()
    {
        if (waitedSlide)
        {
            continueSlide();
        }
        player.down(0.5f, false, false);
        isAccelering = 1;
    }
    #endregion

    #region Gun
    /// <summary>
    /// The dropped gun is pushed up and right by a unit impulse.
    /// </summary>
    public void dropGun(Vector3 position)
    {
        gun = Spawner.Instantiate(pfGun, position, Quaternion.identity, panelGame.gameObject);
        gun.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        gun.transform.localPosition = position;
        gun.GetComponent<Rigidbody>().AddForce(Vector3.right + Vector3.up, ForceMode.Impulse);
    }

    public void releaseGhost(Vector3 position)
    {
        ghost = Spawner.Instantiate(pfGhost, position, Quaternion.identity, panelGame.gameObject);
        ghost.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The ghost is offset by the rig so it appears where the player is.
        ghost.transform.localPosition = new Vector3(position.x + player.rig.transform.localPosition.x, position.y + player.rig.transform.localPosition.y,
            position.z);
    }
    #endregion

    #region Bonus
    /// <summary>
    /// The single bonus slot; None means empty.
    /// </summary>
    TypeBonus lastBonus = TypeBonus.None;
    /// <summary>
    /// Fills the slot only when it is empty. With None, Bridge and BulletTime are always possible,
    /// Shield from Story level 20, Squirrel from 40, and every bonus outside Story; the pick uses
    /// UnityEngine.Random.
    /// </summary>
    public void addBonus(Vector3 position, TypeBonus b)
    {
        if (lastBonus == TypeBonus.None)
        {
            TypeBonus bonus = TypeBonus.None;
            if (b == TypeBonus.None)
            {
                List<TypeBonus> list = new List<TypeBonus>();
                list.Add(TypeBonus.Bridge);
                list.Add(TypeBonus.BulletTime);
                if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 20) || Manager.Instance.modeGame != Mode.Story)
                    list.Add(TypeBonus.Shield);
                if ((Manager.Instance.modeGame == Mode.Story && Manager.Instance.level >= 40) || Manager.Instance.modeGame != Mode.Story)
                    list.Add(TypeBonus.Squirrel);
                bonus = list[Random.Range(0, list.Count)];
            }
            else
                bonus = b;
            lastBonus = bonus;
            ManagerUI.Instance.addBonus(bonus, position);
        }
    }

    /// <summary>
    /// Spends the held bonus only when the UI allows it.
    /// </summary>
    public void OnUseBonus()
    {
        if (lastBonus != TypeBonus.None)
        {
            if (ManagerUI.Instance.canUseBonus())
            {
                useLastBonus();
                ManagerUI.Instance.useBonus();
            }
        }
    }

    public void useLastBonus()
    {
        useBonus(lastBonus);

        lastBonus = TypeBonus.None;
    }

    /// <summary>
    /// stopBonus ends any running effect first, so only one is ever active.
    /// </summary>
    public void useBonus(TypeBonus tb)
    {
        stopBonus();
        switch (tb)
        {
            case TypeBonus.Mine:
                GameObject go = Spawner.Instantiate(pfMine, player.transform.position, transObstacles.gameObject);
                listObstacles.Add(go.GetComponent<Obstacle>());
                break;
            // One squirrel at a time, spawned at this object's position, raised 100 under
            // panelGame.
            case TypeBonus.Squirrel:
                if (squirrel == null)
                {
                    GameObject goSquirrel =
                    (GameObject)GameObject.Instantiate(
                        pfSquirrel,
                        this.transform.position,
                        Quaternion.identity
                       )
                    ;

                    squirrel = goSquirrel.GetComponent<Squirrel>();
                    squirrel.transform.parent = panelGame.transform;
                    squirrel.transform.localPosition = new Vector3(squirrel.transform.localPosition.x, squirrel.transform.localPosition.y + 100, squirrel.transform.localPosition.z);
                    squirrel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                    squirrel.init();
                }
                break;
            case TypeBonus.Bridge:
                if (fish == null)
                {

                    GameObject gobjFish = Spawner.Instantiate(pfFish, transCoins.gameObject);
                    fish = gobjFish.GetComponent<Fish>();
                    fish.transform.parent = panelGame.transform;
                    // The fish appears at the player's x at the fish anchor's height and depth.
                    fish.transform.localPosition = new Vector3(player.rig.transform.localPosition.x + player.transform.localPosition.x, transPosFish.transform.localPosition.y, transPosFish.transform.localPosition.z);
                    fish.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                    fish.init();
                }
                break;
            case TypeBonus.Shield:
                shieldIsActive = true;
                player.enableShield();
                break;
            case TypeBonus.BulletTime:
                bulletTimeIsActive = true;
                Time.timeScale = 0.4f;


                // Slows play to 0.4 for a time given by the slow upgrade; manageGame restores
                // speed when it runs out.
                timeBulletTime = Manager.Instance.getTimeBonus(TypeBonus.BulletTime, SaveManager.Instance.upgradeSlow);

                break;
        }
    }

    /// <summary>
    /// Tutorial jump wait: freezes time, blocks input for 1 second and unlocks jump; a one-second
    /// hold in manageUser calls continueJump.
    /// </summary>
    public void waitJump(bool tuto)
    {
        unactiveUser = true;
        timeUnactiveUser = Time.realtimeSinceStartup;
        ManagerUI.Instance.activeTweenJump();
        ManagerUI.Instance.startTutoJump();
        Time.timeScale = 0f;
        pausedTuto = true;
        waitedJump = true;
        waitedTimeJump = -1f;
        activeJump();
    }

    /// <summary>
    /// Unfreezes to 0.4 if bullet time is running, otherwise to speed, and lifts the tutorial
    /// freeze.
    /// </summary>
    public void continueJump()
    {
        ManagerUI.Instance.deactiveTweenJump();
        ManagerUI.Instance.disableTutoJump();
        if (bulletTimeIsActive)
        {
            Time.timeScale = 0.4f;
        }
        else
        {
            Time.timeScale = speed;
        }
        pausedTuto = false;
        waitedJump = false;
    }

    /// <summary>
    /// Tutorial slide wait: freezes time, blocks input for 1 second, cancels any forced jump and
    /// unlocks slide; the next slide ends it.
    /// </summary>
    public void waitSlide()
    {
        unactiveUser = true;
        timeUnactiveUser = Time.realtimeSinceStartup;
        ManagerUI.Instance.activeTweenSlide();
        Time.timeScale = 0f;
        pausedTuto = true;
        waitedSlide = true;
        timeMiniJump = 0f;
        activeSlide();
    }

    public void continueSlide()
    {
        ManagerUI.Instance.deactiveTweenSlide();
        if (bulletTimeIsActive)
        {
            Time.timeScale = 0.4f;
        }
        else
        {
            Time.timeScale = speed;
        }
        pausedTuto = false;
        waitedSlide = false;
    }

    public void activeJump()
    {
        deactiveJump = false;
        ManagerUI.Instance.activeJump();
    }

    public void unactiveJump()
    {
        deactiveJump = true;
        ManagerUI.Instance.deactiveJump();
    }

    public void activeSlide()
    {
        deactiveSlide = false;
        ManagerUI.Instance.activeSlide();
    }

    public void unactiveSlide()
    {
        deactiveSlide = true;
        ManagerUI.Instance.deactiveSlide();
    }

    /// <summary>
    /// Freezes time; manageUser resumes after 2 real seconds.
    /// </summary>
    public void waitALittle()
    {
        waitedLittle = true;
        lastTimeWaited = Time.realtimeSinceStartup;
        Time.timeScale = 0f;
    }

    public void continueALittle()
    {
        waitedLittle = false;
        if (bulletTimeIsActive)
        {
            Time.timeScale = 0.4f;
        }
        else
        {
            Time.timeScale = speed;
        }
    }

    /// <summary>
    /// Ends every bonus effect and resets the time scale to speed, which also ends bullet time.
    /// </summary>
    public void stopBonus()
    {
        shieldIsActive = false;
        player.disableShield();
        if (squirrel != null)
        {
            destroySquirrel();
        }
        if (fish != null)
        {
            destroyFish();
        }

        bulletTimeIsActive = false;
        Time.timeScale = speed;
    }
    #endregion

    #region Pause

    /// <summary>
    /// Hides the UI and freezes time; Update returns at once until resume.
    /// </summary>
    public void pause()
    {
        ManagerUI.Instance.hide();
        Time.timeScale = 0f;
        paused = true;
    }

    public void resume()
    {
        ManagerUI.Instance.activateButtons();
        ManagerUI.Instance.show();
        // Resuming from the menu during a tutorial pause keeps the freeze, so the pause still
        // waits for the input it asks for; bullet time still running resumes slowed.
        if(!pausedTuto)
            Time.timeScale = bulletTimeIsActive ? 0.4f : speed;
        paused = false;
    }
    #endregion

    public void destroySquirrel()
    {
        GameObject.Destroy(squirrel.gameObject);
        squirrel = null;
    }

    public void destroyFish()
    {
        Spawner.Destroy(fish.gameObject);
        fish = null;
    }

    public void destroyShield()
    {
        shieldIsActive = false;
        player.disableShield();
    }

    /// <summary>
    /// Halts the camera in manageCam and the background's parallax together; restartParallax
    /// resumes both.
    /// </summary>
    public void stopParrallax()
    {
        parallaxStoped = true;
        bgManager.parallaxStopped = true;
    }

    public void restartParallax()
    {
        parallaxStoped = false;
        bgManager.parallaxStopped = false;
    }

    /// <summary>
    /// When the app is suspended during live play, the pause menu opens unless already paused.
    /// </summary>
    void OnApplicationPause()
    {
        if (!paused && state == GameState.Game)
        {
            ManagerUI.Instance.pause();
        }
    }
}
