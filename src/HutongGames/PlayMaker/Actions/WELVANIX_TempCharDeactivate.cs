/*
 * Temporarily stops interaction with an InteractiveObject_Character by calling its TempDeactivate,
 * then finishes. The character is looked up on tagetInteractiveCharObject and then its children.
 * The interactiveChar field is used only when that lookup finds nothing. ErrorCheck repeats the
 * lookup in the editor and reports an object that has no such component.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ( ActionCategory.GameObject )]
	[Tooltip("Temporarily stop interaction with a character")]
	public class WELVANIX_TempCharDeactivate : FsmStateAction
	{
		[Tooltip("The object with the target InteractiveObject_Character on")]
		public FsmGameObject tagetInteractiveCharObject;
				
		public InteractiveObject_Character interactiveChar;
		
		public override void OnEnter()
		{
			InteractiveObject_Character c = null;
			if (tagetInteractiveCharObject.Value != null)
			{
				c = tagetInteractiveCharObject.Value.GetComponent<InteractiveObject_Character>();
				
				if (c == null)
				{
					c = tagetInteractiveCharObject.Value.GetComponentInChildren<InteractiveObject_Character>();
				}
			}
			
			//chose variable interactive object if no field object exists
			if (c != null)
			{
				c.TempDeactivate();
			}
			else
			{
				// Also reached when the object is set but lacks the component, so interactiveChar
				// must be assigned for this path.
				interactiveChar.TempDeactivate();
			}
			
			Finish();
		}

		#region ErrorCheck
		/// <summary>
		/// Editor validation only; an empty object field passes, since OnEnter then falls back to
		/// interactiveChar.
		/// </summary>
		public override string ErrorCheck ()
		{
			if (tagetInteractiveCharObject.Value != null)
			{
				InteractiveObject_Character tagetInteractiveChar = tagetInteractiveCharObject.Value.GetComponent<InteractiveObject_Character>();
				
				if (tagetInteractiveChar == null)
				{
					tagetInteractiveChar = tagetInteractiveCharObject.Value.GetComponentInChildren<InteractiveObject_Character>();
					if (tagetInteractiveChar == null)
						return "tagetInteractiveCharObject must have an InteractiveObject_Character component!";
				}
			}
			
			return null;
		}
		#endregion
	}
}
