/*
 * Asset holding a video clip path, width and height, hidden in Inspector.
 */
using UnityEngine;

public class MultiPlatformMovieTexture : ScriptableObject
{
	#region Public members
	[HideInInspector]
	public string videoClipPath;
	[HideInInspector]
	public int width;
	[HideInInspector]
	public int height;
	#endregion
}
