/*
 * Hands interaction back to a character by calling ReturnFromTempDeactivate on an
 * InteractiveObject_Character, passing sendEvent and eventToSend along. OnEnter looks for the
 * component on the target FsmGameObject, then in its children. When neither lookup finds one, it
 * uses the directly assigned interactiveChar. ErrorCheck repeats the same two-step lookup so the
 * editor flags a target that has the component nowhere in its hierarchy.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Return interaction to a character
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Return interaction to a character")]
	public class WELVANIX_TempCharDeactivateReturn : FsmStateAction
	{
		[Tooltip("The object with the target InteractiveObject_Character on")]
		public FsmGameObject tagetInteractiveCharObject;

        /// <summary>
        /// Fallback used when the target object is unset or has no InteractiveObject_Character on
        /// itself or its children. OnEnter calls it without a null check, so it has to be assigned
        /// in that case.
        /// </summary>
        public InteractiveObject_Character interactiveChar;

        public FsmString eventToSend;

        [Tooltip("Set to true if you want to send an event to the active PM on the character")]
        public FsmBool sendEvent = false;

		public override void OnEnter()
		{
		    InteractiveObject_Character interactiveObject = null;
			if (tagetInteractiveCharObject.Value != null)
		    {
		        interactiveObject = tagetInteractiveCharObject.Value.GetComponent<InteractiveObject_Character>();

                if (interactiveObject == null)
                {
                    // Unity's GetComponentInChildren also searches the object itself, so this
                    // second lookup is what reaches components on child objects.
                    interactiveObject = tagetInteractiveCharObject.Value.GetComponentInChildren<InteractiveObject_Character>();
                }
            }

            if (interactiveObject != null)
		    {
		        interactiveObject.ReturnFromTempDeactivate(sendEvent.Value, eventToSend.Value);
		    }
		    else
		    {
                interactiveChar.ReturnFromTempDeactivate(sendEvent.Value, eventToSend.Value);
            }

            Finish();
		}

        public override string ErrorCheck()
        {
            if (tagetInteractiveCharObject.Value != null)
            {
                InteractiveObject_Character interactiveObject = tagetInteractiveCharObject.Value.
                                                                    GetComponent<InteractiveObject_Character>();

                if (interactiveObject == null)
                {
                    interactiveObject = tagetInteractiveCharObject.Value.GetComponentInChildren<InteractiveObject_Character>();
                    if (interactiveObject == null)
                    {
                        return "tagetInteractiveCharObject must have an InteractiveObject_Character component!";
                    }
                }
            }

            // A null result means no error. An unset target passes here because OnEnter then falls
            // back to interactiveChar.
            return null;
        }

    }
}
