/*
 * Hands the puppet's transform to the march game's DetachPuppet; both references must be assigned,
 * as neither is checked for null.
 */
using UnityEngine;

public class ProgressAction_DetachMarcher : ProgressAction {

	public MarchMove MarchGame;
	public PuppetController Puppet;
	
		public override void Perform ()
	{
		MarchGame.DetachPuppet(Puppet.transform);
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_DetachMarcher pamarchin = base.GetCopy() as ProgressAction_DetachMarcher;
		
		pamarchin.MarchGame = MarchGame;
		pamarchin.Puppet = Puppet;
	
		return pamarchin;
	}
}
