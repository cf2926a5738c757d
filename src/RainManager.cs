/*
 * Drives the rain effects from the tracked controller's position each frame. The highest value
 * across ranges, minus the highest across excluders and clamped to 0 to 1, feeds the brightness
 * and rain faders. The same value toggles the turbulence object and scales the rain audio.
 */
using UnityEngine;

public class RainManager : MonoBehaviour
{
    public BrightnessFader bFader;
    public RainEffectFader rFader;
    public Turbulence turb;
    GameObject turbObj;

    public RangeDefinition[] ranges;
    public RangeDefinition[] rangeExcluders;

    public AudioSource aSource;

    TController tCon;
    AudioController aC;
    
	void Start ()
    {
        tCon = SceneController.Instance.tController;
        aC = AppMaster.Instance.AudioControllerInstance;

        if (turb != null)
        {
            turbObj = turb.gameObject;
        }

        if (aSource != null)
        {
            // The source starts silent and playing, so Update only has to set its volume.
            aSource.volume = 0;
            aSource.Play();
        }
    }
	
	void Update ()
    {
        float closestVal = 0;

        foreach (RangeDefinition r in ranges)
        {
            float tVal = r.GetValueForPoint(tCon.Trans.position);
            if (tVal > closestVal)
            {
                closestVal = tVal;
            }
        }

        float closestExcluderVal = 0;

        foreach (RangeDefinition r in rangeExcluders)
        {
            float excVal = r.GetValueForPoint(tCon.Trans.position);
            if (excVal > closestExcluderVal)
            {
                closestExcluderVal = excVal;
            }
        }
        
        if (closestExcluderVal > 0)
        {
            // For example, a range value of 0.9 with an excluder value of 0.4 gives 0.5.
            closestVal = Mathf.Clamp(closestVal - closestExcluderVal, 0, 1);
        }


        if (bFader != null)
        {
            bFader.DoUpdate(closestVal);
        }

        if (rFader != null)
        {
            rFader.DoUpdate(closestVal);
        }

        if (turbObj != null)
        {
            // Turbulence shows only above 0.2: at 0.25 it is on, at exactly 0.2 it is off.
            if (closestVal > 0.2f)
            {
                turbObj.SetActive(true);
            }
            else
            {
                turbObj.SetActive(false);
            }
        }

        if (aSource != null)
        {
            // Volume is closeness times the faded atmosphere volume, e.g. 0.5 times 0.8 gives 0.4.
            aSource.volume = closestVal * aC.CurrentAtmosVolumeFaded;
        }
    }
}
