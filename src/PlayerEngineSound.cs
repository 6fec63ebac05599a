/*
 * Plays the engine loop at the volume captured at start, and on stop fades it out in steps of a
 * thirtieth of that volume every 0.1 seconds.
 */
using UnityEngine;

public class PlayerEngineSound : MonoBehaviour
{
	private float audioVolume;
	private float audioVolumeStep;

	private void Start ()
	{
		audioVolume = audio.volume;
		audioVolumeStep = audioVolume / 30;
	}

	public void SoundStart()
	{
		// Starting again ends a fade in progress and resets volume.
		CancelInvoke ("SoundFade");
		audio.Stop ();
		audio.volume = audioVolume;
		audio.Play ();
	}

	public void SoundStop()
	{
		// At this rate the fade lasts about three seconds.
		InvokeRepeating("SoundFade", 0, 0.1f);
	}

	private void SoundFade()
	{
		audio.volume = Mathf.Clamp(audio.volume - audioVolumeStep, 0, 1);
		if (audio.volume == 0)
		{
			audio.Stop();
			CancelInvoke();
		}
	}
}
