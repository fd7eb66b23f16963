/*
 * Xunit tests of the object pool, of SaveManager across scene loads and host restarts, and of the
 * Loading scene's hand-off to the scene a transition names.
 */
using Host;
using UnityEngine;
using Xunit;

public class EngineTests : GameTest {
	[Fact]
	public void SpawnerReusesReturnedCopiesGrowsEmptyPoolsAndRefusesUnknownPrefabs() {
		GameObject prefab = Engine.Prefab(new GameObject("Coin"));
		Spawner.InitPrefab(prefab, 1);
		GameObject first = Spawner.Instantiate(prefab);
		Spawner.Instantiate(prefab);
		// A pool started at 1 must hold 14 copies under Default Spawner after two takes, so taking
		// from a pool with no idle copy adds more.
		Assert.Equal(14, Find("Default Spawner").transform.childCount);

		Spawner.Destroy(first);
		Assert.False(first.activeSelf);
		GameObject copy = null;
		// After first is returned, the fifteenth take must give it back active and named Coin.
		for (int i = 0; i < 15; i++) copy = Spawner.Instantiate(prefab);
		Assert.Same(first, copy);
		Assert.Equal("Coin", copy.name);
		Assert.True(copy.activeSelf);

		Assert.Null(Spawner.Instantiate(Engine.Prefab(new GameObject("Unknown"))));
	}

	[Fact]
	public void SaveManagerReadsBackWhatAnEarlierRunSetAndALaterCopyDestroysItself() {
		Start("Loading");
		SaveManager.Instance.levelUnlock = 7;
		SaveManager.Instance.currentGold = 250;
		SaveManager.Instance.noPub = true;
		SaveManager.Instance.nbGames = 3;
		SaveManager first = SaveManager.Instance;
		Wait(0.1f);
		Engine.LoadScene("Loading");
		// Loading the scene again within one start keeps the same single SaveManager; Restart
		// makes a new one that reads back all four values.
		Assert.Same(first, SaveManager.Instance);
		Assert.Single(Object.FindObjectsOfType(typeof(SaveManager)));

		Restart("Loading");
		Assert.NotSame(first, SaveManager.Instance);
		Assert.Equal(7, SaveManager.Instance.levelUnlock);
		Assert.Equal(250, SaveManager.Instance.currentGold);
		Assert.True(SaveManager.Instance.noPub);
		Assert.Equal(3, SaveManager.Instance.nbGames);
	}

	[Theory]
	[InlineData(Manager.TypeTransition.ToConclu, "Conclu")]
	public void LoadingGoesToTheSceneThatTheTransitionNames(Manager.TypeTransition transition, string scene) {
		Start("Loading");
		Manager.Instance.transition = transition;
		Loading loading = Find("Loading").GetComponent<Loading>();
		Wait(0.1f);
		Assert.Equal("Loading", Engine.scene);
		Assert.True(loading.listProgress[0].enabled);
		Assert.False(loading.listProgress[3].enabled);
		Wait(0.5f);
		Assert.Equal(scene, Engine.scene);
	}
}
