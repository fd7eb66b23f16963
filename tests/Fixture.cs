using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine and save folder for each test, and what the game printed.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest() {
		Console.SetOut(output);
		Engine.Reset();
		Application.persistentDataPath = saveDir;
		UnityEngine.Random.InitState(1);
	}

	public void Dispose() {
		Engine.Reset();
		Console.SetOut(console);
		if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
	}

	/// <summary>Loads a scene through the host's builders, as the host starts.</summary>
	protected void Start(string scene) { Runner.Start(scene, saveDir); }
	/// <summary>A new start of the host on the same save folder.</summary>
	protected void Restart(string scene) { Runner.Start(scene, saveDir); }
	protected void Wait(float seconds) { Runner.Wait(seconds); }
	protected void Send(string objectName, string method) { Assert.True(Runner.Send(objectName, method), objectName); }
	protected static GameObject Find(string name) { return Engine.Find(name); }
	protected static bool Shown(string name) { GameObject go = Engine.Find(name); return go != null && go.activeInHierarchy; }
	protected int Count(string text) {
		int n = 0;
		foreach (string line in output.ToString().Split('\n')) if (line.TrimEnd() == text) n++;
		return n;
	}
	/// <summary>Saves made before the host starts, as an earlier run would leave them.</summary>
	protected void Saved(params (string key, int value)[] values) {
		Application.persistentDataPath = saveDir;
		foreach (var kv in values) PlayerPrefs.SetInt(kv.key, kv.value);
		PlayerPrefs.Save();
	}
}
