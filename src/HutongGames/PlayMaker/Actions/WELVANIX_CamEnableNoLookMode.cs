/*
 * Calls EnableNoLookMode on the scene's camControl when the state is entered and finishes at once.
 * WELVANIX_CamDisableNoLookMode switches back to automatic control.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Enable NoLookMode")]
    public class WELVANIX_CamEnableNoLookMode : FsmStateAction
    {
        public WELVANIX_CamEnableNoLookMode()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            SceneController.Instance.camControl.EnableNoLookMode();
            this.Finish();
        }
    }
}
