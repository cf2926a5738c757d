/*
 * PlayMaker state actions that, on entering their state, write inspector-set values onto
 * InteractiveObject or InteractiveObject_Pickup components and then call Finish, so each action
 * completes on entry. The first action resolves its target through the FSM owner default. The
 * children variant applies the same values to every matching component under a parent transform.
 * The rest write to a component reference set directly on the action. The single-target actions
 * skip the write when their reference is null but still call Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Set an interactive object to active / inactive")]
	public class WELVANIX_Activate_InteractiveObject : FsmStateAction {
		
		[RequiredField]
		[Tooltip("The GameObject with an interactiveObject script")]
		public FsmOwnerDefault gameObject;
		/// <summary>
		/// Passed to Activate on the target, while canClick is assigned to the component's field
		/// afterwards.
		/// </summary>
		public bool interactableObjectActive = true;
		public bool canClick = true;

		/// <summary>
		/// Each of the three lookups (owner reference, resolved GameObject, component) is
		/// null-checked, so a missing link makes the action a no-op. Activate runs before canClick
		/// is set.
		/// </summary>
		public override void OnEnter () {
			if (gameObject != null) {
				// get the target
				var go = Fsm.GetOwnerDefaultTarget (gameObject);
				if (go != null) {
					// get the script
					InteractiveObject script = go.GetComponent<InteractiveObject> ();
					// set the action
					if (script != null) {
						script.Activate (interactableObjectActive);
						script.canClick = canClick;
					}
				}
			}
			// we're done
			Finish ();
		}

		/// <summary>
		/// Returns a message only when the owner target resolves to a GameObject without an
		/// InteractiveObject component. A null return means no error is reported, including when no
		/// target resolves.
		/// </summary>
		public override string ErrorCheck () {
			if (gameObject != null) {
				var go = Fsm.GetOwnerDefaultTarget (gameObject);
				if (go != null && (!go.GetComponent<global::InteractiveObject> ())) {
					return "Object must be of type 'InteractiveObject'!";
				}
			}
			return null;
		}
	}

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Set the children interactive objects to active / inactive")]
	public class WELVANIX_Activate_InteractiveObject_Children : FsmStateAction {
		
		[RequiredField]
		public Transform interactiveObjectParent;
		public bool interactableObjectActive = true;
		public bool canClick = true;
		
		/// <summary>
		/// GetComponentsInChildren also returns a matching component on the parent itself and, by
		/// default, skips inactive children. Each match gets the same Activate call and canClick
		/// value.
		/// </summary>
		public override void OnEnter () {
			// get the script
			var scripts = interactiveObjectParent.GetComponentsInChildren<global::InteractiveObject> ();
			// set the action
			
			foreach (var script in scripts) { 
				if (script != null) {
					script.Activate (interactableObjectActive);
					script.canClick = canClick;
				}
			}
			// we're done
			Finish ();
		}
	}

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Set the interactive object attractor effect to active / inactive")]
	public class WELVANIX_Activate_InteractiveObject_Attractor : FsmStateAction {
		
		[RequiredField]
		public global::InteractiveObject interactiveObject;
		public bool useAttractorEffect = true;
		
		public override void OnEnter () {
			if(interactiveObject != null)
			{
				// The attractor flag is forwarded to UsePickupEffect rather than stored in a
				// field.
				interactiveObject.UsePickupEffect(useAttractorEffect);
			}
			// we're done
			Finish ();
		}
	}

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Should the interactive object use the outline effect")]
	public class WELVANIX_Activate_InteractiveObject_Outline : FsmStateAction {
		
		[RequiredField]
		public global::InteractiveObject interactiveObject;
		public bool useOutlineEffect = true;
		
		public override void OnEnter () {
			if(interactiveObject != null)
			{
				interactiveObject.useOutlines = useOutlineEffect;
			}
			// we're done
			Finish ();
		}
	}

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Will force an interactiveObject to activate, just if it had been clicked. Will activate the gameObject if its deactivated")]
	public class WELVANIX_Activate_InteractiveObject_ForceActivation : FsmStateAction {
		
		[RequiredField]
		public global::InteractiveObject interactiveObject;
		
		public override void OnEnter () {
			if(interactiveObject != null)
			{
				// The GameObject is activated before ActivationAction runs, so the activation
				// logic runs on an active object even if it started disabled.
				interactiveObject.gameObject.SetActive(true);
				interactiveObject.ActivationAction();
				
			}
			// we're done
			Finish ();
		}
	}

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Should the interactive object use the outline effect")]
	public class WELVANIX_Activate_InteractiveObject_Pickup_Animate : FsmStateAction {
		
		[RequiredField]
		public global::InteractiveObject_Pickup interactiveObject_Pickup;
		/// <summary>
		/// FsmBool lets the flag come from an FSM variable. Its Value is read once, when the state
		/// is entered.
		/// </summary>
		public FsmBool animate = true;
		public override void OnEnter () {
			if(interactiveObject_Pickup != null)
			{
				interactiveObject_Pickup.animate = animate.Value;
			}
			// we're done
			Finish ();
		}
	}

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Set the activeEvenIfPlayerNotClose value on an InteractiveObject")]
	public class WELVANIX_InteractiveObject_ActiveEvenIfPlayerNotClose : FsmStateAction {
		
		[RequiredField]
		public global::InteractiveObject interactiveObject;
		/// <summary>
		/// Read once on enter and copied to activeEvenIfPlayerIsNotClose; later changes to the
		/// variable are not propagated.
		/// </summary>
		public FsmBool activeEvenIfPlayerNotClose = true;
		
		public override void OnEnter () {
			if(interactiveObject != null)
			{
				interactiveObject.activeEvenIfPlayerIsNotClose = activeEvenIfPlayerNotClose.Value;
			}
			// we're done
			Finish ();
		}
	}
}
