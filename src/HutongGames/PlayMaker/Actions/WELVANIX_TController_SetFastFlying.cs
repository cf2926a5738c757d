/*
 * Turns on fast flying in AppMaster's shared instance when the state is entered, then finishes
 * immediately.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )] public class WELVANIX_TController_SetFastFlying : FsmStateAction
    {
        public FsmBool fastFlying;

        public override void OnEnter ()
        {
            AppMaster.Instance.HasFastFlying = true;
            Finish ();
        }
}
}
