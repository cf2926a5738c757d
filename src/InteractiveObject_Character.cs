/*
 * Drives a character whose behaviour is scripted by a PlayMaker FSM that can be assigned or
 * swapped at runtime. Start picks the objective or optional attractor prefab. SpawnEffect then
 * puts one copy under objectiveEffectSpawnPoint, kept silent until Update plays it while the
 * player is outside the radius. Entering and leaving the radius and activation are passed to the
 * FSM as eventOnEnter, eventOnExit and eventOnClick. SetPM rebinds the FSM and respawns the effect
 * when the objective flag changes. TempDeactivate stores a snapshot that ReturnFromTempDeactivate
 * later replays, so it must be called first.
 */
using UnityEngine;

public class InteractiveObject_Character : InteractiveObject
{
    //Set In Editor
    public Transform attentionTransform;
    public string eventOnClick = "NEXT"; //event to send to the assigned PlayMakerBehavior on click
    public string eventOnEnter = "Enter"; //event to send to the assigned PlayMakerBehavior when entering radius
    public string eventOnExit = "Exit"; //event to send to the assigned PlayMakerBehavior when exiting radius
    public bool rotateTowardsPlayer = true;
    public Transform objectiveEffectSpawnPoint;
    private GameObject effect;
    private ParticleSystem pickupEffectParticleSystem;
    public PlayMakerFSM playMakerBehavior;
    public bool stayOnGround = false;
    [Tooltip("will adjust the hight from the ground when using stayOnGround")]
    public float stayOnGroundExtraHeight = 0;
    /// <summary>
    /// Shared by both raycasts in LateUpdate and holds the last ground hit.
    /// </summary>
    RaycastHit hit;

    public override void Start()
    {
        base.Start();
        // The prefab is kept in the field so SpawnPickupEffect can spawn the same kind later; it
        // stays null if the chosen prefab is unassigned.
        if (objectiveObject)
        {
            effect = aS.objectiveAttractorEffect;
        }
        else
        {
            effect = aS.optionalAttractorEffect;
        }
        if (effect != null)
        {
            SpawnEffect(effect);
        }

    }

    public override void SpawnPickupEffect()
    {
        base.SpawnPickupEffect();
        // An existing effect is left alone. Otherwise the prefab picked in Start is used; before
        // Start that field is still null and only a log line results.
        if (pickupEffect != null) return;

        SpawnEffect(effect);
    }

    /// <summary>
    /// The parameter shadows the field, so SetPM can pass a different prefab. Nothing is spawned
    /// without a spawn point or with useAttractorEffect off, and that case logs nothing.
    /// </summary>
    void SpawnEffect(GameObject effect)
    {
        if (effect != null)
        {
            if (objectiveEffectSpawnPoint != null && useAttractorEffect)
            {
                //only spawn the effect once:
                if (pickupEffect == null)
                {
                    pickupEffect = Instantiate(effect, objectiveEffectSpawnPoint.position, objectiveEffectSpawnPoint.rotation) as GameObject;
                    pickupEffect.transform.SetParent(objectiveEffectSpawnPoint);
                    pickupEffectParticleSystem = pickupEffect.GetComponent<ParticleSystem>();
                    // Stopped and cleared at once so a prefab that plays on awake stays dark until
                    // Update restarts it outside the radius.
                    if (pickupEffectParticleSystem.isPlaying)
                    {
                        pickupEffectParticleSystem.Stop(true);
                        pickupEffectParticleSystem.Clear(true);
                    }
                }
            }
        }
        else
        {
            UnityEngine.Debug.Log("Effect is null!, can't spawn it");
        }
    }

    private void LateUpdate()
    {
        if (stayOnGround)
        {
            // Joins three layers into one mask; only colliders on them count as ground.
            int layerMask = (1 << 8) | (1 << 9) | (1 << 29);
            // The first ray starts one unit above the pivot and reaches 10 units down, so ground
            // up to one unit above the pivot is still found. Example: pivot y 5, floor y 3 and
            // extra height 0.2 give y 3.2.
            if (Physics.Raycast(transform.position + Vector3.up, -Vector3.up, out hit, 10, layerMask))
            {
                transform.position = hit.point + Vector3.up * stayOnGroundExtraHeight;
            }
            else if (Physics.Raycast(transform.position, Vector3.up, out hit, 10, layerMask))
            {
                transform.position = hit.point + Vector3.up * stayOnGroundExtraHeight;
            }
        }
    }

    public override void Update()
    {
        base.Update();

        // With activeEvenIfPlayerIsNotClose set this branch is skipped, and the else stops the
        // effect on every frame it plays.
        if (isActive && !activeEvenIfPlayerIsNotClose)
        {
            if (IsInsideRadius)
            {
                if (rotateTowardsPlayer)
                {
                    //always face towards player
                    Transform tr = sC.tController.Trans;
                    Vector3 direction = tr.position;
                    // Flattening the target to the attention transform's height limits the turn to
                    // yaw.
                    direction.y = attentionTransform.position.y;
                    attentionTransform.LookAt(direction, Vector3.up);
                }

                if (pickupEffectParticleSystem != null)
                {
                    if (aS.turnOffAttractorsWhenClose)
                    {

                        if (pickupEffectParticleSystem.isPlaying)
                        {
                            pickupEffectParticleSystem.Stop(true);
                            pickupEffectParticleSystem.Clear(true);
                        }
                    }
                }
            }
            else
            {
                // Outside the radius a stopped effect restarts, so walking away after it was
                // turned off near the player brings it back.
                if (pickupEffectParticleSystem != null && pickupEffectParticleSystem.isStopped)
                {
                    pickupEffectParticleSystem.Play(true);
                }
            }

        }
        else if (pickupEffectParticleSystem != null && pickupEffectParticleSystem.isPlaying)
        {
            pickupEffectParticleSystem.Stop(true);
            pickupEffectParticleSystem.Clear(true);
        }
    }

    public override void RegisterExitedRadius()
    {
        base.RegisterExitedRadius();
        // Enter and exit events reach the FSM only while active and while this component is
        // enabled on an active object.
        if (playMakerBehavior != null & isActive && this.isActiveAndEnabled)
        {
            playMakerBehavior.Fsm.Event(eventOnExit);
        }
    }

    public override void RegisterEnteredRadius()
    {
        base.RegisterEnteredRadius();
        if (playMakerBehavior != null & isActive && this.isActiveAndEnabled)
        {
            playMakerBehavior.Fsm.Event(eventOnEnter);
        }
    }

    public override void ActivationAction()
    {
        base.ActivationAction();

        // Cleared before the event is sent, so Update stops the effect and no enter or exit events
        // go out until SetPM activates it again.
        isActive = false;
        if (playMakerBehavior != null)
        {
            playMakerBehavior.Fsm.Event(eventOnClick); //send chosen event
        }

    }

    //set the playmaker FSM instance to look for. Can be null if there is none.
    public void SetPM(GameObject go, bool useAttractor, bool isObjectiveObject)
    {

        if (go != null && go.GetComponent<PlayMakerFSM>() != null)
        {

            // The effect is rebuilt only when the objective flag changes; otherwise useAttractor
            // is ignored and the current effect stays.
            if (objectiveObject != isObjectiveObject)
            {
                Destroy(pickupEffect);
                pickupEffect = null;
                objectiveObject = isObjectiveObject;
                useAttractorEffect = useAttractor;
                if (useAttractor)
                {
                    if (isObjectiveObject)
                    {
                        SpawnEffect(aS.objectiveAttractorEffect);
                    }
                    else
                    {
                        SpawnEffect(aS.optionalAttractorEffect);
                    }
                }
            }
            playMakerBehavior = go.GetComponent<PlayMakerFSM>();
            isActive = true;
            // Sends Enter or Exit at once so the new FSM starts in step with where the player is.
            if (IsInsideRadius)
            {
                RegisterEnteredRadius();
            }
            else
            {
                RegisterExitedRadius();
            }
        }
        else
        {
            // Exit is sent while the old FSM and isActive are still set, because
            // RegisterExitedRadius checks both; clearing them first would suppress it.
            RegisterExitedRadius();
            playMakerBehavior = null;
            isActive = false;
        }

        // SetPM toggles the interact effect only for objects that are active at any distance.
        if (activeEvenIfPlayerIsNotClose)
        {
            if (go != null)
            {
                if (interactEffect != null)
                {
                    interactEffect.SetActive(true);
                }
            }
            else
            {
                if (interactEffect != null)
                {
                    interactEffect.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Snapshot written by TempDeactivate and read by ReturnFromTempDeactivate.
    /// </summary>
    GameObject tempGo;
    bool tempUseAttractorEffect;
    bool tempObjectiveObject;
    bool canReturn = false;
    public void TempDeactivate()
    {
        if (isActive)
        {
            tempGo = this.playMakerBehavior.gameObject;
            tempUseAttractorEffect = useAttractorEffect;
            tempObjectiveObject = objectiveObject;
            // SetPM with null sends Exit and deactivates but leaves objectiveObject as it was, so
            // restoring the same flag later does not respawn the effect.
            SetPM(null, false, false);
            canReturn = true;
        }
        else
        {
            // Nothing active to restore, so a later return does nothing.
            canReturn = false;
        }
    }

    public void ReturnFromTempDeactivate(bool sendEvent, string eventToSend)
    {
        // canReturn is not reset here, so a second call applies the same snapshot again.
        if (canReturn)
        {
            SetPM(tempGo, tempUseAttractorEffect, tempObjectiveObject);
            if (sendEvent)
            {
                if (playMakerBehavior != null)
                {
                    // Sent after SetPM has already sent Enter or Exit to the same FSM.
                    playMakerBehavior.SendEvent(eventToSend);
                }
            }
        }
    }

    public override void Activate(bool activate)
    {
        base.Activate(activate);
        // Restarts a stopped effect; Update may stop it again on the next frame if the player is
        // close or the object is inactive.
        if (pickupEffectParticleSystem != null && pickupEffectParticleSystem.isStopped)
        {
            pickupEffectParticleSystem.Play(true);
        }
    }
}
