/*
 * Writes setToDayEffect into the interactive object manager's DayEffect flag on entry and
 * finishes; per its tooltip, false means the night effect.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Set the day effect to either true or false")]
    public class WELVANIX_SetDayEffect : FsmStateAction
    {
        [Tooltip("Set the day effect to either true or false, if false it will turn to night effect")]
        public bool setToDayEffect = true;

        /// <summary>
        /// Empty, so resetting the action in the editor leaves setToDayEffect at its current value.
        /// </summary>
        public override void Reset ()
        {

        }

        public override void OnEnter ()
        {
            SceneController.Instance.InteractiveObjectManagerInstance.DayEffect = setToDayEffect;

            Finish ();
        }
    }
}
