/*
 * Builds each scene's objects in code and registers one builder per scene name with Engine, which
 * runs the builder when that scene loads. Every builder first calls Managers, and most then call
 * UI, before adding their own screen objects under the returned camera transform. Wire fills a
 * screen's unset public fields by reflection, making one child per field. It adds the fields'
 * tweens in a second pass so each tween can sit on the button it pairs with. Sends hooks a
 * clickable child to the screen's On method, and Prefab takes an object out of the frame loop.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host {

/// <summary>
/// The scenes' builders: each makes the objects its scene holds, with the wiring and data the
/// scripts read, and blank art (empty sprite names, silent clips). Scene files are not written here.
/// </summary>
public static partial class Scenes {
	public static void Register() {
		Engine.RegisterScene("Loading", Loading);
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("Intro", Intro);
		Engine.RegisterScene("Conclu", Conclu);
		Engine.RegisterScene("Game", Game);
	}

	/// <summary>
	/// After parenting, the local transform is reset, so each child starts at its parent's origin
	/// with no rotation and unit scale.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}
	static T Child<T>(Transform parent, string name) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}
	/// <summary>
	/// The object is marked as a prefab before the component goes on, so that component is never
	/// woken and the object stays out of the frame loop.
	/// </summary>
	static T Prefab<T>(string name) where T : Component {
		GameObject go = Obj(name);
		Engine.Prefab(go);
		return go.AddComponent<T>();
	}
	static UISprite Sprite(Transform parent, string name, string spriteName = "") {
		UISprite s = Child<UISprite>(parent, name);
		s.spriteName = spriteName;
		return s;
	}
	static UILabel Label(Transform parent, string name, string text = "") {
		UILabel l = Child<UILabel>(parent, name);
		l.text = text;
		return l;
	}
	/// <summary>
	/// Each tween starts disabled, so nothing moves until it is played. The from values make a
	/// scale-up from nothing, a fade-in from transparent, or a drop from 1000 units above.
	/// </summary>
	static T Tween<T>(GameObject go, GameObject receiver, string callback, float duration = 0.2f) where T : UITweener {
		T t = go.AddComponent<T>();
		t.enabled = false;
		t.duration = duration;
		t.eventReceiver = receiver;
		t.callWhenFinished = callback;
		if (t is TweenScale) ((TweenScale)(object)t).from = Vector3.zero;
		if (t is TweenAlpha) ((TweenAlpha)(object)t).from = 0f;
		if (t is TweenPosition) ((TweenPosition)(object)t).from = new Vector3(0f, 1000f, 0f);
		return t;
	}

	/// <summary>
	/// Fills a screen's unset widget, button, object and tween fields with children named after the
	/// fields. A tween goes on the button of the same suffix (tweenPlay on btnPlay) when there is one;
	/// it calls back the screen with callbacks[field], or with the default callback.
	/// </summary>
	static void Wire(MonoBehaviour screen, string defaultCallback, params string[] callbacks) {
		Dictionary<string, string> named = new Dictionary<string, string>();
		// Each entry has the form "field=Method": "tweenPlay=OnPlayDone" sets named["tweenPlay"]
		// to "OnPlayDone". An entry with no '=' makes kv[1] throw.
		foreach (string c in callbacks) { string[] kv = c.Split('='); named[kv[0]] = kv[1]; }
		List<FieldInfo> tweens = new List<FieldInfo>();
		Transform t = screen.transform;
		foreach (FieldInfo f in screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			// A field that already holds a Unity object is left as it is, so a builder can set
			// some fields before calling Wire.
			if (f.GetValue(screen) as UnityEngine.Object != null) continue;
			Type ft = f.FieldType;
			// Tweens are set aside until every other field is filled, because they look up their
			// paired button's component.
			if (typeof(UITweener).IsAssignableFrom(ft)) { tweens.Add(f); continue; }
			// For btnPlay the button shows sprite "btnPlay" and, when disabled, "btnPlay_Off". The
			// box collider lets it receive clicks.
			if (ft == typeof(UIImageButton)) {
				UIImageButton b = Child<UIImageButton>(t, f.Name);
				b.target = b.gameObject.AddComponent<UISprite>();
				b.normalSprite = f.Name;
				b.disabledSprite = f.Name + "_Off";
				b.gameObject.AddComponent<BoxCollider>();
				f.SetValue(screen, b);
				Sends(b.gameObject, screen, f.Name);
			} else if (ft == typeof(GameObject)) {
				GameObject go = Obj(f.Name, t);
				go.AddComponent<BoxCollider>();
				f.SetValue(screen, go);
				Sends(go, screen, f.Name);
			} else if (typeof(UISprite).IsAssignableFrom(ft)) {
				UISprite s = Sprite(t, f.Name);
				s.gameObject.AddComponent<BoxCollider>();
				f.SetValue(screen, s);
				Sends(s.gameObject, screen, f.Name);
			} else if (ft == typeof(UIDraggablePanel)) {
				UIDraggablePanel p = Child<UIDraggablePanel>(t, f.Name);
				p.gameObject.AddComponent<UIPanel>();
				f.SetValue(screen, p);
			} else if (ft == typeof(UILabel) || ft == typeof(UITexture) || ft == typeof(UIGrid) || ft == typeof(UIPanel)) {
				// These types get a bare component of the field's exact type and no click
				// handling.
				f.SetValue(screen, Obj(f.Name, t).AddComponent(ft));
			}
		}
		foreach (FieldInfo f in tweens) {
			// The pairing is tried in order: for tweenPlay this is btnPlay, then boxPlay, then
			// play.
			string suffix = f.Name.Substring("tween".Length);
			FieldInfo paired = screen.GetType().GetField("btn" + suffix) ?? screen.GetType().GetField("box" + suffix)
				?? screen.GetType().GetField(char.ToLower(suffix[0]) + suffix.Substring(1));
			Component host = paired == null ? null : paired.GetValue(screen) as Component;
			// When no paired field holds a component, the tween gets its own child named after the
			// tween field.
			GameObject go = host != null ? host.gameObject : Obj(f.Name, t);
			string callback;
			if (!named.TryGetValue(f.Name, out callback)) callback = defaultCallback;
			// Tween is generic, and the field type is known only at run time, so it is closed over
			// that type and invoked. Every tween made here lasts 0.2 seconds.
			MethodInfo make = typeof(Scenes).GetMethod("Tween", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(f.FieldType);
			f.SetValue(screen, make.Invoke(null, new object[] { go, screen.gameObject, callback, 0.2f }));
		}
	}

	/// <summary>A button field sends the screen On and its name: btnShield OnShield, and boxX OnX when the screen has no btnX.</summary>
	static void Sends(GameObject button, MonoBehaviour screen, string field) {
		// "btn" and "box" are both three letters long, so Substring(3) strips either one.
		// boxShield sends OnShield only when there is no btnShield, so a box never repeats its
		// button's call.
		bool box = field.StartsWith("box") && screen.GetType().GetField("btn" + field.Substring(3)) == null;
		if (!field.StartsWith("btn") && !box) return;
		ButtonMessage message = button.AddComponent<ButtonMessage>();
		message.target = screen.gameObject;
		message.functionName = "On" + field.Substring(3);
	}

	/// <summary>A button wobble for a screen: one icon whose tweens call the MenuMoveBtn back.</summary>
	static MenuMoveBtn MoveBtn(Transform screen) {
		MenuMoveBtn move = Child<MenuMoveBtn>(screen, "MenuMoveBtn");
		GameObject icon = Obj("Icon", move.transform);
		// Both tweens sit on the icon and report back to the MenuMoveBtn's own object.
		move.listRotButtons.Add(Tween<TweenRotation>(icon, move.gameObject, "OnFinishRot"));
		move.listScaleButtons.Add(Tween<TweenScale>(icon, move.gameObject, "OnFinishScale"));
		return move;
	}

	/// <summary>Manager, SaveManager and SoundManager, which every scene holds; later copies destroy themselves.</summary>
	static Manager Managers() {
		Manager manager = Obj("Manager").AddComponent<Manager>();
		manager.transition = Manager.TypeTransition.ToMenu;
		TypeBonus[] bonuses = { TypeBonus.Shield, TypeBonus.BulletTime, TypeBonus.Squirrel, TypeBonus.Bridge, TypeBonus.Heart };
		float[] seconds = { 6f, 3f, 5f, 4f, 0f };
		for (int i = 0; i < bonuses.Length; i++) {
			float s = seconds[i];
			// Each bonus costs 500, 1500 and 4000 and gets four durations stepping by 2 from its
			// base. Shield gives 6, 8, 10 and 12 seconds; Heart, with base 0, gives 0, 2, 4 and 6.
			manager.listPriceUpgrade.Add(new PriceUpgrade { upgrade = bonuses[i], listPrice = new[] { 500, 1500, 4000 }, listTime = new[] { s, s + 2f, s + 4f, s + 6f } });
		}

		Obj("SaveManager").AddComponent<SaveManager>();

		GameObject sound = Obj("SoundManager");
		// Children 0 and 1 are the looping sources "Music0" and "Music1"; child 2 is the
		// non-looping "Effect".
		for (int i = 0; i < 3; i++) Child<AudioSource>(sound.transform, i < 2 ? "Music" + i : "Effect").loop = i < 2;
		SoundManager sm = sound.AddComponent<SoundManager>();
		// There is one silent clip per SoundType, named after it: 60 seconds for names starting
		// with "Music", 0.5 seconds for the rest.
		foreach (SoundType type in Enum.GetValues(typeof(SoundType))) sm.listSound.Add(new AudioClip { name = type.ToString(), length = type.ToString().StartsWith("Music") ? 60f : 0.5f });
		Audio3DSound audio = Prefab<Audio3DSound>("Audio3D");
		audio.gameObject.AddComponent<AudioSource>();
		sm.pf3DAudio = audio.gameObject;
		return manager;
	}

	/// <summary>The UI root and its camera, under which the screens sit.</summary>
	static Transform UI() {
		UIRoot root = Obj("UI Root").AddComponent<UIRoot>();
		// All three heights are set equal, so the root's clamps cannot change the value, and the
		// screen is 1200 UI units wide. A 1080×1920 screen gives floor(1920/1080×1200) = 2133;
		// 1920×1080 gives 675.
		root.manualHeight = root.minimumHeight = root.maximumHeight = Mathf.FloorToInt((float)Screen.height / Screen.width * 1200f);
		Camera cam = Child<Camera>(root.transform, "Camera");
		// The tag lets Camera.main find this camera.
		cam.gameObject.tag = "MainCamera";
		cam.gameObject.AddComponent<UICamera>();
		return cam.transform;
	}

	static void Loading() {
		Managers();
		Loading loading = Obj("Loading", UI()).AddComponent<Loading>();
		// All four progress sprites show the same sprite, "Progress".
		for (int i = 0; i < 4; i++) loading.listProgress.Add(Sprite(loading.transform, "Progress" + i, "Progress"));
	}

	static void Intro() {
		Managers();
		UI();
		// The story's own camera: TellUsStory moves its transform along the path and zooms it.
		Camera eye = Obj("TellUsStory").AddComponent<Camera>();
		TellUsStory story = eye.gameObject.AddComponent<TellUsStory>();
		story.camera = eye;
		Transform path = Obj("Path").transform;
		// The path has three segments spaced 4 units apart in x at z = -10. Segment i runs from
		// (4i, 0) to (4i+3, 1), so segment 2 runs from (8, 0) to (11, 1). Only segment 2 is a
		// Bezier, with its control point at (9.5, 3).
		for (int i = 0; i < 3; i++) {
			TellUsStory.PtStory pt = new TellUsStory.PtStory();
			pt.ptStart = Obj("Start" + i, path).transform;
			pt.ptEnd = Obj("End" + i, path).transform;
			pt.ptStart.localPosition = new Vector3(i * 4f, 0f, -10f);
			pt.ptEnd.localPosition = new Vector3(i * 4f + 3f, 1f, -10f);
			if (i == 2) {
				pt.type = TellUsStory.TypePt.Bezier;
				pt.ptControl = Obj("Control" + i, path).transform;
				pt.ptControl.localPosition = new Vector3(i * 4f + 1.5f, 3f, -10f);
			}
			story.listPts.Add(pt);
		}
	}

	static void Conclu() {
		Managers();
		Conclu conclu = Obj("Conclu", UI()).AddComponent<Conclu>();
		// This is a one-second fade from alpha 0 that calls OnEndAlpha on the Conclu object when
		// it finishes.
		conclu.tsEnd = Tween<TweenAlpha>(Sprite(conclu.transform, "End", "End").gameObject, conclu.gameObject, "OnEndAlpha", 1f);
	}
}
}
