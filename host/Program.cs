using System;
using System.IO;

namespace Host {

/// <summary>The start: builds the first scene, then reads one command a line from standard input.</summary>
public static class Program {
	public static int Main(string[] args) {
		string first = args.Length > 0 ? args[0] : "Menu";
		// A Game scene started first runs the mode and level given after it (Survival by default).
		if (args.Length > 1) Scenes.mode = (Mode)Enum.Parse(typeof(Mode), args[1]);
		if (args.Length > 2) Scenes.level = int.Parse(args[2]);
		Runner.Start(first, Path.Combine(Directory.GetCurrentDirectory(), "save"));
		string line;
		while (!UnityEngine.Engine.quit && (line = Console.ReadLine()) != null) {
			if (!Runner.Execute(line)) break;
		}
		UnityEngine.PlayerPrefs.Save();
		return 0;
	}
}
}
