// Stand-in for Unity (UnityEngine): AudioSource, AudioClip, AudioSettings and the audio filters; a source plays from Play until Stop or until its clip's length (scaled by pitch) has passed in the player loop's unscaled time. Nothing is heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public enum AudioSourceCurveType
	{
		CustomRolloff = 0
	}

	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;

		public float length
		{
			get { return frequency > 0 ? (float)samples / frequency : 0f; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			return clip;
		}
	}

	public static class AudioSettings
	{
		// The audio clock follows the player loop's unscaled time.
		public static double dspTime
		{
			get { return Time.unscaledTime; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private float m_Volume = 1f;
		private bool playing;
		private bool paused;
		private float position;
		// Unscaled time up to which position has been advanced; a start in the future is a delayed play.
		private double clock;

		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float spread { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				Advance();
				m_Clip = value;
			}
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing && !paused;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return position;
			}
			set
			{
				Advance();
				position = Mathf.Max(0f, value);
			}
		}

		public int timeSamples
		{
			get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
			set
			{
				if (m_Clip != null)
					time = (float)value / m_Clip.frequency;
			}
		}

		private static double Now
		{
			get { return AudioSettings.dspTime; }
		}

		private void Advance()
		{
			double now = Now;
			if (!playing || paused || now <= clock)
			{
				if (!playing || paused)
					clock = Math.Max(clock, now);
				return;
			}
			// The absolute pitch is used, so a negative pitch still moves position forward, while
			// Unity plays the clip backwards.
			position += (float)((now - clock) * Mathf.Abs(pitch));
			clock = now;
			float length = m_Clip != null ? m_Clip.length : 0f;
			if (position >= length)
			{
				if (loop && length > 0f)
				{
					position %= length;
				}
				else
				{
					playing = false;
					position = 0f;
				}
			}
		}

		public void Play()
		{
			PlayScheduled(Now);
		}

		public void PlayScheduled(double time)
		{
			if (m_Clip == null)
				return;
			playing = true;
			paused = false;
			position = 0f;
			clock = Math.Max(time, Now);
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			position = 0f;
		}

		public void Pause()
		{
			Advance();
			paused = true;
		}

		// Nothing is heard: the output is silence.
		public void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
		}

		/// <summary>
		/// The curve is dropped and no custom rolloff is kept, while Unity stores it on the source.
		/// </summary>
		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
		{
		}

		private void OnEnable()
		{
			if (playOnAwake && m_Clip != null)
				Play();
		}

		private void OnDisable()
		{
			Stop();
		}

		private void Update()
		{
			Advance();
		}
	}

	public sealed class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}

	public sealed class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel { get; set; } = 0.5f;
	}
}
