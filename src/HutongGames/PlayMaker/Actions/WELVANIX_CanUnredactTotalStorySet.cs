/*
 * Sets AppMaster's canUnredactTotalStorySet flag to true on enter and finishes. Nothing here sets
 * it back to false, so the flag stays set after the state exits.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Can now un-redact the Total Collectables StorySet")]
    public class WELVANIX_CanUnredactTotalStorySet : FsmStateAction
    {
        public WELVANIX_CanUnredactTotalStorySet()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            AppMaster.Instance.canUnredactTotalStorySet = true;
            this.Finish();
        }
    }
}
