/*
 * Plays a clip on the attached AudioSource a set number of times, checking each frame in Update
 * whether it has stopped. Once the last play ends, it unregisters itself from SoundManager,
 * destroys its object through Spawner and can send a message to a target.
 */
using UnityEngine;

public class Audio3DSound : MonoBehaviour {

	public bool isPlaying;

	void OnEnable()
	{
		this.GetComponent<AudioSource>().spatialBlend = 0;
	}

	// Use this for initialization
	void Start () {
	
	}

	public void playSound(AudioClip clip, GameObject ta, string call)
	{
		playSound(clip,1,ta,call);
	}

	public void playSound(AudioClip clip, int nb, GameObject ta, string call)
	{
		nbTimes = nb;
		target = ta;
		callback = call;
		this.GetComponent<AudioSource>().clip = clip;
		// nb counts plays. A value of 0 loops the source, so it never stops and Update never
		// cleans it up. For example, nb = 2 plays the clip twice before cleanup.
		this.GetComponent<AudioSource>().loop = nb == 0;
		this.GetComponent<AudioSource>().Play();
		isPlaying = true;
	}

	public GameObject target;
	public string callback;

	public int nbTimes;

	public void stop()
	{
		this.GetComponent<AudioSource>().Stop();
		isPlaying = false;
	}

	public void pause()
	{
		this.GetComponent<AudioSource>().Pause();
		isPlaying = false;
	}

	public void resume()
	{
		this.GetComponent<AudioSource>().Play();
		isPlaying = true;
	}

	void Update()
	{
		// Pause clears isPlaying, so a paused source is not mistaken for a finished play and does
		// not use up a count.
		if(isPlaying && !this.GetComponent<AudioSource>().isPlaying)
		{
			if(nbTimes > 0)nbTimes --;
			if(nbTimes == 0)
			{
				SoundManager.Instance.remove3DSound(this);
				Spawner.Destroy(this.gameObject);
				if(target != null && !string.IsNullOrEmpty(callback))
				{
					target.SendMessage(callback,SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				Debug.Log("PLAY");
				this.GetComponent<AudioSource>().Play();
			}
		}
	}

}
