// Stand-in for the game engine's static services (UnityEngine): time, input set by the host,
// screen, application and scene loading, PlayerPrefs in a file, a seedable Random and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

/// <summary>
/// Fixed values: Unity reports the platform it actually runs on, and isPlaying is false in the
/// editor outside play mode.
/// </summary>
public static class Time {
	static float _delta, _timeScale = 1f, _fixed = 0.02f;
	internal static bool inFixed;
	internal static int frameCount;
	internal static float realDelta;
	public static float deltaTime { get { return inFixed ? _fixed : _delta; } }
	public static float fixedDeltaTime { get { return _fixed; } }
	public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }
	public static float realtimeSinceStartup { get; private set; }
	public static float time { get; private set; }
	public static float smoothDeltaTime { get; private set; }
	internal static void BeginFrame(float dt) {
		realtimeSinceStartup += dt;
		realDelta = dt;
		_delta = dt * _timeScale;
		time += _delta;
		smoothDeltaTime = frameCount == 0 ? _delta : smoothDeltaTime + (_delta - smoothDeltaTime) * 0.2f;
	}
	internal static void Reset() {
		_delta = 0; _timeScale = 1f; _fixed = 0.02f; inFixed = false; frameCount = 0;
		realtimeSinceStartup = 0; time = 0; smoothDeltaTime = 0;
	}
}

public enum KeyCode { Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274 }

public struct Touch {
	public Vector2 position { get; set; }
}

/// <summary>Input as the host sets it: held keys, touches and the mouse.</summary>
public static class Input {
	static HashSet<KeyCode> held = new HashSet<KeyCode>(), fresh = new HashSet<KeyCode>();
	static List<Touch> touches = new List<Touch>();
	static bool mouse;
	public static bool GetKey(KeyCode key) { return held.Contains(key); }
	public static bool GetKeyDown(KeyCode key) { return fresh.Contains(key); }
	/// <summary>
	/// Only button 0 can read as pressed, and it follows the host's single touch; Unity reports
	/// each mouse button.
	/// </summary>
	public static bool GetMouseButton(int button) { return button == 0 && mouse; }
	public static Vector3 mousePosition { get; private set; }
	public static int touchCount { get { return touches.Count; } }
	public static Touch GetTouch(int index) { return touches[index]; }

	public static void SetKey(KeyCode key, bool down) {
		if (down && held.Add(key)) fresh.Add(key);
		if (!down) { held.Remove(key); fresh.Remove(key); }
	}
	public static void SetTouch(Vector2 position, bool down) {
		touches.Clear();
		if (down) touches.Add(new Touch { position = position });
		mouse = down;
		mousePosition = position;
	}
	internal static void EndFrame() { fresh.Clear(); }
	internal static void Reset() { held.Clear(); fresh.Clear(); touches.Clear(); mouse = false; }
}

public static class Screen {
	/// <summary>
	/// Unity's Screen.width and Screen.height are read-only and give the real display size; here
	/// they are settable and start at 640 by 960.
	/// </summary>
	public static int width { get; set; } = 640;
	public static int height { get; set; } = 960;
}

public enum RuntimePlatform { WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, LinuxPlayer = 13 }

public class AsyncOperation {
	internal string scene;
	public bool isDone { get; internal set; }
	public float progress { get; internal set; }
}

public static class Application {
	static List<AsyncOperation> loads = new List<AsyncOperation>();
	public static void LoadLevel(string name) { Engine.pendingScene = name; }
	internal static void Reset() { loads.Clear(); }
	/// <summary>Progress moves a step each frame; the scene loads at the end of the frame it completes.</summary>
	public static AsyncOperation LoadLevelAsync(string levelName) {
		AsyncOperation op = new AsyncOperation { scene = levelName };
		loads.Add(op);
		Engine.Frame += AdvanceLoads;
		return op;
	}
	static void AdvanceLoads() {
		foreach (AsyncOperation op in loads.ToArray()) {
			op.progress = Math.Min(1f, op.progress + 0.25f);
			if (op.progress >= 1f) { op.isDone = true; loads.Remove(op); LoadLevel(op.scene); }
		}
		if (loads.Count == 0) Engine.Frame -= AdvanceLoads;
	}
	static string dataPath = "save";
	/// <summary>The folder the host sets; it exists once asked for, as on a device.</summary>
	public static string persistentDataPath {
		get { Directory.CreateDirectory(dataPath); return dataPath; }
		// Unity's persistentDataPath has no setter; this stub lets the host pick the folder.
		set { dataPath = value; }
	}
	public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	public static bool isPlaying { get { return true; } }
	public static int targetFrameRate { get; set; }
	public static void Quit() { PlayerPrefs.Save(); Engine.quit = true; Console.WriteLine("[app] quit"); }
}

/// <summary>Kept in a file under Application.persistentDataPath, read on first use.</summary>
public static class PlayerPrefs {
	static Dictionary<string, int> values;
	static string loadedFrom;
	static string File { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }
	static Dictionary<string, int> Values {
		get {
			if (values == null || loadedFrom != File) {
				values = new Dictionary<string, int>();
				loadedFrom = File;
				if (System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File)) {
						int tab = line.LastIndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
					}
			}
			return values;
		}
	}
	public static void SetInt(string key, int value) { Values[key] = value; }
	public static int GetInt(string key, int defaultValue) {
		int v;
		return Values.TryGetValue(key, out v) ? v : defaultValue;
	}
	public static void Save() {
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, int> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
		System.IO.File.WriteAllLines(File, lines);
	}
	public static void DeleteAll() { Values.Clear(); Save(); }
	/// <summary>A new run reads the file again.</summary>
	internal static void Reset() { values = null; }
}

public static class Random {
	static System.Random rng = new System.Random();
	public static void InitState(int seed) { rng = new System.Random(seed); }
	/// <summary>
	/// NextDouble stays below 1, so results fall in [min, max) apart from float rounding, whereas
	/// Unity's float Range can return max.
	/// </summary>
	public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
}

public static class Debug {
	public static void Log(object message) { Console.WriteLine(message); }
	public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
	public static void LogError(object message) { Console.WriteLine("error: " + message); }
}
}
