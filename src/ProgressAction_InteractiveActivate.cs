/*
 * Calls Activate with the target state on an interactive object, then sets whether the object can
 * be clicked; both values default to true.
 */
using UnityEngine;

public class ProgressAction_InteractiveActivate : ProgressAction {
    [Tooltip("InteractiveObject to use the Activate function on")]
	public InteractiveObject interactiveObject;
	public bool targetState = true;
	public bool canClick = true;

	public override void Perform ()
	{
		interactiveObject.Activate(targetState);
		// canClick is written after Activate, so it replaces any click state that Activate may
		// have set.
		interactiveObject.canClick = canClick;
		
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_InteractiveActivate paactivate = base.GetCopy() as ProgressAction_InteractiveActivate;
		
		paactivate.interactiveObject = interactiveObject;
		paactivate.targetState = targetState;
		paactivate.canClick = canClick;
		
		return paactivate;
	}
}
