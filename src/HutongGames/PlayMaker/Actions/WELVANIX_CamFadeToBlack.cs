/*
 * Starts a fade-out on the ScreenFade component of the main camera. It can hold the state until
 * the screen has faded.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    public class WELVANIX_CamFadeToBlack : FsmStateAction
    {
        public FsmBool WaitUntilDone;
        public WELVANIX_CamFadeToBlack()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            ScreenFade component = UnityEngine.Camera.main.GetComponent<ScreenFade>();
            if (component == null)
            {
                return;
            }
            // With WaitUntilDone set, Finish is handed over as the completion callback, so the
            // state waits for the fade. Otherwise the fade keeps running and the action finishes
            // at once.
            if (this.WaitUntilDone.Value)
            {
                component.FadeOut(false, new Action(this.Finish));
            }
            else
            {
                component.FadeOut(false, null);
                this.Finish();
            }
        }
    }
}
