/*
 * Writes the local-activation-radius switch and its squared radius onto an InteractiveObject when
 * the state is entered, then finishes at once.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Set if the InteractiveObject should use an localActivationRadius or not")]
    public class WELVANIX_InteractiveObject_LocalActivationRadius : FsmStateAction
    {
        [RequiredFieldAttribute]
        public InteractiveObject interactiveObject;
        public FsmBool useLocalActivationRadius = (FsmBool)true;
        /// <summary>
        /// The value is a squared distance. The default of 50 matches a radius of about 7.07 units,
        /// and a 10-unit radius needs 100.
        /// </summary>
        public FsmFloat activationRadiusSquared = (FsmFloat)50f;
        public WELVANIX_InteractiveObject_LocalActivationRadius()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            if (this.interactiveObject != null)
            {
                // Both fields are written together on every entry, so the radius is overwritten
                // even when the switch is off.
                this.interactiveObject.useLocalActivationRadius = this.useLocalActivationRadius.Value;
                this.interactiveObject.activationRadiusSquared = this.activationRadiusSquared.Value;
            }
            this.Finish();
        }
    }
}
