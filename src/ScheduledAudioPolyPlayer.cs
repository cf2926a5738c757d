using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scheduled audio poly player allows clips to be scheduled and played accurate to the sample
/// It is polyphonic it creates of pool of audio sources that can be recycled dynamically.
/// </summary>
public class ScheduledAudioPolyPlayer : MonoBehaviour{

    List<PolyPlayerSource> freeSources = new List<PolyPlayerSource>();
    
    List<PolyPlayerSource> busySources = new List<PolyPlayerSource>();

    double lastDSPTime;

    /// <summary>
    /// The pool size is fixed; when every source is busy, new clips are dropped.
    /// </summary>
    int numberOfSources = 5;
    		
    /// <summary>
    /// A source is assigned this long before the play time so PlayScheduled gets enough lead.
    /// </summary>
    double sourceBufferTime = .25;

    float updateTime = .1f;

    //wait until this many seconds before assigning the source with the time
    public double SourceBufferTime
    {
        set
        {
            sourceBufferTime = value;
        }
    }

	PolyPlayerSource[] sources;

	double pastTimeTolerance = .15;

    void Awake()
    {
		sources = new PolyPlayerSource[numberOfSources];

        for (int i = 0; i < numberOfSources; i++)
        {
			AudioSource newSrc = gameObject.AddComponent<AudioSource>();
			newSrc.playOnAwake = false;

            sources[i] = new PolyPlayerSource(newSrc);
            
            freeSources.Add(sources[i]);
        }
        
        StartCoroutine(UpdateRoutine());
    }

	/// <summary>
	/// Stops all sources playing, starting a 'new page'
	/// </summary>
	public void CancelAllScheduled()
	{
		// Stopping by name works only because ScheduleAudio starts the routine by its string name;
		// this stops every pending routine.
		StopCoroutine("ScheduleAudioRoutine");

		foreach (PolyPlayerSource ps in busySources)
		{
			ps.CancelScheduled();
		}
	}

	/// <summary>
	/// stop all playing and cancel scheduled
	/// </summary>
	public void StopAll()
	{
		StopCoroutine("ScheduleAudioRoutine");
		
		foreach (PolyPlayerSource ps in busySources)
		{
			ps.Stop();
		}
	}
    
    IEnumerator DSPTimeOverflow()
    {
        StopCoroutine("ScheduleAudioRoutine");

        yield return new WaitForSeconds(0.4f);
        
        // Runs after a 0.4 s wait, so anything scheduled against the old DSP clock is cancelled
        // once it settles.
        foreach (PolyPlayerSource ps in busySources)
        {
            ps.CancelScheduled();
        }
    }

	/// <summary>
	/// Schedules the audio clip relative to DSP time 
	/// </summary>
	/// <param name="c">Scheduled clip.</param>
	public void ScheduleAudio(ScheduledAudioClip c)
	{
		StartCoroutine("ScheduleAudioRoutine", c);
	}
	
	IEnumerator ScheduleAudioRoutine(ScheduledAudioClip c)
    {
        double timeFromNow = c.PlayTime - AudioSettings.dspTime;
        double waitTime = timeFromNow - sourceBufferTime;

        //this will happen if this is a NOW play, or if player gives enough delay to (allow the source
		//buffer play (play from past) or 
        if (waitTime <= 0)
        {
			// Late requests still play if they are less than pastTimeTolerance (0.15 s) overdue.
			if (timeFromNow > 0 || c.PlayTime < 0 || ScheduledAudioStillRelevant(c))
			{
				SendScheduledToFreeSource(c);
			}
        }
        else
        {
            yield return new WaitForSeconds((float)waitTime);
            
            //make sure audio is still relevant before scheduling
            if (ScheduledAudioStillRelevant(c))
                SendScheduledToFreeSource(c);
        }
    }

    private void SendScheduledToFreeSource(ScheduledAudioClip c)
    {
        // With no free source the clip is silently skipped.
        if (freeSources.Count > 0)
        {
            PolyPlayerSource a = freeSources[0];
            freeSources.RemoveAt(0);
            busySources.Add(a);


            a.PlayScheduledClip(c);
        }
    }

    //routine to handle updates like recycling scheduled clips
    IEnumerator UpdateRoutine()
    {

        // Freed sources are collected first, since busySources cannot change while it is being
        // enumerated.
        List<PolyPlayerSource> freedSources = new List<PolyPlayerSource>();
        while (true)
        {            
            freedSources.Clear();
            foreach (PolyPlayerSource s in busySources)
            {
                if (s.IsDone())
                {
                    freedSources.Add(s);
                }
            }

            foreach (PolyPlayerSource s in freedSources)
            {
                busySources.Remove(s);
                freeSources.Add(s);
            }


            //detect DSP overflow and call failsafes
            if (lastDSPTime > AudioSettings.dspTime)
            {
                StartCoroutine(DSPTimeOverflow());
            }

            lastDSPTime = AudioSettings.dspTime;

            yield return new WaitForSeconds(updateTime);
        }
    }

    bool ScheduledAudioStillRelevant(ScheduledAudioClip c)
    {
        // A clip 0.1 s late still counts as relevant; one 0.2 s late does not.
        return (c.PlayTime - AudioSettings.dspTime >= -pastTimeTolerance);
    }

    public int NumFreeSources
    {
        get { return freeSources.Count; }
    }

    public int NumBusySources
    {
        get { return busySources.Count; }
    }
}
