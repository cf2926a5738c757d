// Small working replacement for Curvy 1.x: CurvySpline, a curve through its child control points.
using System.Collections.Generic;
using UnityEngine;

public class CurvySpline : CurvySplineBase
{
	const int SAMPLES_PER_SEGMENT = 20;
	const int REFINE_STEPS = 20;

	// The control points: the children of the transform, in order, in world space.
	List<Vector3> ControlPoints()
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < transform.childCount; i++)
			points.Add(transform.GetChild(i).position);
		return points;
	}

	/// <summary>
	/// The Catmull-Rom point at tf; each segment between two control points takes an equal share of tf.
	/// </summary>
	public override Vector3 Interpolate(float tf, CurvyInterpolation interpolation)
	{
		return Interpolate(ControlPoints(), tf);
	}

	static Vector3 Interpolate(List<Vector3> points, float tf)
	{
		if (points.Count == 0)
			return Vector3.zero;
		if (points.Count == 1)
			return points[0];
		int segments = points.Count - 1;
		float f = Mathf.Clamp01(tf) * segments;
		int seg = Mathf.Min((int)f, segments - 1);
		float t = f - seg;
		Vector3 p1 = points[seg];
		Vector3 p2 = points[seg + 1];
		// The end points stand in for the missing neighbours at the ends.
		Vector3 p0 = seg > 0 ? points[seg - 1] : p1;
		Vector3 p3 = seg + 2 < points.Count ? points[seg + 2] : p2;
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	/// <summary>
	/// The tf of the point of the curve nearest to p: the best of evenly spread samples, then refined
	/// between its neighbours.
	/// </summary>
	public float GetNearestPointTF(Vector3 p)
	{
		List<Vector3> points = ControlPoints();
		if (points.Count < 2)
			return 0f;
		int samples = (points.Count - 1) * SAMPLES_PER_SEGMENT;
		float bestTF = 0f;
		float bestDist = float.MaxValue;
		for (int i = 0; i <= samples; i++) {
			float tf = (float)i / samples;
			float dist = (Interpolate(points, tf) - p).sqrMagnitude;
			if (dist < bestDist) {
				bestDist = dist;
				bestTF = tf;
			}
		}
		// Narrows the interval around the best sample (ternary search).
		float lo = Mathf.Max(0f, bestTF - 1f / samples);
		float hi = Mathf.Min(1f, bestTF + 1f / samples);
		for (int i = 0; i < REFINE_STEPS; i++) {
			float a = lo + (hi - lo) / 3f;
			float b = hi - (hi - lo) / 3f;
			if ((Interpolate(points, a) - p).sqrMagnitude < (Interpolate(points, b) - p).sqrMagnitude)
				hi = b;
			else
				lo = a;
		}
		float refined = (lo + hi) / 2f;
		if ((Interpolate(points, refined) - p).sqrMagnitude < bestDist)
			return refined;
		return bestTF;
	}
}
