/*
 * Drives the airborne player as a non-kinematic rigidbody. The constructor seeds its velocity and
 * a tumble spin. UpdateA turns move input into a force along the last touched surface, swaps
 * between the roll and feet colliders, and hands control to the standing state once there is no
 * input and the player has nearly stopped. OnCollisionStay supplies the surface normal, and
 * UpdateB asks the camera every tenth frame to keep the player vertically visible.
 */
using UnityEngine;

/// <summary>
/// Control state for when the player character is flying
/// </summary>
public class ControlState_PC_TFlying : ControlState_MidAir
{
    #region Variables
    /// <summary>
    /// Input is projected onto the plane with this normal; it stays world up until the first
    /// collision contact.
    /// </summary>
    private Vector3 lastSurfaceNormal = Vector3.up;
    /// <summary>
    /// Gets the blockedness amount.
    /// </summary>
    /// <value>The blockedness.</value>
    public override float Blockedness
    {
        get
        {

            return 0.0f;
        }
    }

    protected override float stateFadeInTime
    {
        get
        {

            return 0.0f;
        }
    }

    #endregion /*Variables*/

    /// <summary>
    /// Constructor for ControlState_PC_TFlying.
    /// </summary>
    /// <param name="cSM">Control State Machine reference</param>
    /// <param name="tC">TController reference</param>
    /// <param name="startVelocity">Vector3 that holds the player's velocity at the start of the flying State</param>
    public ControlState_PC_TFlying(ControlStateMachine cSM, TController tC, Vector3 startVelocity) : base(cSM, tC)
    {
        this.myRigidBody.isKinematic = false;

        // A start speed at or below the rigidbody's sleep threshold is replaced with an upward
        // velocity of 3.
        if (startVelocity.magnitude <= this.myRigidBody.sleepThreshold)
        {
            
            this.myRigidBody.velocity = Vector3.up * 3.0f;
        }
        else
        {
            this.myRigidBody.velocity = startVelocity;
        }
        // The spin is about the camera's right axis and scales with speed, e.g. a speed of 3 gives
        // an angular velocity magnitude of 90.
        this.myRigidBody.angularVelocity = SceneController.Instance.camControl.camTransMaxDistance.right * this.myRigidBody.velocity.magnitude * 30.0f;
    }

    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);

        if (isUserControllable)
        {
            Vector3 pushDir = Vector3.ProjectOnPlane(this.tCon.PcInputMoveVector, lastSurfaceNormal).normalized;
            DebugExtension.DebugArrow(this.tCon.transform.position, pushDir, Color.blue);

            float curAccel = 25.0f;

            if (pushDir.sqrMagnitude > 0.0f)
            {
                this.tCon.physicsRollCollider.enabled = true;
                this.tCon.feetCollider.enabled = false;
                this.myRigidBody.isKinematic = false;
                this.myRigidBody.AddForce(pushDir * curAccel);
            }
            else
            {
                this.tCon.physicsRollCollider.enabled = false;
                this.tCon.feetCollider.enabled = true;
                // 0.01 is a squared speed, so the switch to standing needs a speed of 0.1 or less
                // with no input.
                if(this.myRigidBody.velocity.sqrMagnitude <= 0.01f)
                {
                    this.tCon.EnterStandingState(true);
                }
            }
        }

        // While this countdown is positive it is reduced by frame time, and speed is capped at 3
        // each frame.
        if(pushingFromInsideCol > 0.0f)
        {
            pushingFromInsideCol -= Time.deltaTime;
            if(this.myRigidBody.velocity.magnitude > 3.0f)
            {
                this.myRigidBody.velocity = this.myRigidBody.velocity.normalized * 3.0f;
            }
        }
    }

    public override void UpdateB(bool isUserControllable)
    {
        base.UpdateB(isUserControllable);

        if(Time.frameCount % 10 == 0)
        {
            SceneController.Instance.camControl.RequestEnsureVisibilityVertical();
        }
    }

    public override void OnCollisionStay(Collision collisionInfo)
    {
        base.OnCollisionStay(collisionInfo);
        this.lastSurfaceNormal = collisionInfo.contacts[0].normal;
    }
}
