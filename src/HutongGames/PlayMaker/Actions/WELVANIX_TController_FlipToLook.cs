/*
 * Tells the scene's tController to flip T toward the left or right, as given by lookLeft, passing
 * alwaysFold through, then finishes in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_TController_FlipToLook : FsmStateAction
    {
        public FsmBool lookLeft;

        [Tooltip("Will always fold T together even if look direction doesn't change.")]
        public FsmBool alwaysFold;


        public override void OnEnter ()
        {
            TController tController = SceneController.Instance.tController;
            tController.FlipToLookAtDirection ( lookLeft.Value, alwaysFold.Value );

            Finish ();
        }
    }
}
