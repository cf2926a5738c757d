/*
 * Makes an object act once when clicked: it deactivates itself, can swap its renderers to an
 * inactive material, and sends an event to a PlayMaker FSM. Start builds the replacement material
 * arrays and an attractor particle effect. Update plays that effect while the player is outside
 * the radius and stops it when the player is close, if the settings ask for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractiveObject_Activate : InteractiveObject
{

    public Transform pickupEffectSpawnPoint;
    private ParticleSystem pickupEffectParticleSystem;

    /// <summary>
    /// Built in Start only when useInactiveMaterial is set. Each renderer maps to an array the
    /// length of its shared materials, with inactiveMaterial in every slot.
    /// </summary>
    Dictionary<Renderer, Material[]> inactiveMaterials;
    public bool useInactiveMaterial;
    public Material inactiveMaterial;

    // Play Maker receiver if needed...
    public PlayMakerFSM playMakerBehavior;
    public string eventToSend = "NEXT";

    public override void Start () {
        base.Start();

        if (useInactiveMaterial) {
            inactiveMaterials = new Dictionary<Renderer, Material[]>();
            foreach (Renderer rend in renderersToSubstitute) {
                List<Material> tempMats = new List<Material>();
                foreach (Material mat in rend.sharedMaterials) {
                    Material newMat = new Material(mat);
                    newMat = inactiveMaterial;
                    tempMats.Add(newMat);
                }
                inactiveMaterials[rend] = tempMats.ToArray();
            }
        }

        // Runs in Start, after base Awake has cached aS, which the prefab choice reads.
        SpawnPickupEffect();

        // Falls back to an FSM on the same object.
        if(playMakerBehavior == null) {
            playMakerBehavior = GetComponent<PlayMakerFSM>();
        }
    }

    /// <summary>
    /// Returns early when an effect already exists, so repeated calls from UsePickupEffect spawn
    /// only one. Nothing spawns without a prefab, a spawn point and useAttractorEffect.
    /// </summary>
    public override void SpawnPickupEffect() {
        base.SpawnPickupEffect();
        if(pickupEffect != null) {
            return;
        }
        GameObject attractorEffect = null;
        if (objectiveObject) {
            attractorEffect = aS.objectiveAttractorEffect;
        } else {
            attractorEffect = aS.optionalAttractorEffect;
        }
        if (attractorEffect != null && pickupEffectSpawnPoint != null && useAttractorEffect) {
            pickupEffect = (GameObject)GameObject.Instantiate(attractorEffect, pickupEffectSpawnPoint.position, pickupEffectSpawnPoint.rotation);
            pickupEffect.transform.SetParent(pickupEffectSpawnPoint);
            pickupEffectParticleSystem = pickupEffect.GetComponent<ParticleSystem>() as ParticleSystem;
            // The new instance may already be playing. It is stopped and cleared so that Update
            // decides when it plays.
            if (pickupEffectParticleSystem.isPlaying) {
                pickupEffectParticleSystem.Stop(true);
                pickupEffectParticleSystem.Clear(true);
            }
        }
    }

    /// <summary>
    /// Inside the radius, the effect stops only when the settings turn attractors off when close.
    /// Outside, a stopped effect restarts. An inactive object stops it.
    /// </summary>
    public override void Update () {
        base.Update();
        if (isActive && pickupEffectParticleSystem != null) {
            if (IsInsideRadius) {
                if (pickupEffectParticleSystem != null && aS.turnOffAttractorsWhenClose && pickupEffectParticleSystem.isPlaying) {
                    pickupEffectParticleSystem.Stop(true);
                    pickupEffectParticleSystem.Clear(true);
                }
            } else {
                if (pickupEffectParticleSystem.isStopped) {
                    pickupEffectParticleSystem.Play(true);
                }
            }
        } else if(pickupEffectParticleSystem != null && pickupEffectParticleSystem.isPlaying) {
            pickupEffectParticleSystem.Stop(true);
            pickupEffectParticleSystem.Clear(true);
        }
    }

    public override void RegisterExitedRadius()
    {
        base.RegisterExitedRadius();
    }

    public override void ActivationAction()
    {
        base.ActivationAction();
        // Set directly rather than through Activate, so the radius handlers are not run again.
        this.isActive = false;
        if (useInactiveMaterial) {
            foreach (var item in inactiveMaterials) {
                item.Key.sharedMaterials = item.Value;
            }
        }
        if(playMakerBehavior != null) {
            playMakerBehavior.Fsm.Event(eventToSend);
        }
    }

    /// <summary>
    /// A stopped effect restarts even on deactivation. The next Update stops it again if isActive
    /// is false.
    /// </summary>
    public override void Activate(bool activate) {
        base.Activate(activate);
        if (pickupEffectParticleSystem != null && pickupEffectParticleSystem.isStopped) {
            pickupEffectParticleSystem.Play(true);
        }
    }
}
