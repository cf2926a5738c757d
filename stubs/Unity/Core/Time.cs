// Stand-in for Unity (UnityEngine): Time, advanced by the player loop in frames of 1/60 s.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal const double FrameLength = 1.0 / 60.0;

		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_Realtime;
		internal static double s_FixedTime;
		internal static double s_LevelLoadTime;
		internal static bool s_InFixed;
		static float s_DeltaTime;
		static float s_UnscaledDeltaTime;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;
		static int s_FrameCount;

		internal static void Advance()
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = (float)FrameLength;
			s_DeltaTime = (float)(FrameLength * s_TimeScale);
			s_UnscaledTime += FrameLength;
			s_Realtime += FrameLength;
			s_Time += FrameLength * s_TimeScale;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_UnscaledTime = 0;
			s_Realtime = 0;
			s_FixedTime = 0;
			s_LevelLoadTime = 0;
			s_InFixed = false;
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
		}

		public static float time
		{
			get { return (float)(s_InFixed ? s_FixedTime : s_Time); }
		}

		public static float deltaTime
		{
			get { return s_InFixed ? s_FixedDeltaTime * s_TimeScale : s_DeltaTime; }
		}

		public static float unscaledTime
		{
			get { return (float)s_UnscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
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

		public static float realtimeSinceStartup
		{
			get { return (float)s_Realtime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(s_Time - s_LevelLoadTime); }
		}

	}
}
