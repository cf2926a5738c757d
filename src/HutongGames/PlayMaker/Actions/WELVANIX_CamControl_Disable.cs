/*
 * Turns off automatic camera control on the scene's camControl when the state is entered, then
 * finishes at once. WELVANIX_CamControl_Enable makes the matching call to turn it back on.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Disable automatic Camera Control.")]
    public class WELVANIX_CamControl_Disable : FsmStateAction
    {
        public WELVANIX_CamControl_Disable()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            SceneController.Instance.camControl.DisableAutoCamControl();
            this.Finish();
        }
    }
}
