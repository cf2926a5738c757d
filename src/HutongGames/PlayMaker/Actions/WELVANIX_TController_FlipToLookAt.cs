/*
 * Turns T toward a target GameObject's world position through tController.FlipToLookAtTarget,
 * passing the fold, face-target and look-left flags, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_TController_FlipToLookAt : FsmStateAction
    {
        public FsmGameObject target;

        [Tooltip("Whether T's front should be towards the target. Will face camera if false.")]
        public FsmBool TFacesTarget;

        [Tooltip ( "If T faces target, whether to look left or right." )]
        public FsmBool IfOnTargetLookLeft;
        
        [Tooltip("Will always fold T together even if look direction doesn't change.")]
        public FsmBool alwaysFold;

        /// <summary>
        /// Clears target and uses implicit bool conversions, so by default T faces the camera and
        /// would look left. target must hold an object on entry, because its transform position is
        /// read directly.
        /// </summary>
        public override void Reset ()
        {
            base.Reset ();
            target = null;
            TFacesTarget = false;
            IfOnTargetLookLeft = true;
        }

        public override void OnEnter ()
        {
            TController tController = SceneController.Instance.tController;
            tController.FlipToLookAtTarget (target.Value.transform.position, alwaysFold.Value, TFacesTarget.Value, IfOnTargetLookLeft.Value);
            Finish ();
        }

    }
}
