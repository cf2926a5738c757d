// Stand-in for Unity (UnityEngine): Random, the static random number source (backed by System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		// Seeds the generator, so that a run can be repeated.
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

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

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Next01() * 2f * Mathf.PI;
				float r = (float)Math.Sqrt(Next01());
				return new Vector2(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle));
			}
		}

		public static Quaternion rotation
		{
			get
			{
				// A uniformly spread rotation (Shoemake's method).
				double u1 = generator.NextDouble();
				double u2 = generator.NextDouble() * 2 * Math.PI;
				double u3 = generator.NextDouble() * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1);
				double b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
