/*
 * Exercises the helpers every scene shares: SoundManager sound and vibration, and SaveManager
 * cloud merging and file storage. It also covers label translation, frame animations, screen
 * layout, and the background and parallax movers. Most tests build bare GameObjects and step
 * Runner frames, while a few start a scene; saves are seeded with Saved and reread after Restart.
 */
using System.Collections.Generic;
using BrireTix.Thinkscroller;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The parts every scene leans on: sound, saves, translation, animations, layout and backgrounds.</summary>
public class SupportTests : GameTest {
	/// <summary>
	/// Counts OnSoundDone, which play3DSound sends by name to the given object when its plays
	/// finish.
	/// </summary>
	class Receiver : MonoBehaviour {
		public int calls;
		void OnSoundDone() { calls++; }
	}

	[Fact]
	public void MusicCrossfadesEffectsAnd3DSoundsPlayAndReturnToThePool() {
		Start("Menu");
		Wait(0.1f);
		SoundManager sound = SoundManager.Instance;
		AudioSource menuMusic = sound.listAudio[0];
		// After a 1 s crossfade plus margin, the old source has stopped and listAudio[0] holds the
		// in-game clip at full volume.
		sound.playFade2Music(SoundType.Music_InGame, 1f);
		Wait(1.2f);
		Assert.False(menuMusic.isPlaying);
		Assert.Equal("Music_InGame", sound.listAudio[0].clip.name);
		Assert.True(sound.listAudio[0].isPlaying);
		Assert.Equal(1f, sound.listAudio[0].volume);
		sound.stopMusic(1f);
		Wait(0.3f);
		sound.playMusic(SoundType.Music_Menu, 0.5f);
		Wait(1.2f);
		Assert.True(sound.listAudio[0].isPlaying);
		Assert.Equal(1f, sound.listAudio[0].volume);

		sound.playSound(SoundType.Coin);
		Assert.Equal("Coin", sound.effect.clip.name);
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		// Asked for two plays: at 0.7 s both are logged but no callback yet. By 1.2 s the callback
		// has fired once, and the object is disabled and off list3DAudio.
		Audio3DSound heart = sound.play3DSound(SoundType.Heart, 2, Vector3.zero, receiver.gameObject, "OnSoundDone");
		Assert.Equal("Audio3D", heart.name);
		Wait(0.7f);
		Assert.Equal(0, receiver.calls);
		Assert.Equal(2, heart.GetComponent<AudioSource>().played.Count);
		Wait(0.5f);
		Assert.Equal(1, receiver.calls);
		Assert.False(heart.gameObject.activeSelf);
		Assert.DoesNotContain(heart, sound.list3DAudio);
	}

	[Fact]
	public void NothingPlaysWhileSoundOrMusicIsOffAndVibrationOnlyWhenOn() {
		// With all three flags saved as 0, nothing plays: effects keep no clip, play3DSound
		// returns null and the fade never starts the second channel.
		Saved(("sound", 0), ("music", 0), ("vibration", 0));
		Start("Menu");
		Wait(0.1f);
		SoundManager sound = SoundManager.Instance;
		Assert.False(sound.listAudio[0].isPlaying);
		sound.playSound(SoundType.Coin);
		Assert.Null(sound.effect.clip);
		Assert.Null(sound.play3DSound(SoundType.Heart));
		sound.playFade2Music(SoundType.Music_InGame, 1f);
		Assert.False(sound.listAudio[1].isPlaying);
		// vibrate reads the save flag on every call, so setting it true takes effect at once.
		int before = Handheld.vibrations;
		sound.vibrate();
		Assert.Equal(before, Handheld.vibrations);
		SaveManager.Instance.vibration = true;
		sound.vibrate();
		Assert.Equal(before + 1, Handheld.vibrations);
	}

	/// <summary>
	/// Builds a 22-byte cloud blob: byte 0 set to 1, byte 1 the level, byte 3 the shield flag, byte
	/// 13 the heart upgrade, and bytes 14 to 17 the gold from BitConverter. The byte casts keep
	/// only the low 8 bits.
	/// </summary>
	static byte[] Blob(int levelUnlock, bool shield, int upgradeHeart, int totalGold) {
		byte[] b = new byte[22];
		b[0] = 1;
		b[1] = (byte)levelUnlock;
		b[3] = (byte)(shield ? 1 : 0);
		b[13] = (byte)upgradeHeart;
		System.BitConverter.GetBytes(totalGold).CopyTo(b, 14);
		return b;
	}

	[Fact]
	public void ACloudBlobThatIsAheadWinsAndIsNotSentBack() {
		Saved(("levelUnlock", 3), ("totalGold", 100));
		Start("Menu");
		Wait(0.1f);
		// The blob is ahead (level 9 against 3, gold 5000 against 100), so it replaces the local
		// values and sets noFirstGame without uploading anything back.
		PluginScript.Instance.DeliverCloudData(Blob(9, true, 2, 5000));
		Wait(0.1f);
		SaveManager save = SaveManager.Instance;
		Assert.Equal(9, save.levelUnlock);
		Assert.True(save.bonusShield);
		Assert.Equal(2, save.upgradeHeart);
		Assert.Equal(5000, save.totalGold);
		Assert.True(save.noFirstGame);
		Assert.DoesNotContain("saveDataForCloud", output.ToString());
		Restart("Menu");
		Assert.Equal(9, SaveManager.Instance.levelUnlock);
	}

	[Fact]
	public void ALocalSaveAheadOfTheCloudKeepsItsValuesAndUploadsAfterAChange() {
		Saved(("noFirstGame", 1), ("levelUnlock", 12), ("totalGold", 7000));
		Start("Menu");
		Wait(0.1f);
		// Here the local save is ahead (12 and 7000 against 4 and 50), so it keeps its values and
		// uploads its own bytes once.
		PluginScript.Instance.DeliverCloudData(Blob(4, false, 0, 50));
		Wait(0.1f);
		SaveManager save = SaveManager.Instance;
		Assert.Equal(12, save.levelUnlock);
		Assert.Equal(7000, save.totalGold);
		Assert.Equal(1, Count("[plugin] saveDataForCloud 01-0C-00-00-00-00-00-00-00-00-00-00-00-00-58-1B-00-00-00-00-00-00"));
		save.upgradeHeart = 1;
		Wait(0.1f);
		// The second upload differs from the first only at index 13, the heart upgrade's place in
		// Blob.
		Assert.Equal(1, Count("[plugin] saveDataForCloud 01-0C-00-00-00-00-00-00-00-00-00-00-00-01-58-1B-00-00-00-00-00-00"));
		save.levelUnlock = 20;
		Assert.Contains("[plugin] submitAchievementIncrement 1 100", output.ToString());
	}

	[Fact]
	public void BytesAndShortsAreSavedToFilesAndReadBack() {
		Start("Loading");
		SaveManager save = SaveManager.Instance;
		save.saveBytes(new byte[] { 1, 2, 3 }, "bytes.bin");
		// Given only a name, loadBytes returns the whole file; given a buffer, it fills just that
		// many leading bytes.
		Assert.Equal(new byte[] { 1, 2, 3 }, save.loadBytes("bytes.bin"));
		byte[] front = new byte[2];
		save.loadBytes(front, "bytes.bin");
		Assert.Equal(new byte[] { 1, 2 }, front);
		save.saveShorts(new short[] { -2, 300 }, "shorts.bin");
		short[] shorts = new short[2];
		save.loadShorts(shorts, "shorts.bin");
		Assert.Equal(new short[] { -2, 300 }, shorts);
		// Two shorts make a 4-byte file and read back with their sign intact.
		Assert.Equal(4, new System.IO.FileInfo(System.IO.Path.Combine(saveDir, "shorts.bin")).Length);
	}

	[Fact]
	public void ALabelsKeyIsReplacedByItsTextInUpperCaseWhenAsked() {
		GameObject go = new GameObject("Title");
		UILabel label = go.AddComponent<UILabel>();
		label.text = "res_shop";
		go.AddComponent<UILabelTranslation>().upperCase = true;
		GameObject plain = new GameObject("Plain");
		plain.AddComponent<UILabel>().text = "res_yes";
		plain.AddComponent<UILabelTranslation>().translateMe = false;
		Runner.Wait(Runner.Frame);
		Assert.Equal("SHOP", label.text);
		Assert.Equal("res_yes", plain.GetComponent<UILabel>().text);
	}

	[Fact]
	public void TransformAnimationMovesThroughItsFramesAndTheMenuButtonsWobble() {
		UIMagmaAtlasTransformAnimation atlas = new GameObject("Atlas").AddComponent<UIMagmaAtlasTransformAnimation>();
		// At 10 fps each one-frame step lasts 0.1 s, so at 0.15 s the second position is applied;
		// by 0.35 s play has stopped.
		atlas.framesPerSecond = 10;
		UIMagmaTransformAnim swing = new UIMagmaTransformAnim { name = "Swing" };
		swing.listFrameTransform.Add(new UIMagmaFrameTransform { nbFrames = 1, position = new Vector3(0, 0, 0), scale = Vector3.one, rotation = Quaternion.identity });
		swing.listFrameTransform.Add(new UIMagmaFrameTransform { nbFrames = 1, position = new Vector3(50, 10, 0), scale = Vector3.one, rotation = Quaternion.identity });
		atlas.listAnim.Add(swing);
		UIMagmaTransformAnimation anim = new GameObject("Eye").AddComponent<UIMagmaTransformAnimation>();
		anim.atlasAnim = atlas;
		anim.changePosition = true;
		Assert.NotEqual(-1, anim.play("Swing"));
		Runner.Wait(0.15f);
		Assert.Equal(new Vector3(50, 10, 0), anim.transform.localPosition);
		Runner.Wait(0.2f);
		Assert.False(anim.isPlaying);
		// Resuming a finished animation must log no exception.
		anim.resume();
		Runner.Wait(0.3f);
		Assert.DoesNotContain("Exception", output.ToString());

		Start("Menu");
		Wait(2f);
		Transform fox = Find("FoxMenu").transform;
		float foxX = fox.localPosition.x;
		MenuMoveBtn move = Find("MenuHome").GetComponentInChildren<MenuMoveBtn>();
		Wait(6f);
		Assert.True(fox.localPosition.x > foxX + 100f);
		Assert.True(move.listRotButtons[0].to.z >= 60f || move.listRotButtons[0].from.z >= 60f);
	}

	[Fact]
	public void LayoutHelpersPlaceAndScaleAgainstTheScreen() {
		UIRoot root = new GameObject("Root").AddComponent<UIRoot>();
		// With root height 1800, the top-left anchor lands at y 900, half of it, and x -600.
		root.manualHeight = root.maximumHeight = 1800;
		UIPanel panel = new GameObject("Panel").AddComponent<UIPanel>();
		panel.transform.parent = root.transform;
		GameObject corner = new GameObject("Corner");
		corner.transform.parent = panel.transform;
		UIAnchor2 anchor = corner.AddComponent<UIAnchor2>();
		anchor.panelContainer = panel;
		anchor.sideHorizontal = UIAnchor2.SideHorizontal.Left;
		anchor.sideVertical = UIAnchor2.SideVertical.Top;
		RatioSquare square = new GameObject("Square").AddComponent<RatioSquare>();
		FixRatio fix = new GameObject("Fix").AddComponent<FixRatio>();
		fix.transform.localScale = Vector3.one * 3f;
		Runner.Wait(Runner.Frame);
		Assert.Equal(-600f, corner.transform.localPosition.x, 1);
		Assert.Equal(900f, corner.transform.localPosition.y, 1);
		Assert.Equal(Vector3.one, square.transform.localScale);
		Assert.Equal(Vector3.one, fix.transform.localScale);
		// Halving the width halves the RatioSquare scale; finally restores 640 even if the assert
		// fails.
		UnityEngine.Screen.width = 320;
		try {
			Runner.Wait(Runner.Frame);
			Assert.Equal(0.5f, square.transform.localScale.x);
		} finally { UnityEngine.Screen.width = 640; }

		GameObject camGo = new GameObject("Main");
		camGo.tag = "MainCamera";
		camGo.AddComponent<Camera>();
		UIViewport viewport = new GameObject("Viewport").AddComponent<Camera>().gameObject.AddComponent<UIViewport>();
		viewport.topLeft = new GameObject("TL").transform;
		viewport.bottomRight = new GameObject("BR").transform;
		viewport.topLeft.position = new Vector3(-1f / 3f, 1f, 0);
		viewport.bottomRight.position = new Vector3(1f / 3f, 0f, 0);
		Runner.Wait(Runner.Frame);
		Rect rect = viewport.GetComponent<Camera>().rect;
		Assert.Equal(0.5f, rect.y, 2);
		Assert.Equal(0.5f, rect.height, 2);
		Assert.Equal(0.5f, viewport.GetComponent<Camera>().orthographicSize, 2);
		Assert.Equal(UISprite.Type.Tiled, new GameObject("Tiles").AddComponent<UITiledSprite>().type);
	}

	[Fact]
	public void TheWorldsBackgroundsComposeAndScrollUnderARun() {
		Host.Scenes.mode = Mode.Survival;
		Start("Game");
		Wait(1f);
		BGManager world = GameManager.Instance.bgManager;
		BGComposer hills = world.listBGComposer[0];
		BGComposerTown town = world.listBGComposerTown[0];
		Assert.NotEmpty(hills.listBG);
		Assert.NotEmpty(town.listBG);
		Assert.Equal(0.8f, town.listBG[0].GetComponentInChildren<UITexture>().alpha, 3);
		float farX = world.listBG[0].listBG[0].transform.localPosition.x;
		GameObject firstHill = hills.listBG[0];
		float hillX = firstHill.transform.localPosition.x;
		// After town scale drops to 0.5, each half-size piece leaves at least 74 units to the
		// next, and more than one must appear.
		town.scale = 0.5f;
		Wait(3f);
		Assert.True(world.listBG[0].listBG[0].transform.localPosition.x < farX);
		// The first hill may already have scrolled off and been disabled, so either state passes.
		Assert.True(!firstHill.activeSelf || firstHill.transform.localPosition.x < hillX);
		Wait(10f);
		int halved = 0;
		for (int i = 1; i < town.listBG.Count; i++) {
			if (town.listBG[i - 1].transform.localScale.x != 0.5f) continue;
			halved++;
			Assert.True(town.listBG[i].transform.localPosition.x - town.listBG[i - 1].transform.localPosition.x >= 74f);
		}
		Assert.True(halved > 1);
	}

	[Fact]
	public void ParallaxHelpersMoveRotateAndResetTheirLayers() {
		Parallax parallax = new GameObject("Parallax").AddComponent<Parallax>();
		ScrollLayer planet = new GameObject("Planet").AddComponent<ScrollLayer>();
		planet.gameObject.AddComponent<PlanetMovement>().rotationSpeed = 10f;
		GameObject ship = new GameObject("Ship");
		ship.AddComponent<ScrollWithTransform>();
		ResetPosition reset = planet.gameObject.AddComponent<ResetPosition>();
		reset.resetValue = 100f;
		Turn4Always turn = new GameObject("Wheel").AddComponent<Turn4Always>();
		turn.speed = 90f;
		CloudMovement cloud = new GameObject("Cloud").AddComponent<CloudMovement>();
		cloud.scale = 1f;
		VerticalMovement bob = new GameObject("Bob").AddComponent<VerticalMovement>();
		Runner.Wait(Runner.Frame);
		ship.transform.position = new Vector3(-150f, 0f, 0f);
		Runner.Wait(1f);
		Assert.Equal(-50f, planet.transform.localPosition.x, 1);
		Assert.NotEqual(0f, planet.transform.localRotation.eulerAngles.y);
		Assert.InRange(turn.transform.localRotation.eulerAngles.z, 85f, 95f);
		Assert.NotEqual(0f, cloud.transform.position.y);
		Assert.NotEqual(0f, bob.transform.localPosition.y);

		// A -30 per second tutorial scroll moves the planet about 30 further left and sets the
		// frame rate to 60.
		new GameObject("Tutorial").AddComponent<ConstantScrollTutorial>().scrollVector = new Vector2(-30f, 0f);
		Runner.Wait(1f);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.InRange(planet.transform.localPosition.x, -82f, -78f);

		// With a ScrollSpeedSlider present, the base speed set to 25 reads back 10 one frame
		// later.
		ScrollSpeedSlider slider = new GameObject("Slider").AddComponent<ScrollSpeedSlider>();
		parallax.SetBaseSpeed(25f);
		Runner.Wait(Runner.Frame);
		Assert.Equal(10f, parallax.GetBaseSpeed());
	}

	[Fact]
	public void MeshesTownsAndParticlesAreSetUpByTheirHelpers() {
		GameObject a = new GameObject("A"), b = new GameObject("B");
		// Equal arguments share one mesh: 4 vertices, 6 indices, two triangles.
		Plane2.SetMesh(a, 0, 0, "quad");
		Plane2.SetMesh(b, 0, 0, "quad");
		Mesh mesh = a.GetComponent<MeshFilter>().sharedMesh;
		Assert.Same(mesh, b.GetComponent<MeshFilter>().sharedMesh);
		Assert.Equal(4, mesh.vertices.Length);
		Assert.Equal(6, mesh.triangles.Length);

		GameObject towns = new GameObject("Towns");
		// The holder stays inactive until all three towns are set, so activation sees them; town1
		// then holds an rdm that is not town3's.
		towns.SetActive(false);
		Test test = towns.AddComponent<Test>();
		test.town1 = towns.AddComponent<BGComposerTown>();
		test.town2 = towns.AddComponent<BGComposerTown>();
		test.town3 = towns.AddComponent<BGComposerTown>();
		towns.SetActive(true);
		Assert.NotNull(test.town1.rdm);
		Assert.NotSame(test.town1.rdm, test.town3.rdm);

		GameObject fx = new GameObject("Sparks");
		ParticleSystem ps = fx.AddComponent<ParticleSystem>();
		fx.AddComponent<CFX_ShurikenThreadFix>();
		Assert.False(ps.enableEmission);
		// Emission starts off and is back on, with the system playing, two frames later.
		Runner.Wait(Runner.Frame * 2);
		Assert.True(ps.enableEmission);
		Assert.True(ps.isPlaying);
	}
}
