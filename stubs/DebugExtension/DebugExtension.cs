// Small working replacement for the "Debug Drawing Extension" asset (DebugExtension): debug drawing, which draws nothing here.
using UnityEngine;

public static class DebugExtension
{
	public static void DebugWireSphere(Vector3 position, Color color, float radius = 1f, float duration = 0f, bool depthTest = true)
	{
	}

	public static void DebugArrow(Vector3 position, Vector3 direction, Color color, float duration = 0f, bool depthTest = true)
	{
	}

	public static void DebugArrow(Vector3 position, Vector3 direction)
	{
	}
}
