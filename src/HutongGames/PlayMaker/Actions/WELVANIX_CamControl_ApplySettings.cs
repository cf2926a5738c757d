/*
 * Replaces the scene camControl's camSettings with the CamControlParentedSettings stored on this
 * action, then finishes immediately.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Apply new Camera Settings")]
    public class WELVANIX_CamControl_ApplySettings : FsmStateAction
    {
        public CamControlParentedSettings settings;
        public WELVANIX_CamControl_ApplySettings()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            // The field is assigned as it stands; an unset settings field is written too.
            SceneController.Instance.camControl.camSettings = this.settings;
            this.Finish();
        }
    }
}
