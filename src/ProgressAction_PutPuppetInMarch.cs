/*
 * Puts a puppet into the march game at one of three places chosen by place, and each place has its
 * own attach method on MarchMove.
 */
using UnityEngine;

public class ProgressAction_PutPuppetInMarch : ProgressAction 
{
	public enum MARCH_PLACE {MOMS, TS, NORMAL}
	public MARCH_PLACE place;
	public MarchMove MarchGame;
	public PuppetController Puppet;
	
	public override void Perform ()
	{
		// There is no default case, so a place value outside the three leaves the puppet
		// unattached.
		switch(place)
		{
		case MARCH_PLACE.MOMS:
			MarchGame.AttachMomPuppet(Puppet.transform);
			break;
		case MARCH_PLACE.TS:
			MarchGame.AttachPuppetToTPlace(Puppet.transform);
			break;
		case MARCH_PLACE.NORMAL:
			MarchGame.AttachMarchingPuppet(Puppet.transform);
			break;
		}
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_PutPuppetInMarch pamarchin = base.GetCopy() as ProgressAction_PutPuppetInMarch;
		
		pamarchin.place = place;
		pamarchin.MarchGame = MarchGame;
		pamarchin.Puppet = Puppet;
		
		return pamarchin;
	}
}
