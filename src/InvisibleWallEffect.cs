/*
 * Shows a short pulsing hit effect and plays a random collide sound where the player touches an
 * invisible wall. A player collision passes its first contact point to ShowEffect. ShowEffect
 * takes an inactive effect from a pool shared by all walls, faces it along the contact normal and
 * starts a looping punch-scale tween. A coroutine then stops the tween and deactivates the effect
 * after effectTime, which frees it for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvisibleWallEffect : MonoBehaviour
{
    public GameObject effectPrefab;
    private SceneController sC;
    private TAudioController aC;
    public float effectTime = 0.5f;
    public Vector3 hitSize = new Vector3(2, 2, 2);
    public float effectDepthMod = 0.1f;

    void Start()
    {
        sC = SceneController.Instance;
        aC = sC.tController.audioController;
    }

    void Update()
    {

    }

    void ShowEffect(ContactPoint cPoint)
    {
        GameObject effect = GetEffect();

        if (effect == null) { return; }

        effect.SetActive(true);
        effect.transform.forward = cPoint.normal;
        // The effect is offset effectDepthMod along the contact normal, 0.1 units with the
        // default.
        effect.transform.position = cPoint.point + effect.transform.forward * effectDepthMod;

        aC.PlayScheduledAudio(new ScheduledAudioClip(aC.audioSettings.invisibleWallCollideClips[Random.Range(0, aC.audioSettings.invisibleWallCollideClips.Count)], 0, aC.audioSettings.invisibleWallCollideVolume));

        // The tween period is four times effectTime, so with 0.5 only the first half second of a
        // two-second loop plays before HideEffect stops it.
        iTween.PunchScale(effect, iTween.Hash("amount", hitSize, "looptype", "loop", "space", Space.Self, "time", effectTime * 4f));

        StartCoroutine(HideEffect(effect));
    }

    IEnumerator HideEffect(GameObject go)
    {
        yield return new WaitForSeconds(effectTime);

        iTween.Stop(go);
        // Zero scale keeps a reused instance from keeping the size the tween was stopped at.
        go.transform.localScale = Vector3.zero;
        go.SetActive(false);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Player")
        {
            ShowEffect(collision.contacts[0]);
        }
    }

    /// <summary>
    /// Static, so every wall draws from and adds to the same pool.
    /// </summary>
    static List<GameObject> effectInstances = new List<GameObject>();

    GameObject GetEffect()
    {
        effectInstances.RemoveAll(o => o == null);

        foreach (GameObject o in effectInstances)
        {
            if (o != null)
            {
                if (o.activeSelf == false)
                {
                    return (o);
                }
            }
        }

        // New instances are made only while the pool holds five or fewer, so it tops out at six;
        // past that, a hit shows no effect.
        if (effectInstances.Count > 5) { return null; }

        GameObject go = Instantiate(effectPrefab);
        effectInstances.Add(go);
        return go;
    }

}
