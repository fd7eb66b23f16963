/*
 * Builds the Game scene's dangers and registers each on the GameManager with its spacing,
 * difficulty and first level. The dangers are runner enemies, still and moving obstacles, a
 * two-rock pattern and a boss marker. Dangers(gm) is the entry point; Danger, EnemyObject, Still,
 * BossPrefab and Step each make one record or prefab for it. It also adds the three boss prefabs,
 * the squirrel and mine helpers, and four tutorial steps. It reads the tutorial marker prefabs
 * from gm, so Game must set them before calling it. The boss flag goes on whichever danger is last
 * in the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host {

/// <summary>The Game scene's dangers, bosses, bonus helpers and tutorial steps.</summary>
public static partial class Scenes {
	/// <summary>An enemy's solid feet stand on the ground and pass through the runner.</summary>
	public const int LayerEnemy = 10;

	/// <summary>
	/// Every danger gets the same height of 200; levelMin stays 0 when the caller leaves it out, as
	/// the wolf, rock and boss marker do.
	/// </summary>
	static TypePfDanger Danger(GameObject pf, TypeDanger type, float before, float after, float width, int difficulty, int levelMin = 0) {
		return new TypePfDanger { pf = pf, type = type, widthBefore = before, widthAfter = after, width = width, height = 200f, difficulty = difficulty, levelMin = levelMin };
	}

	/// <summary>A runner enemy: solid feet on the root body, and the hit box tagged Enemy two levels down.</summary>
	static Enemy EnemyObject(string name, UIMagmaAtlasAnimation atlas) {
		// Every enemy built here gets the suffix "Wolf", speed -0.2 and gravity whatever its name;
		// callers add only what differs, such as the frog's JumpRandom.
		Enemy enemy = Obj(name).AddComponent<Enemy>();
		enemy.suffixName = "Wolf";
		enemy.vel = -0.2f;
		enemy.useGravity = true;
		Rigidbody body = enemy.gameObject.AddComponent<Rigidbody>();
		// Freezing Z movement and X/Y rotation keeps the body in the play plane while it can still
		// turn about Z.
		body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		GameObject feet = Obj("Feet", enemy.transform);
		// Game makes LayerEnemy ignore the player and ejected layers, so these solid feet land on
		// ground but do not stop the runner.
		feet.layer = LayerEnemy;
		feet.transform.localPosition = new Vector3(0f, 40f, 0f);
		// The hit box sits two levels down, under "Body", and is a trigger; the feet box is solid
		// and the same 70 x 80 size.
		GameObject hit = Obj("Hit", Obj("Body", enemy.transform).transform);
		hit.tag = "Enemy";
		hit.transform.localPosition = new Vector3(0f, 40f, 0f);
		enemy.listCollider.Add(Box(feet, false, 70f, 80f));
		enemy.listCollider.Add(Box(hit, true, 70f, 80f));
		enemy.spriteAnim = Anim(enemy.transform, "Sprite", atlas);
		enemy.sprite = enemy.spriteAnim.sprite;
		enemy.listSpriteAnim.Add(enemy.spriteAnim);
		return enemy;
	}

	/// <summary>
	/// The trigger box is centred at h / 2, so it rises from the object's origin: Rock (70) spans 0
	/// to 70. The sprite takes the object's name. Callers cast the result to T when they need its
	/// own fields.
	/// </summary>
	static Obstacle Still<T>(string name, float w, float h) where T : Obstacle {
		Obstacle o = Obj(name).AddComponent<T>();
		Box(o.gameObject, true, w, h).center = new Vector3(0f, h / 2f, 0f);
		Sprite(o.transform, "Sprite", name);
		return o;
	}

	/// <summary>A boss: its body keeps pace, its hit box is tagged Boss, its parts play the named animations.</summary>
	static GameObject BossPrefab(int id) {
		string b = "Boss" + id;
		// Every animation name carries the boss prefix, so id 2 gives "Boss2_Move" through
		// "Boss2_Hurt" in an atlas named "Boss2Atlas".
		UIMagmaAtlasAnimation atlas = Atlas(b + "Atlas", b + "_Move", b + "_Move_Eye", b + "_Attack", b + "_Attack_Eye", b + "_Attack_Lid", b + "_Attack_Swoop", b + "_Hurt");
		UIMagmaAtlasTransformAnimation pivotAtlas = Prefab<UIMagmaAtlasTransformAnimation>(b + "PivotAtlas");
		pivotAtlas.framesPerSecond = 10;
		// The pivot atlas has just the two eye animations, each one frame at unit scale and no
		// rotation.
		foreach (string a in new[] { b + "_Move_Eye", b + "_Attack_Eye" }) {
			UIMagmaTransformAnim anim = new UIMagmaTransformAnim { name = a };
			anim.listFrameTransform.Add(new UIMagmaFrameTransform { nbFrames = 1, scale = Vector3.one, rotation = Quaternion.identity });
			pivotAtlas.listAnim.Add(anim);
		}
		Boss boss = Obj(b).AddComponent<Boss>();
		boss.idBoss = id;
		// Three lives, the same count as the BossLife sprites Game puts on ManagerUI.
		boss.nbLife = 3;
		boss.vel = 0.6f;
		// Gravity is off, so the boss holds its height.
		boss.gameObject.AddComponent<Rigidbody>().useGravity = false;
		GameObject hit = Obj("Hit", boss.transform);
		hit.tag = "Boss";
		// Every boss's hit box starts at 200 x 200 around its origin; only boss 1 changes it
		// below.
		BoxCollider reach = Box(hit, true, 200f, 200f);
		// Boss 1's lunge stops 200 short of the runner: its hit box reaches that far ahead (the boss is turned to face left).
		if (id == 1) { reach.size = new Vector3(400f, 200f, 1f); reach.center = new Vector3(100f, 0f, 0f); }
		boss.boss = Anim(boss.transform, "Body", atlas);
		// The eye hangs under the animated pivot, so the pivot's transform animation carries the
		// eye; the body and lid sit directly on the boss.
		boss.eyePivot = Obj("EyePivot", boss.transform).AddComponent<UIMagmaTransformAnimation>();
		boss.eyePivot.atlasAnim = pivotAtlas;
		boss.eye = Anim(boss.eyePivot.transform, "Eye", atlas);
		boss.lid = Anim(boss.transform, "Lid", atlas);
		return Done(boss.gameObject);
	}

	/// <summary>A tutorial step: markers named like the prefabs they stand for; a hole step's child "Hole" is as wide as its gap.</summary>
	static PatternObstacle Step(string name, float hole, params GameObject[] markers) {
		// A step counts as a hole step only when hole is above zero; a hole of 200 gives a "Hole"
		// child scaled 200 wide, added to listPlatforms.
		PatternObstacle step = Obj(name).AddComponent<PatternObstacle>();
		step.forHole = hole > 0f;
		if (step.forHole) {
			GameObject gap = Obj("Hole", step.transform);
			gap.transform.localScale = new Vector3(hole, 1f, 1f);
			step.listPlatforms.Add(gap);
		}
		// Markers stand 150 apart from x = -300, so two markers sit at -300 and -150. Each is a
		// new object with the prefab's name. Of the prefab's components, only a PauseJump is added
		// again, here flagged tuto.
		float x = -300f;
		foreach (GameObject m in markers) {
			GameObject g = Obj(m.name, step.transform);
			g.transform.localPosition = new Vector3(x, 0f, 0f);
			if (m.GetComponent<PauseJump>() != null) g.AddComponent<PauseJump>().tuto = true;
			step.listTuto.Add(g);
			x += 150f;
		}
		Done(step.gameObject);
		return step;
	}

	static void Dangers(GameManager gm) {
		// One atlas serves every enemy, obstacle and helper animation in this scene.
		UIMagmaAtlasAnimation atlas = Atlas("EnemyAtlas", "Run_Wolf", "Jump", "Landing", "End_Die", "WolfTrap", "Splash", "Mob7_Attack", "Tentacle");
		Enemy wolf = EnemyObject("Wolf", atlas);
		Done(wolf.gameObject);
		Enemy frog = EnemyObject("Frog", atlas);
		frog.gameObject.AddComponent<JumpRandom>().enemy = frog;
		Done(frog.gameObject);
		// The pack is an EnemyComposed holding a "Leader" enemy as a child at its origin, flagged
		// as part of a composed enemy.
		EnemyComposed pack = Obj("Pack").AddComponent<EnemyComposed>();
		pack.enemy = EnemyObject("Leader", atlas);
		pack.enemy.enemyComposed = true;
		pack.enemy.transform.parent = pack.transform;
		pack.enemy.transform.localPosition = Vector3.zero;
		Done(pack.gameObject);

		Obstacle rock = Still<Obstacle>("Rock", 70f, 70f);
		Done(rock.gameObject);
		// Still<WolfTrap> adds a WolfTrap, so the cast back from Obstacle holds.
		WolfTrap trap = (WolfTrap)Still<WolfTrap>("Trap", 80f, 40f);
		trap.spriteAnim = Anim(trap.transform, "Jaws", atlas);
		Done(trap.gameObject);

		// The sign has no box of its own and is marked noDetect. Its four positions stack 90 apart
		// from 45 (45, 135, 225, 315), the centres of 90-tall planks standing on its base. Planks
		// 0 and 1 are special; planks 2 and 3 are not.
		Obstacle signRoot = Obj("Sign").AddComponent<Obstacle>();
		signRoot.noDetect = true;
		Sign sign = signRoot.gameObject.AddComponent<Sign>();
		List<Plank> planks = new List<Plank>();
		for (int i = 0; i < 4; i++) {
			GameObject pos = Obj("Pos" + i, sign.transform);
			pos.transform.localPosition = new Vector3(0f, 45f + 90f * i, 0f);
			sign.listPos.Add(pos);
			Plank plank = Child<Plank>(sign.transform, "Plank" + i);
			plank.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			plank.bc = Box(plank.gameObject, true, 60f, 90f);
			plank.special = i < 2;
			(plank.special ? sign.listPlanksSpecial : sign.listPlanksNoSpecial).Add(plank);
			planks.Add(plank);
		}
		// Links run only after all four planks exist, so each plank lists the other three.
		foreach (Plank p in planks) p.listPlanks.AddRange(planks.FindAll(o => o != p));
		Done(sign.gameObject);

		// The root is marked noDetect and has a kinematic body; the water sits 300 below it, and
		// the splash plays there.
		Obstacle piranhaRoot = Obj("Piranha").AddComponent<Obstacle>();
		piranhaRoot.noDetect = true;
		Pirahna piranha = piranhaRoot.gameObject.AddComponent<Pirahna>();
		piranhaRoot.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Transform water = Obj("Water", piranha.transform).transform;
		water.localPosition = new Vector3(0f, -300f, 0f);
		// The fish is the root's own child: its leap peaks 200 above the root (Pirahna.setHeight).
		piranha.sprPiranha = Anim(piranha.transform, "Fish", atlas);
		piranha.piranha = piranha.sprPiranha.gameObject;
		piranha.piranha.transform.localPosition = water.localPosition;
		piranha.bc = Box(piranha.piranha, true, 60f, 60f);
		// The fish's tag is reset to "Untagged".
		piranha.piranha.tag = "Untagged";
		piranha.splash = Anim(water, "Splash", atlas);
		Done(piranha.gameObject);

		// The vine sits 500 above the root. The tween swings it about Z from -30 to 30 degrees and
		// names OnEndSwing on the vine as its callback.
		Obstacle lianaRoot = Obj("Liana").AddComponent<Obstacle>();
		lianaRoot.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Liana liana = Child<Liana>(lianaRoot.transform, "Vine");
		liana.transform.localPosition = new Vector3(0f, 500f, 0f);
		liana.start = Sprite(liana.transform, "Start", "Liana_Start");
		liana.tentacle = Anim(liana.transform, "Tentacle", atlas);
		liana.liana = Sprite(liana.transform, "Rope", "Liana");
		// The rope hangs from the vine's pivot down to the ground, and its touch reaches the root's Obstacle.
		Box(liana.liana.gameObject, true, 40f, 500f).center = new Vector3(0f, -250f, 0f);
		liana.tweenRotate = Tween<TweenRotation>(liana.gameObject, liana.gameObject, "OnEndSwing", 1f);
		liana.tweenRotate.from = new Vector3(0f, 0f, -30f);
		liana.tweenRotate.to = new Vector3(0f, 0f, 30f);
		Done(lianaRoot.gameObject);

		// Valet is a still 60 x 60 obstacle with a Valet added, timeMax 1 and height 200.
		Obstacle valetRoot = Still<Obstacle>("Valet", 60f, 60f);
		Valet valet = valetRoot.gameObject.AddComponent<Valet>();
		valet.timeMax = 1f;
		valet.height = 200f;
		Done(valetRoot.gameObject);

		// The pair's two rocks are bare Obstacles at x 0 and 300, with no box or sprite; its
		// record uses width 400 and after 500 to cover that spread.
		PatternObstacle pair = Obj("RockPair").AddComponent<PatternObstacle>();
		for (int i = 0; i < 2; i++) {
			Obstacle o = Obj("Rock", pair.transform).AddComponent<Obstacle>();
			o.transform.localPosition = new Vector3(300f * i, 0f, 0f);
			pair.listObstacle.Add(o);
		}
		Done(pair.gameObject);

		// The marker's trigger is 20 wide and 3000 tall.
		Obstacle bossMark = Obj("BossMark").AddComponent<ObstacleBoss>();
		Box(bossMark.gameObject, true, 20f, 3000f);
		Done(bossMark.gameObject);

		// All but the pair share before 150, after 200 and width 100; they differ in difficulty
		// and first level. For example, the frog has difficulty 30 and first level 5.
		gm.listPfDanger.AddRange(new[] {
			Danger(wolf.gameObject, TypeDanger.Enemy, 150f, 200f, 100f, 20),
			Danger(frog.gameObject, TypeDanger.Enemy, 150f, 200f, 100f, 30, 5),
			Danger(pack.gameObject, TypeDanger.EnemyComposed, 150f, 200f, 100f, 30, 10),
			Danger(rock.gameObject, TypeDanger.Obstacle, 150f, 200f, 100f, 10),
			Danger(trap.gameObject, TypeDanger.Obstacle, 150f, 200f, 100f, 20, 3),
			Danger(sign.gameObject, TypeDanger.Obstacle, 150f, 200f, 100f, 30, 8),
			Danger(piranha.gameObject, TypeDanger.Obstacle, 150f, 200f, 100f, 30, 12),
			Danger(lianaRoot.gameObject, TypeDanger.Obstacle, 150f, 200f, 100f, 10, 15),
			Danger(valetRoot.gameObject, TypeDanger.Obstacle, 150f, 200f, 100f, 20, 18),
			Danger(pair.gameObject, TypeDanger.Pattern, 150f, 500f, 400f, 20, 6),
			Danger(bossMark.gameObject, TypeDanger.Obstacle, 150f, 200f, 100f, 0),
		});
		// Only the last entry, the boss marker, is flagged; any new danger must go before it.
		gm.listPfDanger[gm.listPfDanger.Count - 1].boss = true;
		// Bosses are added for ids 1 to 3, so listPfBosses[i] holds boss i + 1.
		for (int i = 1; i <= 3; i++) gm.listPfBosses.Add(BossPrefab(i));

		Squirrel squirrel = Obj("Squirrel").AddComponent<Squirrel>();
		Box(squirrel.gameObject, true, 60f, 60f);
		squirrel.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		squirrel.spriteAnim = Anim(squirrel.transform, "Sprite", atlas);
		squirrel.velMax = 1500f;
		squirrel.speedAttack = 1500f;
		gm.pfSquirrel = Done(squirrel.gameObject);
		// The mine is another WolfTrap, with a smaller 60 x 40 box.
		WolfTrap mine = (WolfTrap)Still<WolfTrap>("Mine", 60f, 40f);
		mine.spriteAnim = Anim(mine.transform, "Jaws", atlas);
		gm.pfMine = Done(mine.gameObject);

		// The first step is placed on ground: a hole step's markers stand at its gap, which the first segment would hold twice.
		gm.listTutoLevel1.Add(Step("TutoSlide", 0f, gm.pfWaitSlide));
		// This step has a 200-wide gap; Step puts its two markers at -300 and -150.
		gm.listTutoLevel1.Add(Step("TutoJump", 200f, gm.pfYesSlide, gm.pfWaitJump));
		gm.listTutoLevel1.Add(Step("TutoWait", 0f, gm.pfYesJump, gm.pfWaitALittle));
		gm.listTutoLevel1.Add(Step("TutoFree", 0f, gm.pfNoBonus));
	}
}
}
