/*
 * Copies the enter-code view's current active character index into the chosen FSM integer variable
 * when the state is entered, then finishes at once so the state can carry on.
 */
using HutongGames.Extensions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Level)]
    [Tooltip("Check if the player has entered more than the length to check for")]
    public class WELVANIX_CheckActiveCodeChar : FsmStateAction
    {
        [Tooltip("Will set the current active index")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmInt intVariable;

        private SceneController sC;

        public override void OnEnter()
        {
            UiView_EnterCode eC = SceneController.Instance.uiMenu.enterCodeView;
            intVariable.Value = eC.CodeActiveIndex;

            Finish();
        }
    }
}
