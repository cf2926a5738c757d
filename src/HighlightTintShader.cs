/*
 * Pulses a renderer's "_Tint" and "_Multiplier" shader values. Show starts a looping coroutine
 * that ramps from the From values to the To values and back, taking FadeTime each way. Hide stops
 * it and sets every material to multiplier 1 and a white tint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighlightTintShader : MonoBehaviour {

    public Renderer targetRenderer;

    public Color ColorFrom;
    public Color ColorTo;

    public float MultiplierFrom;
    public float MultiplierTo;

    public float FadeTime;
    public Interpolators.Type interpolator;

    Coroutine fadeCoroutine;
    private float currentFade;

    private void Start() {
    }

    /// <summary>
    /// The last step of each ramp can pass 1 or 0 slightly before the loop exits. With loop, the
    /// next cycle starts as a new coroutine whose handle replaces fadeCoroutine, so Show and Hide
    /// can still stop it.
    /// </summary>
    IEnumerator FadeInOut(bool loop = false) {

        currentFade = 0;
        while (currentFade < 1) {
            currentFade += Time.deltaTime / FadeTime;
            SetValues(Interpolators.interpolate(currentFade, interpolator));
            yield return 0;
        }

        currentFade = 1;
        while (currentFade > 0) {
            currentFade -= Time.deltaTime / FadeTime;
            SetValues(Interpolators.interpolate(currentFade, interpolator));
            yield return 0;
        }

        if (loop) {
            fadeCoroutine = StartCoroutine(FadeInOut(true));
        }
    }

    /// <summary>
    /// After the chosen interpolator, a val of 0 gives the From values and 1 gives the To values.
    /// </summary>
    void SetValues(float val) {
        foreach (Material t in targetRenderer.materials) {
            t.SetFloat("_Multiplier", Mathf.Lerp(MultiplierFrom, MultiplierTo, val));
            t.SetColor("_Tint", Color.Lerp(ColorFrom, ColorTo, val));
        }
    }

    public void Show() {
        if (fadeCoroutine != null) {
            StopCoroutine(fadeCoroutine);
        }

        fadeCoroutine = StartCoroutine(FadeInOut(true));
    }

    public void Hide()
    {
        if (fadeCoroutine != null) {
            StopCoroutine(fadeCoroutine);
        }

        foreach (Material t in targetRenderer.materials) {
            t.SetFloat("_Multiplier", 1f);
            t.SetColor("_Tint", Color.white);
        }
    }

}
