/*
 * Each frame, finds the registered atmospheric source nearest to the listener within that source's
 * range, and crossfades this controller's looping AudioSource to that source's clip and full
 * volume. Sources add and remove themselves through the register calls. Removing the source now
 * playing starts a one-second fade to silence. A fade is only issued when the chosen source
 * changes. After that, the base Update scales the track volume by the faded atmosphere bus volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtmosphereController : AudioLayerController
{
	AtmosphericAudioSource currentAtmosphere;
	/// <summary>
	/// A set, so registering the same source twice leaves one entry.
	/// </summary>
	HashSet<AtmosphericAudioSource> registeredAtmospheres = new HashSet<AtmosphericAudioSource>();
	
	public static AtmosphereController FabricateNew()
	{
		AtmosphereController controller = AudioLayerController.FabricateNew<AtmosphereController>
			("Atmosphere Controller");
		return controller;
	}

	protected override float CurrentBusVolume
	{
		get { 
			return AppMaster.Instance.AudioControllerInstance.CurrentAtmosVolumeFaded; 
		}
	}

	public void RegisterAtmosphericAudioSource(AtmosphericAudioSource aAS)
	{
		if (!registeredAtmospheres.Contains(aAS))
		{
			registeredAtmospheres.Add(aAS);
		}
	}

	public void DeregisterAtmosphericAudioSource(AtmosphericAudioSource aAS)
	{
		if (registeredAtmospheres.Contains(aAS))
		{
			registeredAtmospheres.Remove(aAS);
            
            //is the deregistered source the current source? generate automatic fade
            if (aAS == currentAtmosphere)
            {
                // currentAtmosphere stays set here, so the next Update sees a different candidate
                // and issues its own fade, which restarts this one.
                FadeToClip(null, 1, 0);
            }
		}
	}

	public override void Update()
	{
		
		// Null when no source has the listener inside its range.
		AtmosphericAudioSource candidateNewAS = GetNearestSourceInRange();

		//has a praiseworthy candidate emerged as best source
		if (candidateNewAS != currentAtmosphere)
		{
			AudioClip newClip = candidateNewAS == null ? null : candidateNewAS.clip;
			float fullVolume = candidateNewAS == null ? 0 : candidateNewAS.fullVolume;
			// A null clip fades to zero over two seconds and then stops playback.
			FadeToClip(newClip, 2, fullVolume);

			// Recorded after the fade so the fade fires once per change, not every frame.
			currentAtmosphere = candidateNewAS;
		}

		base.Update();
	}

	AtmosphericAudioSource GetNearestSourceInRange()
	{
		SceneController s = SceneController.Instance;
		
		AtmosphericAudioSource nearestSource = null;
		
		float leastDist = float.MaxValue;
		
		Vector3 listenerPosition = s.tController.transform.position;
		
		float distFromSource;
		
		// Squared distances are compared, so no square root is needed. For example, with range.to
		// of 10 and the listener 8 units away, 64 < 100 is in range. A listener exactly at
		// range.to is out. On equal distances the first source found wins, and HashSet order is
		// not defined.
		foreach (var source in registeredAtmospheres)
		{
			//what is dist squared from listener
			distFromSource = 
				MathUtils.GetDistanceSquared(listenerPosition, source.TransformReference.position);
			
			//is source in range
			if (distFromSource < Mathf.Pow(source.range.to, 2))
			{
				//is source nearer than previously found
				if (distFromSource < leastDist)
				{
					//record least distance
					leastDist = distFromSource;
						
					//nominate as currently closest
					nearestSource = source;
				}
			}
		}
		
		return nearestSource;
	}
}
