/*
 * Points the scene's camControl at an alternate target, taken from CamTarget, then finishes
 * immediately.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Disable NoLookMode - goes back to AutoCamControl")]
    public class WELVANIX_CamLookAtMode : FsmStateAction
    {
        public FsmGameObject CamTarget;
        public WELVANIX_CamLookAtMode()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            // Only the GameObject's transform is handed over, so CamTarget must hold an object
            // when the state is entered.
            SceneController.Instance.camControl.SetAlternateTarget(this.CamTarget.Value.transform);
            this.Finish();
        }
    }
}
