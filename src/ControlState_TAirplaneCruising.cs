/*
 * Keeps the T at constant height. The constructor drops drag, gravity and vertical velocity, and
 * the state stores a camera target object.
 */
using QuareRo.Utils;
using UnityEngine;

public class ControlState_TAirplaneCruising : ControlState_TAirplaneBase
{
	public GameObject cameraTarget;

    public ControlState_TAirplaneCruising(ControlStateMachine cSM, TController tC, GameObject camTarget)
        : base(cSM, tC)
    {
        myRigidBody.drag = 0;
        tCon.GravityScale = 0; myRigidBody.velocity = new Vector3(myRigidBody.velocity.x, 0, myRigidBody.velocity.z);

		cameraTarget = camTarget;
    }


    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);

		// The base update sets GravityScale to 1 outside moon scenes and updraft flight, so it is
		// forced back to 0 after that update on every frame.
		tCon.GravityScale = 0;
    }
}
