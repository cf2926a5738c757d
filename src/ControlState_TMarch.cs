/*
 * A control state that freezes the controller's physics, starts unfolding, and turns the character
 * to face the camera rig around the vertical axis. It switches the camera to no-look mode and asks
 * it to keep the character in view horizontally. That visibility request is repeated on every
 * UpdateA so the camera keeps following.
 */
using UnityEngine;

public class ControlState_TMarch : ControlState {


    Transform[] path;
    float percentageTemp;
    public float percentageFinal;
    Vector3 positionOnPath;
    RaycastHit hit;
	SceneController sC;

	bool clickedLeftRight;

	public ControlState_TMarch(ControlStateMachine cSM, TController tC, Transform[] pathMove) : base(cSM, tC){
		this.sC = SceneController.Instance;
		this.tCon.MyRigidBody.isKinematic = true; 
		this.tCon.StartUnfolding ();

        // rotate
		Vector3 lookTarget = sC.camControl.camTransMaxDistance.position;
        // Replacing the target's height with the character's own keeps LookAt from tilting the
        // character.
        lookTarget.y = tCon.transform.position.y;
        tCon.transform.LookAt(lookTarget, Vector3.up);

        // camera
		this.sC.camControl.EnableNoLookMode();
		this.sC.camControl.RequestEnsureVisibilityHorizontal ();

		this.path = pathMove;
	}


    public override float Blockedness {
        get {
            return 0;
        }
    }

    protected override float stateFadeInTime {
        get {
			return 0f;
        }
    }


	public override void UpdateA(bool isUserControllable){
		
		base.UpdateA (isUserControllable);

		//see-saw
		sC.camControl.RequestEnsureVisibilityHorizontal ();
	}

}
