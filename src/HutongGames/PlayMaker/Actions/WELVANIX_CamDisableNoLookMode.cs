/*
 * Calls EnableAutoCamControl on the scene's camControl and finishes. It does exactly what
 * WELVANIX_CamControl_Enable does, with no separate no-look step.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Disable NoLookMode - goes back to AutoCamControl")]
    public class WELVANIX_CamDisableNoLookMode : FsmStateAction
    {
        public WELVANIX_CamDisableNoLookMode()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            SceneController.Instance.camControl.EnableAutoCamControl();
            this.Finish();
        }
    }
}
