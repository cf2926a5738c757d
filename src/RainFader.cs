/*
 * Each frame, fades rain by the tracked controller's position. Its closeness in range, reduced by
 * its closeness in rangeExcluder, lerps the particle start color, and the lerped color's alpha
 * goes to _Alpha on each listed renderer.
 */
using UnityEngine;

public class RainFader : MonoBehaviour
{
    public ParticleSystem particles;

    public MeshRenderer[] renders;

    public Color farColor;
    public Color closeColor;

    public RangeDefinition range;
    public RangeDefinition rangeExcluder;

    TController tCon;

    void Start ()
    {
        tCon = SceneController.Instance.tController;
    }
	
	void Update ()
    {
        float tVal = range.GetValueForPoint(tCon.Trans.position);

        if (rangeExcluder != null)
        {
            float excVal = rangeExcluder.GetValueForPoint(tCon.Trans.position);
            if (excVal > 0)
            {
                // For example, 0.8 in range and 0.3 in the excluder leave 0.5; an excluder value
                // above the range value clamps to 0.
                tVal = Mathf.Clamp(tVal - excVal, 0, 1);
            }
        }

        Color faderColor = Color.Lerp(farColor, closeColor, tVal);

        if (particles != null)
        {
            particles.startColor = Color.Lerp(farColor, closeColor, tVal);
        }

        if (renders != null)
        {
            foreach (MeshRenderer r in renders)
            {
                r.material.SetFloat("_Alpha", faderColor.a);
            }
        }
    }
}
