/*
 * Starts a fade-in on the ScreenFade component of the main camera. It can hold the state until the
 * fade completes.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    public class WELVANIX_CamFadeIn : FsmStateAction
    {
        public FsmBool WaitUntilDone;
        public WELVANIX_CamFadeIn()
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
            // With WaitUntilDone set, Finish is passed as the completion callback, so this action
            // stays active until the fade ends. Otherwise the fade runs on while the action
            // finishes right away.
            if (this.WaitUntilDone.Value)
            {
                component.FadeIn(false, new Action(this.Finish));
            }
            else
            {
                component.FadeIn(false, null);
                this.Finish();
            }
        }
    }
}
