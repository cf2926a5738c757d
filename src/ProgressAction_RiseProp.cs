/*
 * Makes one RisingProps object rise at once; prop must be set.
 */
using UnityEngine;

public class ProgressAction_RiseProp : ProgressAction {

	public RisingProps prop;

	public override void Perform ()
	{
		prop.RiseUpInstant();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_RiseProp parise = base.GetCopy() as ProgressAction_RiseProp;
		
		parise.prop = prop;
		
		return parise;
	}
}
