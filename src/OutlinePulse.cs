/*
 * Pulses the material's _OutlineWidth between 0.005 and 0.009 while the material has an
 * _OutlineColor property. Update starts a single Pulse coroutine, guarded by the pulse flag. The
 * coroutine clears the flag and ends once the property is gone, so a later Update can start it
 * again.
 */
using System.Collections;
using UnityEngine;

public class OutlinePulse : MonoBehaviour
{
    bool pulse;
    Material mat;

    void Start()
    {
    }

    void Update()
    {
        if (GetComponent<SkinnedMeshRenderer>().material.HasProperty("_OutlineColor"))
        {
            if (pulse == false)
            {
                pulse = true;
                StartCoroutine(Pulse());
            }
        }
    }

    IEnumerator Pulse()
    {
        bool onOff = true;

        float mTime = 0;
        bool oneWay = false;

        Material mat = GetComponent<SkinnedMeshRenderer>().material;

        while (onOff)
        {
            // mTime climbs to 1, then oneWay turns it back down to 0 and up again, a
            // one-second-each-way triangle wave that SmoothStep eases.
            if ((mTime < 1) && (oneWay == false))
            {
                mTime += Time.deltaTime;
            }
            else
            {
                oneWay = true;
            }

            if ((oneWay) && (mTime > 0))
            {
                mTime -= Time.deltaTime;
            }
            else
            {
                oneWay = false;
            }

            mat.SetFloat("_OutlineWidth", Mathf.SmoothStep(0.005f, 0.009f, mTime));

            // The property is rechecked every frame so the pulse stops as soon as the outline is
            // removed from the material.
            if (GetComponent<SkinnedMeshRenderer>().material.HasProperty("_OutlineColor") == false)
            {
                pulse = false;
                onOff = false;
            }

            yield return null;
        }
    }
}
