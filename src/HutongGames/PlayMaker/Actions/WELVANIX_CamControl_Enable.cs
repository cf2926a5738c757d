/*
 * Turns on automatic camera control on the scene's camControl and finishes immediately. This is
 * the same call that WELVANIX_CamDisableNoLookMode makes.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Enable automatic Camera Control.")]
    public class WELVANIX_CamControl_Enable : FsmStateAction
    {
        public WELVANIX_CamControl_Enable()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            SceneController.Instance.camControl.EnableAutoCamControl();
            this.Finish();
        }
    }
}
