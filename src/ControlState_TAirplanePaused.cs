/*
 * Holds the T while scene interaction is blocked. It pauses movement on creation and, once the
 * block lifts, reinstates the stored return state and resumes movement.
 */
using QuareRo.Utils;
using UnityEngine;

public class ControlState_TAirplanePaused : ControlState_TAirplaneBase
{
    private SceneController sC;

    private ControlState returnState;
    private Vector3 returnVelocity;

    public ControlState_TAirplanePaused(ControlStateMachine cSM, TController tC, ControlState returnState) : base(cSM, tC)
    {
        sC = SceneController.Instance;

        this.returnState = returnState;
        tCon.PauseMovement();
    }

    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);


        if (!sC.SceneInteractionBlocked)
        {
            stateMachine.SetCurrentState(returnState);
            tCon.ResumeMovement();
        }
    }
}
