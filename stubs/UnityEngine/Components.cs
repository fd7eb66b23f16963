// Stand-in for the game engine's components and small services (UnityEngine): camera, audio that
// only records what it plays, animation, particles, meshes, GUI layout, and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Camera : Behaviour {
	public bool orthographic { get; set; } = true;
	public float orthographicSize { get; set; } = 1f;
	public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
	public Rect pixelRect {
		get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
	}
	/// <summary>The first enabled camera of an active object tagged MainCamera.</summary>
	public static Camera main {
		get {
			foreach (GameObject go in Engine.Objects())
				if (go.tag == "MainCamera" && go.activeInHierarchy) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
			return null;
		}
	}
	// Orthographic: the pixel rect's height spans 2 * orthographicSize world units around the camera.
	float UnitsPerPixel { get { return 2f * orthographicSize / pixelRect.height; } }
	/// <summary>
	/// Always uses the orthographic mapping, even when orthographic is false; Unity projects with
	/// perspective in that case.
	/// </summary>
	public Vector3 ScreenToWorldPoint(Vector3 p) {
		Rect r = pixelRect;
		Vector3 local = new Vector3((p.x - r.x - r.width / 2f) * UnitsPerPixel, (p.y - r.y - r.height / 2f) * UnitsPerPixel, p.z);
		return transform.position + transform.rotation * local;
	}
	public Vector3 WorldToScreenPoint(Vector3 p) {
		Rect r = pixelRect;
		Vector3 local = transform.rotation.inverse * (p - transform.position);
		return new Vector3(local.x / UnitsPerPixel + r.x + r.width / 2f, local.y / UnitsPerPixel + r.y + r.height / 2f, local.z);
	}
}

/// <summary>A silent clip: only its length in seconds, as scene data.</summary>
public class AudioClip : Object {
	public float length { get; set; } = 1f;
}

/// <summary>Plays nothing aloud: it records what it was asked to play, and a clip plays for its length in real time.</summary>
public class AudioSource : Behaviour {
	bool playing;
	float started;
	public AudioClip clip { get; set; }
	public float volume { get; set; } = 1f;
	public bool loop { get; set; }
	public float spatialBlend { get; set; } = 1f;
	public bool isPlaying { get { return playing && clip != null && (loop || Time.realtimeSinceStartup - started < clip.length); } }
	public readonly List<AudioClip> played = new List<AudioClip>();
	public void Play() {
		playing = clip != null;
		started = Time.realtimeSinceStartup;
		if (clip != null) played.Add(clip);
	}
	public void Stop() { playing = false; }
	public void Pause() { playing = false; }
}

public class Animation : Behaviour {
	public bool isPlaying { get; set; }
}

public class ParticleSystem : Component {
	public bool enableEmission { get; set; } = true;
	public bool isPlaying { get; private set; }
	public void Play(bool withChildren) {
		isPlaying = true;
		if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true;
	}
}

public class GUISkin : Object { }

public class MeshFilter : Component {
	public Mesh sharedMesh { get; set; }
}

public sealed class Mesh : Object {
	internal static readonly List<Mesh> all = new List<Mesh>();
	public Mesh() { all.Add(this); }
	public Vector3[] vertices { get; set; }
	public int[] triangles { get; set; }
	public Vector2[] uv { get; set; }
	public Vector3[] normals { get; set; }
	public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; }
}

public sealed class GUILayoutOption { }
/// <summary>No window draws here: a slider returns its value, kept within its range.</summary>
public sealed class GUILayout {
	public static void BeginArea(Rect screenRect) { }
	public static void EndArea() { }
	public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
		return Mathf.Clamp(value, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
	}
	/// <summary>
	/// The width is ignored, since no layout happens here.
	/// </summary>
	public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
}
public class GUI {
	public static GUISkin skin { get; set; }
}

public sealed class Handheld {
	public static int vibrations;
	/// <summary>
	/// Only counts and prints the call, unlike Unity, which vibrates the device.
	/// </summary>
	public static void Vibrate() { vibrations++; Console.WriteLine("[device] vibrate"); }
}
/// <summary>
/// Fixed at 30 here; Unity reports the device's own shader level.
/// </summary>
public sealed class SystemInfo { public static int graphicsShaderLevel { get { return 30; } } }
public sealed class Resources {
	/// <summary>
	/// Finished at once with progress 1, unlike Unity, where the unload runs over later frames.
	/// </summary>
	public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
}
public sealed class RenderSettings { public static Color ambientLight { get; set; } }

public enum SystemLanguage { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute { }
[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
