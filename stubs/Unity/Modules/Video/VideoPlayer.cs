// Stand-in for Unity (UnityEngine.Video): VideoPlayer and VideoClip; a video plays from Play until Stop or until its length has passed in the player loop's unscaled time, then raises loopPointReached. Nothing is shown.
using System;

namespace UnityEngine.Video
{
	public enum VideoSource
	{
		VideoClip = 0,
		Url = 1
	}

	public enum VideoRenderMode
	{
		CameraFarPlane = 0,
		RenderTexture = 2
	}

	public enum VideoTimeReference
	{
		InternalTime = 1
	}

	public sealed class VideoClip : Object
	{
		public double length { get; set; } = 1.0;
		public double frameRate { get; set; } = 30.0;
	}

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public delegate void ErrorEventHandler(VideoPlayer source, string message);

		// Length in seconds of a video played from a url (no clip says it): settable by the start or a test.
		public static double urlVideoLength = 1.0;

		private bool prepared;
		private bool preparing;
		private bool playing;
		private bool paused;
		private bool startPending;
		private double m_Time;
		private VideoClip m_Clip;
		private string m_Url = "";

		public event EventHandler prepareCompleted;
		public event EventHandler loopPointReached;
		public event EventHandler started;
		public event EventHandler seekCompleted;
		/// <summary>
		/// Never raised in this stub.
		/// </summary>
		public event EventHandler frameDropped;
		public event ErrorEventHandler errorReceived;

		public VideoSource source { get; set; }
		public VideoRenderMode renderMode { get; set; } = VideoRenderMode.CameraFarPlane;
		public VideoTimeReference timeReference { get; set; }
		public RenderTexture targetTexture { get; set; }
		public bool isLooping { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool waitForFirstFrame { get; set; } = true;
		public ushort controlledAudioTrackCount { get; set; }

		public VideoClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				Unprepare();
			}
		}

		public string url
		{
			get { return m_Url; }
			set
			{
				m_Url = value;
				Unprepare();
			}
		}

		private void Unprepare()
		{
			prepared = false;
			preparing = false;
			playing = false;
			paused = false;
			startPending = false;
			m_Time = 0.0;
		}

		private double Length
		{
			get
			{
				if (source == VideoSource.Url)
					return string.IsNullOrEmpty(m_Url) ? 0.0 : urlVideoLength;
				return m_Clip != null ? m_Clip.length : 0.0;
			}
		}

		private double FrameRate
		{
			get { return source == VideoSource.VideoClip && m_Clip != null ? m_Clip.frameRate : 30.0; }
		}

		private bool HasContent
		{
			get { return source == VideoSource.Url ? !string.IsNullOrEmpty(m_Url) : m_Clip != null; }
		}

		public bool isPrepared
		{
			get { return prepared; }
		}

		public bool isPlaying
		{
			get { return playing && !paused; }
		}

		public double time
		{
			get { return m_Time; }
			set
			{
				m_Time = Math.Max(0.0, Math.Min(value, Length));
				// seekCompleted fires at once inside the setter, where Unity raises it once the
				// seek has finished.
				if (seekCompleted != null && prepared)
					seekCompleted(this);
			}
		}

		public long frame
		{
			get { return (long)(m_Time * FrameRate); }
			set { time = value / FrameRate; }
		}

		public ulong frameCount
		{
			get { return prepared ? (ulong)(Length * FrameRate) : 0UL; }
		}

		public double length
		{
			get { return Length; }
		}

		/// <summary>
		/// Does nothing here, where Unity routes that audio track to the given AudioSource.
		/// </summary>
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
		{
		}

		// Preparing finishes on the next frame, as it does in Unity after loading.
		public void Prepare()
		{
			if (prepared || preparing)
				return;
			if (!HasContent)
				return;
			preparing = true;
		}

		public void Play()
		{
			if (!HasContent)
				return;
			if (!prepared)
				Prepare();
			playing = true;
			paused = false;
			startPending = true;
		}

		public void Pause()
		{
			if (playing)
				paused = true;
			else if (HasContent)
			{
				Prepare();
				playing = true;
				paused = true;
			}
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			startPending = false;
			prepared = false;
			preparing = false;
			m_Time = 0.0;
		}

		private void OnEnable()
		{
			if (playOnAwake && HasContent)
				Play();
		}

		private void OnDisable()
		{
			Stop();
		}

		private void Update()
		{
			if (preparing)
			{
				// Only missing content gives an error here: a url is never opened, so any
				// non-empty url prepares, unlike Unity, which reports a url it cannot read.
				if (!HasContent)
				{
					preparing = false;
					if (errorReceived != null)
						errorReceived(this, "Cannot read file.");
					return;
				}
				preparing = false;
				prepared = true;
				if (prepareCompleted != null)
					prepareCompleted(this);
				return;
			}
			if (!prepared || !playing || paused)
				return;
			if (startPending)
			{
				startPending = false;
				if (started != null)
					started(this);
				return;
			}
			// The video keeps its own clock, as Unity's, whatever the time scale.
			m_Time += Time.unscaledDeltaTime;
			double length = Length;
			if (m_Time >= length)
			{
				if (isLooping && length > 0.0)
				{
					m_Time %= length;
				}
				else
				{
					m_Time = length;
					playing = false;
				}
				if (loopPointReached != null)
					loopPointReached(this);
			}
		}
	}
}
