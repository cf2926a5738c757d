/*
 * Copies the moveClose and onlyCollideWTerrain flags onto the scene's camControl on enter, then
 * finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Should the CamControlParented use MoveClose feature?")]
    public class WELVANIX_CamControl_MoveClose : FsmStateAction
    {
        [RequiredFieldAttribute]
        public FsmBool moveClose = (FsmBool)false;
        [RequiredFieldAttribute]
        public FsmBool onlyCollideWTerrain = (FsmBool)false;
        public WELVANIX_CamControl_MoveClose()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            // Both flags are written on every entry. With the false defaults, this action switches
            // both features off unless they are set.
            SceneController.Instance.camControl.moveClose = this.moveClose.Value;
            SceneController.Instance.camControl.onlyCollideWTerrain = this.onlyCollideWTerrain.Value;
            this.Finish();
        }
    }
}
