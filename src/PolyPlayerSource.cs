/*
 * Wraps one AudioSource used for scheduled playback. It keeps the DSP time at which the clip
 * starts, so IsDone can tell a clip that is waiting to start apart from one that has finished.
 */
using UnityEngine;

public class PolyPlayerSource
{
	AudioSource mySource;
	
	double playTime;
	
	//-----------------------------------------------------------
	// CONTSTRUCTOR TECH
	//-----------------------------------------------------------

	public PolyPlayerSource (AudioSource s)
	{
		mySource = s;
	}

	//-----------------------------------------------------------
	// PLAYING OPERATIONS
	//-----------------------------------------------------------

	public void PlayScheduledClip(ScheduledAudioClip c)
	{
		mySource.clip = c.Clip;
		mySource.pitch = c.Pitch;
		mySource.volume = c.Volume;
		
		// -1 means play now, so the current DSP time becomes the start time.
		if (c.PlayTime == -1)
		{
			mySource.Play();
			playTime = AudioSettings.dspTime;
		}
		else
		{
			mySource.PlayScheduled(c.PlayTime);
			playTime = c.PlayTime;
		}
	}
	
	public bool IsDone()
	{
		// Before the start time the source reports not playing even though it is scheduled, so it
		// must not count as done yet.
		if(AudioSettings.dspTime > playTime)
		{
			if(! mySource.isPlaying)
			{
				mySource.clip = null;
				
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// A source that is audible keeps playing. Resetting playTime lets IsDone free it once it goes
	/// silent.
	/// </summary>
	public void CancelScheduled()
	{
		//only stop source if it isn't playing right now
		if (!mySource.isPlaying)
		{
			mySource.Stop();
		}
		playTime = AudioSettings.dspTime;
	}

	/// <summary>
	/// Cancel scheduled play and current clip play
	/// </summary>
	public void Stop()
	{
		mySource.Stop();
		playTime = AudioSettings.dspTime;
	}
}
