using UnityEngine;

public static class VectorUtils
{
	/// <summary>
	/// Rotates point by angle degrees about the vertical axis through pivot; positive angles turn
	/// clockwise seen from above, as Quaternion.Euler does.
	/// </summary>
	public static Vector3 RotateY(Vector3 point, float angle, Vector3 pivot)
	{
		return Quaternion.Euler(0f, angle, 0f) * (point - pivot) + pivot;
	}
}
