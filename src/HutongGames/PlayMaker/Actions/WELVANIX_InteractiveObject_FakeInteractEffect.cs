/*
 * Turns an InteractiveObject's fake interact effect on or off, along with its click collider, in
 * one call on enter, then finishes.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Activate/deactivate the interact feature")]
    public class WELVANIX_InteractiveObject_FakeInteractEffect : FsmStateAction
    {
        [RequiredFieldAttribute]
        public InteractiveObject interactiveObject;
        [TooltipAttribute("Should the effect be active or inactive")]
        public FsmBool active = (FsmBool)true;
        [TooltipAttribute("Should the click collider be active or inactive")]
        public FsmBool collider = (FsmBool)false;
        public WELVANIX_InteractiveObject_FakeInteractEffect()
            : base()
        {
        }
        public override void OnEnter()
        {
            if (this.interactiveObject != null)
            {
                // With no interactiveObject assigned, nothing is sent, but the action still
                // finishes.
                this.interactiveObject.FakeInteractEffect(this.active.Value, this.collider.Value);
            }
            this.Finish();
        }
    }
}
