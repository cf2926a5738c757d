/*
 * Takes the tController out of airplane mode on enter and finishes at once. It takes no parameters
 * and is the counterpart of WELVANIX_AirplaneMode_Enter.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Go out of airplane mode.")]
    public class WELVANIX_AirplaneMode_Exit : FsmStateAction
    {
        public WELVANIX_AirplaneMode_Exit()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            SceneController.Instance.tController.ExitAirplaneMode();
            this.Finish();
        }
    }
}
