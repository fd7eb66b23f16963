/*
 * Builds the Game scene. It copies the start mode and level into the Manager and sets which
 * physics layers ignore each other. It then builds the HUD and the end, pause and settings panels.
 * Next comes the GameManager with its spawn anchors, the player, three worlds, high platforms,
 * pickups and tutorial markers. Dangers(gm) runs last and reads those markers. Atlas, Anim, Box,
 * Done, Pickup, Piece and Strip also serve Dangers.cs and Menu.cs. Some UI parts are found by
 * reflection on field names, so those ManagerUI fields must keep their names.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host {

public static partial class Scenes {
	/// <summary>The run a Game scene starts when it is the host's first scene (the Manager's scene data).</summary>
	public static Mode mode = Mode.Survival;
	/// <summary>
	/// Stays 0 unless Program sets it; it is copied into the Manager beside mode.
	/// </summary>
	public static int level;

	/// <summary>
	/// These numbers are what Game passes to Physics.IgnoreLayerCollision and what objects get as
	/// their layer; LayerEnemy sits in Dangers.cs with the same meaning.
	/// </summary>
	public const int LayerPlayer = 8, LayerGround = 9, LayerEjected = 16, LayerDead = 18;

	/// <summary>Frame animations with one blank frame each, a tenth of a second long.</summary>
	static UIMagmaAtlasAnimation Atlas(string name, params string[] anims) {
		// The single frame's sprite name equals the animation name, so "Run" shows the sprite
		// "Run".
		UIMagmaAtlasAnimation atlas = Prefab<UIMagmaAtlasAnimation>(name);
		atlas.framesPerSecond = 10;
		foreach (string a in anims) {
			UIMagmaAnim anim = new UIMagmaAnim { name = a };
			anim.listFrameSprite.Add(new UIMagmaFrameSprite { sprite = a, nbFrames = 1, scale = Vector3.one, rotation = Quaternion.identity });
			atlas.listAnim.Add(anim);
		}
		return atlas;
	}
	/// <summary>
	/// The sprite child takes the given name, and the animation on it is bound to that sprite and
	/// atlas; callers reach the sprite through anim.sprite.
	/// </summary>
	static UIMagmaSpriteAnimation Anim(Transform parent, string name, UIMagmaAtlasAnimation atlas) {
		UISprite sprite = Sprite(parent, name);
		UIMagmaSpriteAnimation anim = sprite.gameObject.AddComponent<UIMagmaSpriteAnimation>();
		anim.atlasAnim = atlas;
		anim.sprite = sprite;
		return anim;
	}
	/// <summary>
	/// Depth is always 1. The 1 x 1 default is for objects whose localScale gives the size, as in
	/// Piece and the player collider.
	/// </summary>
	static BoxCollider Box(GameObject go, bool trigger, float w = 1f, float h = 1f) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = trigger;
		box.size = new Vector3(w, h, 1f);
		return box;
	}
	/// <summary>
	/// Every prefab passes through Engine.Prefab here, and callers keep what it returns.
	/// </summary>
	static GameObject Done(GameObject prefab) { return Engine.Prefab(prefab); }

	/// <summary>A pickup or marker: its script and a trigger box of that size in local units.</summary>
	static GameObject Pickup<T>(string name, float w, float h) where T : MonoBehaviour {
		GameObject go = Obj(name);
		go.AddComponent<T>();
		Box(go, true, w, h);
		return go;
	}

	/// <summary>A course piece: its width is localScale.x and child 0 holds the box whose top is the ground.</summary>
	static GameObject Piece(string name, float width, bool solid) {
		// The ground box is 1 x 1, placed at (0.5, -200) and scaled to 1 x 400, and the root is
		// scaled to width. A 300-wide piece thus gets a box from x 0 to 300 and y -400 to 0, so
		// its top is the root's y. A piece built with solid false gets no box and no sprite, so
		// nothing there stands.
		GameObject go = Obj(name);
		go.AddComponent<PlatformInfo>();
		GameObject ground = Obj("Ground", go.transform);
		ground.layer = LayerGround;
		ground.transform.localPosition = new Vector3(0.5f, -200f, 0f);
		ground.transform.localScale = new Vector3(1f, 400f, 1f);
		if (solid) { Box(ground, false); ground.AddComponent<UISprite>().spriteName = name; }
		go.transform.localScale = new Vector3(width, 1f, 1f);
		return Done(go);
	}

	static GameObject Strip(string name, float width) {
		// The texture is scaled width by 100.
		GameObject go = Obj(name);
		go.AddComponent<UITexture>();
		go.transform.localScale = new Vector3(width, 100f, 1f);
		return Done(go);
	}

	/// <summary>
	/// A world: a far layer that wraps round, a composed hill line and a town line, and one tile set
	/// for the course (ground, opening, closing, trap gap and mini ground).
	/// </summary>
	static GameObject World(int id) {
		// The world is named id + 1 (World1 to World3), while its tiles keep id (Ground0). The
		// three far layers are 700 wide at x 0, 700 and 1400, depth 5. Speeds are 0.2 far, 0.5
		// hills and 0.7 town.
		BGManager world = Obj("World" + (id + 1)).AddComponent<BGManager>();
		BG far = new BG { speed = 0.2f, listBG = new List<GameObject>() };
		for (int i = 0; i < 3; i++) {
			GameObject cloud = Obj("Far" + i, world.transform);
			cloud.AddComponent<UITexture>();
			cloud.transform.localPosition = new Vector3(i * 700f, 300f, 5f);
			cloud.transform.localScale = new Vector3(700f, 200f, 1f);
			far.listBG.Add(cloud);
		}
		world.listBG.Add(far);
		BGComposer hills = Child<BGComposer>(world.transform, "Hills");
		for (int i = 0; i < 2; i++) hills.listPfBGMiddle.Add(Strip("Hill" + id + "_" + i, 200f));
		for (int i = 0; i < 4; i++) hills.listPfBGBorder.Add(Strip("HillEdge" + id + "_" + i, 50f));
		hills.sizeMin = 2; hills.sizeMax = 4; hills.holeWidthMin = 100f; hills.holeWidthMax = 300f; hills.speed = 0.5f;
		world.listBGComposer.Add(hills);
		BGComposerTown town = Child<BGComposerTown>(world.transform, "Town");
		for (int i = 0; i < 2; i++) {
			GameObject house = Obj("House" + id + "_" + i);
			Obj("Walls", house.transform).AddComponent<UITexture>().transform.localScale = new Vector3(150f + 50f * i, 200f, 1f);
			town.listPfHouse.Add(Done(house));
		}
		town.sizeMin = 1; town.sizeMax = 3; town.holeWidthMin = 100f; town.holeWidthMax = 200f; town.speed = 0.7f; town.scale = 1f; town.alpha = 0.8f;
		world.listBGComposerTown.Add(town);
		// The tiles are added in the order ground, opening, closing, trap gap, mini ground.
		world.listPfPlatform.Add(Piece("Ground" + id, 300f, true));
		world.listPfPlatform.Add(Piece("Opening" + id, 60f, true));
		world.listPfPlatform.Add(Piece("Closing" + id, 60f, true));
		world.listPfPlatform.Add(Piece("Trap" + id, 200f, false));
		world.listPfPlatform.Add(Piece("Mini" + id, 160f, true));
		return Done(world.gameObject);
	}

	static GameObject PlayerPrefab() {
		UIMagmaAtlasAnimation atlas = Atlas("PlayerAtlas", "Run", "Jump", "Landing", "Slide_Begin", "Slide_End", "Hurt", "Recovery",
			"Begin_Die", "End_Die", "Walk_Begin_Pew", "Walk_End_Pew", "Stop");
		// The root body is kinematic, and the Rig child is the moving body. Its collider is a 1 x
		// 1 solid box scaled to 60 x 120 at y 60, so it rises from 0 to 120 above the rig. It sits
		// on LayerPlayer and is tagged Player.
		Player player = Obj("Player").AddComponent<Player>();
		Rigidbody root = player.gameObject.AddComponent<Rigidbody>();
		root.isKinematic = true;
		player.vel = 0.6f;
		Rigidbody rig = player.rig = Child<Rigidbody>(player.transform, "Rig");
		rig.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		rig.gameObject.AddComponent<PlayerTrans>().player = player;
		GameObject col = Obj("Collider", Obj("Body", rig.transform).transform);
		col.tag = "Player";
		col.layer = LayerPlayer;
		col.transform.localPosition = new Vector3(0f, 60f, 0f);
		col.transform.localScale = new Vector3(60f, 120f, 1f);
		player.myCollider = Box(col, false);
		Transform display = player.transDisplay = Obj("Display", player.transform).transform;
		player.spriteAnim = Anim(display, "Fox", atlas);
		// Both sprites run from the same atlas under Display, one drawn over the other;
		// player.sprite is the lower one.
		player.spriteAnim2 = Anim(display, "FoxOver", atlas);
		player.sprite = player.spriteAnim.sprite;
		player.cursor = Sprite(player.transform, "Cursor");
		LeafShield shield = player.leafShield = Child<LeafShield>(player.transform, "LeafShield");
		// The leaf prefab is built with no parent, and the shield starts inactive.
		shield.pfLeaf = Done(Sprite(null, "Leaf", "Leaf").gameObject);
		shield.gameObject.SetActive(false);
		return Done(player.gameObject);
	}

	static void Game() {
		Manager manager = Managers();
		manager.modeGame = mode;
		manager.level = level;
		// The ejected layer passes through ground. The dead layer and enemy feet ignore the player
		// and ejected layers, so a dead body or enemy feet never push the runner.
		Physics.IgnoreLayerCollision(LayerEjected, LayerGround);
		foreach (int other in new[] { LayerPlayer, LayerEjected }) {
			Physics.IgnoreLayerCollision(LayerDead, other);
			Physics.IgnoreLayerCollision(LayerEnemy, other);
		}

		Transform cam = UI();
		// The game panel hangs from the camera's parent, beside the camera rather than under it.
		Transform root = cam.parent;
		UIPanel panel = Child<UIPanel>(root, "panelGame");
		// Spot makes an empty anchor under the game panel at (x, y); GameManager uses these as
		// spawn and placement parents.
		Transform Spot(string name, float x, float y) { Transform t = Obj(name, panel.transform).transform; t.localPosition = new Vector3(x, y, 0f); return t; }

		ManagerUI ui = Obj("ManagerUI", cam).AddComponent<ManagerUI>();
		// The HUD holds five hearts and three boss-life sprites.
		for (int i = 0; i < 5; i++) ui.listHearts.Add(Sprite(ui.transform, "Heart" + i, "Life_Picto_Heart"));
		for (int i = 0; i < 3; i++) ui.listLifeFish.Add(Sprite(ui.transform, "BossLife" + i));
		BonusHUD hud = Obj("BonusHUD").AddComponent<BonusHUD>();
		hud.spriteStar = Anim(hud.transform, "Star", Atlas("HudAtlas", "Bonus_Expand"));
		hud.spriteItem = Sprite(hud.transform, "Item");
		hud.timeMoveMax = 0.5f; hud.timeScaleMaxItem = 0.3f; hud.timeLeftMax = 0.5f;
		hud.speedRotate = 180f; hud.speedScaleStar = 1f; hud.speedScaleShield = 1f;
		ui.pfBonus = Done(hud.gameObject);
		Pale pale = ui.paleBonus = Obj("Pale", ui.transform).AddComponent<Pale>();
		pale.timeRotate = 0.3f;
		Wire(pale, "");
		Transform jump = Obj("Jump", ui.transform).transform;
		ui.sprJumpOff = Sprite(jump, "sprJumpOff", "Jump_Off");
		ui.tsJump = Tween<TweenScale>(jump.gameObject, null, "");
		ui.tsSlide = Tween<TweenScale>(Obj("Slide", ui.transform), null, "");
		ui.handSpr = Tween<TweenPosition>(Sprite(ui.transform, "Hand", "Hand").gameObject, ui.gameObject, "OnEndMoveHand", 1f);
		Wire(ui, "");
		// Each bought bonus's button, count and icon sit under the go* object that ManagerUI shows or hides.
		foreach (string kind in new[] { "Shield", "Slow", "Squirrel", "Fish", "2ndLuck" }) {
			// The go field must exist and hold an object, or this throws. The btn, label and spr
			// fields are moved only when ManagerUI declares them; "Fish" reaches goFish, btnFish,
			// labelFish and sprFish.
			Transform go = ((GameObject)typeof(ManagerUI).GetField("go" + kind).GetValue(ui)).transform;
			foreach (string part in new[] { "btn", "label", "spr" }) {
				FieldInfo f = typeof(ManagerUI).GetField(part + kind);
				if (f != null) ((Component)f.GetValue(ui)).transform.parent = go;
			}
		}
		ui.labelDistance.transform.parent = ui.goDistance.transform;

		GameMenuManager menus = Obj("GameMenuManager", cam).AddComponent<GameMenuManager>();
		MenuGoodJob goodJob = menus.panelGoodJob = Panel<MenuGoodJob>(cam);
		goodJob.menuMoveBtn = MoveBtn(goodJob.transform);
		goodJob.bg = Child<UITexture>(goodJob.transform, "bg");
		Wire(goodJob, "", "tweenBG=OnFinishAlpha", "tweenBoxGold=OnFinishMoveGold", "tweenScoreGold=OnFinishAppearGold",
			"tweenBoxLives=OnFinishMoveLives", "tweenScoreLives=OnFinishAppearLives", "tweenBoxDistance=OnFinishMoveDistance",
			"tweenScoreDistance=OnFinishAppearDistance", "tweenTitle=OnFinishMoveTitle", "tweenBtnHome=OnFinishAppearBtn");
		// Reparenting makes each child follow its line or tween object as that one moves.
		goodJob.btnNext.transform.parent = goodJob.tweenBtnPlay.transform;
		foreach (Component c in new Component[] { goodJob.labelNbLifes, goodJob.heart }) c.transform.parent = goodJob.lineLives.transform;
		foreach (Component c in new Component[] { goodJob.labelDistance, goodJob.clock }) c.transform.parent = goodJob.lineDistance.transform;
		EndGame end = menus.panelEndGame = Panel<EndGame>(cam);
		Wire(end, "OnEndAppear");
		ManagerPause pause = menus.managerPause = Panel<ManagerPause>(cam);
		pause.menuMoveBtn = MoveBtn(pause.transform);
		Wire(pause, "OnEndAnimPause");
		MenuGameSettings settings = menus.panelSettings = Panel<MenuGameSettings>(cam);
		settings.menuMoveBtn = MoveBtn(settings.transform);
		Settings(settings);

		// Anchors: the player starts at (-300, -380) and the boss at (500, -200); pattern heights
		// start at -400 and step by 150.
		GameManager gm = Obj("GameManager").AddComponent<GameManager>();
		gm.cameraMain = cam.GetComponent<UICamera>();
		gm.panelGame = panel;
		gm.transPosPlayer = Spot("PosPlayer", -300f, -380f);
		gm.transPosFish = Spot("PosFish", 0f, -600f);
		gm.transEnemies = Spot("Enemies", 0f, 0f);
		gm.transShoots = Spot("Shoots", 0f, 0f);
		gm.transPattern = Spot("Pattern", 0f, 0f);
		gm.transObstacles = Spot("Obstacles", 0f, 0f);
		gm.transCoins = Spot("Coins", 0f, 0f);
		gm.transEndPattern = Spot("EndPattern", -700f, -400f);
		gm.posBoss = Spot("PosBoss", 500f, -200f).gameObject;
		gm.heightMinPattern = -400f;
		gm.heightPattern = 150f;
		gm.pfPlayer = PlayerPrefab();
		// Three worlds, separate from the three the Menu scene builds.
		for (int i = 0; i < 3; i++) gm.listPfWorld.Add(World(i));
		gm.pfPlatformHigh = Piece("PlatformHigh", 300f, true);
		gm.pfPlatformHighLeft = Piece("PlatformHighLeft", 300f, true);
		gm.pfPlatformHighRight = Piece("PlatformHighRight", 300f, true);
		UIMagmaAtlasAnimation items = Atlas("ItemAtlas", "MoneyTurn", "WolfTrap", "Shoot", "Splash", "Tentacle");
		Coin coin = Pickup<Coin>("Coin", 40f, 40f).GetComponent<Coin>();
		coin.spriteAnim = Anim(coin.transform, "Spin", items);
		gm.pfCoin = Done(coin.gameObject);
		GameObject life = Pickup<Life>("Life", 40f, 40f);
		Sprite(life.transform, "Heart", "Life_Picto_Heart");
		gm.pfLife = Done(life);
		GameObject bonus = Pickup<BonusGame>("Bonus", 50f, 50f);
		Sprite(bonus.transform, "Box", "Bonus");
		gm.pfBonus = Done(bonus);
		// The bonus prefab starts with no bonus type.
		gm.pfBonus.GetComponent<BonusGame>().type = TypeBonus.None;
		// The chest's tall 80 x 400 trigger is kept in chest.col.
		Chest chest = Pickup<Chest>("Chest", 80f, 400f).GetComponent<Chest>();
		chest.col = chest.GetComponent<Collider>();
		gm.pfChest = Done(chest.gameObject);
		GameObject cloud = Obj("Cloud");
		cloud.AddComponent<Obstacle>();
		Box(cloud, true, 120f, 60f);
		gm.pfCloud = Done(cloud);
		Fish fish = Pickup<Fish>("Fish", 60f, 60f).GetComponent<Fish>();
		fish.spriteAnim = Anim(fish.transform, "FishSprite", items);
		gm.pfFish = Done(fish.gameObject);
		Ghost ghost = Obj("Ghost").AddComponent<Ghost>();
		ghost.sprite = Sprite(ghost.transform, "GhostSprite", "Ghost");
		gm.pfGhost = Done(ghost.gameObject);
		// The gun is an empty object; its kinematic body is added to what Done returned.
		gm.pfGun = Done(Obj("Gun"));
		gm.pfGun.AddComponent<Rigidbody>().isKinematic = true;
		// Each tutorial marker is a 20-wide, 2000-tall trigger strip. These must be set before
		// Dangers, whose tutorial steps read them.
		gm.pfWaitJump = Done(Pickup<PauseJump>("WaitJump", 20f, 2000f));
		gm.pfWaitSlide = Done(Pickup<PauseSlide>("WaitSlide", 20f, 2000f));
		gm.pfWaitALittle = Done(Pickup<PauseALittle>("WaitALittle", 20f, 2000f));
		gm.pfNoJump = Done(Pickup<NoJump>("NoJump", 20f, 2000f));
		gm.pfNoSlide = Done(Pickup<NoSlide>("NoSlide", 20f, 2000f));
		gm.pfNoBonus = Done(Pickup<StopBonus>("NoBonus", 20f, 2000f));
		gm.pfYesJump = Done(Pickup<ResumeJump>("YesJump", 20f, 2000f));
		gm.pfYesSlide = Done(Pickup<ResumeSlide>("YesSlide", 20f, 2000f));
		Dangers(gm);
	}
}
}
