/*
 * Draws an on-screen slider from -10 to 10 that shows the parallax base speed and writes the
 * slider's value straight back on every GUI pass.
 */
using UnityEngine;
using BrireTix.Thinkscroller;

[AddComponentMenu("Thinkscroller Example Project/Scroll Speed Slider")]
public class ScrollSpeedSlider : MonoBehaviour {
	public GUISkin skin;
	
	private void OnGUI () {
		GUI.skin = skin;
		GUILayout.BeginArea (new Rect (10, 10, 450, 100));
		Parallax.instance.SetBaseSpeed (GUILayout.HorizontalSlider (Parallax.instance.GetBaseSpeed (), -10f, 10f, GUILayout.Width(400f)));
		GUILayout.EndArea ();
	}
}
