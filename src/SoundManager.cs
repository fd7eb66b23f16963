/*
 * Central audio player that keeps a single instance across scene loads and checks the save
 * settings before playing. Music uses two 2D sources that can crossfade, short effects use a third
 * source that can repeat a set number of times, and positional sounds are taken from the Spawner
 * pool and tracked in a list. Public calls only set clips and fade flags; FixedUpdate then moves
 * the fade volumes and counts the effect repeats on each physics step. Clips are found by casting
 * a SoundType to an index into listSound, so that list must follow the enum's order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	private static SoundManager instance = null;
	/// <summary>
	/// Index 0 is always the current music source; index 1 receives the incoming track during a
	/// crossfade and is swapped into slot 0 when it ends.
	/// </summary>
	public AudioSource[] listAudio = new AudioSource[2];
	public List<AudioClip> listSound;

	public bool noSound = false;


	public AudioSource effect;
	public GameObject pf3DAudio;

	public List<Audio3DSound> list3DAudio = new List<Audio3DSound>();

	private bool fade2Music = false;
	private bool fadeStop = false;
	private bool fadePlay = false;
	private bool fadePause = false;
	private float timeCur = 0;
	private float timeFade = 0;
	/// <summary>
	/// Plays of the effect clip still to come; 0 together with effect.loop means an endless loop.
	/// </summary>
	private int nbTimesSound = 0;


	private SoundManager() {}
	public static SoundManager Instance {
		get { return instance; }
	}
	
	void Awake() {
		if (instance != null && instance != this) {
			Destroy(this);
			Destroy(gameObject);
			return;
		} else {
			instance = this;
		}
		DontDestroyOnLoad(instance);

		// Needs at least three child AudioSources in hierarchy order: the first two become the
		// music pair and the third the effect channel. A spatialBlend of 0 makes all of them 2D.
		AudioSource[] tabAudio = GetComponentsInChildren<AudioSource>(false);
		foreach (AudioSource audio in tabAudio) {
			audio.spatialBlend = 0;
		}
		listAudio[0] = tabAudio[0];
		listAudio[1] = tabAudio[1];
		effect = tabAudio[2];
	}

	void Start () {
		Spawner.InitPrefab(pf3DAudio);
	}

	void OnLevelWasLoaded (int level) {
		Spawner.InitPrefab(pf3DAudio);
	}

	public bool isPlaying() {
		if (!SaveManager.Instance.sound || noSound){
			return false;
		}
		return effect.isPlaying;


	}
	/* **** Gestion des sons 3d **** */
	public Audio3DSound play3DSound(SoundType clip, int nb) {
		return play3DSound(clip, nb, Vector3.zero, null, null);
	}

	public Audio3DSound play3DSound(SoundType clip) {
		return play3DSound(clip, 1, Vector3.zero, null, null);
	}

	public Audio3DSound play3DSound(SoundType clip, int nb, GameObject target, string callback) {
		return play3DSound(clip, nb, Vector3.zero, target, callback);
	}

	public Audio3DSound play3DSound(SoundType clip, GameObject target, string callback) {
		return play3DSound(clip, 1, Vector3.zero, target, callback);
	}

	/// <summary>
	/// Returns null when sound is off, so callers must check the result; the object comes from the
	/// Spawner pool and stays tracked until remove3DSound drops it.
	/// </summary>
	public Audio3DSound play3DSound(SoundType clip, int nb, Vector3 pos, GameObject target, string callback) {
		if (!SaveManager.Instance.sound || noSound) {
			return null;
		}

		Audio3DSound audio = Spawner.Instantiate(pf3DAudio, pos).GetComponent<Audio3DSound>();
		audio.playSound(listSound[(int)clip], nb, target, callback);
		list3DAudio.Add(audio);
		return audio;
	}

	public void stop3DSound(Audio3DSound sound) {
		if (list3DAudio.Contains(sound)) { 
			sound.stop();
			remove3DSound(sound);
		}
	}

	public Audio3DSound pause3DSound(Audio3DSound sound) {
		if (list3DAudio.Contains(sound)) {
			sound.pause();
			return sound;
		}
		return null;
	}
	
	public Audio3DSound resume3DSound(Audio3DSound sound) {
		if (list3DAudio.Contains(sound)) { 
			sound.resume();
			return sound;
		}
		return null;
	}

	public bool isPlaying3DSound(Audio3DSound sound) {
		if (list3DAudio.Contains(sound)) { 
			return sound.isPlaying;
		}
		return false;
	}

	/// <summary>
	/// Only forgets the sound and does not stop it, unlike stop3DSound.
	/// </summary>
	public void remove3DSound(Audio3DSound audio3D) {
		list3DAudio.Remove(audio3D);
	}
	/* ***************************** */

	public void playSound(SoundType clip, int nb) {
		if (!SaveManager.Instance.sound || noSound){
			return;
		}
		nbTimesSound = nb;
		effect.clip = listSound[(int)clip];
		// nb = 0 loops forever; otherwise FixedUpdate replays the clip until nb plays are done.
		// With nb = 3 it plays, the counter drops to 2 and it replays, drops to 1 and replays,
		// then drops to 0 and stops.
		effect.loop = (nb == 0);
		effect.Play();
	}

	public void playSound(SoundType clip) {
		playSound(clip, 1);
	}

	public void playMusic(SoundType clip, float fade = 0) {
		if (!SaveManager.Instance.music || noSound){
			return;
		}
		if (fade == 0) {
			listAudio[0].volume = 1;
			listAudio[0].clip = listSound[(int)clip];
			listAudio[0].Play();
			fadePlay = false;
			fadeStop = false;
		} else {
			// timeCur and timeFade are shared by all four fades, so starting one restarts the
			// clock of any fade already running.
			timeCur = 0;
			timeFade = fade;
			fadePlay = true;
			fadeStop = false;
			listAudio[0].volume = 0;
			listAudio[0].clip = listSound[(int)clip];
			listAudio[0].Play();
		}
	}

	public void playFade2Music(SoundType clip, float fade = 0) {
		if (!SaveManager.Instance.music || noSound){
			return;
		}
		timeCur = 0;
		timeFade = fade;
		// A fade of 0 completes on the first fixed step, because timeCur then already exceeds
		// timeFade.
		fade2Music = true;
		listAudio[1].volume = 0;
		listAudio[1].clip = listSound[(int)clip];
		listAudio[1].Play();
	}

	public void stopMusic(float fade = 0) {
        // Unlike the other music calls, this does not check the music setting.
        if (fade > 0)
        {
            timeCur = 0;
            fadeStop = true;
            timeFade = fade;
        }

        else if (listAudio[0].clip != null)
        {
			listAudio[0].Stop();
		}
	}

	public void pauseMusic(float fade = 0) {
		if (!SaveManager.Instance.music || noSound){
			return;
		}
		if (listAudio[0].clip != null) {
			if (fade == 0) {
				listAudio[0].Pause();
				fadePause = false;
			} else {
				timeCur = 0;
				timeFade = fade;
				fadePause = true;
			}
		}
	}

	public void resumeMusic(float fade = 0) {
        if (!SaveManager.Instance.music || noSound) {
            return;
        }
		if (listAudio[0].clip != null) {
			if (fade == 0) {
				listAudio[0].volume = 1;
				listAudio[0].Play();
			} else {
				timeCur = 0;
				timeFade = fade;
				fadePlay = true;
				listAudio[0].volume = 0;
				listAudio[0].Play();
			}
		}
	}

	public void vibrate() {
		if (SaveManager.Instance.vibration) {
			Handheld.Vibrate();
		}
	}


	public void FixedUpdate() {
		//passage de la musique actuelle a la musique a venir
		if (fade2Music) {
			timeCur += Time.fixedDeltaTime;
			float pourcent;
			// With a fade of 2 and a 0.02 fixed step, the ratio reaches 0.5 after 50 steps and
			// both sources play at half volume; past timeFade it is clamped to 1.
			if (timeCur > timeFade) {
				pourcent = 1;
			} else {
				pourcent = timeCur / timeFade;
			}
			listAudio[0].volume = (1 - pourcent);
			listAudio[1].volume = pourcent;
			if (pourcent == 1) {
				listAudio[0].Stop();
				// The swap keeps slot 0 as the current track, which every other music call and
				// fade acts on.
				AudioSource temp = listAudio[0];
				listAudio[0] = listAudio[1];
				listAudio[1] = temp;
				fade2Music = false;
			}
		}
		//on enleve la musique
		if (fadeStop) {
			timeCur += Time.fixedDeltaTime;
			float pourcent;
			if (timeCur > timeFade) {
				pourcent = 0;
			} else {
				pourcent = 1 - timeCur / timeFade;
			}
			listAudio[0].volume = pourcent;
			if (pourcent == 0) {
				listAudio[0].Stop();
				fadeStop = false;
			}
		}
		//on pause la musique
		if (fadePause) {
			timeCur += Time.fixedDeltaTime;
			float pourcent;
			if (timeCur > timeFade) {
				pourcent = 0;
			} else {
				pourcent = 1 - timeCur / timeFade;
			}
			listAudio[0].volume = pourcent;
			if (pourcent == 0) {
				listAudio[0].Pause();
				fadePause = false;
			}
		}
		//on reprend la musique
		if (fadePlay) {
			timeCur += Time.fixedDeltaTime;
			float pourcent;
			if (timeCur > timeFade) {
				pourcent = 1;
			} else {
				pourcent = timeCur / timeFade;
			}
			listAudio[0].volume = pourcent;
			if (pourcent == 1) {
				fadePlay = false;
			}
		}
		//on rejoue le son
		if (!effect.isPlaying && nbTimesSound > 0) {
			nbTimesSound--;
			if (nbTimesSound > 0)
				effect.Play();
		}
	}
}
