/*
 * Drifts this object toward random points within dist of its start and makes T's face look at it
 * every frame.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class TestEyes : MonoBehaviour
{
    Vector3 startPos;
    Vector3 targetPos;
    public float dist = 3;
    public float changeMeanInteraval = 2;
    public bool adaptToCam = true;

    
	void Start () 
    {
        startPos = transform.position;
        targetPos = startPos;
        StartCoroutine(ChangeDirection());
    }
	
	void Update () 
    {
        // Moving a fraction of the remaining distance each frame gives an eased approach that
        // slows near the target.
        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime/changeMeanInteraval);
        SceneController.Instance.tController.myFace.MakeEyesLookAt(transform.position, adaptToCam);
	}

    IEnumerator ChangeDirection()
    {
        while (true)
        {
            if (enabled)
                targetPos = startPos + UnityEngine.Random.onUnitSphere * UnityEngine.Random.value * dist;
            // Waits a random 0 to 2*changeMeanInteraval seconds, which averages
            // changeMeanInteraval.
            yield return new WaitForSeconds(UnityEngine.Random.value * changeMeanInteraval * 2);
        }
    }
}
