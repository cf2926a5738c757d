/*
 * Five actions that read or change the glasses state held by the GlassesLogic of the scene's
 * uiMenu. One branches once on GlassesOn, sending trueEvent or falseEvent. Two poll GlassesOn each
 * update until it becomes true or false, then send finishEvent. Two change the state, by toggling
 * it or by passing an explicit value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_T_HasGlassesOn : FsmStateAction
    {
        [Tooltip("Event to send if the glasses are on.")]
        public FsmEvent trueEvent;

        [Tooltip("Event to send if the glasses are off.")]
        public FsmEvent falseEvent;

        public override void OnEnter ()
        {
            bool result = SceneController.Instance.uiMenu.GlassesLogic.GlassesOn;
            if ( result )
            {
                Fsm.Event ( trueEvent );
            }
            else
            {
                Fsm.Event ( falseEvent );
            }

            Finish ();
        }
    }

    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_T_WaitForGlassesOn : FsmStateAction
    {
        [Tooltip ( "Event to send if the glasses are on." )]
        public FsmEvent finishEvent;

        private GlassesLogic gL;

        public override void OnEnter ()
        {
            // GlassesLogic is cached once here. If the glasses are already on, the event fires on
            // the first update rather than during entry.
            gL = SceneController.Instance.uiMenu.GlassesLogic;
        }

        public override void OnUpdate ()
        {
            if ( gL.GlassesOn )
            {
                Fsm.Event ( finishEvent );
                Finish ();
            }
        }
    }

    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_T_WaitForGlassesOff : FsmStateAction
    {
        [Tooltip("Event to send if the glasses are off.")]
        public FsmEvent finishEvent;

        private GlassesLogic gL;

        public override void OnEnter ()
        {
            gL = SceneController.Instance.uiMenu.GlassesLogic;
        }

        public override void OnUpdate ()
        {
            // Mirrors the wait-for-on action: ends on the first update in which GlassesOn is
            // false.
            if ( !gL.GlassesOn )
            {
                Fsm.Event ( finishEvent );
                Finish ();
            }
        }
    }

    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_T_ToggleGlasses : FsmStateAction
    {
        public override void OnEnter ()
        {
            SceneController.Instance.uiMenu.GlassesLogic.ToggleGlasses ();

            Finish ();
        }
    }

    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_T_ToggleGlassesState : FsmStateAction
    {
        /// <summary>
        /// The implicit bool conversion makes true the default value passed to ToggleGlassesState.
        /// </summary>
        public FsmBool state = true;

        public override void OnEnter ()
        {
            SceneController.Instance.uiMenu.GlassesLogic.ToggleGlassesState ( state.Value );

            Finish ();
        }
    }
}
