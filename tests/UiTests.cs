/*
 * Checks two UI movers: sprite animations step through their frames and call back at the end, and
 * constant scrolling moves each layer by the scroll vector times its factor and the base speed.
 */
using BrireTix.Thinkscroller;
using UnityEngine;
using Xunit;

public class UiTests : GameTest {
	/// <summary>
	/// Keeps the object passed to OnDone so the test can see who finished.
	/// </summary>
	class Receiver : MonoBehaviour {
		public GameObject finished;
		void OnDone(GameObject go) { finished = go; }
	}

	[Fact]
	public void SpriteAnimationPlaysItsFramesAndSendsItsCallbackAtTheEnd() {
		UIMagmaAtlasAnimation atlas = new GameObject("Atlas").AddComponent<UIMagmaAtlasAnimation>();
		atlas.framesPerSecond = 10;
		UIMagmaAnim run = new UIMagmaAnim { name = "Run" };
		run.listFrameSprite.Add(new UIMagmaFrameSprite { sprite = "Run1", nbFrames = 1 });
		run.listFrameSprite.Add(new UIMagmaFrameSprite { sprite = "Run2", nbFrames = 2 });
		atlas.listAnim.Add(run);
		GameObject fox = new GameObject("Fox");
		UISprite sprite = fox.AddComponent<UISprite>();
		UIMagmaSpriteAnimation anim = fox.AddComponent<UIMagmaSpriteAnimation>();
		anim.atlasAnim = atlas;
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();

		Assert.Equal(-1, anim.play("Fly"));
		// The frame counts 1 and 2 total 3; at 10 fps, 0.2 s shows Run2, and by 0.4 s play has
		// ended and OnDone received the fox.
		Assert.Equal(3, anim.play("Run", 1, receiver.gameObject, "OnDone"));
		Assert.Equal("Run1", sprite.spriteName);
		Host.Runner.Wait(0.2f);
		Assert.Equal("Run2", sprite.spriteName);
		Assert.Null(receiver.finished);
		Host.Runner.Wait(0.2f);
		Assert.False(anim.isPlaying);
		Assert.Same(fox, receiver.finished);
	}

	[Fact]
	public void ConstantScrollMovesEveryScrollLayerByItsFactorAndTheBaseSpeed() {
		Parallax parallax = new GameObject("Parallax").AddComponent<Parallax>();
		parallax.SetBaseSpeed(2f);
		ScrollLayer layer = new GameObject("Layer").AddComponent<ScrollLayer>();
		layer.factor = new Vector2(0.5f, 0f);
		// A scroll of 30 times factor 0.5 times base speed 2 gives about 30 per second on x; the y
		// factor of 0 keeps y at 0.
		new GameObject("Scroll").AddComponent<ConstantScroll>().scrollVector = new Vector2(30f, 10f);
		Host.Runner.Wait(1f);
		Assert.InRange(layer.transform.localPosition.x, 29f, 31f);
		Assert.Equal(0f, layer.transform.localPosition.y);
	}
}
