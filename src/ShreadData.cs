using UnityEngine;

/// <summary>
/// How the player's scraps fall when the character is shredded: each scrap starts at
/// startVelocity, turns over velocityFadeTime seconds into a fall spread sideways by
/// shreadSpread, travels at shreadSpeed and swings like a leaf.
/// </summary>
[System.Serializable]
public class ShreadData
{
	public Vector3 startVelocity = Vector3.up * 2f;
	public float velocityFadeTime = 0.5f;
	public float shreadSpread = 1f;
	// Must not be zero: the fall time is divided by it.
	public float shreadSpeed = 2f;
	public float swingFrequency = 1f;
	public float swingSize = 0.3f;
}
