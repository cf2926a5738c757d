/*
 * Drives an orienteering post that spins and bobs while active and faces the camera once the
 * player is inside its radius. It shows an objective or optional attractor effect under
 * pickupEffectSpawnPoint. Activation deactivates the post and sends eventToSend to its FSM; if no
 * FSM is assigned, Start takes one from the same object.
 */
using UnityEngine;

public class InteractiveObject_Post : InteractiveObject {

    //Set In Editor
    public Transform attentionTransform;
    /// <summary>
    /// Rest position captured in Awake so the bob in Update always swings around it.
    /// </summary>
    private Vector3 attentionTransLocalStartPos;
    public Transform pickupEffectSpawnPoint;
    private ParticleSystem pickupEffectParticleSystem;
    public string eventToSend = "NEXT"; //event to send to this object's playmakerbehevior
    public PlayMakerFSM playMakerBehavior;
    public int OrienteeringIndex;

    private float upDownSpeed = 2.0f;
    private float upDownMagnitude = 0.08f;
    private float rotationSpeed = 90;

    public override void Awake()
    {
        base.Awake();
        attentionTransLocalStartPos = attentionTransform.localPosition;
    }

    public override void Start()
    {
        base.Start();
        SpawnPickupEffect();
        if (playMakerBehavior == null)
        {
            playMakerBehavior = GetComponent<PlayMakerFSM>();
        }
    }

    public override void SpawnPickupEffect()
    {
        base.SpawnPickupEffect();
        // Returns early when an effect already exists, so repeated calls never spawn a second one.
        if (pickupEffect != null) return;
        GameObject effect = null;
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
            if (pickupEffectSpawnPoint != null && useAttractorEffect)
            {
                pickupEffect = Instantiate(effect, pickupEffectSpawnPoint.position, pickupEffectSpawnPoint.rotation) as GameObject;
                pickupEffect.transform.SetParent(pickupEffectSpawnPoint);
                pickupEffectParticleSystem = pickupEffect.GetComponent<ParticleSystem>();
                // Silenced at spawn; Update plays it while the player is outside the radius.
                if (pickupEffectParticleSystem.isPlaying)
                {
                    pickupEffectParticleSystem.Stop(true);
                    pickupEffectParticleSystem.Clear(true);
                }
            }
            else
            {
                // Logged whenever the spawn point is missing or useAttractorEffect is off.
                Debug.LogWarning("No Pickup Effect Spawnpoint on " + this.gameObject + " was set");
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (isActive)
        {
            if (IsInsideRadius)
            {
                //always face towards player
                Transform tr = sC.camControl.camTransMaxDistance;
                Vector3 direction = tr.position;
                direction.y = attentionTransform.position.y;
                attentionTransform.LookAt(direction, Vector3.up);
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
                // 90 degrees per second about the transform's own up axis, so one full turn takes
                // 4 s.
                attentionTransform.Rotate(Vector3.up * Time.deltaTime * rotationSpeed);
                if (pickupEffectParticleSystem != null)
                {
                    if (pickupEffectParticleSystem.isStopped)
                    {
                        pickupEffectParticleSystem.Play(true);
                    }
                }
            }
            // Bobs ±0.08 units around the rest position with a period of π ≈ 3.14 s, inside and
            // outside the radius.
            attentionTransform.localPosition = attentionTransLocalStartPos + Vector3.up * upDownMagnitude * Mathf.Sin(Time.time * upDownSpeed);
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
    }

    //react to player performing a long touch on this object
    public override void ActivationAction()
    {
        base.ActivationAction();

        // Cleared before the event so Update stops the effect and the post is no longer handled as
        // active.
        isActive = false;
        if (playMakerBehavior != null)
        {
            playMakerBehavior.Fsm.Event(eventToSend); //send chosen event

        }
    }
    public override void Activate(bool activate)
    {
        base.Activate(activate);
        // Restarts a stopped effect; Update may stop it again on the next frame if the player is
        // close.
        if (pickupEffectParticleSystem != null && pickupEffectParticleSystem.isStopped)
        {
            pickupEffectParticleSystem.Play(true);
        }
    }
}
