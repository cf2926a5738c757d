using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Camera image effect that fades the picture to black (FadeOut) and back (FadeIn) over the
/// times of AppSettings.FadeSettings, eased with its easing, then calls back.
/// </summary>
public class ScreenFade : MonoBehaviour {

	// Set by a fade-out before a scene change, so the next scene's camera opens black and fades
	// in by itself.
	static bool fadeInOnSceneStart = false;

	Material material;
	// 0 shows the picture, 1 is black.
	float blackness = 0f;
	Coroutine fadeCoroutine;
	Action pendingDone;

	public ScreenFadeSettings Settings { get { return AppMaster.Instance.settings.FadeSettings; } }

	void Awake () {
		// The shader must be included in the build for Shader.Find to locate it at runtime.
		material = new Material (Shader.Find ("Hidden/ScreenFade"));
	}

	void Start () {
		if (fadeInOnSceneStart) {
			fadeInOnSceneStart = false;
			FadeIn (true, null);
		}
	}

	/// <summary>
	/// Fades to black over fadeOutTime, holds black for fadeOutPause, then calls onDone.
	/// sceneChange tells the next scene's camera to fade in by itself.
	/// </summary>
	public void FadeOut (bool sceneChange, Action onDone) {
		fadeInOnSceneStart = sceneChange;
		StartFade (Fade (1f, 0f, Settings.fadeOutTime, Settings.fadeOutPause), onDone);
	}

	/// <summary>
	/// Holds for fadeInPause, fades the picture in over fadeInTime, then calls onDone.
	/// sceneChange starts from full black; otherwise the fade starts from where the screen is.
	/// </summary>
	public void FadeIn (bool sceneChange, Action onDone) {
		if (sceneChange) {
			blackness = 1f;
		}
		StartFade (Fade (0f, Settings.fadeInPause, Settings.fadeInTime, 0f), onDone);
	}

	/// <summary>
	/// A new fade replaces a running one; the replaced fade's callback is called first, so a
	/// waiting caller always goes on.
	/// </summary>
	void StartFade (IEnumerator fade, Action onDone) {
		if (fadeCoroutine != null) {
			StopCoroutine (fadeCoroutine);
		}
		CallPendingDone ();
		pendingDone = onDone;
		fadeCoroutine = StartCoroutine (fade);
	}

	IEnumerator Fade (float target, float pauseBefore, float time, float pauseAfter) {
		if (pauseBefore > 0f) {
			yield return new WaitForSeconds (pauseBefore);
		}
		float from = blackness;
		float t = 0f;
		while (t < 1f) {
			// A time of zero ends the fade in one frame.
			t = time > 0f ? t + Time.deltaTime / time : 1f;
			blackness = Mathf.Lerp (from, target, Interpolators.interpolate (t, Settings.easing));
			yield return null;
		}
		blackness = target;
		if (pauseAfter > 0f) {
			yield return new WaitForSeconds (pauseAfter);
		}
		fadeCoroutine = null;
		CallPendingDone ();
	}

	void CallPendingDone () {
		if (pendingDone != null) {
			Action done = pendingDone;
			pendingDone = null;
			done ();
		}
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetFloat ("_Fade", blackness);
		Graphics.Blit (source, destination, material);
	}
}
