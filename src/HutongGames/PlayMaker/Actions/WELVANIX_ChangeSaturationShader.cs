/*
 * Asks a ChangeSaturationShader component to fade to new saturation and contrast values at the
 * given speed. It finishes without waiting for the fade.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Change the values of the saturation shader over time")]
    public class WELVANIX_ChangeSaturationShader : FsmStateAction
    {
        [RequiredFieldAttribute]
        public ChangeSaturationShader changeSaturationShader;
        /// <summary>
        /// The defaults of 1 are sent as they stand whenever the fields are left untouched.
        /// </summary>
        public float newSaturation = (float)1;
        public float newContrast = (float)1;
        public float speed = (float)1;
        public WELVANIX_ChangeSaturationShader()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            if (this.changeSaturationShader != null)
            {
                this.changeSaturationShader.FadeToNewValues(this.newSaturation, this.newContrast, this.speed);
            }
            this.Finish();
        }
    }
}
