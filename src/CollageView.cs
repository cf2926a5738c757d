using UnityEngine;

/// <summary>
/// A collectable shown as a collage of paper pieces in the inspect holder.
/// </summary>
public class CollageView : MonoBehaviour
{
	public RectTransform[] pieces;
	private const float maxTilt = 2f;

	/// <summary>
	/// Gives each piece a small random tilt, so the collage looks laid by hand and differs a
	/// little each time it is opened.
	/// </summary>
	public void BuildCollageView()
	{
		foreach (RectTransform piece in pieces)
		{
			piece.localRotation = Quaternion.Euler(0f, 0f, Random.Range(-maxTilt, maxTilt));
		}
	}
}
