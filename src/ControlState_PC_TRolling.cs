/*
 * Rolls the player with physics under move input. UpdateA projects input onto the last contact
 * plane, applies jumps and acceleration or caps planar speed, and toggles between the roll and
 * feet colliders. OnCollisionStay records the contact normal and time, which feed both that
 * projection and the Grounded check. With no input and near-zero speed, the state hands off to
 * standing.
 */
using UnityEngine;


/// <summary>
/// Control state for when the player character is rolling
/// </summary>
public class ControlState_PC_TRolling : ControlState_TRolling
{
    #region Variables
    private float lastOnGround;
    private Vector3 lastSurfaceNormal = Vector3.up;
    private float groundedThreshold = 0.25f;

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

    private bool Grounded
    {
        // Grounded means a collision-stay was recorded within the last 0.25 seconds, so short gaps
        // in contact still count as on the ground.
        get { return (Time.time - lastOnGround) < this.groundedThreshold; }
    }
    #endregion /*Variables*/

    public ControlState_PC_TRolling(ControlStateMachine cSM, TController tC) : base(cSM, tC)
    {

    }

    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);

        Vector3 pushDir = Vector3.ProjectOnPlane(this.tCon.PcInputMoveVector, lastSurfaceNormal).normalized;
        DebugExtension.DebugArrow(this.tCon.transform.position, pushDir);

        string log = "Dir: " + pushDir;

        float curAccel = 45.0f;
        float curMaxAccel = 25.0f;
        float groundedMaxVel = 15.0f;
        float midAirMaxVel = 20.0f;
        // A jump resets the plane to world up so input pushes horizontally, adds 25 to vertical
        // velocity, and recomputes the tumble spin from the new speed.
        if (Input.GetButtonDown("Jump") && Grounded)
        {
            lastSurfaceNormal = Vector3.up;
            this.myRigidBody.velocity = this.myRigidBody.velocity + (new Vector3(0.0f, curMaxAccel, 0.0f));
            this.myRigidBody.angularVelocity = SceneController.Instance.camControl.camTransMaxDistance.right * this.myRigidBody.velocity.magnitude * 30.0f;
        }

        WELVANIXDebug.QuickLog2("Vel: " + this.myRigidBody.velocity.magnitude);
        log += "\nForce: " + pushDir;
        log += "\nInput: " + Input.GetAxis("Horizontal") + ", " + Input.GetAxis("Vertical");
        WELVANIXDebug.QuickLog3(log);
        if (pushDir.sqrMagnitude > 0.0f)
        {
            this.tCon.physicsRollCollider.enabled = true;
            this.tCon.feetCollider.enabled = false;
            this.myRigidBody.isKinematic = false;
            // Force is added only while speed is under the limit: 15 when grounded, 20 in the air.
            // Acceleration is 45 when grounded and 25 when airborne.
            if(this.myRigidBody.velocity.magnitude < (Grounded ? groundedMaxVel : midAirMaxVel))
            {
                this.myRigidBody.AddForce(pushDir * (Grounded ? curAccel : curMaxAccel) );
            }
            else
            {
                // Past the limit, speed along the surface plane is capped at the current limit.
                Vector3 planarVel = Vector3.ProjectOnPlane(this.myRigidBody.velocity, lastSurfaceNormal);
                // For example, grounded on flat ground moving 18 along the plane and 2 vertically:
                // the planar part is clamped to 15 and the vertical 2 is kept.
                this.myRigidBody.velocity = this.myRigidBody.velocity - planarVel + Vector3.ClampMagnitude(planarVel, Grounded ? groundedMaxVel : midAirMaxVel);
            }
        }
        else
        {
            this.tCon.physicsRollCollider.enabled = false;
            this.tCon.feetCollider.enabled = true;
            if (this.myRigidBody.velocity.sqrMagnitude <= 0.01f)
            {
                this.tCon.EnterStandingState(true);
            }
        }
    }

    public override void UpdateB(bool isUserControllable)
    {
        base.UpdateB(isUserControllable);
    }

    public override void OnCollisionStay(Collision collisionInfo)
    {
        base.OnCollisionStay(collisionInfo);
        this.lastSurfaceNormal = collisionInfo.contacts[0].normal;
        this.lastOnGround = Time.time;
    }

    public override void AfterEnterState(ControlState previousState)
    {
        base.AfterEnterState(previousState);
    }

    public override void AfterExitState(ControlState nextState)
    {
        base.AfterExitState(nextState);
        // Leaving this state always sets gravity scale back to 1 for whatever state comes next.
        this.tCon.GravityScale = 1.0f;
    }
}
