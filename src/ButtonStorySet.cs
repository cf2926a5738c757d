using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One story set's button in the E-section list. UiView_ESection fills its texts and marks and
/// sets its listeners; the button shows whether its set is in focus and whether its completion
/// is new or already seen.
/// </summary>
public class ButtonStorySet : MonoBehaviour
{
	public Text titleField;
	public Text countField;
	public Button button;
	public CanvasGroup canvasGroup;
	public GameObject newGFX;
	public GameObject completedGFX;
	public GameObject completedNewEffect;

	// Shown while this set's view is open.
	public GameObject focusGFX;
	// Shown when a set that is still redacted is picked; its redaction must be swiped away first.
	public GameObject redactFocusGFX;

	// The completed mark: full while the completion is new, faded to seenAlpha once it is seen.
	public Image completedImage;
	private const float seenAlpha = 0.5f;
	private const float fadeTime = 0.5f;

	public void Focus()
	{
		SetFocus(true, false);
	}

	public void FocusRedact()
	{
		SetFocus(false, true);
	}

	public void UnFocus()
	{
		SetFocus(false, false);
	}

	private void SetFocus(bool focus, bool redactFocus)
	{
		if (focusGFX != null)
		{
			focusGFX.SetActive(focus);
		}
		if (redactFocusGFX != null)
		{
			redactFocusGFX.SetActive(redactFocus);
		}
	}

	/// <summary>
	/// Shows the completion as new. instant sets the look at once, as when the list is built;
	/// otherwise it fades over fadeTime.
	/// </summary>
	public void Completed(bool instant)
	{
		SetCompletedAlpha(1f, instant);
	}

	/// <summary>
	/// Shows the completion as seen: at once when the list is built, faded when the set is opened.
	/// </summary>
	public void CompletedSeen(bool instant)
	{
		SetCompletedAlpha(seenAlpha, instant);
	}

	private void SetCompletedAlpha(float alpha, bool instant)
	{
		if (completedImage != null)
		{
			// Unscaled time, so the fade also runs while the menu has stopped time.
			completedImage.CrossFadeAlpha(alpha, instant ? 0f : fadeTime, true);
		}
	}
}
