/*
 * Turns one Behaviour component on or off to match the stored flag. The field named enabled
 * belongs to this asset, not to the component, and component must be set.
 */
using UnityEngine;

public class ProgressAction_EnableBehaviourComponent : ProgressAction {

	public bool enabled;
	public Behaviour component;
	
	private Animator an;

	public override void Perform ()
	{
		component.enabled = enabled;
		
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_EnableBehaviourComponent paenablecomp = base.GetCopy() as ProgressAction_EnableBehaviourComponent;
			
		paenablecomp.enabled = enabled;
		paenablecomp.component = component;
			
		return paenablecomp;
	}
}
