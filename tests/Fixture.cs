using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine and save folder for each test.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		Engine.Reset();
		Application.persistentDataPath = saveDir;
		UnityEngine.Random.InitState(1);
	}

	public void Dispose() {
		Engine.Reset();
		if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
	}
}
