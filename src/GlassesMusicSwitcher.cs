/*
 * Switches one music AudioSource between a normal and an inverted clip to match the glasses state.
 * It fades out, swaps the clip at the same sample position, then fades back in. While no switch
 * runs, Update sets the volume each frame to the faded music bus times the per-clip volume. While
 * a switch runs, the coroutine owns the volume instead. switcherRoutine serves both as the handle
 * to stop a switch and as the in-progress flag.
 */
using UnityEngine;
using System.Collections;

public class GlassesMusicSwitcher : MonoBehaviour {
    public AudioSource musicSource;
    public AudioClip normalMusic;
    public AudioClip invertedMusic;


    GlassesLogic gL;
	AudioController aC;

	// Use this for initialization
	void Start () {
		gL = SceneController.Instance.uiMenu.GlassesLogic;
		aC = AppMaster.Instance.AudioControllerInstance;
	}
	
    AudioClip switchingTo;
    Coroutine switcherRoutine;

    [Range(0,1)]
    public float normalVolume = 0.5f;

    [Range(0, 1)]
    public float invertedVolume = 0.5f;

    public float fadeSpeed = 2.0f;

	void Update () 
    {
		//always do main volume fade
		if (switcherRoutine == null)
		{
			// If the clip is neither of the two, the volume is left alone.
			if (musicSource.clip == invertedMusic)
			{
				musicSource.volume = aC.CurrentMusicVolumeFaded * invertedVolume;
			}

			if (musicSource.clip == normalMusic)
			{
				musicSource.volume = aC.CurrentMusicVolumeFaded * normalVolume;
			}
		}

		//if glasses are on but music isn't invert it
        if (gL.GlassesOn && musicSource.clip != invertedMusic)
        {
            //stop last switch
            if (switcherRoutine != null)
            {
                StopCoroutine(switcherRoutine);
            }

			// The clip only changes after the fade-out, so this branch runs every frame until
			// then. Each restart carries on the fade from the source's current volume.
			switcherRoutine = StartCoroutine(SwitchMusic(invertedMusic, invertedVolume));
        }
        else if (!gL.GlassesOn && musicSource.clip != normalMusic)
        {
            //stop last switch
            if (switcherRoutine != null)
            {
                StopCoroutine(switcherRoutine);
            }

			switcherRoutine = StartCoroutine(SwitchMusic(normalMusic, normalVolume));
        }
	}

    public IEnumerator SwitchMusic(AudioClip clip, float volume)
    {

		//fade to 0
        while (musicSource.volume > 0)
        {
            // Example: fadeSpeed 2 at 60 fps removes about 0.033 per frame, so fading from 0.5
            // takes about 15 frames.
            musicSource.volume -= Time.deltaTime * fadeSpeed;
            yield return new WaitForEndOfFrame();
        }
        musicSource.volume = 0;

		//change clip
        int prevProgress = musicSource.timeSamples;
		musicSource.clip = clip;
		musicSource.Play();
        // Set after Play so the new clip resumes at the old clip's sample offset instead of from
        // the start.
        musicSource.timeSamples = prevProgress;


		//fade back up
        while (musicSource.volume < (aC.CurrentMusicVolumeFaded*volume))
        {
            // The last step can overshoot the target. Once switcherRoutine is cleared, Update sets
            // the exact volume again.
            musicSource.volume += Time.deltaTime * fadeSpeed;
            yield return new WaitForEndOfFrame();
        }

		switcherRoutine = null;
    }

}
