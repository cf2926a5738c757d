/*
 * A level-phase object that captures its authored volume once on Setup, starts playing and listens
 * for atmosphere bus fade updates. Each update sets the target to the authored volume times the
 * bus volume. Update moves the volume toward that target at one unit per second. CleanUp stops
 * listening and pauses.
 */
using UnityEngine;

public class SimpleAudioZone : LevelPhaseDependantObject 
{
	
	AudioSource _audSource;
	
	/// <summary>
	/// The -1 sentinel means only the first Setup records the base volume, so a later Setup never
	/// takes a faded volume as its base.
	/// </summary>
	float startVolume = -1;
	
	float targetVolume = -1;
	
	AudioSource AudSource
	{
		get {
			if ( _audSource == null)
			{
				_audSource = GetComponent<AudioSource>();
				if (_audSource == null)
				{
					Debug.LogError("Simple Audio Source: "+name+" does not have an audio Script on it");
				}
			}
			return _audSource;
		}
	}

	void Update()
	{
		// Example: going from 0 to a target of 0.6 takes 0.6 seconds.
		AudSource.volume = MathUtils.ApproachFloat(AudSource.volume, targetVolume, Time.deltaTime);
	}

	//only fade out when we detect culling
	void UpdateAudio(float busVolume)
	{
		targetVolume = startVolume * busVolume;
	}
	
	#region implemented abstract members of LevelPhaseDependantObject
	protected override void Setup ()
	{
		if (startVolume < 0)
		{
			startVolume = AudSource.volume;
		}
		targetVolume = startVolume * AppMaster.Instance.AudioControllerInstance.CurrentAtmosVolumeFaded;
		AppMaster.Instance.AudioControllerInstance.RegisterVolumeFadeListener(UpdateAudio);

		//start ALL even if shouldn't play now
		if (AudSource.enabled)
		{
			AudSource.Play();
		}
	}
	
	protected override void CleanUp ()
	{
		// Delegates built from the same method on the same instance are equal, so this removes the
		// listener added in Setup.
		AppMaster.Instance.AudioControllerInstance.UnRegisterVolumeFadeListener(UpdateAudio);
		AudSource.Pause();
	}
	#endregion
}
