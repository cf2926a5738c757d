/*
 * Checks the whole entered code when the scene controller runs its hint-complete callbacks,
 * sending trueEvent or falseEvent with the result. OnEnter adds the check to that list and OnExit
 * removes it, so the check only runs while this state is active.
 */
using HutongGames.Extensions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // ReSharper disable once InconsistentNaming
    [ActionCategory(ActionCategory.Level)]
    [Tooltip("Check if the whole code is correct when clicking the finish/open/call button")]
    public class WELVANIX_CheckCodeOnCompleteTest : FsmStateAction
    {
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        [Tooltip("If ignoreEmpty is true, it will return true if the part of the code that is not empty is true")]
        public FsmBool ignoreEmpty = false;

        private SceneController sC;

        public override void OnEnter()
        {
            sC = SceneController.Instance;
            // sC is cached here because OnExit needs the same controller to remove the same method
            // group.
            sC.hintCompleteActions.Add(CodeCompleteCheck);
        }

        public void CodeCompleteCheck()
        {
            UiView_EnterCode eC = sC.uiMenu.enterCodeView;

            // Passing the full target length checks every position of the code.
            if (eC.CheckCodePart(eC.targetCode.Length, ignoreEmpty.Value))
            {
                Fsm.Event(trueEvent);
            }
            else
            {
                Fsm.Event(falseEvent);
            }
        }

        public override void OnExit()
        {
            sC.hintCompleteActions.Remove(CodeCompleteCheck);
        }
    }
}
