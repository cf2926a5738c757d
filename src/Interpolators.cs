using UnityEngine;

/// <summary>
/// Easing curves from 0 to 1. Every curve clamps t to [0, 1] first, so a time that overshoots
/// the end gives exactly 1.
/// </summary>
public static class Interpolators
{
	/// <summary>
	/// Settings store the number, so the values are fixed explicitly.
	/// </summary>
	public enum Type
	{
		Linear = 0,
		EaseIn = 1,
		EaseOut = 2,
		SmoothStep = 3,
		SmootherStep = 4
	}

	public static float interpolate(float t, Type type)
	{
		t = Mathf.Clamp01(t);
		switch (type)
		{
			case Type.EaseIn:
				return t * t;
			case Type.EaseOut:
				return t * (2f - t);
			case Type.SmoothStep:
				// 3t^2 - 2t^3: zero slope at both ends.
				return t * t * (3f - 2f * t);
			case Type.SmootherStep:
				return SmootherStep(t);
			default:
				return t;
		}
	}

	/// <summary>
	/// Perlin's 6t^5 - 15t^4 + 10t^3: zero slope and zero curvature at both ends.
	/// </summary>
	public static float SmootherStep(float t)
	{
		t = Mathf.Clamp01(t);
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}
}
