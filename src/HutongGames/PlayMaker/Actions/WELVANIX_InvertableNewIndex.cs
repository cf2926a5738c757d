/*
 * Looks up an InvertableWithColor on the target GameObject when the state is entered and calls
 * ShiftColors with the given integer. Finish is called only when that component is found.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Level)]
    [Tooltip("Set a new color on an InvertableWithColor")]
    public class WELVANIX_InvertableNewIndex : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault invertable;

        [RequiredField]
        public FsmInt newElement;
        
        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(invertable);

            if (go.GetComponent<InvertableWithColor>())
            {
                InvertableWithColor iWC = go.GetComponent<InvertableWithColor>();

                iWC.ShiftColors(newElement.Value);
                Finish();
            }
        }
    }
}
