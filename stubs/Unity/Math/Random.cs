// Stand-in for Unity (UnityEngine): Random, the static random number source (backed by System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		static float Next01()
		{
			return (float)generator.NextDouble();
		}

		// A float in [min, max], both ends included.
		public static float Range(float minInclusive, float maxInclusive)
		{
			double t = generator.Next(0, 16777217) / 16777216.0;
			return (float)(minInclusive + (maxInclusive - minInclusive) * t);
		}

		// An int in [min, max): max is excluded. Returns min when the two are equal; with min > max, in (max, min].
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
				return minInclusive;
			if (minInclusive < maxExclusive)
				return (int)(minInclusive + (long)(generator.NextDouble() * ((long)maxExclusive - minInclusive)));
			return (int)(minInclusive - (long)(generator.NextDouble() * ((long)minInclusive - maxExclusive)));
		}

		// A float in [0, 1], both ends included.
		public static float value
		{
			get { return Range(0f, 1f); }
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Next01() * 2f * Mathf.PI;
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				return onUnitSphere * (float)Math.Pow(Next01(), 1.0 / 3.0);
			}
		}
	}
}
