/*
 * Runs free gliding entered with a launch velocity. The constructor chooses the starting velocity,
 * flags a sharp heading change and snaps the model toward the flight direction. On each frame a
 * fresh click that is not over UI switches to Steering, while the model slowly levels its roll and
 * pitch.
 */
using Commons.Dynamics.Utils;
using QuareRo.Utils;
using UnityEngine;

public class ControlState_TAirplaneFlying : ControlState_TAirplaneBase
{
    public bool turning = false;
    public ControlState_TAirplaneFlying(ControlStateMachine cSM, TController tC, Vector3 startVelocity)
        : base(cSM, tC)
    {
	    Vector2 startMovement2D = new Vector2(myRigidBody.velocity.x, myRigidBody.velocity.z);

        // Drag is taken from the flyingGravityScale setting.
        myRigidBody.drag = tCon.tSettings.flyingGravityScale;
        myRigidBody.isKinematic = false;


        // A start velocity below the sleep threshold is ignored, so the current velocity stays. A
        // faster one is used as is; otherwise its direction is kept at 90% of the current speed.
        // Example: start (0,0,5) with a current speed of 10 gives (0,0,9).
        if (startVelocity.magnitude >= myRigidBody.sleepThreshold)
        {
            if (startVelocity.magnitude > myRigidBody.velocity.magnitude)
            {
                myRigidBody.velocity = startVelocity;
            }
            else
            {
                myRigidBody.velocity = startVelocity.normalized * myRigidBody.velocity.magnitude * .9f;
            }
        }


	    var endMovement2D = new Vector2(myRigidBody.velocity.x, myRigidBody.velocity.z);
	    // turning is set when the horizontal heading moved by more than 45 degrees.
	    turning = Vector2.Angle(endMovement2D, startMovement2D) > 45;

	    if (Vector3.Angle(tCon.transform.forward, myRigidBody.velocity.normalized) > 45)
	    {
		    tCon.transform.forward = myRigidBody.velocity.normalized;
	    }
    }

    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);

        GlideUpdate(isUserControllable);
    }

    //---------------------------------- Glide ------------------------------
    private void GlideUpdate(bool isUserControllable)
    {
        // -handle new touch
        if (isUserControllable && Input.GetMouseButtonDown(0)
            && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            var newState = new ControlState_TAirplaneSteering(stateMachine, tCon);
            stateMachine.SetCurrentState(newState);
        }


        //---- level model, first around z, then around x
        if (!myRigidBody.isKinematic && !braking)
        {
	        var euler = tCon.transform.rotation.eulerAngles;
	        euler.z = 0;
	        // Roll is eased to zero first, then pitch, each at a rate of deltaTime, which leaves
	        // yaw untouched.
	        tCon.transform.rotation = Quaternion.Slerp(tCon.transform.rotation, Quaternion.Euler(euler), Time.deltaTime);
	        euler.x = 0;
			tCon.transform.rotation = Quaternion.Slerp(tCon.transform.rotation, Quaternion.Euler(euler), Time.deltaTime);
        }
    }
}
