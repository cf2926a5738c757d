using UnityEngine;

/// <summary>
/// Rect helpers for the IMGUI bubbles and name tags.
/// </summary>
public static class RectTools
{
	/// <summary>
	/// Moves rect, keeping its size, until it lies inside bounds. A rect wider or taller than
	/// bounds is placed at the bounds' left or top edge.
	/// </summary>
	public static Rect FitRectIntoRect(Rect rect, Rect bounds)
	{
		if (rect.xMax > bounds.xMax)
		{
			rect.x = bounds.xMax - rect.width;
		}
		if (rect.x < bounds.x)
		{
			rect.x = bounds.x;
		}
		if (rect.yMax > bounds.yMax)
		{
			rect.y = bounds.yMax - rect.height;
		}
		if (rect.y < bounds.y)
		{
			rect.y = bounds.y;
		}
		return rect;
	}

	/// <summary>
	/// Rounds position and size to whole pixels, so bubbles and their tails line up.
	/// </summary>
	public static Rect GetIntRect(Rect rect)
	{
		return new Rect(Mathf.Round(rect.x), Mathf.Round(rect.y), Mathf.Round(rect.width), Mathf.Round(rect.height));
	}
}
