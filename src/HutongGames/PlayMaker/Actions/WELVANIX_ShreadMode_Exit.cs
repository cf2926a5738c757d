/*
 * Tells the scene's tController to exit shread mode on entry, then finishes; Reset is empty
 * because the action has no fields.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Make T exit shread Mode")]
    public class WELVANIX_ShreadMode_Exit : FsmStateAction
    {
        public override void Reset ()
        {

        }

        public override void OnEnter ()
        {
            SceneController.Instance.tController.ExitFromShreadMode ();

            Finish ();
        }
    }
}
