/*
 * One timed prompt of the march input. StartTime restarts a coroutine that shows the prompt at 10%
 * of the duration, plays the count cue at 30% and judges the result at the end. A click while the
 * prompt is visible counts as correct; a click at any other time, or after a mistake, counts as a
 * mistake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimerButton : MonoBehaviour 
{
	public GameObject Parent;
	public Image Button;
	public Text text;
	public RectTransform PushEffect;
	public GameObject pcGraphic;

	private Image pushEffectImage;
	private Image mouseImage;

	private float targetSize;
	private float animationDuraction;

	[HideInInspector]
	public MarchGameInput GameInput;

	private bool clicked = false;
	private bool failed = false;

	private float buttonScaleDiff;

	void Start () 
	{
		PlatformInfo.Platform activePlatform = PlatformInfo.ActivePlatform;
		pushEffectImage = PushEffect.gameObject.GetComponentInChildren<Image>();
		Button.gameObject.SetActive(activePlatform != PlatformInfo.Platform.PC);
		GameInput = transform.parent.GetComponent<MarchGameInput>();
	}

	/// <summary>
	/// On PC only the PC graphic is toggled and the push image stays disabled; the
	/// inactive-inclusive lookup finds the image even while it is hidden.
	/// </summary>
	public void SetActive(bool active)
	{
		PlatformInfo.Platform activePlatform = PlatformInfo.ActivePlatform;
		if(activePlatform == PlatformInfo.Platform.PC)
			pcGraphic.SetActive(active);
		pushEffectImage = PushEffect.gameObject.GetComponentInChildren<Image>(true);
		PushEffect.gameObject.SetActive(active);
		Parent.gameObject.SetActive(active);
		pushEffectImage.enabled = (activePlatform != PlatformInfo.Platform.PC);
	}

	Coroutine animationCoroutine;
	public void StartTime(float duration)
	{
		animationDuraction = duration;
		if(animationCoroutine != null)
			StopCoroutine(animationCoroutine);
		animationCoroutine = StartCoroutine(Timer());
	}
	
	/// <summary>
	/// Every click plays the step sound and hides the prompt, so a second click finds it inactive
	/// and becomes a mistake.
	/// </summary>
	public void Click()
	{
		GameInput.PlayMarchersStepAudio();
		if(!failed && PushEffect.gameObject.activeSelf)
		{
			clicked = true;
		}else
		{
			FailClick();
		}
		SetActive(false);
	}

	public void FailClick()
	{
		GameInput.ShowMistakeAnimation();
		failed = true;
		clicked = false;
	}

	public void ResetButton()
	{
		if(animationCoroutine != null)
		{
			StopCoroutine(animationCoroutine);
			animationCoroutine = null;
		}
		SetActive(false);
		clicked = false;
		failed = false;
	}

	/// <summary>
	/// At the end, a missing click registers a mistake and shows its animation unless a failed
	/// click already showed it; then the button resets for the next round.
	/// </summary>
	IEnumerator Timer()
	{
		yield return new WaitForSeconds(animationDuraction * 0.1f);
		SetActive(true);
		yield return new WaitForSeconds(animationDuraction * 0.2f);
		GameInput.PlayOneTwoAudio();

		yield return new WaitForSeconds(animationDuraction * 0.7f);
		if(!clicked)
		{
			GameInput.RegisterMistake();
			if(!failed)
				GameInput.ShowMistakeAnimation();
		}else
			GameInput.RegisterCorrectClick();
		
		ResetButton();
	}
}
