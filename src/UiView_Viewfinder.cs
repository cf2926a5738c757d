using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Subclass to UiView that holds all UI-logic and data for the view-type Viewfinder
/// </summary>
public class UiView_Viewfinder : UiView
{
    public Image ViewFinder;
    public Image Shutter;
    public AudioClip ShutterSound;
    public float ShutterSpeed = 0.01f;

    /// <summary>
    /// Sets up the initial values and state for a view.
    /// (internal use)
    /// </summary>
    protected override void OnBuildView()
    {
        // The shutter starts fully transparent so only PlayEffect shows it.
        Shutter.canvasRenderer.SetAlpha(0);
    }

    protected override void OnCloseView()
    {

    }

    /// <summary>
    /// Show the frame as it's taken
    /// </summary>
    public void PlayEffect()
    {
        // Fades in over ShutterSpeed seconds, and ignoreTimeScale keeps the flash running while
        // the game is paused.
        Shutter.CrossFadeAlpha(1, ShutterSpeed, true);
        StartCoroutine(HideShutter());
        if (ShutterSound != null)
        {
            SceneController.Instance.AudioPlayerInstance.Play2DAudio(ShutterSound);
        }
        else
        {
            Debug.LogWarning("No sound set.");
        }
    }

    private IEnumerator HideShutter()
    {
        // Waits in scaled time, so the fade-out is delayed while timeScale is 0 even though the
        // fades ignore it.
        yield return new WaitForSeconds(ShutterSpeed);
        Shutter.CrossFadeAlpha(0, ShutterSpeed, true);
    }
}
