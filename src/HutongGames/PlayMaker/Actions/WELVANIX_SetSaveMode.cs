/*
 * Switches SceneController between free-position and fixed-position saving. In fixed mode, it also
 * stores the given GameObject's world position as the last fixed position.
 */
namespace HutongGames.PlayMaker.Actions
{
    public class WELVANIX_SetSaveMode : FsmStateAction
    {
        public FsmBool FreePositionSave;

        [Tooltip ( "Only set if FreePosition is false" )]
        public FsmGameObject FixedPosition;

        public override void OnEnter ()
        {
            SceneController.Instance.FreePositionSave = FreePositionSave.Value;
            // FixedPosition must hold an object whenever FreePositionSave is false; that is the
            // only case in which it is read.
            if ( !FreePositionSave.Value )
            {
                SceneController.Instance.LastFixedPosition = FixedPosition.Value.transform.position;
            }
            Finish ();
        }
    }
}
