using UnityEngine;

/// <summary>
/// Scheduled audio clip represents a defered inject to the current audio marker,
/// at an audio-level precision.
/// if playTimeFromNow is passed in as -1, plays immediately
/// </summary>
public class ScheduledAudioClip {

	AudioClip _clip;
	
	double _playTime;
	
	float _pitch;
	
	float _volume;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ScheduledAudioClip"/> class.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="playTimeFromNow">Play time from now - if -1 plays immediately</param>
	/// <param name="volume">Volume.</param>
	/// <param name="pitch">Pitch.</param>
	public ScheduledAudioClip(AudioClip clip, double playTimeFromNow, float volume, float pitch,
		bool adjustToLatency, bool clampToZero)
	{
		_clip = clip;
		
		// -1 is kept as is, as the marker for immediate play; any other value becomes an absolute
		// DSP time.
		if (playTimeFromNow != -1)
		{
			double timeToUse = playTimeFromNow;
			if (adjustToLatency)
			{
				// Subtracts the latency so the sound is heard at the intended moment; 0.5 s with
				// 0.1 s latency is scheduled 0.4 s ahead.
				timeToUse += -AppMaster.Instance.AudioLatency;
			}

			// Without the clamp, a negative offset gives a time in the past.
			if (clampToZero && timeToUse < 0)
			{
				timeToUse = 0;
			}
			_playTime = timeToUse + AudioSettings.dspTime;
		}
		else
		{
			_playTime = playTimeFromNow;
		}

		
		_pitch = pitch;
		
		_volume = volume;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ScheduledAudioClip"/> class.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="playTimeFromNow">Play time from now - if -1 plays immediately</param>
	/// <param name="volume">Volume.</param>
	public ScheduledAudioClip(AudioClip clip, double playTimeFromNow, float volume, bool adjustToLatency = true,
		bool clampToZero = true)
	{
		_clip = clip;
		
		if (playTimeFromNow != -1)
		{
			double timeToUse = playTimeFromNow;
			if (adjustToLatency)
			{
				timeToUse += -AppMaster.Instance.AudioLatency;
			}

			if (clampToZero && timeToUse < 0)
			{
				timeToUse = 0;
			}
			_playTime = timeToUse + AudioSettings.dspTime;
		}
		else
		{
			_playTime = playTimeFromNow;
		}

		// This overload always uses normal pitch.
		_pitch = 1;
		
		_volume = volume;
	}
	
	//-----------------------------------------------------------
	// PROPERTIES
	//-----------------------------------------------------------

	public double PlayTime
	{
		get {
			return _playTime;
		}

		set
		{
			_playTime = value;
		}
	}
	
	public AudioClip Clip
	{
		get {
			return _clip;
		}
	}
	
	public float Pitch
	{
		get {
			return _pitch;
		}
	}
	
	public float Volume
	{
		get {
			return _volume;
		}
	}
}
