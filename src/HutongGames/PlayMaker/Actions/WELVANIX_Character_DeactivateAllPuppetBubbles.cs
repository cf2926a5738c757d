/*
 * Tells the SceneController to deactivate all active puppet bubbles when the state is entered,
 * then finishes at once.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Deactivates all puppet bubbles")]
    public class WELVANIX_Character_DeactivateAllPuppetBubbles : FsmStateAction
    {
        public WELVANIX_Character_DeactivateAllPuppetBubbles()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            base.OnEnter();
            // Passing null applies the deactivation without naming a single bubble to keep or
            // target.
            SceneController.Instance.DeactivateAllActivePuppetBubbles(null);
            this.Finish();
        }
    }
}
