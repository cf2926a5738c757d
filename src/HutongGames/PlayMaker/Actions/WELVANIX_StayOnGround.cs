/*
 * Sets the stayOnGround flag of an InteractiveObject_Character on entry and finishes. The
 * component on characterObject is preferred. The directly assigned character is used only when
 * that object is empty or lacks the component, and if neither is available nothing happens.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Should an interactiveObject_Character stay on ground when moving?")]
    public class WELVANIX_StayOnGround : FsmStateAction
    {
        [Tooltip("The GameObject with an interactiveObject_Character script")]
        public FsmGameObject characterObject;

        [Tooltip("The interactiveObject_Character")]
        public InteractiveObject_Character character;

        /// <summary>
        /// The implicit bool-to-FsmBool conversion gives this field a default of true.
        /// </summary>
        public FsmBool stayOnGround = true;

        public override void OnEnter ()
        {
            if ( characterObject.Value != null && characterObject.Value.GetComponent <InteractiveObject_Character> () != null )
            {
                characterObject.Value.GetComponent <InteractiveObject_Character> ().stayOnGround = stayOnGround.Value;
            }
            else if ( character != null )
            {
                character.stayOnGround = stayOnGround.Value;
            }

            Finish ();
        }
    }
}
