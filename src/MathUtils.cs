using UnityEngine;

public class MathUtils : MonoBehaviour 
{

	public static float ConvertBetweenRanges(float value, float inputMin, float inputMax, float outputMin, float outputMax, bool clamp = true)
	{
		// Linear remap. For example, 5 in the range 0 to 10 maps to 150 in the range 100 to 200.
		// If inputMin equals inputMax, the division is by zero.
		float result = outputMin + (outputMax - outputMin) * (value - inputMin) / (inputMax - inputMin);
		if(clamp)
			result = outputMax > outputMin ? Mathf.Clamp(result, outputMin, outputMax) : Mathf.Clamp(result, outputMax, outputMin);
		return result;
	}

	public static float GetBendedZeroToOne(float val)
	{
		// S-curve from 0 at 0 to 1 at 1, passing through 0.5 at 0.5, with zero slope at both ends.
		return Mathf.Sin((val-0.5f)*Mathf.PI)*0.5f+0.5f;
	}

	public static float GetBendedZeroToOneDif(float val)
	{
		// Slope of GetBendedZeroToOne without its factor of pi/2. It is 1 at 0.5 and 0 at both
		// ends.
		return Mathf.Cos((val-0.5f)*Mathf.PI);
	}

	public static Vector3 LimitVectorFromDirection(Vector3 v, Vector3 limitedDirection)
	{
		// limitedDirection's magnitude is the largest allowed component along it. Movement against
		// it, or across it, is left unchanged.
		if (limitedDirection != Vector3.zero)
		{
			//Project to get the current relative direction for our input
			Vector3 projectedInput = Vector3.Project(v, limitedDirection);

			//If that's in the right direction, and has a larger magnitude than our max relative movespeed, scale it down
			if (Vector3.Dot(projectedInput, limitedDirection) > 0.0f)
			{
				float maxMag = limitedDirection.magnitude;
				float currentMag = projectedInput.magnitude;
				if (currentMag > maxMag)
					v *= (maxMag / currentMag);
			}
		}
		return v;
	}

	public static Vector3 GetScaleFromMatrix(Matrix4x4 m)
	{
		// The diagonal equals the scale only when the matrix has no rotation.
		return new Vector3(m.m00, m.m11, m.m22);
	}

	public static float GetDistanceSquared(Vector3 v1, Vector3 v2)
	{
		return (v1.x - v2.x) * (v1.x - v2.x) + (v1.y - v2.y) * (v1.y - v2.y) + (v1.z - v2.z) * (v1.z - v2.z);
	}

	//Increases or decreases value by delta amount, so it approaches target by least possible
	public static float ApproachFloat(float value, float target, float delta)
	{
		return target > value ? Mathf.Min(value + delta, target) : Mathf.Max(value - delta, target);
	}
	
	// https://docs.unity3d.com/Documentation/ScriptReference/Vector3.Cross.html
	public static float GetDistanceFromRay(Vector3 pointOnRay, Vector3 rayDirection, Vector3 point)
	{
		// This gives the true distance only when rayDirection has length 1; otherwise the result
		// is scaled by that length.
		return Vector3.Cross(point - pointOnRay, rayDirection).magnitude;
	}
}
