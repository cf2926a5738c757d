/*
 * Abstract base for rolling states. On construction it folds the character, makes its body
 * kinematic, and records the initial touch ray direction in the camera rig's local space.
 * Subclasses can call CancelRoll to put the character back at its frame-start position and switch
 * to a flying state launched straight up.
 */
using UnityEngine;

public abstract class ControlState_TRolling : ControlState_Collidable {

	protected bool touchedNonClimbableThisFram = false;
	protected bool touchedNonClimbableLastFram = false;
	protected bool willPassThroughNonClimbableThisFrame = false;
	protected bool triesToWarpThroughAnyColliderThisFrame = false;
	protected Vector3 nonclimbableTouchPos = Vector3.zero;


	public ControlState_TRolling(ControlStateMachine cSM, TController tC) : base(cSM, tC){

		this.tCon.StartFolding ();

		this.myRigidBody = tC.MyRigidBody;
		this.myRigidBody.isKinematic = true;


		// camera
		CamControlParented cContP = SceneController.Instance.camControl;
		this.startTouchDirection = cContP.cam.ScreenPointToRay (Input.mousePosition).direction;
		this.startTouchDirection = cContP.camTransMaxDistance.InverseTransformDirection (this.startTouchDirection);
	}

	protected override float stateFadeInTime {
		get {
			return 0.3f;
		}
	}



	protected void CancelRoll() {
		tCon.transform.position = TPosAtFrameStart;

		// New FlyingState
		var tFlying = new ControlState_TFlying(stateMachine, tCon, Vector3.up, false); 
		stateMachine.SetCurrentState(tFlying);
	}

	private static UnityEngine.Object freezeCamRequest;
}
