/*
 * Looks up an InvertableWithColor on the target GameObject, the FSM owner by default, when the
 * state is entered and passes it the new color. Finish is called only when that component is
 * found.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Level)]
    [Tooltip("Set a new color on an InvertableWithColor")]
    public class WELVANIX_InvertableNewColor : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault invertable;

        [RequiredField]
        public FsmColor newColor;
        
        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(invertable);

            if (go.GetComponent<InvertableWithColor>())
            {
                InvertableWithColor iWC = go.GetComponent<InvertableWithColor>();

                iWC.SetNewColor(newColor.Value);
                Finish();
            }
        }
    }
}
