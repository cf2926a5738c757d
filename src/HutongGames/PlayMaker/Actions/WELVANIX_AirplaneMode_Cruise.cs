/*
 * Switches the tController into airplane cruise mode on enter and finishes immediately.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    public class WELVANIX_AirplaneMode_Cruise : FsmStateAction
    {
        [TooltipAttribute("Targets owner if null")]
        public FsmGameObject camTarget;
        public WELVANIX_AirplaneMode_Cruise()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            // If camTarget holds no GameObject, the FSM's owner is passed instead, so leaving it
            // empty targets the object running this FSM.
            SceneController.Instance.tController.GotoAirplaneCruiseMode(this.camTarget.Value == null ? base.Owner : this.camTarget.Value);
            this.Finish();
        }
    }
}
