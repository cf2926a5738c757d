/*
 * Deactivates the PuppetController on the given GameObject when the state is entered, then
 * finishes immediately.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Deactivates puppetcontroller, stopping any active speechbubbles")]
    public class WELVANIX_Character_DeactivatePuppetController : FsmStateAction
    {
        [CheckForComponentAttribute(typeof(PuppetController))]
        public FsmGameObject puppet;
        public WELVANIX_Character_DeactivatePuppetController()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            base.OnEnter();
            // The puppet variable must hold an object carrying a PuppetController. Passing null
            // here deactivates it without naming one avatar action.
            this.puppet.Value.GetComponent<PuppetController>().Deactivate(null);
            this.Finish();
        }
    }
}
