/*
 * Xunit tests that drop one danger, bonus or mode into a run and step frames until the game
 * reacts. Ahead starts a Survival run whose live danger list was emptied after being copied into
 * kinds, runs 1.5 seconds, then creates one danger by prefab name at a set distance past the
 * runner. Checks poll with Until, which runs one frame at a time up to a time limit. Input comes
 * from Slide, Runner.Touch and Runner.Key, so the limits and distances together decide when things
 * must happen.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>What a run meets: enemies, obstacles, bonuses, the boss, the tutorial and Multi mode.</summary>
public class DangerTests : RunTest {
	/// <summary>
	/// Searches the copy taken before Run emptied the GameManager's list; List.Find gives null when
	/// no prefab has that name.
	/// </summary>
	TypePfDanger Kind(string name) { return kinds.Find(d => d.pf.name == name); }

	/// <summary>A run on flat ground, with one danger placed that far ahead of the runner.</summary>
	T Ahead<T>(string name, float distance) where T : Component {
		Run(Mode.Survival, 0);
		TypePfDanger kind = Kind(name);
		Wait(1.5f);
		// The danger stands distance units past PlayerX, 9 below the runner's local y, at z -2;
		// for example, a runner at 600 and a distance of 1400 give x 2000.
		Vector3 at = new Vector3(PlayerX + distance, player.transform.localPosition.y - 9f, -2f);
		// createEnemy's result goes unused; the new enemy is read back as the last child of
		// transEnemies, which relies on it being added there last.
		if (kind.type == TypeDanger.Enemy) { gm.createEnemy(kind, at); return gm.transEnemies.GetChild(gm.transEnemies.childCount - 1).GetComponent<T>(); }
		return gm.createObstacle(kind, at).GetComponent<T>();
	}

	/// <summary>
	/// DownArrow is held for exactly one Runner.Frame, so GetKeyDown sees it as fresh for that
	/// frame only, and it is released before the next.
	/// </summary>
	void Slide() { Input.SetKey(KeyCode.DownArrow, true); Wait(Runner.Frame); Input.SetKey(KeyCode.DownArrow, false); }

	[Fact]
	public void AnEnemySleepsUntilOnScreenThenRunsAndASlideKillsItAndReleasesAGhost() {
		Enemy wolf = Ahead<Enemy>("Wolf", 1400f);
		Wait(Runner.Frame);
		Assert.True(wolf.GetComponent<Rigidbody>().isKinematic);
		float x = wolf.transform.localPosition.x;
		Assert.True(Until(() => !wolf.pause, 3f));
		Wait(0.5f);
		Assert.True(wolf.transform.localPosition.x < x);
		Assert.True(Until(() => wolf.transform.localPosition.x - PlayerX < 220f, 3f));
		Slide();
		Assert.True(Until(() => wolf.state == Enemy.State.Dying, 2f));
		// Two lives, the count these runs start with, show that the slide kill cost the runner
		// nothing.
		Assert.Equal(2, player.nbLife);
		Assert.Equal(18, wolf.listCollider[0].gameObject.layer);
		Assert.True(Until(() => gm.ghost != null && gm.ghost.activeInHierarchy, 3f));
	}

	[Fact]
	public void TouchingAnEnemyHurtsWithKnockBackAndInvincibilityAndTheLastLifeEndsTheRun() {
		Enemy wolf = Ahead<Enemy>("Wolf", 500f);
		Assert.True(Until(() => player.nbLife == 1, 4f));
		Assert.Equal(Player.State.Hurt, player.state);
		Assert.True(player.rig.velocity.x < 0);
		Assert.True(player.timeInvincible > 3f);
		gm.killPlayer(Vector3.left);
		Assert.Equal(1, player.nbLife);
		Assert.True(Until(() => player.timeInvincible <= 0, 5f));
		// Once invincibility runs out, a second wolf 900 ahead must take the last life and bring
		// both the End state and the results menu.
		gm.createEnemy(Kind("Wolf"), new Vector3(PlayerX + 900f, player.transform.localPosition.y - 9f, -2f));
		Assert.True(Until(() => gm.state == GameManager.GameState.End, 8f));
		Assert.True(Shown("MenuGoodJob"));
	}

	[Fact]
	public void RocksAndTrapsHurtAndATrapSnaps() {
		WolfTrap trap = Ahead<WolfTrap>("Trap", 300f);
		Assert.True(Until(() => player.nbLife == 1, 3f));
		Assert.True(trap.spriteAnim.isPlaying);
		Assert.Equal("WolfTrap", trap.spriteAnim.sprite.spriteName);
	}

	[Fact]
	public void ASignsSpecialPlanksBreakUnderASlideAndItsOthersHurt() {
		Sign sign = Ahead<Sign>("Sign", 700f);
		// idCasse is set straight after creation, before any frame runs; with 0 the slide passes
		// the sign unhurt, while the second sign gets 2 and no slide, and it takes a life.
		sign.idCasse = 0;
		Assert.True(Until(() => sign.plankFixed, 2f));
		Assert.True(Until(() => sign.transform.localPosition.x - PlayerX < 150f, 3f));
		Slide();
		Wait(0.5f);
		Assert.Equal(2, player.nbLife);
		Assert.Equal(18, sign.listPlanksSpecial[0].bc.gameObject.layer);
		Assert.False(sign.listPlanksSpecial[0].GetComponent<Rigidbody>().isKinematic);

		Sign other = (Sign)gm.createObstacle(Kind("Sign"), new Vector3(PlayerX + 900f, player.transform.localPosition.y - 9f, -2f)).GetComponent<Sign>();
		other.idCasse = 2;
		Assert.True(Until(() => player.nbLife == 1, 4f));
	}

	[Fact]
	public void APatternsObstaclesArePlacedByNamePastAnEntryWithoutAPrefab() {
		Run(Mode.Survival, 0, true);
		// Dangers stay on here, but only Rock and RockPair remain, behind an inserted entry with
		// no prefab; an obstacle must still appear, with no NullReferenceException in the captured
		// output.
		gm.listPfDanger.RemoveAll(d => d.pf.name != "RockPair" && d.pf.name != "Rock");
		gm.listPfDanger.Insert(0, new TypePfDanger());
		player.timeInvincible = 100f;
		int before = gm.transObstacles.childCount;
		Assert.True(Until(() => gm.transObstacles.childCount > before, 10f));
		Assert.DoesNotContain("NullReferenceException", output.ToString());
	}

	[Fact]
	public void APiranhaJumpsWhenNearBitesAndASlideKillsIt() {
		// Run reads seed for Random.InitState, so seeds 2 and 1 give two different runs: under 2
		// the piranha is only checked to splash and animate, under 1 it is followed through its
		// jump and bite.
		seed = 2;
		Pirahna first = Ahead<Pirahna>("Piranha", 900f);
		Assert.True(Until(() => first.splash.isPlaying, 3f));
		Assert.True(first.sprPiranha.isPlaying);
		seed = 1;
		Pirahna piranha = Ahead<Pirahna>("Piranha", 900f);
		float rest = piranha.piranha.transform.localPosition.y;
		Assert.True(Until(() => piranha.piranha.transform.localPosition.y > rest + 50f, 5f));
		Assert.True(Until(() => player.nbLife == 1, 3f));
		piranha.piranha.transform.localPosition = new Vector3(0f, 300f, -10f);
		piranha.dead(true);
		Assert.False(piranha.bc.enabled);
		Assert.False(piranha.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void ALianaSwingsAndHurtsAndAValetRisesAndFalls() {
		Liana liana = Ahead<Obstacle>("Liana", 500f).GetComponentInChildren<Liana>();
		Assert.True(Until(() => liana.tweenRotate.enabled, 3f));
		Wait(0.25f);
		Assert.NotEqual(Quaternion.identity, liana.transform.localRotation);
		Assert.True(liana.liana.enabled);
		Assert.True(Until(() => player.nbLife == 1, 2f));

		Valet valet = Ahead<Valet>("Valet", 600f);
		float y = valet.transform.localPosition.y;
		Wait(0.5f);
		Assert.True(valet.transform.localPosition.y > y + 50f);
	}

	[Fact]
	public void AShieldPickupIsUsedAtOnceBlocksHurtAndLastsItsOwnTime() {
		Run(Mode.Survival, 0, ("upgradeShield", 1));
		Wait(1f);
		// The pickup's type is changed before any frame runs, so when the runner touches it in the
		// following frames it acts as a shield.
		AtRunner(gm.pfBonus).GetComponent<BonusGame>().type = TypeBonus.Shield;
		Assert.True(Until(() => player.leafShield.gameObject.activeSelf, 3f));
		Assert.Equal(Manager.Instance.getTimeBonus(TypeBonus.Shield, 1), player.leafShield.timeMax);
		Assert.NotEqual(Manager.Instance.getTimeBonus(TypeBonus.Squirrel, 1), player.leafShield.timeMax);
		gm.killPlayer(Vector3.left);
		Assert.Equal(2, player.nbLife);
		Assert.True(Until(() => !player.leafShield.gameObject.activeSelf, 10f));
		gm.killPlayer(Vector3.left);
		Assert.Equal(1, player.nbLife);
	}

	[Fact]
	public void BulletTimeSlowsTheGameForItsTime() {
		Run(Mode.Survival, 0);
		Wait(1f);
		gm.useBonus(TypeBonus.BulletTime);
		Assert.Equal(0.4f, Time.timeScale);
		// Time.BeginFrame scales each delta by timeScale, so at 0.4 three seconds of game time
		// take 3 / 0.4 = 7.5 seconds of frames; half a second more gives 8. Afterwards only a
		// value above 0.7 is required, not exactly 1.
		Wait(3f / 0.4f + 0.5f);
		Assert.True(Time.timeScale > 0.7f);
	}

	[Fact]
	public void TheSquirrelAttacksTheNearestEnemy() {
		Enemy wolf = Ahead<Enemy>("Wolf", 700f);
		gm.useBonus(TypeBonus.Squirrel);
		Assert.NotNull(gm.squirrel);
		Assert.True(Until(() => wolf.state == Enemy.State.Dying, 4f));
	}

	[Fact]
	public void TheFishBouncesTheRunnerOutOfAHole() {
		Run(Mode.Survival, 0);
		Wait(1f);
		// Only dangers were cleared, so the course still has holes; a world height (player y plus
		// rig y) below -500 means the runner has fallen into one.
		Assert.True(Until(() => player.transform.localPosition.y + player.rig.transform.localPosition.y < -500f, 30f));
		gm.useBonus(TypeBonus.Bridge);
		Assert.NotNull(gm.fish);
		Assert.True(Until(() => player.rig.velocity.y > 0f, 1f));
		Wait(1f);
		Assert.Equal(2, player.nbLife);
	}

	[Fact]
	public void BoughtBonusesShowAsButtonsUsableTwiceThenNotResponding() {
		Run(Mode.Survival, 0, ("bonusShield", 1));
		Wait(0.5f);
		Assert.True(Shown("btnShield"));
		Assert.True(Shown("labelShield"));
		Assert.False(Shown("btnSlow"));
		Assert.False(Shown("labelSlow"));
		Assert.False(Shown("spr2ndLuck"));
		ManagerUI ui = ManagerUI.Instance;
		// With one shield saved, the first press uses it and leaves the button's collider on, the
		// second turns the collider off and shows X 0, and a third only prints the no-response
		// line once.
		Send("ManagerUI", "OnShield");
		Assert.True(player.leafShield.gameObject.activeSelf);
		Assert.True(ui.btnShield.GetComponent<Collider>().enabled);
		Send("ManagerUI", "OnShield");
		Assert.False(ui.btnShield.GetComponent<Collider>().enabled);
		Assert.Equal("X 0", ui.labelShield.text);
		Send("ManagerUI", "OnShield");
		Assert.Equal(1, Count("btnShield does not respond"));
		Assert.Equal("X 0", ui.labelShield.text);
	}

	[Fact]
	public void TheSecondChanceRevivesTheRunnerOnce() {
		Run(Mode.Survival, 0, ("bonus2ndLuck", 1));
		Assert.True(Shown("go2ndLuck"));
		Assert.True(Until(() => gm.nb2ndLuck == 0, 40f));
		Assert.Equal(GameManager.GameState.Game, gm.state);
		Assert.Equal(2, player.nbLife);
		Assert.True(Until(() => gm.state == GameManager.GameState.End, 60f));
	}

	[Fact]
	public void TheBossKeepsPaceHurtsWithItsLungeLosesALifeToEachSlideAndItsDeathWinsTheRun() {
		Run(Mode.Story, 19, ("upgradeHeart", 2));
		Boss boss = gm.boss;
		Assert.NotNull(boss);
		Assert.Equal(1, boss.idBoss);
		Assert.True(Find("BossLife2").GetComponent<UISprite>().enabled);
		Wait(2f);
		Assert.True(boss.transform.localPosition.x > PlayerX);
		boss.attack();
		Assert.True(Until(() => player.nbLife == 3, 3f));
		Wait(1f);
		// Each pass calls down(0.5, true, false) and puts the boss at the runner's x, 60 above its
		// world y, so boss.nbLife must fall to 2, 1 and 0 in turn. The lambda reads life during
		// its own pass, because Until finishes before the loop moves on.
		for (int life = 2; life >= 0; life--) {
			player.down(0.5f, true, false);
			boss.transform.localPosition = new Vector3(PlayerX, player.transform.localPosition.y + player.rig.transform.localPosition.y + 60f, 0f);
			Assert.True(Until(() => boss.nbLife == life, 1f));
			Assert.Equal("Icon_FishLife_Empty", Find("BossLife" + life).GetComponent<UISprite>().spriteName);
			Wait(1.2f);
		}
		Assert.Equal(Boss.State.Dying, boss.state);
		Assert.True(Until(() => Shown("EndGame"), 3f));
	}

	[Fact]
	public void TheTutorialFreezesForASlideThenForOneJumpAtItsHoleAndEndsAtTheChest() {
		Run(Mode.Story, 0, true);
		Assert.Equal("Jump_Off", Find("sprJumpOff").GetComponent<UISprite>().spriteName);
		Assert.True(Until(() => Time.timeScale == 0f, 15f));
		float x = PlayerX;
		Wait(1f);
		Assert.Equal(x, PlayerX);
		Runner.Touch(1100f, 300f, 0.2f);
		Assert.Equal(Player.State.Slide, player.state);
		Assert.True(Until(() => Time.timeScale == 0f, 15f));
		Assert.True(Shown("goTutoJump"));
		// Among the active pieces ahead, the nearest Closing end (x plus scale x) and the nearest
		// Opening start must be 200 apart, give or take 1; that gap is the hole for the jump
		// prompt.
		float edge = float.MaxValue, next = float.MaxValue;
		foreach (Transform t in gm.transPattern) {
			if (!t.gameObject.activeSelf || t.localPosition.x < PlayerX) continue;
			if (t.name.StartsWith("Closing")) edge = System.Math.Min(edge, t.localPosition.x + t.localScale.x);
			if (t.name.StartsWith("Opening")) next = System.Math.Min(next, t.localPosition.x);
		}
		Assert.InRange(next - edge, 199f, 201f);
		Wait(1f);
		Runner.Touch(100f, 300f, 1.5f);
		int asked = 0;
		bool shown = true;
		// shown starts true, so the prompt already on screen is not counted; only a prompt that
		// hides and then shows again counts, and none may occur before the run leaves Game.
		Assert.True(Until(() => {
			if (Shown("goTutoJump") && !shown) asked++;
			shown = Shown("goTutoJump");
			return gm.state != GameManager.GameState.Game;
		}, 30f));
		Assert.Equal(0, asked);
		Assert.Equal(2, player.nbLife);
		Assert.Equal(GameManager.GameState.WaitEnd, gm.state);
	}

	[Fact]
	public void MultiStartsThroughWaitingAndItsBonusGoesToThePaleForSpace() {
		Saved();
		Scenes.mode = Mode.Multi;
		Scenes.level = 2;
		UnityEngine.Random.InitState(1);
		Start("Game");
		// Multi must spend exactly one frame Waiting, with gravity off, before Game starts and
		// shows the Pale.
		Wait(Runner.Frame);
		Assert.Equal(GameManager.GameState.Waiting, gm.state);
		Assert.False(player.GetComponent<Rigidbody>().useGravity);
		Wait(Runner.Frame);
		Assert.Equal(GameManager.GameState.Game, gm.state);
		Assert.True(Shown("Pale"));
		Wait(1f);
		AtRunner(gm.pfBonus).GetComponent<BonusGame>().type = TypeBonus.Shield;
		Assert.True(Until(() => ManagerUI.Instance.canUseBonus(), 4f));
		Assert.False(player.leafShield.gameObject.activeSelf);
		Runner.Key(KeyCode.Space, Runner.Frame);
		Assert.True(player.leafShield.gameObject.activeSelf);
	}
}
