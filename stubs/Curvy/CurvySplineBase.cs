// Small working replacement for Curvy 1.x: CurvySplineBase, the base of a spline component.
using UnityEngine;

public abstract class CurvySplineBase : MonoBehaviour
{
	/// <summary>
	/// The world position at tf (0 = start, 1 = end of the curve).
	/// </summary>
	public abstract Vector3 Interpolate(float tf, CurvyInterpolation interpolation);
}
