/*
 * Sets one camera's far clip plane from an integer variable when the state is entered, then
 * finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Set the farClipPlane of a camera")]
    public class WELVANIX_CamClipPlane : FsmStateAction
    {
        [RequiredFieldAttribute]
        public UnityEngine.Camera cam;
        public FsmInt farClipPlane;
        public WELVANIX_CamClipPlane()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            // The int is cast to float, so only whole distances can be set; 500 becomes 500.0.
            this.cam.farClipPlane = (float)this.farClipPlane.Value;
            this.Finish();
        }
    }
}
