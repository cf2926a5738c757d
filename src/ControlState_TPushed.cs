/*
 * A mid-air state for a pushed character: it hands the body back to physics, folds the character
 * and launches it with the given velocity and a spin around the camera's right axis. While the
 * body is touching something, it switches to a standing state once both linear and angular speed
 * have nearly stopped.
 */
using UnityEngine;

public class ControlState_TPushed : ControlState_MidAir
{
	public ControlState_TPushed (ControlStateMachine cSM, TController tC, Vector3 startVelocity) : base (cSM, tC)
	{
		this.myRigidBody.isKinematic = false;

		this.tCon.StartFolding ();
		if (tCon.printDebugFlickData) {
			string s = "Staring flying state with velocity: " + SceneController.Instance.camControl.transform.InverseTransformDirection (startVelocity);
			s += ". " + MathUtils.ConvertBetweenRanges (startVelocity.magnitude, tCon.tSettings.minFlickSpeed_NewFlick, tCon.tSettings.maxFlickSpeed_NewFlick,
				0f, 100f, false) + "% of full flick speed";
		}

		// set starting velocity, use default if very small
		if (startVelocity.magnitude <= myRigidBody.sleepThreshold) {
			// A near-zero push still lifts the character 3 units per second straight up, so it
			// never starts at rest.
			myRigidBody.velocity = Vector3.up * 3f;
		} else {
			myRigidBody.velocity = startVelocity;
		}
		// The spin scales with the launch speed: for example, the 3 units per second fallback asks
		// for an angular speed of 90 around the camera's right axis.
		myRigidBody.angularVelocity = SceneController.Instance.camControl.camTransMaxDistance.right * myRigidBody.velocity.magnitude * 30f;
	}


	public override float Blockedness {
		get {
			return 0f;
		}
	}

	protected override float stateFadeInTime {
		get {
			return 0f;
		}
	}



	public override void OnCollisionStay (Collision collisionInfo)
	{
		base.OnCollisionStay (collisionInfo);

		// Both squared magnitudes must be below 0.01, which means each speed is under 0.1.
		if (myRigidBody.velocity.sqrMagnitude < 0.01f) {
			if (myRigidBody.angularVelocity.sqrMagnitude < 0.01f) {
				var cs = new ControlState_TStanding (stateMachine, tCon, true);
				stateMachine.SetCurrentState (cs);
			}
		}
	}
}
