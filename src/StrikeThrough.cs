using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Strikes out a completed mission: the line (a child image anchored at the text's left edge)
/// is drawn from left to right over the width of the text.
/// </summary>
public class StrikeThrough : MonoBehaviour
{
	public RectTransform line;
	private const float drawTime = 0.4f;

	/// <summary>
	/// Called once the text is set, since the line's length is taken from it.
	/// </summary>
	public void DoStart()
	{
		Text text = GetComponent<Text>();
		// A wrapped text is never wider than its own rect.
		float width = Mathf.Min(text.preferredWidth, GetComponent<RectTransform>().rect.width);
		StartCoroutine(DrawLine(width));
	}

	private IEnumerator DrawLine(float width)
	{
		float time = 0f;
		while (time < 1f)
		{
			// Unscaled time, so the line is drawn while the menu has stopped time.
			time += Time.unscaledDeltaTime / drawTime;
			line.sizeDelta = new Vector2(width * Mathf.Clamp01(time), line.sizeDelta.y);
			yield return null;
		}
	}
}
