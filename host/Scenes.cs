using UnityEngine;

namespace Host {

/// <summary>The scenes' builders: each makes the objects its scene holds, with their data, and no art.</summary>
public static partial class Scenes {
	/// <summary>The host's first scene is the menu, reached as if coming back to it.</summary>
	public static bool firstTransition;

	public static void Register() {
	}
}
}
