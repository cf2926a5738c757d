/*
 * Registers the configured achievement through SocialManager with the fixed value 100 when the
 * state is entered, then finishes at once.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    public class WELVANIX_RegisterAchievement : FsmStateAction
    {
        public SocialManager.Achievement achievement;

        public override void OnEnter ()
        {
            SocialManager.RegisterAchievement ( achievement,100); 
            Finish ();
        }
    }
}
