/*
 * Waits for the scene's tController to be in ControlState, then sends sendEvent and finishes. With
 * EveryFrame off, it tests once on entry; if the state differs, it stays running and never sends
 * anything. With EveryFrame on, it tests on each update until the state matches.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_TController_CheckState : FsmStateAction
    {
        public TStateType ControlState;

        public FsmBool EveryFrame;

        public FsmEvent sendEvent;

        public override void OnEnter ()
        {
            if ( !EveryFrame.Value )
            {
                if ( SceneController.Instance.tController.TState == this.ControlState )
                {
                    this.Fsm.Event ( sendEvent );
                    this.Finish ();
                }
            }
        }

        public override void OnUpdate ()
        {
            if ( EveryFrame.Value )
            {
                if ( SceneController.Instance.tController.TState == this.ControlState )
                {
                    this.Fsm.Event ( sendEvent );
                    this.Finish ();
                }
            }
        }
    }
}
