/*
 * Enables this object's Animator once the start delay of the nearest ParticleSystem on this object
 * or its parents has passed.
 */
using System.Collections;
using UnityEngine;

public class EnableAnimator : MonoBehaviour
{
    float delay;

    void Start()
    {
        delay = GetComponentInParent<ParticleSystem>().startDelay;
        StartCoroutine(StartAnimator());
    }

    IEnumerator StartAnimator()
    {
        yield return new WaitForSeconds(delay);

        GetComponent<Animator>().enabled = true;
    }

}
