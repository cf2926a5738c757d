/*
 * Moves the scene's tController into a chosen control mode on entry and finishes immediately.
 * STANDING and STANDING_NO_TURN both enter the standing state, passing true or false respectively.
 * FALL goes to the fall state, and AIRPLANE enters airplane mode with airplaneStartVelocity.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_TController_EnterState : FsmStateAction
    {

        /// <summary>
        /// This enum is separate from the TStateType used by the check-state action. A value added
        /// here needs a matching case below, or the action finishes without changing state.
        /// </summary>
        public enum TControlState
        {
            STANDING,
            STANDING_NO_TURN,
            FALL,
            AIRPLANE,
        }

        public TControlState controlState;

        [Tooltip("Used to set the start velocity if entering AIRPLANE mode")]
        public Vector3 airplaneStartVelocity;

        public override void OnEnter ()
        {
            TController tController = SceneController.Instance.tController;
            switch ( controlState )
            {
                case TControlState.STANDING:
                    tController.EnterStandingState ( true );
                    break;

                case TControlState.STANDING_NO_TURN:
                    tController.EnterStandingState ( false );
                    break;

                case TControlState.FALL:
                    tController.GoToFallState ();
                    break;

                case TControlState.AIRPLANE:
                    tController.GotoAirplaneMode ( airplaneStartVelocity );
                    break;
            }

            Finish ();
        }
    }
}
