/*
 * Drives the alpha of a UI image from the loudness of an atmosphere audio source. Start caches the
 * image and source and sizes the sample buffer. Each frame, Update checks that the source plays
 * compareClip and is audible, gets the loudness from GetVolume, and writes it into the image
 * colour's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateFadeLayer : MonoBehaviour {
    [Tooltip("Only runs the script if this AudioClip is playing")]
    public AudioClip compareClip;
    public int qSamples = 1024;
    public float rmsValue;
    public float refValue = 0.1f;
    public float volume = 1f;
    public Color color = Color.white;
    [Range(0, 1)]
    public float clampMax = 1f;

    float[] samples;
    AudioSource aSource;
    SceneController sC;
    GameObject obj;
    Image image;
    void Start() {
        sC = SceneController.Instance;
        obj = sC.uiCanvas.thunder;
        image = obj.GetComponent<Image>();
        aSource = AppMaster.Instance.AtmosphereControllerInstance.AudioSource;
        // GetVolume reads qSamples values, so this buffer length must match it.
        samples = new float[qSamples];
        obj.SetActive(true);
    }

    void Update() {
        if (aSource.clip == compareClip && aSource.volume > 0) {
            if (!obj.activeSelf) {
                obj.SetActive(true);
            }
            GetVolume();
            // Example: volume 2 and rmsValue 0.3 give alpha 0.6, while an rmsValue of 0.8 gives
            // 1.6, which is capped at clampMax.
            float _alpha = Mathf.Clamp(volume * rmsValue, 0, clampMax);
            color.a = _alpha;
            image.color = color;
        }
        else {
            // Hides the image through transparency while leaving the object active.
            image.color = Color.clear;
        }
    }

    void GetVolume() {
        aSource.GetOutputData(samples, 0);
        float sum = 0f;
        for (int i = 0; i < qSamples; i++) {
            sum += samples[i] * samples[i];
        }
        // Root mean square of channel 0's latest output samples.
        rmsValue = Mathf.Sqrt(sum / qSamples);
    }
}
