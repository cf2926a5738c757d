/*
 * Writes a clear-flags mode and a background color onto one camera when the state is entered, then
 * finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Set clear flags and background color of a camera")]
    public class WELVANIX_CamSettings : FsmStateAction
    {
        [RequiredFieldAttribute]
        public UnityEngine.Camera cam;
        public UnityEngine.CameraClearFlags clearFlags;
        public UnityEngine.Color background;
        public WELVANIX_CamSettings()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            this.cam.clearFlags = this.clearFlags;
            // Unity uses backgroundColor when clearFlags is SolidColor, or Skybox with no skybox
            // set. With other modes the color has no visible effect.
            this.cam.backgroundColor = this.background;
            this.Finish();
        }
    }
}
