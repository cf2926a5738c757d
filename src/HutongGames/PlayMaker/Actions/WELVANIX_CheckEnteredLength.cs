/*
 * Compares how far the player has typed in the enter-code view against a threshold on entering the
 * state, and sends the true or false event.
 */
using HutongGames.Extensions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Level)]
    [Tooltip("Check if the player has entered more than the length to check for")]
    public class WELVANIX_CheckEnteredLength : FsmStateAction
    {
        [Tooltip("Will send true if the player has entered more than this length")]
        public FsmInt lengthToCheck;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;
        private SceneController sC;

        public override void OnEnter()
        {
            UiView_EnterCode eC = SceneController.Instance.uiMenu.enterCodeView;

            // The index plus one is compared: index 3 with lengthToCheck 3 gives 4 > 3 and sends
            // trueEvent, while index 2 gives 3 and sends falseEvent.
            if ((eC.CodeActiveIndex + 1) > lengthToCheck.Value)
            {
                Fsm.Event(trueEvent);
            }
            else
            {
                Fsm.Event(falseEvent);
            }
        }
    }
}
