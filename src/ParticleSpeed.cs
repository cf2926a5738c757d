/*
 * Over slowdownDuration seconds, lerps the start speed and emission rate of every child
 * ParticleSystem from starting values toward slowed ones. The starting speed is taken from the
 * first child system and applied to all of them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ParticleSpeed : MonoBehaviour
{
    ParticleSystem[] particles;
    float startSpeed = 5;
    public float slowedSpeed = 2;
    public float slowdownDuration = 7;
    public float startEmission = 2;
    public float endEmission = 0.4f;

    void Start ()
    {
        particles = GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particles.Length; i++)
        {
            startSpeed = particles[0].startSpeed;
        }

        // Started after the start speed is read, as its first step already changes the speed.
        StartCoroutine(Slowdown());
    }

    IEnumerator Slowdown()
    {
        bool onOff = true;

        float mTime = 0;

        while (onOff)
        {
            mTime += Time.deltaTime;

            if (mTime < slowdownDuration)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    // With the defaults, halfway through (3.5 of 7 s) speed sits midway between
                    // the read speed and 2, and emission is 1.2, midway from 2 to 0.4.
                    particles[i].startSpeed = Mathf.Lerp(startSpeed, slowedSpeed, (mTime / slowdownDuration));

                    ParticleSystem.EmissionModule em = particles[i].emission;
                    em.rate = new ParticleSystem.MinMaxCurve(Mathf.Lerp(startEmission, endEmission, mTime / slowdownDuration));
                }

            }
            else
            {
                // Values are not snapped to the targets here; the coroutine just ends.
                onOff = false;
            }

            yield return null;
        }
    }
}
