/*
 * RunTest starts a run from the Game scene and drives it frame by frame; GameTests checks the
 * course, input, lives, coins, HUD, pause and story endings. Run first writes the given saves,
 * then sets the Scenes mode and level and seeds Random from the seed field. It then starts the
 * host, copies listPfDanger into kinds, empties that list unless dangers are asked for, and runs
 * 0.1 seconds. The gm, player and PlayerX shortcuts read GameManager.Instance, so they refer to
 * whatever the latest Start built.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

/// <summary>A run, from the host's Game scene, driven by keys and frames.</summary>
public abstract class RunTest : GameTest {
	protected GameManager gm { get { return GameManager.Instance; } }
	protected Player player { get { return GameManager.Instance.player; } }
	/// <summary>
	/// The runner's x is the sum of the player's local x and its rig child's local x; the course,
	/// camera and danger checks all use this sum.
	/// </summary>
	protected float PlayerX { get { return player.transform.localPosition.x + player.rig.transform.localPosition.x; } }

	/// <summary>The scene's dangers, pooled by the GameManager whether the course draws them or not.</summary>
	protected List<TypePfDanger> kinds;
	/// <summary>The seed of the run's random course.</summary>
	protected int seed = 1;

	/// <summary>A run of that mode and level; its course holds no dangers unless asked.</summary>
	protected void Run(Mode mode, int level, params (string, int)[] saved) { Run(mode, level, false, saved); }
	protected void Run(Mode mode, int level, bool dangers, params (string, int)[] saved) {
		// Saves reach the file before Start, as an earlier run's would; the folder stays for the
		// whole test, so a later Run in the same test still sees them.
		Saved(saved);
		Scenes.mode = mode;
		Scenes.level = level;
		UnityEngine.Random.InitState(seed);
		Start("Game");
		// kinds is copied before the clear, so tests can still create any of the scene's dangers
		// by name.
		kinds = new List<TypePfDanger>(GameManager.Instance.listPfDanger);
		if (!dangers) GameManager.Instance.listPfDanger.Clear();
		Wait(0.1f);
	}

	/// <summary>Runs frames until the condition holds, for at most that many seconds.</summary>
	protected static bool Until(System.Func<bool> done, float seconds) {
		// Checks done before each frame and stops after about seconds / Runner.Frame frames; the
		// final done() lets a condition met on the last frame count, and a condition that is
		// already true runs no frame.
		for (float t = 0; t < seconds && !done(); t += Runner.Frame) Runner.Wait(Runner.Frame);
		return done();
	}

	/// <summary>A pooled pickup put where the runner is.</summary>
	protected GameObject AtRunner(GameObject prefab, float ahead = 0f) {
		// ahead is multiplied by transCoins' lossy x scale before being added to the collider
		// centre, turning a distance in the coin layer's units into world units.
		return Spawner.Instantiate(prefab, player.myCollider.bounds.center + Vector3.right * ahead * gm.transCoins.lossyScale.x, gm.transCoins.gameObject);
	}

}

public class GameTests : RunTest {
	List<Vector3> Course() {
		List<Vector3> pieces = new List<Vector3>();
		// Each piece is kept as x, y and width (scale x), so two courses compare equal only if
		// every piece matches, in order.
		foreach (Transform t in gm.transPattern) pieces.Add(new Vector3(t.localPosition.x, t.localPosition.y, t.localScale.x));
		return pieces;
	}

	[Fact]
	public void AStoryLevelAlwaysBuildsTheSameCourseWithLivesAndSecondChanceFromTheSave() {
		// A saved upgradeHeart of 2 raises the two starting lives to 4, and one saved second
		// chance shows in nb2ndLuck.
		Run(Mode.Story, 5, ("upgradeHeart", 2), ("bonus2ndLuck", 1));
		List<Vector3> first = Course();
		Assert.Equal(4, player.nbLife);
		Assert.Equal(1, gm.nb2ndLuck);
		Assert.Equal(1, Count("[plugin] track /game/story/5"));

		Run(Mode.Story, 5);
		Assert.Equal(first, Course());
		// Story level 0 gets no second chance, even with one saved.
		Run(Mode.Story, 0, ("bonus2ndLuck", 1));
		Assert.Equal(0, gm.nb2ndLuck);
	}

	[Fact]
	public void TheCourseIsBuiltAheadAndRemovedBehindWhileTheCameraFollows() {
		Run(Mode.Survival, 0);
		Transform firstPiece = gm.transPattern.GetChild(0);
		float camStart = gm.cameraMain.transform.localPosition.x;
		Wait(4f);
		Assert.True(PlayerX > 1000f);
		Assert.False(firstPiece.gameObject.activeSelf);
		float end = float.MinValue;
		foreach (Transform t in gm.transPattern) end = System.Math.Max(end, t.localPosition.x + t.localScale.x);
		// The built course must reach at least 1.5 screen widths past the runner, which is 959
		// with the default width of 640.
		Assert.True(end - PlayerX >= Screen.width * 1.5f - 1f);
		float cam = gm.cameraMain.transform.localPosition.x;
		Assert.True(cam > camStart + 900f);
		// The runner must stay between 100 and 400 units left of the camera's x.
		Assert.InRange(PlayerX - cam, -400f, -100f);
	}

	float Peak(float hold) {
		Run(Mode.Survival, 0);
		Wait(1.5f);
		float start = player.transform.localPosition.y, peak = start;
		Input.SetKey(KeyCode.UpArrow, true);
		for (int i = 0; i < 40; i++) {
			// The key is released on the first frame where i * Runner.Frame reaches hold, so holds
			// of 0.1 and 0.5 give different press lengths; the result is the peak over 40 frames
			// minus the start height.
			if (i * Runner.Frame >= hold) Input.SetKey(KeyCode.UpArrow, false);
			Wait(Runner.Frame);
			peak = System.Math.Max(peak, player.transform.localPosition.y);
		}
		return peak - start;
	}

	[Fact]
	public void UpArrowJumpsAndALongerHoldJumpsHigher() {
		float shortJump = Peak(0.1f);
		float longJump = Peak(0.5f);
		Assert.True(shortJump > 30f, "short " + shortJump);
		Assert.True(longJump > shortJump + 50f, "long " + longJump + " short " + shortJump);
	}

	[Fact]
	public void DownArrowSlidesAndATouchOnTheLeftHalfJumps() {
		Run(Mode.Survival, 0);
		Wait(1.5f);
		Runner.Key(KeyCode.DownArrow, 0.1f);
		Assert.Equal(Player.State.Slide, player.state);
		Wait(1.5f);
		Runner.Touch(100f, 300f, 0.2f);
		Assert.Equal(Player.State.Jump, player.state);
	}

	[Fact]
	public void HolesCostALifeAndPutTheRunnerBackAndTheLastEndsTheRunWithResults() {
		// With seed 87 and no input, both lives are expected to be lost within the limits; the
		// coin placed first makes nbCoins above zero for the results checks.
		seed = 87;
		Run(Mode.Survival, 0);
		Wait(1f);
		AtRunner(gm.pfCoin);
		Assert.True(Until(() => player.nbLife == 1, 30f));
		Wait(0.5f);
		Assert.Equal("Life_Picto_Heart_empty", Find("Heart1").GetComponent<UISprite>().spriteName);
		Assert.Equal(GameManager.GameState.Game, gm.state);
		Assert.True(Until(() => gm.state == GameManager.GameState.End, 40f));
		MenuGoodJob results = Find("MenuGoodJob").GetComponent<MenuGoodJob>();
		Assert.True(results.gameObject.activeSelf);
		Wait(3f);
		Assert.Equal("" + gm.nbCoins, results.labelNbCoins.text);
		Assert.Equal("0", results.labelNbLifes.text);
		Assert.False(Shown("labelNbLifes"));
		Assert.True(Shown("labelDistance"));
		Assert.False(Shown("btnNext"));
		Assert.True(Shown("btnRetry"));
		Assert.True(gm.nbCoins > 0);
		Assert.Equal(gm.nbCoins, SaveManager.Instance.currentGold);
		Assert.Equal(gm.distancePlayer, SaveManager.Instance.totalDistance);
		Assert.Equal(1, SaveManager.Instance.nbGames);

		int coins = gm.nbCoins;
		Send("MenuGoodJob", "OnRetry");
		Wait(0.5f);
		Assert.Equal(Manager.TypeTransition.ToGame, Manager.Instance.transition);
		Assert.Equal("Game", Engine.scene);
		// Restart starts the host again on the same save folder, so the earned gold must survive a
		// new start.
		Restart("Menu");
		Assert.Equal(coins, SaveManager.Instance.currentGold);
	}

	[Fact]
	public void CoinsAreCountedAndAHeartRestoresALifeButNotPastTheMaximum() {
		Run(Mode.Survival, 0);
		Wait(1f);
		int coins = gm.nbCoins;
		AtRunner(gm.pfCoin);
		Wait(0.1f);
		Assert.Equal(coins + 1, gm.nbCoins);

		AtRunner(gm.pfLife);
		Wait(0.1f);
		Assert.Equal(2, player.nbLife);
		Assert.True(Until(() => player.nbLife == 1, 30f));
		Wait(1f);
		// A heart at full life leaves nbLife at 2; after a hole costs one life, the next heart
		// brings it back to 2 and sets Heart1 to the full sprite.
		AtRunner(gm.pfLife);
		Wait(0.1f);
		Assert.Equal(2, player.nbLife);
		Assert.Equal("Life_Picto_Heart", Find("Heart1").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void OnlyCoinsThatTheRunnerTouchesAreCollected() {
		Run(Mode.Story, 1, true);
		int touched = 0;
		for (float t = 0; t < 20f && player.nbLife > 0; t += Runner.Frame) {
			Dictionary<GameObject, Vector3> before = new Dictionary<GameObject, Vector3>();
			foreach (Transform c in gm.transCoins) if (c.gameObject.activeSelf && c.GetComponent<Coin>() != null) before[c.gameObject] = c.localPosition;
			int coins = gm.nbCoins;
			Wait(Runner.Frame);
			// A coin that vanished during the frame counts as touched only if it was within 100 in
			// x and 150 in y of the runner's collider centre, in transCoins' local space; the coin
			// gain in that frame may not exceed that count.
			Vector3 at = gm.transCoins.InverseTransformPoint(player.myCollider.bounds.center);
			int near = 0;
			foreach (var c in before)
				if (!c.Key.activeSelf && System.Math.Abs(c.Value.x - at.x) < 100f && System.Math.Abs(c.Value.y - at.y) < 150f) near++;
			Assert.True(gm.nbCoins - coins <= near, "coins from nowhere at " + t);
			touched += near;
		}
		Assert.True(touched > 0);
	}

	[Fact]
	public void TheSurvivalHudShowsTheDistance() {
		Run(Mode.Survival, 0);
		Wait(3f);
		Assert.True(Shown("goDistance"));
		Assert.Matches("^[1-9][0-9]*m$", Find("labelDistance").GetComponent<UILabel>().text);
		Run(Mode.Story, 1);
		Assert.False(Shown("goDistance"));
	}

	[Fact]
	public void EscapePausesAndTheMenuResumesOpensSettingsAndRestarts() {
		Run(Mode.Survival, 0);
		Wait(1f);
		Runner.Key(KeyCode.Escape, 0.05f);
		Assert.Equal(0f, Time.timeScale);
		Wait(1f);
		float x = PlayerX;
		Assert.True(Shown("ManagerPause"));
		Send("ManagerPause", "OnSettings");
		Wait(1f);
		Assert.True(Shown("MenuGameSettings"));
		Send("MenuGameSettings", "OnSound");
		Assert.False(SaveManager.Instance.sound);
		Send("MenuGameSettings", "OnBack");
		Wait(1f);
		Assert.True(Shown("ManagerPause"));
		Assert.Equal(x, PlayerX);
		Send("ManagerPause", "OnMoreGames");
		Assert.Equal(1, Count("[plugin] showOtherGames"));
		Send("ManagerPause", "OnResume");
		Wait(1f);
		Assert.False(Shown("ManagerPause"));
		Assert.True(Time.timeScale > 0.7f);
		Assert.True(PlayerX > x);

		Send("ManagerUI", "OnPause");
		Wait(1f);
		Send("ManagerPause", "OnRestart");
		Wait(0.1f);
		// Exactly two "[scene] Game" lines are expected: one from Run's start and one from
		// OnRestart.
		Assert.Equal(1, Count("[scene] Game") - 1);
	}

	[Fact]
	public void PauseHomeGoesThroughLoadingToTheMenu() {
		Run(Mode.Survival, 0);
		Wait(1f);
		Runner.Key(KeyCode.Escape, 0.05f);
		Wait(1f);
		Send("ManagerPause", "OnHome");
		Wait(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Menu", Engine.scene);
	}

	[Fact]
	public void AStoryWinAtTheChestUnlocksTheNextLevelAndNextLeadsOn() {
		Run(Mode.Story, 3);
		Wait(1f);
		AtRunner(gm.pfChest, 40f);
		Wait(0.5f);
		Assert.Equal(GameManager.GameState.WaitEnd, gm.state);
		Wait(2f);
		Assert.True(Shown("EndGame"));
		Wait(3f);
		Assert.True(Shown("MenuGoodJob"));
		Assert.Equal(4, SaveManager.Instance.levelUnlock);
		Assert.Equal(1, Count("[plugin] track /game/story/3/win"));
		Assert.True(Shown("btnNext"));
		Assert.False(Shown("labelDistance"));
		Wait(1.5f);
		Send("MenuGoodJob", "OnNext");
		Assert.Equal(4, Manager.Instance.level);
		Assert.Equal(Manager.TypeTransition.ToGame, Manager.Instance.transition);

		// Setting level 59 makes the next Next choose the Conclu transition instead of another
		// game.
		Manager.Instance.level = 59;
		Send("MenuGoodJob", "OnNext");
		Assert.Equal(Manager.TypeTransition.ToConclu, Manager.Instance.transition);
	}
}
