// Stand-in for Unity (UnityEngine): Time, advanced by the player loop in frames of 1/60 s.

namespace UnityEngine
{
	public static class Time
	{
		internal const double FrameLength = 1.0 / 60.0;

		internal static double s_Time;
		internal static double s_FixedTime;
		internal static bool s_InFixed;
		static float s_DeltaTime;
		static float s_TimeScale = 1f;
		static int s_FrameCount;

		/// <summary>
		/// Frames last a fixed 1/60 s, unlike Unity's measured real time.
		/// </summary>
		internal static void Advance()
		{
			s_FrameCount++;
			s_DeltaTime = (float)(FrameLength * s_TimeScale);
			s_Time += FrameLength * s_TimeScale;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_FixedTime = 0;
			s_InFixed = false;
			s_DeltaTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
		}

		public static float time
		{
			get { return (float)(s_InFixed ? s_FixedTime : s_Time); }
		}

		public static float deltaTime
		{
			get { return s_InFixed ? fixedDeltaTime * s_TimeScale : s_DeltaTime; }
		}

		public static float unscaledTime
		{
			get { return (float)(s_FrameCount * FrameLength); }
		}

		public static float unscaledDeltaTime
		{
			get { return s_FrameCount == 0 ? 0f : (float)FrameLength; }
		}

		/// <summary>
		/// Fixed at 0.02 with no setter; in Unity fixedDeltaTime can be set.
		/// </summary>
		public static float fixedDeltaTime
		{
			get { return 0.02f; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}

	}
}
