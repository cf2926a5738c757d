/*
 * Asks a HoldObjectBehaviour to release objectToLetGo, then finishes. The holder on holderObject
 * is used when present, otherwise the directly assigned holder. With no object to release or no
 * holder found, nothing is released and the action still finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Remove an object from T's hands.")]
    public class WELVANIX_T_LetGoOfObject : FsmStateAction
    {
        [RequiredField]
        public Transform objectToLetGo;

        [Tooltip("Use this instead of the holder variable if you want to use a FSM variable instead.")]
        public FsmGameObject holderObject;

        public HoldObjectBehaviour holder;

        public override void Reset ()
        {

        }

        public override void OnEnter ()
        {
            if ( objectToLetGo != null )
            {
                if ( holderObject.Value != null && holderObject.Value.GetComponent< HoldObjectBehaviour >() != null )
                {
                    holderObject.Value.GetComponent< HoldObjectBehaviour >().ReleaseObject ( objectToLetGo );
                }
                else if ( holder != null )
                {
                    holder.ReleaseObject ( objectToLetGo );
                }
            }

            Finish ();
        }
    }
}
