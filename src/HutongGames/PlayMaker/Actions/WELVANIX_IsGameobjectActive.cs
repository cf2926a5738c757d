/*
 * Sends one of two events when the state is entered, depending on whether the target GameObject is
 * active.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Level)]
    [Tooltip("Tests if a Game Object is active")]
    public class WELVANIX_IsGameobjectActive : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public FsmBool useActiveInHierarchy;

        [Tooltip("Event to send if the GameObject is active.")]
        public FsmEvent trueEvent;

        [Tooltip("Event to send if the GameObject is inactive.")]
        public FsmEvent falseEvent;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            // activeSelf reads only the object's own flag. activeInHierarchy is also false when
            // any parent is inactive.
            bool active = (useActiveInHierarchy.Value) ? go.activeInHierarchy : go.activeSelf;

            Fsm.Event(active ? trueEvent : falseEvent);

        }
    }
}
