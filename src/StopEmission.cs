using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class StopEmission : MonoBehaviour {

    // Make a variable that is a list of ParticleSystem components
    private List<ParticleSystem> particles;

    // Use this for initialization
    void Start()
    {
        // Find all children ParticleSystem components and add them to the list of "particles"
        particles = GetComponentsInChildren<ParticleSystem>().ToList();

        // Starts the coroutine that stops the emission
        for (int i = 0; i < particles.Count; i++)
        {
            // One coroutine per child system so each stops on its own after the same wait.
            StartCoroutine(EndEmission(particles[i]));
        }
    }

    IEnumerator EndEmission(ParticleSystem pSys)
    {
        // Emission is cut after 4 seconds; particles already alive finish their lifetime rather
        // than vanishing.
        yield return new WaitForSeconds(4);

        var em = pSys.emission;
        em.rate = 0f;
    }
}
