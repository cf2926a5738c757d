/*
 * Shows a save indicator. The icon starts invisible, and PlayEffect fades it in over a second
 * while rotating the object for two seconds, then fades it out after one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveIcon : MonoBehaviour
{
	public Image icon;

	private void Start()
	{
		icon.canvasRenderer.SetAlpha(0f);
	}

	public void PlayEffect()
	{
		FadeIn();
		iTween.RotateBy(base.gameObject, iTween.Hash("amount", new Vector3(0f, 0f, 2.5f), "time", 2f, "easetype", "linear"));
		Invoke("FadeOut", 1f);
	}

	private void FadeIn()
	{
		// The fades pass ignoreTimeScale true, so they run even when time is scaled or paused.
		icon.CrossFadeAlpha(1f, 1f, true);
	}

	private void FadeOut()
	{
		icon.CrossFadeAlpha(0f, 1f, true);
	}
}
