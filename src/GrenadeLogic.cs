/*
 * Handles the grenade item. While the player is standing, UseGrenade hands a new grenade to the
 * player controller to throw; while flying, it launches a smoke bomb physics object itself.
 * GrenadeLand is the landing callback: it spawns the smoke effect with sound and retires the
 * previous landed effect. canThrow and the throw time stamp gate smoke bombs between a throw and
 * its landing, and GetSmokeTrans exposes the bomb in flight or, after landing, the latest effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrenadeLogic : MonoBehaviour {

    private SceneController sC;
    private TController tCon;

    public GameObject throwPrefab;
    public GameObject throwPrefabSmokeBomb;
    public GameObject signalStopEffectSmokeBomb;

    private GameObject prevInGameSmoke;

    private float throwTimeSTamp;
    private Transform smokeBombTrans;
    public AudioClip greneadeSound;
    /// <summary>
    /// Cleared by ThrowSmokeBomb and set again by GrenadeLand; while it is false, another smoke
    /// bomb is allowed only after waitTime seconds have passed since the last throw.
    /// </summary>
    private bool canThrow = true;
    private float waitTime = 5f;

    private void Start()
    {
        sC = SceneController.Instance;
        tCon = sC.tController;
    }

    public void UseGrenade()
    {
        if (AppMaster.Instance.HasGrenade)
        {

            // The throw prefab is required even for the smoke bomb path in flight.
            if (throwPrefab != null)
            {
                // States other than STANDING, PLANE_FLY and PLANE_STEER ignore the request.
                if (tCon.TState == TStateType.STANDING)
                {
                    tCon.GoToThrowState(Instantiate(throwPrefab), Camera.main.transform.forward);
                    sC.uiMenu.CloseMenu();
                }
                else if (tCon.TState == TStateType.PLANE_FLY || tCon.TState == TStateType.PLANE_STEER)
                {
                    if (canThrow || Time.time > throwTimeSTamp + waitTime)
                    {
                        ThrowSmokeBomb();
                        sC.uiMenu.CloseMenu();
                    }
                }
            }
            else
            {
                Debug.Log("No throwGrenade prefab set!");
            }
        }
        else 
        {
            Debug.Log("No grenades");
        }
    }

    public void GrenadeLand(Vector3 inGamePos, GameObject smokeType)
    {
        // Clearing the in-flight bomb makes GetSmokeTrans fall back to the landed effect.
        smokeBombTrans = null;

        GameObject effect = Instantiate(smokeType, inGamePos, smokeType.transform.rotation);
        AudioSource source = effect.AddComponent<AudioSource>();
        source.clip = greneadeSound;
        source.Play();

        if (effect != prevInGameSmoke || prevInGameSmoke == null)
        {
            // The previous effect stops emitting new particles and is deactivated later, so its
            // remaining particles can play out before it is hidden.
            if (prevInGameSmoke != null)
            {
                GrenadeSignalEffect gse = prevInGameSmoke.GetComponent<GrenadeSignalEffect>();
                if (gse.effect != null)
                {
                    var em = gse.effect.emission;
                    em.enabled = false;
                    
                }
                if (gse.obj != null)
                {
                    // With a fade object, a stop effect spawns at the old position, the fade
                    // object hides at once, and the old effect is deactivated after 16 s; without
                    // one, only the 11 s deactivation runs.
                    StartCoroutine(Disable(prevInGameSmoke, gse.obj));
                }
                else
                {
                    StartCoroutine(Disable(prevInGameSmoke));
                }
            }

            prevInGameSmoke = effect;
        }

        canThrow = true;
    }


    IEnumerator Disable(GameObject g)
    {
        yield return new WaitForSeconds(11f);
        g.SetActive(false);
    }

    IEnumerator Disable(GameObject g, GameObject fade)
    {
        Instantiate(signalStopEffectSmokeBomb, g.transform.position, Quaternion.identity);
        fade.SetActive(false);
        yield return new WaitForSeconds(16f);
        g.SetActive(false);
    }

    private void ThrowSmokeBomb()
    {
        GameObject g = Instantiate(throwPrefabSmokeBomb);
        smokeBombTrans = g.transform;
        smokeBombTrans.SetParent(null);
        smokeBombTrans.position = tCon.transform.position;
        // The bomb starts 2 units ahead along the player's direction of movement; with zero
        // velocity the normalized vector is zero, so it starts at the player's position.
        smokeBombTrans.position += tCon.MyRigidBody.velocity.normalized * 2f;

        TrailRenderer tr = g.GetComponentInChildren<TrailRenderer>();
        if (tr != null)
        {
            // Clearing removes any trail points already recorded, so the trail begins at the new
            // position.
            tr.Clear();
        }

        // Setup rigidbody
        Rigidbody rb = g.GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = g.AddComponent<Rigidbody>();
        }
        rb.isKinematic = false;

        // Setup collidor
        Collider col = g.GetComponent<Collider>();
        if (col == null)
        {
            g.AddComponent<SphereCollider>();
        }

        // Sound
        AudioClip c = tCon.audioController.audioSettings.grenadeThrowSmokeClip;
        if (c != null) { sC.AudioPlayerInstance.Play2DAudio(c); }

        // Calculate giving force
        Vector3 p = tCon.MyRigidBody.velocity + Vector3.up;
        // The force is (velocity + up) scaled by the setting and applied once with
        // ForceMode.Force; for example, velocity (10,0,0) and a setting of 50 give (500,50,0).
        Vector3 force = p * tCon.tSettings.throwSmokeBombMaxVelocity;
        rb.AddForce(force, ForceMode.Force);
        // Continuous dynamic detection keeps the fast bomb from passing through thin colliders
        // between physics steps.
        rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        canThrow = false;
        throwTimeSTamp = Time.time;
    }

    /// <summary>
    /// Returns the bomb still in flight first, then the last landed effect, otherwise null.
    /// </summary>
    public Transform GetSmokeTrans()
    {
        if (smokeBombTrans != null)
        {
            return smokeBombTrans;
        }
        else if (prevInGameSmoke != null)
        {
            return prevInGameSmoke.transform;
        }
        return null;
    }
}
