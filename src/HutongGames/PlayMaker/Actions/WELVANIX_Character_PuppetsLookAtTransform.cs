/*
 * Makes the puppet master treat a transform as a look-at target for character eyes, as if it were
 * a talking puppet. It registers the transform on enter and finishes immediately.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Makes other characters look at this transform as if it was a talking puppet")]
    public class WELVANIX_Character_PuppetsLookAtTransform : FsmStateAction
    {
        public Transform TransformToLookAt;
        public bool ignoreMaxDistance = true;
        public WELVANIX_Character_PuppetsLookAtTransform()
            : base()
        {
        }
        public override void OnEnter()
        {
            base.OnEnter();
            if (this.TransformToLookAt != null)
            {
                // base.Fsm is passed along with the transform, so the registration is tied to this
                // FSM. A null TransformToLookAt registers nothing.
                SceneController.Instance.PuppetMasterInstance.RegisterEyesLookatTarget(this.TransformToLookAt, base.Fsm, this.ignoreMaxDistance);
            }
            this.Finish();
        }
    }
}
