/*
 * Keeps this object at the tController's height, clamped to the parent collider's vertical bounds,
 * and raises the high-pass cutoff as its local height rises.
 */
using UnityEngine;

[RequireComponent( typeof( SimpleAudioZone ) )]
[RequireComponent( typeof( AudioHighPassFilter ) )]
[RequireComponent( typeof( AudioSource ) )]
public class AirstreamAudio : MonoBehaviour
{
    const float FREQ_MIN = 250f;
    const float FREQ_MAX = 2700f;
    AudioHighPassFilter highPassFilter;
    TController tCon;
    Transform trans;

    float maxHeight;
    float minHeight;

    void Start()
    {
        highPassFilter = GetComponent<AudioHighPassFilter>();  
        tCon = SceneController.Instance.tController;
        trans = transform;

        CalcMaxMinHeight();
    }

    void LateUpdate()
    {
        trans.position = new Vector3(trans.position.x, Mathf.Clamp(tCon.Trans.position.y, minHeight, maxHeight), trans.position.z);
        // Zeroes local x and z so the source stays centred on its parent horizontally.
        trans.localPosition = new Vector3(0, trans.localPosition.y, 0);

        // Example: local y 0.5 gives percent 0.5 and cutoff 250 + 1350 = 1600 Hz; at local y 2 or
        // above, Min caps the cutoff at 2700 Hz.
        float percent = (trans.localPosition.y + 1) / 3;
        highPassFilter.cutoffFrequency = Mathf.Min((FREQ_MIN + FREQ_MAX * percent), FREQ_MAX);
    }

    void CalcMaxMinHeight()
    {
        Collider coll = trans.parent.GetComponent<Collider>();
        // Without a collider, both heights stay 0, so world y is pinned to 0.
        if (coll != null)
        {
            maxHeight = coll.bounds.max.y;
            minHeight = coll.bounds.min.y;
        }
    }
}
