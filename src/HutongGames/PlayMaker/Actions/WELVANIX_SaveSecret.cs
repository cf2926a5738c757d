/*
 * Asks AppMaster's shared instance to upload profile data to analytics on entry, then finishes in
 * the same call.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Save and upload the players secret")]
    public class WELVANIX_SaveSecret : FsmStateAction
    {
        public override void OnEnter ()
        {
            AppMaster.Instance.UploadProfileDataToAnalytics ();

            Finish ();
        }
    }
}
