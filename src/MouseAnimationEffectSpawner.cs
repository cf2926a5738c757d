/*
 * SpawnEffect instantiates a randomly picked effect at a randomly picked spawn point and parents
 * it under the given RectTransform.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MouseAnimationEffectSpawner : MonoBehaviour
{
    #region Public Properties
    public GameObject[] effects;
    public RectTransform parent;
    public RectTransform[] spawnPoints;
    #endregion



    #region Main methods
    public void SpawnEffect()
    {
        GameObject randomEffect = effects[UnityEngine.Random.Range(0, effects.Length)];

        RectTransform randomSpawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
        var newGo = GameObject.Instantiate(randomEffect);
        RectTransform rt = newGo.GetComponent<RectTransform>();
        rt.position = randomSpawnPoint.position;

        // The position is set first, and SetParent keeps world position by default, so the effect
        // stays on the spawn point.
        rt.SetParent(parent);
    }
    #endregion
}
