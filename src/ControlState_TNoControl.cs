/*
 * A control state that stops the physics simulation, unfolds the character and turns it toward the
 * camera rig around the vertical axis. It asks the camera once to keep the character in view
 * horizontally, and per-frame updating is left entirely to the base class.
 */
using UnityEngine;

public class ControlState_TNoControl : ControlState {



	float lastTouchTime;


	public ControlState_TNoControl (ControlStateMachine cSM, TController tC) : base(cSM, tC) {


		// transition defaults
		lastTouchTime = Time.time;

		// scene parameters
		var sC = SceneController.Instance;

		// stop phys sim
		tCon.MyRigidBody.isKinematic = true; 

		// unrolllIt
		tCon.StartUnfolding();

		// rotate towards camera
		Vector3 lookTarget = sC.camControl.camTransMaxDistance.position;
		// Matching the heights turns the character only around the up axis.
		lookTarget.y = tCon.transform.position.y;
		tCon.transform.LookAt(lookTarget, Vector3.up);

		// camera
		sC.camControl.RequestEnsureVisibilityHorizontal ();
	}

	public override float Blockedness
	{
		get {
			return 0;
		}
	}

	protected override float stateFadeInTime 
	{
		get {
			return 0f;
		}
	}

	public override void UpdateA(bool isUserControllable)
	{
		base.UpdateA (isUserControllable);
	}
}
