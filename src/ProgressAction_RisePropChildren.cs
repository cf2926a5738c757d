/*
 * Makes each RisingProps under the parent rise at once. GetComponentsInChildren includes the
 * parent itself and, by default, skips inactive children.
 */
using UnityEngine;

public class ProgressAction_RisePropChildren : ProgressAction {
	
	public GameObject parent;
	
	public override void Perform ()
	{
		RisingProps[] props = parent.GetComponentsInChildren<RisingProps>();

		foreach (RisingProps prop in props) {
			prop.RiseUpInstant();
		}
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_RisePropChildren parise = base.GetCopy() as ProgressAction_RisePropChildren;
		
		parise.parent = parent;
		
		return parise;
	}
}
