using UnityEngine;

/// <summary>
/// Added to an object when it is thrown; calls the registered callback on the object's first
/// collision.
/// </summary>
public class ThrownObject : MonoBehaviour
{
	private System.Action collisionCallback;

	public void RegisterCollisionCallback(System.Action callback)
	{
		collisionCallback = callback;
	}

	void OnCollisionEnter(Collision collision)
	{
		// Cleared before the call, so later collisions report nothing.
		if (collisionCallback != null)
		{
			System.Action callback = collisionCallback;
			collisionCallback = null;
			callback();
		}
	}
}
