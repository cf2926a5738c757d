/*
 * Hands objectToPickup to a HoldObjectBehaviour, attaching it to parentBodypart with the given
 * offset and Euler rotation, then finishes. The holder comes from holderObject if that object has
 * the component, otherwise from the holder field. With keepScale, the object's local scale is
 * recorded before the hand-over and written back afterwards, undoing any scale change HoldObject
 * makes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Place an object into T's hands.")]
    public class WELVANIX_T_PickupObject : FsmStateAction
    {
        [RequiredField]
        public Transform objectToPickup;

        public bool keepPosition;
        public bool keepScale;
        /// <summary>
        /// Scratch value, meaningful only within a single OnEnter call.
        /// </summary>
        Vector3 scale;

        [RequiredField]
        public BodyPart parentBodypart;

        [Tooltip("Use this instead of the holder variable if you want to use a FSM variable instead.")]
        public FsmGameObject holderObject;

        public HoldObjectBehaviour holder;

        public Vector3 offset = Vector3.zero;
        public Vector3 objectRotation = Vector3.zero;

        public override void Reset ()
        {

        }

        public override void OnEnter ()
        {
            if ( objectToPickup != null )
            {
                if ( keepScale )
                {
                    scale = objectToPickup.transform.localScale;
                }

                if ( holderObject.Value != null && holderObject.Value.GetComponent< HoldObjectBehaviour >() != null )
                {
                    holderObject.Value.GetComponent< HoldObjectBehaviour >().HoldObject ( objectToPickup, offset, Quaternion.Euler ( objectRotation ), keepPosition, parentBodypart );
                }
                else if ( holder != null )
                {
                    holder.HoldObject ( objectToPickup, offset, Quaternion.Euler ( objectRotation ), keepPosition, parentBodypart );
                }

                // keep the scale
                if ( keepScale )
                {
                    objectToPickup.localScale = scale;
                }
            }
            else
            {
                // A null object only logs a warning; the action still finishes so the FSM moves
                // on.
                Debug.LogWarning ( "Object to pickup is null" );
            }

            Finish ();
        }
    }
}
