using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Host {

/// <summary>What a scene's button sends when a touch reaches it: its screen and method, as the scene's wiring holds them.</summary>
public class ButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;
}

/// <summary>
/// Does the engine's part for the game: registers the scene builders, runs frames at 30 a second of
/// simulated time and carries out the typed commands. Tests drive the game through it too.
/// </summary>
public static class Runner {
	public const float Frame = 1f / 30f;

	/// <summary>Forgets any earlier state, keeps saves under dataPath and loads the first scene.</summary>
	public static void Start(string scene, string dataPath) {
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	public static void Wait(float seconds) {
		int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
		for (int i = 0; i < frames && !Engine.quit; i++) Engine.Step(Frame);
	}

	/// <summary>
	/// Sends the method to the object, as its button would: a method that a button sends goes
	/// through only while a touch could reach one such button (active, with its collider on).
	/// </summary>
	public static bool Send(string objectName, string method) {
		GameObject go = Engine.Find(objectName);
		if (go == null) { Console.WriteLine("no object named " + objectName); return false; }
		GameObject shut = null;
		foreach (GameObject o in Engine.Objects()) {
			ButtonMessage button = o.GetComponent<ButtonMessage>();
			if (button == null || button.target != go || button.functionName != method) continue;
			Collider touch = o.GetComponent<Collider>();
			if (o.activeInHierarchy && touch != null && touch.enabled) { shut = null; break; }
			if (shut == null) shut = o;
		}
		if (shut != null) { Console.WriteLine(shut.name + " does not respond"); return true; }
		go.SendMessage(method, SendMessageOptions.RequireReceiver);
		return true;
	}

	public static void Key(KeyCode key, float seconds) {
		Input.SetKey(key, true);
		Wait(seconds);
		Input.SetKey(key, false);
	}

	public static void Touch(float x, float y, float seconds) {
		Input.SetTouch(new Vector2(x, y), true);
		Wait(seconds);
		Input.SetTouch(Vector2.zero, false);
	}

	/// <summary>Each active label's text and each active, enabled sprite's name, by object path.</summary>
	public static List<string> Show() {
		List<string> lines = new List<string>();
		foreach (GameObject go in Engine.Objects()) {
			if (!go.activeInHierarchy) continue;
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled) lines.Add(Path(go) + ": \"" + label.text + "\"");
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled) lines.Add(Path(go) + ": [" + sprite.spriteName + "]");
		}
		return lines;
	}
	static string Path(GameObject go) {
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Carries out one typed command; false once the host should stop.</summary>
	public static bool Execute(string line) {
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try {
			switch (w[0]) {
			case "wait": Wait(w.Length > 1 ? Number(w[1]) : 1f); return true;
			case "send":
				if (w.Length < 3) break;
				Send(w[1], w[2]);
				return true;
			case "key":
				KeyCode key;
				if (w.Length < 2 || !Enum.TryParse(w[1], out key)) { Console.WriteLine("unknown key: " + (w.Length > 1 ? w[1] : "")); return true; }
				Key(key, w.Length > 2 ? Number(w[2]) : Frame);
				return true;
			case "touch":
				if (w.Length < 3) break;
				Touch(Number(w[1]), Number(w[2]), w.Length > 3 ? Number(w[3]) : Frame);
				return true;
			case "show":
				foreach (string s in Show()) Console.WriteLine(s);
				return true;
			case "quit": return false;
			}
		} catch (FormatException) { }
		Console.WriteLine("unknown command: " + line.Trim());
		return true;
	}
}
}
