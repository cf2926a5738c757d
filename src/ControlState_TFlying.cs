/*
 * Runs the T's non-airplane mid-air flight. The constructor sets the launch velocity and a spin
 * about the camera's right axis in proportion to speed. On each frame the space key jumps or
 * cancels, and a press on the T switches to mid-air steering when zipping is allowed. Speed is
 * capped at 3 while pushing out of a collider, and every tenth frame the camera is asked to keep
 * the T vertically visible.
 */
using Commons.Dynamics.Utils;
using QuareRo.Utils;
using UnityEngine;


public class ControlState_TFlying : ControlState_MidAir
{
    private bool keyboardJumping;
    public ControlState_TFlying(ControlStateMachine cSM, TController tC, Vector3 startVelocity, bool keyboardJumping = false) : base(cSM, tC)
    {
	    this.keyboardJumping = keyboardJumping;

        myRigidBody.isKinematic = false;

        if (tCon.printDebugFlickData)
        {
            var dataDisplay = "Staring flying state with velocity: " +
	                          SceneController.Instance.camControl.transform.InverseTransformDirection(startVelocity);
	
	            dataDisplay += ". " + MathUtils.ConvertBetweenRanges(startVelocity.magnitude,
		                           tCon.tSettings.minFlickSpeed_NewFlick, 
		                           tCon.tSettings.maxFlickSpeed_NewFlick,
		                           0, 100) +"% of full flick speed";
        }

        // A launch slower than the sleep threshold becomes a gentle upward velocity of 3.
        if (startVelocity.magnitude <= myRigidBody.sleepThreshold)
        {
	        myRigidBody.velocity = Vector3.up * 3f;
        }
        else
        {
	        myRigidBody.velocity = startVelocity;
        }

        // Example: a speed of 10 requests an angular velocity of 300 about the camera's right
        // axis.
        myRigidBody.angularVelocity =
	        SceneController.Instance.camControl.camTransMaxDistance.right * myRigidBody.velocity.magnitude * 30f;
    }

    public override float Blockedness
    {
        get { return 0f; }
    }

    protected override float stateFadeInTime
    {
        get { return 0; }
    }

    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);


		//----- keyboard testing input
		if (Input.GetKeyDown(KeyCode.Space))
	    {
		    tCon.KeyboardJump();
		    // Returning skips the zip check and the collider clamp for this frame.
		    return;
	    }
	    else if (Input.GetKeyUp(KeyCode.Space))
	    {
		    tCon.CancelJump();
	    }

		//------ Can we zip
	    var canZip = !keyboardJumping || Input.GetMouseButtonDown(0) || myRigidBody.velocity.magnitude < 3f;
	    if (isUserControllable && canZip && Input.GetMouseButton(0) && CheckForTouchDownOnT(true))
        {
            var newState = new ControlState_TMidAirSteering(stateMachine, tCon);
            stateMachine.SetCurrentState(newState);
        }

        // While the collider push-out timer runs, speed is clamped to 3, for example (6,0,0)
        // becomes (3,0,0).
        if (pushingFromInsideCol > 0)
        {
            pushingFromInsideCol -= Time.deltaTime;
			if (myRigidBody.velocity.magnitude > 3)
			{
				myRigidBody.velocity = myRigidBody.velocity.normalized * 3;
			}
        }
    }

    public override void UpdateB(bool isUserControllable)
    {
        base.UpdateB(isUserControllable);

		//-------   only update camera every x frames
	    if (Time.frameCount % 10 == 0)
		{
			SceneController.Instance.camControl.RequestEnsureVisibilityVertical();

	    }

    }



}
