/*
 * Replaces the scene tController's tSettings with the assigned TControllerSettings on entry, then
 * finishes; whatever is assigned, including null, is written as is.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Apply new TController Settings")]
    public class WELVANIX_TController_ApplySettings : FsmStateAction
    {
        public global::TControllerSettings settings;

        public override void Reset ()
        {

        }

        public override void OnEnter ()
        {
            SceneController.Instance.tController.tSettings = settings;
            Finish ();
        }
    }
}
