using UnityEngine;
using System.Collections;

/// <summary>
/// Audio player - abstract base class handles the volume over time logic
/// Subclass handles target volume and instantiate
/// </summary>
public abstract class AudioLayerController : MonoBehaviour 
{
    AudioSource _audSource;

	/// <summary>
	/// exposed for read only elsewhere
	/// </summary>
	/// <value>The audio source.</value>
	public AudioSource AudioSource
	{
		get { return _audSource; }
	}

	float trackVolume = 0;

	float lastAssignedVolume = 0;

	/// <summary>
	/// provided by subclass, read-only
	/// </summary>
	protected abstract float CurrentBusVolume
	{
		get;
	}

	protected static T FabricateNew<T> ( string name ) where T : AudioLayerController
	{
		GameObject aGo = new GameObject(name);
		
		T aAC = aGo.AddComponent<T>();
		aAC._audSource = aGo.AddComponent<AudioSource>();
		// Starts silent and looping; audibility comes only from fades via Update.
		aAC._audSource.volume = 0;
		aAC._audSource.loop = true;

		return aAC;
	}

	public virtual void Update()
	{
		// Track volume from the fades is multiplied by the bus volume, so ducking and fading
		// stack.
		float newTarget = trackVolume * CurrentBusVolume;
		if (newTarget != lastAssignedVolume)
		{
			_audSource.volume = newTarget;
			lastAssignedVolume = newTarget;
		}
	}


    /// <summary>
    /// Outside Calls - Fade To Clip
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="fadeLength"></param>
    public void FadeToClip(AudioClip clip, float fadeLength, float targetVolume)
    {
		// Stops any running fade so two fades never write trackVolume at once.
		StopAllCoroutines();
        StartCoroutine(CrossfadeRoutine(clip, fadeLength, targetVolume));
    }

    /// <summary>
    /// This handles the logic of requesting the right kind of fade behaviour when
    /// clips change / fade down, and stop etc.
    /// </summary>
    /// <returns></returns>
    IEnumerator CrossfadeRoutine(AudioClip clip, float fadeLength, float targetVolume)
    {
		//if clip is null we fade down and end playback
		if (clip == null)
		{
			StartCoroutine(FadeCoroutine(fadeLength, 0));
			// The stop waits the same time as the fade, so it cuts in once the fade reaches
			// silence.
			StartCoroutine(DelayedStop(fadeLength));
		}
        //if the clip we want is already playing, we smoothly fade up or down to the target
		//target volume
		else if (_audSource.clip == clip)
		{
			if (!_audSource.isPlaying)
				_audSource.Play();
            StartCoroutine(FadeCoroutine(fadeLength, targetVolume));
		}
		//crossfade between clips causes one to fade out and another to fade in
		else
		{
			// Splits the fade time by how much volume each half moves. From 0.2 to 0.6 over 2 s
			// gives 0.5 s down and 1.5 s up. With both volumes at 0 the division is 0/0.
			float fadeSizeTotal = trackVolume + targetVolume;
			float fadeTimeDown = (trackVolume/fadeSizeTotal)* fadeLength;
			float fadeTimeUp = fadeLength - fadeTimeDown;

			yield return StartCoroutine(FadeCoroutine(fadeTimeDown, 0));

			//change the clip
			_audSource.clip = clip;
			_audSource.Play();

			yield return StartCoroutine(FadeCoroutine(fadeTimeUp, targetVolume));
		}
    }

	/// <summary>
	/// Changes the volume by affecting internal var
	/// </summary>
	/// <returns>The coroutine.</returns>
	/// <param name="fadeLength">Fade length.</param>
	IEnumerator FadeCoroutine(float fadeLength, float targetVolume)
	{
		// A fade shorter than one frame gives zero steps and jumps straight to the target.
		int steps = (int) (fadeLength/Time.deltaTime);

		float startVolume = trackVolume;


		float stepSize = (targetVolume - startVolume)/steps;
		
		for (int i = 0; i < steps; i++)
		{
			trackVolume = startVolume + (stepSize * i);
			yield return new WaitForEndOfFrame();	
		}
		
		// Sets the exact target after the loop, since the loop stops one step short of it.
		trackVolume = targetVolume;
	}

	/// <summary>
	/// Stop playback after delay
	/// </summary>
	/// <returns>The stop.</returns>
	/// <param name="delay">Delay.</param>
	IEnumerator DelayedStop(float delay)
	{
		yield return new WaitForSeconds(delay);
		_audSource.Stop();
	}
}
